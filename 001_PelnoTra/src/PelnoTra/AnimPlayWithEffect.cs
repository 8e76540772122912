/*
 * Plays a skill's action animation at 1.5× speed and applies the skill's round-battle HP results
 * to the affected actors. OnEnable reads the source type, target code, skill id and a result
 * string from the command. It then looks up the skill prototype, parses the result string into
 * actor/HP-change pairs and starts the clip. Animation events do the rest: ActionBegin spawns the
 * attack effects, Missile launches a projectile whose finish callback applies the hits, and Hit
 * applies them directly when the skill has no missile effect. m_isPlaydamage records that hits
 * were applied or handed to a missile, so OnDisable applies them only if neither happened.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PelroTo;
using PelroTo.VFX;

/// <summary>
/// One parsed skill-result entry: the code of an affected actor and the HP change that OnHitDamage
/// adds to its current HP.
/// </summary>
public class RoundBattleResultHp
{
    public ulong code;
    public int disHp;
}

namespace PelnoTra
{
    public class AnimPlayWithEffect : TransitionState
    {
        public AnimPlayWithEffect()
            : base(EntityState.AnimPlayWithEffect, EntityState._Begin)
        {
            // Both lists are created once here and reused across enables. ClearData and OnDisable
            // empty them rather than reallocating.
            m_result = new List<RoundBattleResultHp>();
            m_vfxIds = new List<uint>();

        }
        /// <summary>
        /// Scales the animation, the VFX and sound playback, and divides the transition time.
        /// </summary>
        const float m_skillEffectSpeedScale = 1.5f;

        AnimationDefine m_animDef = null;
        ulong m_targetcode = 0;
        uint m_sourcestype = 0;
        uint m_skillid = 0;
        string m_skillret = string.Empty;
        Character m_target = null;
        Character m_ower = null;
        SkillProtoClient m_skillDef = null;
        List<uint> m_vfxIds = null;
        List<RoundBattleResultHp> m_result = null;
        Scene m_scene = null;
        /// <summary>
        /// Set when the hit results have been applied or when a launched missile will apply them.
        /// OnDisable and OnHitDisplayWithCheck read it.
        /// </summary>
        bool m_isPlaydamage = false;


        /// <summary>
        /// Casts the entity to Character on first use and caches it. ClearData drops the cache on
        /// every enable.
        /// </summary>
        Character owner
        {
            get {
                if (m_ower == null)
                    m_ower = bww as Character;
                return m_ower;
            }
        }

        protected override bool OnEnable()
        {
            ClearData();
            if (m_cmd != null)
            {
                using (var rd = m_cmd.CreateReader())
                {
                    // Read order: uint source type, ulong target code, uint skill id, string
                    // result.
                    m_sourcestype = rd.Read<uint>();
                    m_targetcode = rd.Read<ulong>();
                    m_skillid = rd.Read<uint>();
                    m_skillret = rd.Read<string>();
                }
            }
            if(bww != null)
            {
                m_scene = bww.scene as Scene;
            }
            // Enabling fails when there is no Scene or when the skill id has no prototype.
            if (m_scene == null)
                return false;
            m_skillDef = SkillManager.Instance.GetSkillProto(m_skillid);
            if (m_skillDef == null)
                return false;
            m_isPlaydamage = false;
            // Only source type 1 resolves a target actor. Any other type leaves m_target null,
            // which turns off the missile path in OnAnimEvent_Missile.
            if (m_sourcestype == 1 && m_scene.turnbasedMultiController != null)
            {
                m_target = m_scene.turnbasedMultiController.GetActor(m_targetcode);
            }

            AnalysisSkillRet(m_skillret);

            m_animDef = new AnimationDefine();
            m_animDef.name = m_skillDef.m_action;
            m_animDef.wrapMode = WrapMode.Once;
            m_animDef.speed = m_skillEffectSpeedScale;
            m_animDef.isCrossFade = true;
            m_animDef.crossFadeTime = 0.1f;

            bww.animation.GetAnimationState(m_animDef.name);
            bool rest = bww.animation.Play(m_animDef.name, m_animDef.wrapMode, (m_animDef.isCrossFade || bww.animation.IsPlaying()), m_animDef.crossFadeTime, m_animDef.speed);
            return rest;
            
        }

        /// <summary>
        /// Repeatedly takes the text before the first in-mark as the actor code and the text
        /// between it and the first between-mark as the HP change, then drops everything up to that
        /// between-mark. With in-mark A and between-mark B, "7A-30B9A-15B" yields (7, −30) and (9,
        /// −15). The +1 offsets skip one character after each mark. An entry that fails to parse is
        /// skipped, but the loop still advances.
        /// </summary>
        void AnalysisSkillRet(string skillRet)
        {
            m_result.Clear();
            if(!string.IsNullOrEmpty(skillRet))
            {
                int markIndex = skillRet.IndexOf(TurnBasedMultiplayerController.inSkillRetMark);
                int markSecondIndex = skillRet.IndexOf(TurnBasedMultiplayerController.BetweenSkillRetMark);
                while(markIndex != -1 && markSecondIndex != -1)
                {
                    string ownercode = skillRet.Substring(0, markIndex);
                    string hp = skillRet.Substring(markIndex + 1, markSecondIndex - markIndex - 1);
                    UInt64 codeTemp;
                    int hpTemp;
                    if(UInt64.TryParse(ownercode, out codeTemp) && int.TryParse(hp, out hpTemp))
                    {
                        RoundBattleResultHp tempRoundResultHp = new RoundBattleResultHp();
                        tempRoundResultHp.code = codeTemp;
                        tempRoundResultHp.disHp = hpTemp;
                        m_result.Add(tempRoundResultHp);
                    }
                    skillRet = skillRet.Substring(markSecondIndex + 1);
                    markIndex = skillRet.IndexOf(TurnBasedMultiplayerController.inSkillRetMark);
                    markSecondIndex = skillRet.IndexOf(TurnBasedMultiplayerController.BetweenSkillRetMark);
                }
            }
        }

        /// <summary>
        /// Passes the whole parsed result list to listeners of the PetBeAttack signal.
        /// </summary>
        void BroacastSkillResult()
        {
            Game.Sig.PetRoundBattle.emit_PetBeAttack(m_result);
        }


        protected override float GetTransitionTime()
        {
            if(m_animDef != null)
            {
                // The clip runs at 1.5×, so its length is divided by that scale. For example, a
                // 1.6 s clip with a 0.1 s fade gives (1.6 − 0.1) / 1.5 = 1.0 s.
                float transTime = (bww.animation.GetClipLength(m_animDef.name) - m_animDef.crossFadeTime) / m_skillEffectSpeedScale;
                return transTime;
            }
            return 0;
        }

        protected override void OnDisable()
        {
            // Each VFX id collected during this state is separated from the owner's VFX player
            // before the list is emptied.
            for (int i = 0; i < m_vfxIds.Count; ++i)
            {
                owner.vfxPlayer.SeparateBindedVFXId(m_vfxIds[i]);
            }
            m_vfxIds.Clear();

            // If the state ends before a hit event or a missile launch, the results are applied
            // here so the HP changes still happen.
            if (!m_isPlaydamage)
            {
                OnHitDisplayWithCheck();
            }
            
        }

        void ClearData()
        {
            m_animDef = null;
            m_target = null;
            m_ower = null;
            m_skillDef = null;
            m_scene = null;
            m_result.Clear();
        }

        public override void OnAnimEvent_ActionBegin()
        {
            // The attack effects play on the owner's configured slots. Their ids are appended to
            // m_vfxIds so OnDisable can release them.
            VFXHelper.PlayEntitySlotsVFX(owner, m_skillDef.m_attackSfx, m_skillDef.m_attackSfxSlots, ref m_vfxIds, true, null, m_skillEffectSpeedScale, m_skillDef.m_attackSfxScal);
        }

        public override void OnAnimEvent_ActionEnd()
        {
        }

        public override void OnAnimEvent_Hit(int index)
        {
            // Skills with a missile effect ignore hit events. Their hits come from
            // MissileHitCallBack instead.
            if (m_skillDef != null && string.IsNullOrEmpty(m_skillDef.m_missileSfx))
            {
                OnHitDisplayWithCheck();
            }
        }

        public override void OnAnimEvent_Missile(int index)
        {
            if (m_target != null && m_skillDef != null && !string.IsNullOrEmpty(m_skillDef.m_missileSfx))
            {
                uint vfxID = 0;
                
                VFXMissile vfx = VFXHelper.PlayEntitySlotMissile<VFXMissile>(owner, m_skillDef.m_missileSfx, m_skillDef.m_missileSfxSlot, out vfxID, false, m_skillEffectSpeedScale, m_skillDef.m_missileSfxScal);

                if (vfx != null && m_target != null && m_target.transform != null)
                {
                    bool bSuccess = false;
                    // missleEnd stays false while the projectile flies, and the finish callback
                    // sets it true. Setting m_isPlaydamage first stops OnDisable from applying the
                    // hits a second time.
                    owner.scene.turnbasedMultiController.missleEnd = false;
                    m_isPlaydamage = true;
                    vfx.onFinish = MissileHitCallBack;
                    
                    bSuccess = vfx.SetVFXMissileInfo(m_skillDef, owner.transform, m_target.transform);

                    // When the missile cannot be set up, it is finished at once rather than left
                    // in flight.
                    if(!bSuccess && vfx != null)
                    {
                        vfx.FinishMissile();
                    }            
                    PlayMissileSound(m_skillEffectSpeedScale);
                }
            }
        }

        /// <summary>
        /// Zeroes the remaining transition time. Unless the parent machine is already mid-update,
        /// it is then pumped with zero-length updates until no goal state is pending, so the
        /// following state is entered right away.
        /// </summary>
        public override void FinishTransition()
        {

            m_transTime = 0;
            var parent = GetParent();
            if (!parent.IsUpdating())
            {
                do
                {
                    parent.Update(0);
                }
                while (parent.GetGoalState() != null);
            }
            
        }

        void MissileHitCallBack(VFXBase sfx)
        {
            owner.scene.turnbasedMultiController.missleEnd = true;
            OnHitDisplays();
        }

        void OnHitDisplayWithCheck()
        {
            if(!m_isPlaydamage)
            {
                m_isPlaydamage = true;
                OnHitDisplays();
            }
        }

        /// <summary>
        /// Each result whose actor is found gets the be-attacked effect, a SimpleBeAttacked
        /// transition and its HP change. Codes with no actor are skipped. The broadcast happens
        /// once after the loop, even if nothing matched.
        /// </summary>
        void OnHitDisplays()
        {
            if(m_result != null && m_scene != null)
            {
                for(int i = 0; i < m_result.Count; i++)
                {
                     Character beAttackCharacter = (Character)m_scene.turnbasedMultiController.GetActor(m_result[i].code);
                    if(beAttackCharacter != null)
                    {
                        OnHitEffect(beAttackCharacter);
                        OnHitAnimation(beAttackCharacter);
                        OnHitDamage(beAttackCharacter, m_result[i].disHp);
                    }
                }
                BroacastSkillResult();
            }
        }

        void OnHitDamage(Character target, int disHp)
        {
            var comp = (target).props;
            if (target != null && comp != null)
            {
                // The change is added to the current HP: 100 with −30 gives 70. At 0 or below, the
                // target is sent to Dead and updated at once, unless it is already dead.
                int newHP = comp.GetBaseProp<int>(RolebaseAttribute.Hp) + disHp;
                comp.SetBaseProp(RolebaseAttribute.Hp, newHP);
                comp.EmitHpMesg(int.MaxValue);
                EntityFSM stateMachine = target.fsm;
                if (newHP <= 0)
                {
                    if (stateMachine != null)
                    {
                        EntityFState state = stateMachine.GetCurrentState();
                        if (state == null || state.GetId() != (uint)EntityState.Dead)
                        {
                            stateMachine.TransTo((uint)EntityState.Dead);
                            stateMachine.Update(0);
                        }
                    }
                }
            }
        }

        void OnHitAnimation(Character target)
        {
            if(target != null)
            {
                if (target.fsm != null)
                {
                    target.fsm.TryTransTo(EntityState.SimpleBeAttacked);
                }
            }
        }
        void OnHitEffect(Character target)
        {
            if (target != null)
            {
                uint vfxID;
                VFXHelper.PlayEntitySlotVFX(target, m_skillDef.m_beAttackSfx,m_skillDef.m_SkillBeAtkSlots, out vfxID, true,null, m_skillEffectSpeedScale, m_skillDef.m_beAttackSfxScal);
                m_vfxIds.Add(vfxID);
                PlayBeAtkSound(m_skillEffectSpeedScale);
            }
        }

        /// <summary>
        /// The sound plays only if the skill has a missile sound, fewer Missile-tagged sounds than
        /// the cap are playing (or the owner is local), and the owner's model LOD is at most
        /// Default. The configured delay is multiplied by 0.001, so 250 becomes 0.25.
        /// </summary>
        bool PlayMissileSound(float speedScale = 1.0f)
        {
            if (owner.transform != null && !string.IsNullOrEmpty(m_skillDef.m_sfxCfg.MissileSound))
            {
                uint count = UniSoundSystem.sharedInstance.GetTaggedItemCount((uint)Game.Sound.ChannelTag.Missile);
                if (count < Game.Sound.GlobalSoundSetup.missileSoundMaxNum || owner.IsLocal())
                {
                    Vector3 myPos = owner.transform.position;
                    if ((int)(owner.modelLOD) <= (int)ModelLODLevel.Default)
                        return UniSoundSystem.sharedInstance.PostSFX3d(m_skillDef.m_sfxCfg.MissileSound, ref myPos, (float)m_skillDef.m_sfxCfg.MissileDelay * 0.001f, speedScale, (uint)Game.Sound.ChannelTag.Missile);
                }
            }
            return false;
        }

        /// <summary>
        /// This uses the same gating as the missile sound, but counts Beatk-tagged sounds against
        /// the missile-sound cap.
        /// </summary>
        bool PlayBeAtkSound(float speedScale = 1.0f)
        {
            if (owner.transform != null && !string.IsNullOrEmpty(m_skillDef.m_sfxCfg.BeAtkSound))
            {
                uint count = UniSoundSystem.sharedInstance.GetTaggedItemCount((uint)Game.Sound.ChannelTag.Beatk);

                if (count < Game.Sound.GlobalSoundSetup.missileSoundMaxNum || owner.IsLocal())
                {
                    Vector3 myPos = owner.transform.position;
                    if ((int)(owner.modelLOD) <= (int)ModelLODLevel.Default)
                        return UniSoundSystem.sharedInstance.PostSFX3d(m_skillDef.m_sfxCfg.BeAtkSound, ref myPos, (float)m_skillDef.m_sfxCfg.BeAtkDelay * 0.001f, speedScale, (uint)Game.Sound.ChannelTag.Beatk);
                }
            }
            return false;
        }
    }

}
