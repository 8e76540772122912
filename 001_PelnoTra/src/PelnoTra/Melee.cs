/*
 * Plays a melee attack whose damage lands on animation hit frames. Initial fixes the state's
 * duration, and the attack animation is stretched to fit it. Each OnHit counts a hit and queues
 * the application of cached damage entries up to that count. When the previous state was a Spell,
 * OnEnable restarts the skill's FSM timing and sends the follow-up skill message. In that case hit
 * effects play with the damage results rather than on the hit frame.
 */
using System;
using UnityEngine;
using PelroTo;
using PelroTo.VFX;

namespace PelnoTra
{
	public class Melee : SkillState
	{
		/// <summary>
		/// Duration computed in Initial; the animation is fitted to 0.1 s less than this.
		/// </summary>
		float m_duration = 0;
        /// <summary>
        /// True when a Spell state precedes this one; this decides where hit effects are played.
        /// </summary>
        bool m_isSpell = false;

		public Melee(Skill si) : base (si)
		{
		}

		public override void Initialize (Skill si)
		{
			base.Initialize (si);
		}

		public override bool Uninitialize()
		{
			var ret = base.Uninitialize();
			m_duration = 0;
            m_isSpell = false;
			return ret;
		}

		public override void Initial()
		{
			m_duration = GetDurationTime(this);
			SetPeriod(m_duration);
		}
        public override float GetDurationTime(SkillState state)
        {
            var ret = base.GetDurationTime(state);
            var prevState = skill.GetPrevState(state);
            // m_isSpell is set here as a side effect, so Initial must run before OnEnable and
            // OnHit depend on it.
            if (prevState is Spell) { m_isSpell = true; }
            return ret;
        }
        public override void OnEnable()
		{
            base.OnEnable();
			if (skill != null && skill.skillDef != null)
			{
                //播放攻击动作
                var speedScale = skill.PlayAnimationWithCustomSpeedScale(this, skill.skillDef.m_action, WrapMode.ClampForever, m_duration - 0.1f);
			    skill.PlayActionSound(speedScale);
			    skill.ResetAnimationLength(this,m_duration - 0.1f);
                skill.PlayCast_CameraShake(skill.target);
                if (skill.prevState is Spell)
                {
                    // Following a Spell, the skill's FSM period and timer restart from this
                    // state's period.
                    skill.ResetCurrFsmPeriod(period);
                    skill.ResetCurrFsmTime();
                    skill.SendSkillSecond();
                }
			}
		}

		public override void OnTick(float dt)
		{
            base.OnTick(dt);
		}
		
		public override void OnDisable()
		{
			skill.MarkToDelete();
			base.OnDisable();
		}
	
		public override bool IsFinish()
		{
			return base.IsFinish();
		}

		//帧数到的时候启动,播放攻击特效
		public override void OnBegin ()
		{
            // The attack effect plays at the animation's speed so it stays in step with the scaled
            // clip.
            VFXHelper.PlayEntitySlotsVFX(owner, skillDef.m_attackSfx, skillDef.m_attackSfxSlots,ref skill.m_vfxIds, true, null, skill.GetAnimationSpeed(skillDef.m_action, this), skillDef.m_attackSfxScal);
        }
        void PlayOnHitEffect(Character target,int index)
        {
            PlayHitVfx(index);
            PlayDyingEffect(target);
            DisplayOffsetEffect();
        }
		public override void OnHit (int index)
		{
			base.OnHit (index);
            // hitCount is raised before damage is queued, which lets linked results apply one more
            // entry.
            skill.hitCount++;
            if (skill.target != null &&  owner!= null && owner.skillCache != null)
            {
                var target = skill.target;
                var resultTargetLifeIndex = owner.skillCache.GetAttackResultTargetLifeIndex(skill.instId,index);
				// A hit only leads to damage when the cached result at this index targets the
				// current target's lifeIndex.
				if (resultTargetLifeIndex == target.lifeIndex) {
                    // Without a preceding Spell, hit effects are queued here; otherwise
                    // PlayOnHitWithResult plays them with the damage.
                    if (m_isSpell == false)
                    {
                        skill.QueueAction(() =>
                        {
                            PlayOnHitEffect(skill.target, index);
                            return true;
                        });
                    }
					OnHitDamage ();
				}
            }
		}

        void PlayHitVfx(int index)
        {
            if (skill.target != null)
            {
                uint beAtkVfxId = 0;
                VFXHelper.PlayEntitySlotVFX(skill.target, skillDef.m_beAttackSfx, skillDef.m_SkillBeAtkSlots, out beAtkVfxId, false, null, 1.0f, skillDef.m_beAttackSfxScal);
                if (beAtkVfxId != 0)
                {
                    skill.m_vfxIds.Add(beAtkVfxId);
                }
                skill.PlayHitVFX(skill.target,index);
                skill.PlayBeAtkSound(1.0f);
            }
        }

		void OnHitDamage()
		{
            // The work is queued on the skill. The queued action returns true on the early exit
            // and after the loop, and false when no results are cached yet.
            skill.QueueAction(() => { 
			if(owner == null || owner.skillCache == null)
			{
                    return true;
			}
			var nresultlist = owner.skillCache.GetAttackResultExCache(skill.instId);
			if(nresultlist == null || nresultlist.Count == 0)
			{
                        return false;
			}
			for(var i = 0; i < nresultlist.Count; ++i)
			{
				var nresult = nresultlist[i];
				var m_result = nresult.result;
				// Only results recorded with the owner's current lifeIndex are applied.
				if(m_result != null &&  owner != null && m_result.m_userLifeIndex == owner.lifeIndex  &&  nresult != null && owner != null && m_result != null) 
					{
                    // Unlinked skills jump straight to the last entry and apply it once; the check
                    // against lastIndex stops a later call from applying it again.
                    if(skill.linkToAction == false && m_result.m_damageHp != null)
                    { 
                        var lastIndex = m_result.m_damageHp.Count <= 1 ? 0 : m_result.m_damageHp.Count - 1;
                        if (nresult.excuted <= lastIndex)
                        {
                            nresult.excuted = lastIndex;
							PlayOnHitWithResult(m_result);
							owner.OnHandleAttackResult(nresult,nresult.excuted);
							nresult.excuted++;
                        }
					}
				 	else if(nresult.excuted < skill.hitCount) 
					{ 
						// Linked skills apply one entry per call while excuted is below hitCount,
						// so each frame hit releases one entry per result.
						PlayOnHitWithResult(m_result);
						owner.OnHandleAttackResult(nresult,nresult.excuted);
						nresult.excuted++;
					}
					}
				}
                    return true;
                });
        }

        void PlayOnHitWithResult(GS2U_AttackResultHandled ar)
        {
            // Effects play only after a Spell, and only for the result aimed at the current
            // target.
            if (ar != null && m_isSpell && skill.target != null && skill.target.code == ar.m_targetCode)
            {
                PlayOnHitEffect(skill.target, 0);
            }
        }

		public override void OnNumericalResultRecv (int index)
		{
			// Server results go through the same queued application, so on linked skills they
			// apply entries only up to the hits already counted.
			OnHitDamage();
		}
	}
}
