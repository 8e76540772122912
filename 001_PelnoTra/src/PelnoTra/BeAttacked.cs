/*
 * Plays an entity's reaction to an attack. OnEnable does nothing when the pfsm has the Altitude
 * transaction state. Otherwise it reads an attack-result flag word from the command, maps it to a
 * clip name and may play a hurt sound for the local player. It then loops the chosen clip with a
 * 0.2 s fade, falling back to "hit" when the entity lacks that clip. The state lasts one length of
 * the clip.
 */
using System;
using UnityEngine;
using PelroTo;
using PelnoTra;

namespace PelnoTra
{
    public class BeAttacked : TransitionState
    {
        string m_animName = string.Empty;
        public BeAttacked()
            : base(EntityState.BeAttacked, EntityState._Begin)
        {

        }

        protected override float GetTransitionTime()
        {
            // The state lasts one full length of the chosen clip, even though the clip is played
            // looping.
            float transTime = bww.animation.GetClipLength(m_animName);
            return transTime;
            
        }

        protected override void OnDisable()
        {
        }

        protected override bool OnEnable()
        {
            // In that case OnEnable returns true without choosing a clip, playing a sound or
            // starting an animation.
            if (bww.pfsm.IsExistState((uint)ActivityState.Transaction, (uint)ECharMajorState.Altitude))
                return true;

            m_animName = string.Empty;
            if (m_cmd != null)
            {
                // player receive attack result and play defaut anim
                uint attackResult = 0;
                using (DataReader rd = m_cmd.CreateReader())
                {
                    attackResult = rd.Read<uint>();
                }

                // Flags are checked in priority order, so a result carrying both Hit and Dodge
                // plays "hit". Parry and Block both map to "block".
                if (CombatUtil.HasAttackResultFlag(attackResult, CombatUtil.AttackResultType.Hit))
                {
                    m_animName = "hit";
                }
                else if (CombatUtil.HasAttackResultFlag(attackResult, CombatUtil.AttackResultType.Dodge))
                {
                    m_animName = "dodge";
                }
                else if (CombatUtil.HasAttackResultFlag(attackResult, CombatUtil.AttackResultType.Parry))
                {
                    m_animName = "block";
                }
                else if (CombatUtil.HasAttackResultFlag(attackResult, CombatUtil.AttackResultType.Block))
                {
                    m_animName = "block";
                }
            }

            PlayerBeAttackSound();

            
            // The first pass tries the chosen clip. If that clip is missing, the name becomes
            // "hit" and the second pass tries that. If "hit" is also missing, nothing plays, and
            // an empty name skips both passes.
            for (int i = 0; i < 2; ++i)
            {
                if (m_animName != string.Empty)
                {
                    if (bww.animation.HasClip(m_animName))
                    {
                        bww.Play(m_animName, WrapMode.Loop, true, 0.2f);
                        break;
                    }
                    else
                    {
                        m_animName = "hit";
                    }
                }
            }
            return true;

        }

        /// <summary>
        /// Only the local player gets this sound. It also requires that no MainPlayerBAtk sound is
        /// playing and that the model LOD is 0. The sound is the career's be-attacked sound, played
        /// with the chance set by the global setup entry.
        /// </summary>
        void PlayerBeAttackSound()
        {
            if (bww != null && bww.scene != null && bww == bww.scene.GetLocalPlayer())
            {
                if (bww.props != null)
                {
                    uint existCount = UniSoundSystem.sharedInstance.GetTaggedItemCount((uint)Game.Sound.ChannelTag.MainPlayerBAtk);
                    if (existCount == 0)
                    {
                        Character bwwCharacter = bww as Character;
                        if ((int)bwwCharacter.modelLOD == 0 && bwwCharacter != null)
                        {
                            int career = bwwCharacter.props.GetBaseProp<int>(RolebaseAttribute.Career);
                            Database.GlobalSetup rate = Database.GlobalSetup.Get(Game.Sound.GlobalSoundSetup.playerHitSoundKey);
                            if (rate != null)
                            {
                                float rateTemp = rate.setpara.Get<float>(0);
                                // Integer Random.Range excludes its maximum, so rd is one of 0.1 …
                                // 0.9. A rate of 0.3 therefore plays on 3 of 9 values.
                                float rd = UnityEngine.Random.Range(1, 10);
                                rd = rd / 10;
                                if (rd <= rateTemp)
                                {
                                    Vector3 myPos = bwwCharacter.transform.position;
                                    string name = EventSound.GetBeAttackSoundPath(career);
                                    UniSoundSystem.sharedInstance.PostSFX3d(name, ref myPos, 0.0f, 1.0f, (uint)Game.Sound.ChannelTag.MainPlayerBAtk);
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
