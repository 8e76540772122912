/*
 * Fires one missile at each target listed in the skill's target result and applies damage per
 * target as each missile lands. Animation timing and Spell handling match the single-missile
 * state. Cleanup comes from MissleState, so a deferred Uninitialize runs in a landing callback
 * once the mark is set. hitCount rises once per launched missile, and each target's damage is read
 * from cached results matched by target code. Unlinked skills also apply every target's last
 * damage entry as numerical results arrive.
 */
using System;
using UnityEngine;
using PelroTo;
using PelroTo.VFX;

namespace PelnoTra
{
	public class MultTarget : MissleState
	{
        float m_duration = 0;
        /// <summary>
        /// Records whether a Spell preceded this state; this decides where hit effects are played.
        /// </summary>
        bool m_isSpell = false;
		public MultTarget(Skill si) : base (si)
		{
		}

		public override void Initialize (Skill si)
		{
			base.Initialize (si);
		}

		public override bool Uninitialize()
		{
			return base.Uninitialize();
		}
        protected override bool UninitializeReal()
        {
            var ret = base.UninitializeReal();
            m_duration = 0;
            m_isSpell = false;
            return ret;
        }

        public override void Initial()
		{
            m_duration = GetDurationTime(this);
            SetPeriod(m_duration);
		}

		public override float GetDurationTime(SkillState skillState)
		{
			var ret = base.GetDurationTime(skillState);
            // Computing the duration also sets m_isSpell as a side effect, so Initial must run
            // before the other handlers rely on it.
            var prevState = skill.GetPrevState(this);
            if (prevState is Spell) { m_isSpell = true; }
			return ret;
        }
        public override void OnEnable()
        {
            base.OnEnable();
            // The animation is fitted to 0.1 s less than the duration; after a Spell the FSM
            // timing is reset and the follow-up message sent.
            var speedScale = skill.PlayAnimationWithCustomSpeedScale(this, skillDef.m_action, WrapMode.ClampForever, m_duration - 0.1f);
            skill.ResetAnimationLength(this,m_duration - 0.1f);
            skill.PlayActionSound(speedScale);
            if (skill.prevState is Spell)
            {
                skill.ResetCurrFsmPeriod(period);
                skill.ResetCurrFsmTime();
                skill.SendSkillSecond();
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

		//播放攻击特效
		public override void OnBegin ()
        {
            if (String.IsNullOrEmpty(skillDef.m_attackSfx))
            {
                return;
            }
            if (owner != null)
            {
                // The effect is aimed along the direction to the selected target on the horizontal
                // plane.
                var mPos = owner.GetCurSelectedTargetDirectionXOZ(SlotTool.Slot.Hit);
                VFXHelper.PlayEntitySlotsVFX(owner,skillDef.m_attackSfx, skillDef.m_attackSfxSlots, ref skill.m_vfxIds, true, mPos, skill.GetAnimationSpeed(skillDef.m_action, this), skillDef.m_attackSfxScal);
            }
        }

		public override void OnMissile ( int index)     //飞行道具
		{
			// Nothing is launched without a target result or with an empty target list.
			if(skill != null && skill.targetResult != null)
			{
				var r = skill.targetResult;
				if(r != null && r._targetCodeList != null && r._targetCodeList.Count > 0)
                {
					var targetCodeList = r._targetCodeList;
					if(targetCodeList != null)
                    {
						// Missile index i pairs with the i-th target code; three codes launch
						// missiles 0, 1 and 2.
						for(var i = 0; i < targetCodeList.Count; ++i)
                        {
							MissileTarget(i, targetCodeList[i]);
                        }
                    }
                }
			}
		}

		public void MissileTarget(int index, ulong tagertCode)
		{
            if (owner == null || owner.scene == null)
            {
                return;
            }
            var tagert = owner.scene.Find<Character>(tagertCode);
            // A target not found in the scene gets no missile and does not raise hitCount.
            if (tagert == null)
            {
                return;
            }
            // hitCount is shared across all targets, so with three targets found it is already 3
            // before any missile lands. On linked skills, each landing still applies at most one
            // entry for its own target.
            skill.hitCount++;
            VFXMissile missileEffect = PlayMissile(skillDef, owner, tagert);
            if (missileEffect != null)
            {
                missileEffect.onFinish = (sfx) =>
                {
                    base.OnHit(index);
                    if (m_isSpell == false)
                    {
                        PlayOnHitEffect(tagert);
                    }
                    skill.OnTriggerBuffEffect();
                    skill.PlayHitVFX(tagert, index);
                    OnHitDamage(tagert);
                    OnFinish();
                    // Each landing calls OnFinish and, if cleanup was deferred, retries
                    // Uninitialize.
                    if (markUninitialize) { Uninitialize(); }
                };
            }
		}
        void PlayOnHitEffect(Character target)
        {
            OnHitEffect(target);
            PlayDyingEffect(target);
            DisplayOffsetEffect();
        }
        void OnHitEffect(Character target)
        {
			if(target != null)
            {
                uint beAtkVfxId;
                VFXHelper.PlayEntitySlotVFX(target, skillDef.m_beAttackSfx, skillDef.m_SkillBeAtkSlots, out beAtkVfxId, true, null, 1.0f, skillDef.m_beAttackSfxScal);
                skill.m_vfxIds.Add(beAtkVfxId);
                skill.PlayBeAtkSound(1.0f);
            }
           
        }
		/// <summary>
		/// With isAll the target filter is off; without it, a null target means there is nothing to
		/// do. The work is queued on the skill, and the queued action returns true on every path.
		/// </summary>
		void OnHitDamage(Character target, bool isAll = false)
		{
			if(target == null && !isAll)
			{
				return;
			}

            skill.QueueAction(() => { 
			if(owner == null || owner.skillCache == null)
			{
                    return true;
			}
			var nresultlist = owner.skillCache.GetAttackResultExCache(skill.instId);
				if(nresultlist != null)
				{
    			for(var i = 0; i < nresultlist.Count; ++i)
    			{
    				var nresult = nresultlist[i];
					if(nresult != null && nresult.result != null && owner != null && owner.scene != null)
					{
						// A null target only reaches here with isAll, and then it matches every
						// result.
						if(target == null || target.code == nresult.result.m_targetCode)
						    {
                            if (skill.linkToAction == false && nresult.result.m_damageHp != null)
                            {
                                // Unlinked skills jump to the last entry and apply it once; for
                                // example, 2 entries set excuted to 1, then to 2.
                                var lastIndex = nresult.result.m_damageHp.Count <= 1 ? 0 : nresult.result.m_damageHp.Count - 1;
                                if (nresult.excuted <= lastIndex)
                                {
                                    nresult.excuted = lastIndex;
									PlayOnHitWithResult(nresult.result);
									owner.OnHandleAttackResult(nresult,nresult.excuted);
									nresult.excuted++;
                                }
							}
						 	else if(nresult.excuted < skill.hitCount) 
							{ 
								// Linked skills apply one entry per call while excuted is below
								// the shared hitCount.
								PlayOnHitWithResult(nresult.result);
								owner.OnHandleAttackResult(nresult,nresult.excuted);
								nresult.excuted++;
							}
						}
    				}
                }
					}
                    return true;
                });
        }

        void PlayOnHitWithResult(GS2U_AttackResultHandled ar)
        {
            if (ar != null && m_isSpell && owner != null && owner.scene != null)
            {
                // The target is looked up from the result's code, so effects land on whichever
                // target the result names.
                var target = owner.scene.Find<Character>(ar.m_targetCode);
                PlayOnHitEffect(target);
            }
        }
		public override void OnNumericalResultRecv (int index)
		{
			if (skill.linkToAction == false)
			{
				// Unlinked results apply damage for all targets at once; linked skills wait for
				// each missile to land.
				OnHitDamage(null, true);
			}
		}
	}
}
