/*
 * Three skill states that run parts of a skill's lifecycle, each reading the skill, owner and
 * skill definition held by its base class. SubInstant runs for the length of the skill's animation
 * and plays the attack effect at a timed point. It applies attack results, both those cached
 * before it was enabled and those that arrive while it is active. A result goes through a missile
 * when the definition names a missile effect, and through direct melee handling otherwise.
 * Traction extends Guide with a beam effect whose penetration mode follows the target search type,
 * and stops its per-target hit effects when disabled. TransformModel reports itself finished at
 * once and marks its skill for deletion when disabled.
 */
using UnityEngine;
using PelnoTra;
using PelroTo;
using System.Collections.Generic;

namespace PelnoTra
{
    public class SubInstant : SkillState
    {
        /// <summary>
        /// Period length in seconds. GetDurationTime refreshes it from the animation time and
        /// OnEnable reads it for effect timing; Uninitialize resets it to 1.
        /// </summary>
        float m_durationTime = 1.0f;
        public SubInstant( Skill si ) :
        base( si )
        {}
        
        public override void Initialize( Skill si )
        {
            base.Initialize( si );
        }

        public override bool Uninitialize()
        {
            bool result = base.Uninitialize();
            
            // Restores the default so that a state with no skill reports 1 second again rather
            // than the last animation length.
            m_durationTime = 1.0f;
            
            return result;
        }

        public override void Initial()
        {
            // GetDurationTime also stores the value in m_durationTime, which OnEnable later uses
            // to scale the attack effect time.
            SetPeriod( GetDurationTime(this) );
        }
        
        /// <summary>
        /// With no skill, the last stored value is returned, which is 1.0 unless an earlier call
        /// overwrote it.
        /// </summary>
        public override float GetDurationTime( SkillState skillState )
        {
            if ( skill != null )
            {
                m_durationTime = skill.GetAnimationTime( skillState );
            }
            
            return m_durationTime;
        }
        public override void OnEnable()
        {
            base.OnEnable();
            
            // The attack effect time is in milliseconds. It is converted to seconds and divided by
            // the period, so 300 ms over a 1.5 s period passes 0.2. The check on the period keeps
            // the division away from zero.
            if ( m_durationTime > 0 && skillDef.m_attackSfxTime > 0)
            {
                PelroTo.VFX.VFXHelper.PlayEntitySlotsVFX( owner, skillDef.m_attackSfx,skillDef.m_attackSfxSlots,
                                                          ref skill.m_vfxIds, true, null, skillDef.m_attackSfxTime / 1000.0f / m_durationTime, skillDef.m_attackSfxScal);
            }
            
            // Results cached under this skill instance's id are replayed in order. Each non-null
            // result takes the same route as OnNumericalResultRecv: missile if a missile effect is
            // defined, melee otherwise.
            if ( owner != null && owner.skillCache != null )
            {
                var cache = owner.skillCache.GetAttackResultExCache(skill.instId);
                if ( cache != null )
                {
                    // An empty cache ends OnEnable here.
                    if ( cache == null || cache.Count == 0)
                        return;
                    for (int i = 0; i < cache.Count; ++i)
                    {
                        GS2U_AttackResultEx msg = cache[i];
                        if (msg != null)
                        {
                            if (msg.result != null)
                            {
                                if (!string.IsNullOrEmpty(skillDef.m_missileSfx))
                                {
                                    OnMissile(msg);
                                }
                                else
                                {
                                    OnMelee(msg);
                                }
                            }
                        }
                    }
                }
            }

        }

        public override void OnTick(float dt)
        {
            base.OnTick(dt);
        }

        /// <summary>
        /// The skill is marked for deletion before the base class disables the state.
        /// </summary>
        public override void OnDisable()
        {
            skill.MarkToDelete();
            base.OnDisable();
        }

        public override bool IsFinish()
        {
            return base.IsFinish();
        }

        /// <summary>
        /// Handles a result that arrives while the state is active, looked up by index. A null
        /// result is ignored.
        /// </summary>
        public override void OnNumericalResultRecv(int index)
        {
            GS2U_AttackResultEx res = this.skill.GetNResult(index);
            if ( res != null )
            {
                if ( !string.IsNullOrEmpty(skillDef.m_missileSfx) )
                {
                    OnMissile(res);
                }
                else
                {
                    OnMelee( res );
                }
            }
        }

        /// <summary>
        /// Hit effects and result handling wait until the missile's onFinish fires, and are then
        /// queued on the skill. If no missile is created, nothing further happens for this result.
        /// </summary>
        public void OnMissile(GS2U_AttackResultEx msg)
        {
            if (owner != null && owner.scene != null)
            {
                Character target = owner.scene.Find<Character>(msg.result.m_targetCode);
                VFXMissile m = PlayMissile(skillDef, owner, target);
                if (m != null)
                {
                    m.onFinish = delegate(VFXBase sfx)
                    {
                        skill.QueueAction(() => {
                            OnFinish();
                            // The target is looked up again by code when the missile lands. If it
                            // is not found, the hit effects are skipped but the result is still
                            // handled below.
                            Entity tar = owner.scene.FindEntity(msg.result.m_targetCode);
                            if (tar != null)
                            {
                                uint vfxPalyerId = 0;
								PelroTo.VFX.VFXHelper.PlayEntitySlotVFX(tar, skillDef.m_beAttackSfx, skillDef.m_SkillBeAtkSlots,
                                                                         out vfxPalyerId, true, null, 1.0f, skillDef.m_beAttackSfxScal);
                                skill.m_vfxIds.Add(vfxPalyerId);
                                // The hit effect is played on the skill's current target, not on
                                // the entity found above.
                                skill.PlayHitVFX( skill.target, 0 );
                                skill.PlayBeAtkSound(1.0f);
                            }
                            if (msg != null && owner != null)
                            {
                                // The handled count is passed in and then incremented.
                                // Traction.OnMelee plays its effects only while this count is
                                // zero.
                                owner.OnHandleAttackResult(msg, msg.excuted);
                                msg.excuted++;
                            }

                            return true;
                        });
                    };
                    return;
                }
            }
        }

        /// <summary>
        /// Runs at once with no missile. Effects play only if the target is found, but the result
        /// is handled whenever the owner has a scene.
        /// </summary>
        public void OnMelee(GS2U_AttackResultEx msg)
        {
            if (owner != null && owner.scene != null)
            {
                Entity tar = owner.scene.FindEntity(msg.result.m_targetCode);
                if (tar != null)
                {
                    uint vfxPalyerId = 0;
					PelroTo.VFX.VFXHelper.PlayEntitySlotVFX(tar, skillDef.m_beAttackSfx, skillDef.m_SkillBeAtkSlots,
                                                            out vfxPalyerId, true, null, 1.0f, skillDef.m_beAttackSfxScal);
                    // The hit effect id joins the skill's effect id list next to the attack effect
                    // ids.
                    skill.m_vfxIds.Add(vfxPalyerId);
                    skill.PlayHitVFX( tar as Character, 0 );
                    skill.PlayBeAtkSound(1.0f);
                }
            
                if (msg != null)
                {
                    owner.OnHandleAttackResult(msg, msg.excuted);
                    msg.excuted++;
                }
            }
            
        }

    }

    public class Traction : Guide
    {

        const int excutedTimes = 3;
        /// <summary>
        /// Parallel lists: the hit effect id at index i belongs to the entity code at the same
        /// index. OnMelee adds to both together, and OnDisable walks them together.
        /// </summary>
        List<uint> m_beAtkVfxIds;
        List<ulong> m_beAtcCodes;

        uint m_vfxId;
        VFXEffectTraction m_vfxTraction;
        
        bool m_firstFinishState;

        public Traction( Skill si ) :
        base( si )
        {
            m_beAtkVfxIds = new List<uint>();
            m_beAtcCodes = new List<ulong>();
        }
        
        public override void Initialize( Skill si )
        {
            base.Initialize( si );
        }

        public override bool Uninitialize()
        {
            bool result = base.Uninitialize();
            
            m_beAtkVfxIds.Clear();
            m_beAtcCodes.Clear();
            
            m_vfxId = 0;
            
            return result;
        }

        /// <summary>
        /// For the local player only, a break flag on the controller's blackboard finishes the
        /// state and deletes the skill. The flag is then cleared so later ticks do not act on it
        /// again.
        /// </summary>
        public override void OnTick(float dt)
        {
            base.OnTick(dt);
            
            if ( owner != null && owner.IsLocalPlayer() && owner.actionCmdController != null)
            {
                var player = owner.actionCmdController as PlayerController;
                if (player != null && player.blackboard != null)
                {
                    PelnoTra.PlayerBT.Blackboard b = player.blackboard;
                    if ( b.breakSkillFlag )
                    {
                        FinishState();
                        skill.MarkToDelete();
                        b.Write_BreakSkillFlag( false );
                    }
                }
            }
        }
        
        public override void OnEnable()
        {
            m_firstFinishState = true;
            
            base.OnEnable();
            
            skill.PlayAbsorbSound( 1.0f );

            // The beam is created only when an absorb effect is configured and the skill has a
            // target.
            if ( !string.IsNullOrEmpty(skillDef.m_absorbSfx) &&  skill.target != null) 
            {
                BeginTractionVfx( skill.target );
            }
        }

        /// <summary>
        /// The beam mode follows the search type. Line rectangle gives a penetrating beam aimed at
        /// the target, limited to range plus AoE range, so 8 and 4 give 12. Rectangle gives a
        /// penetrating beam with no target. Circle or None gives a non-penetrating beam from owner
        /// to target. Any other type gets no beam, and every branch needs an action controller.
        /// </summary>
        void BeginTractionVfx( Character target)
        {
            if ( skillDef.m_targetSearchType == TargetSearchType.EnemyLineRectangleAOE)
            {
                float length = skillDef.m_range + skillDef.m_aoeRange;
                if (owner != null && owner.actionCmdController != null)
                {
                    SetPenetrate( length, target );
                }
            }
            else if ( skillDef.m_targetSearchType == TargetSearchType.EnemyRectangleAOE)
            {
                float length = skillDef.m_range + skillDef.m_aoeRange;
                if (owner != null && owner.actionCmdController != null)
                {
                    SetPenetrate( length, null );
                }
            }
            else if ( skillDef.m_targetSearchType == TargetSearchType.EnemyCircleAOE || skillDef.m_targetSearchType == TargetSearchType.None ) 
            {
                if (owner != null && owner.actionCmdController != null)
                {
                    SetUnPenetrate( target );
                }
            }
        }

        public override void OnTargetResultRecv()
        {
            base.OnTargetResultRecv();
        }
        
        void SetUnPenetrate( Character target )
        {
            // The effect and its id are both kept: OnDisable uses the id to stop the effect and
            // the reference to reset its length.
            m_vfxTraction = PelroTo.VFX.VFXHelper.PlayEntitySlotMissile<VFXEffectTraction>( owner, skillDef.m_absorbSfx, skillDef.m_absorbSlot,
                                                                                             out m_vfxId, true, 1.0f, skillDef.m_absorbSfxScal);
            if ( m_vfxTraction != null )
            {
                m_vfxTraction.SetTractionType(VFXEffectTraction.TractionType.Unpenetrate);
                if ( target != null && target.transform != null && owner != null && owner.transform != null )
                {
                    m_vfxTraction.SetTarget( owner.transform, target.transform );
                }
            }
        }
        
        void SetPenetrate( float maxLineLength, Character target  )
        {
            m_vfxTraction = PelroTo.VFX.VFXHelper.PlayEntitySlotMissile<VFXEffectTraction>( owner, skillDef.m_absorbSfx, skillDef.m_absorbSlot,
                                                                                             out m_vfxId, true, 1.0f, skillDef.m_absorbSfxScal);
            if ( m_vfxTraction != null )
            {
                m_vfxTraction.SetTractionType(VFXEffectTraction.TractionType.Penetrate);
                if ( target != null && target.transform != null && owner != null && owner.transform != null )
                {
                    m_vfxTraction.SetTarget( owner.transform, target.transform );
                }
                // The maximum length is set even when no target was attached.
                m_vfxTraction.SetMaxLineLength(maxLineLength);
            }
        }
   
        public override void OnDisable()
        {
            base.OnDisable();

            // Stops the hit effects of targets that are still in the scene. The id lists
            // themselves are cleared only in Uninitialize.
            if (owner != null && owner.scene != null)
            {
                for ( var i = 0; i < m_beAtkVfxIds.Count; i++ )
                {
                    Entity tar = owner.scene.FindEntity(m_beAtcCodes[i]);
                    if (tar != null && tar.vfxPlayer != null)
                    {
                        tar.vfxPlayer.Stop(m_beAtkVfxIds[i]);
                    }
                }
            }

            // A nonzero m_vfxId marks a running beam. Resetting it to zero makes a second disable
            // skip this block.
            if ( m_vfxId != 0 && skill.owner != null && skill.owner.vfxPlayer != null )
            {
                skill.owner.vfxPlayer.Stop(m_vfxId);
                m_vfxId = 0;
                m_vfxTraction.Length = 0.0f;
                m_vfxTraction.ReSetTractionLength();
            }
        }

        /// <summary>
        /// Queued on the skill. Effects play only when the result's handled count is zero. This
        /// method does not increment the count.
        /// </summary>
        public void OnMelee(GS2U_AttackResultEx msg)
        {
            skill.QueueAction(() => {

                if (owner != null && owner.scene != null)
                {
                    Entity tar = owner.scene.FindEntity(msg.result.m_targetCode);
                    if (tar != null && msg.excuted == 0)
                    {
                        uint vfxPalyerId = 0;
                        
						PelroTo.VFX.VFXHelper.PlayEntitySlotVFX(tar, skillDef.m_beAttackSfx, skillDef.m_SkillBeAtkSlots,
                                                                out vfxPalyerId, true, null, 
                                                                 1.0f, skillDef.m_beAttackSfxScal);
                        
                        m_beAtkVfxIds.Add(vfxPalyerId);
                        m_beAtcCodes.Add(msg.result.m_targetCode);
                        
                        skill.PlayHitVFX( tar as Character, 0 );
                    }
                }
                
                return true;
            });
        }
        
        /// <summary>
        /// The base class processes the result first. Traction adds its hit effects only when the
        /// skill is linked to an action.
        /// </summary>
        public override void OnNumericalResultRecv(int index)
        {
            base.OnNumericalResultRecv(index);

            GS2U_AttackResultEx res = this.skill.GetNResult(index);
            if ( res != null )
            {
                if ( skill.linkToAction )
                {
                    OnMelee(res);
                }
            }

        }
    }

    public class TransformModel : SkillState
    {
        public TransformModel( Skill skill ) :
        base(skill)
        {
        }
        
        public override void Initialize( Skill si )
        {
            base.Initialize( si );
        }
        
        public override bool Uninitialize()
        {
            return base.Uninitialize();
        }
        
        public override void Initial()
        {
            SetPeriod( GetDurationTime(this) );
        }
        
        /// <summary>
        /// Always true, so the state counts as finished whenever it is checked, regardless of the
        /// period set in Initial.
        /// </summary>
        public override bool IsFinish()
        {
            return true;
        }
        
        /// <summary>
        /// Only marks the skill for deletion; base OnDisable is not called.
        /// </summary>
        public override void OnDisable()
        {
            skill.MarkToDelete();
        }
    }
}
