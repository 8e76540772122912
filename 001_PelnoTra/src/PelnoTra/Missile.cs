/*
 * Fires a single missile at the skill's target on the missile frame and applies damage when the
 * missile lands. Timing follows the melee state: the attack animation is fitted to the state's
 * duration, and after a Spell the FSM timing is reset and the follow-up message sent. Uninitialize
 * comes from MissleState, so cleanup can wait until the missile has finished, and the landing
 * callback runs any deferred cleanup. Linked skills apply damage only at landing, while unlinked
 * ones apply it as numerical results arrive.
 */
using System;
using UnityEngine;
using PelroTo;
using PelroTo.VFX;

namespace PelnoTra
{
	public class Missile : MissleState
	{
        float m_duration = 0;
        bool m_isSpell = false;
		public Missile(Skill si) : base (si)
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
        /// <summary>
        /// Clears this class's fields after the base reset; MissleState calls this only when
        /// cleanup actually happens, not on every Uninitialize call.
        /// </summary>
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
        public override float GetDurationTime(SkillState skillstate)
        {
            var ret = base.GetDurationTime(skillstate);
            var prevState = skill.GetPrevState(skillstate);
            // Records whether a Spell preceded this state; this decides where hit effects are
            // played.
            if (prevState is Spell) { m_isSpell = true; }
            return ret;
        }
        public override void OnEnable()
        {
            base.OnEnable();
            //播放攻击动作
            var speedScale = skill.PlayAnimationWithCustomSpeedScale(this, skillDef.m_action,WrapMode.ClampForever, m_duration - 0.1f);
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


		public override void OnBegin ()
		{
            if (skill != null && skillDef != null && owner != null)
            {
                if (String.IsNullOrEmpty(skillDef.m_attackSfx))
                {
                    return;
                }
                // The effect is aimed along the direction to the selected target on the horizontal
                // plane.
                var mPos = owner.GetCurSelectedTargetDirectionXOZ(SlotTool.Slot.Hit);
                VFXHelper.PlayEntitySlotsVFX(owner, skillDef.m_attackSfx, skillDef.m_attackSfxSlots, ref skill.m_vfxIds, true, mPos, skill.GetAnimationSpeed(skillDef.m_action, this), skillDef.m_attackSfxScal);
            }
        }
		public override void OnMissile ( int index)     //飞行道具的
		{
			// hitCount is raised at launch, so by the time the missile lands one more damage entry
			// is allowed.
			skill.hitCount ++;
            VFXMissile missileEffect = PlayMissile(skillDef, owner , skill.target);
            if (missileEffect != null)
            {
                // The landing work only runs while missleFinished is false.
                missileEffect.onFinish = (sfx) =>
                {
                    if(missleFinished == false)
                    {
                        // On landing, the order is: hit frame handling, hit effects unless a Spell
                        // preceded, hit VFX, buffs, damage, then OnFinish. If Uninitialize was
                        // called while the missile flew, it runs now.
                        base.OnHit(index);
                        if (m_isSpell == false)
                        {
                            PlayOnHitEffect(skill.target);
                        }
                        skill.PlayHitVFX(skill.target, index);
                        skill.OnTriggerBuffEffect();
                        OnHitDamage();
                        OnFinish();
                        if (markUninitialize) { Uninitialize(); }
                    }
                };
            }
        }
        void PlayOnHitEffect(Character target)
        {
            OnHitEffect();
            PlayDyingEffect(target);
            DisplayOffsetEffect();
        }
        void OnHitEffect()
        {
            if (skill.target != null)
            {
                uint beAtkVfxId;
                VFXHelper.PlayEntitySlotVFX(skill.target, skillDef.m_beAttackSfx, skillDef.m_SkillBeAtkSlots, out beAtkVfxId, true, null, 1.0f, skillDef.m_beAttackSfxScal);
                skill.m_vfxIds.Add(beAtkVfxId);
                skill.PlayBeAtkSound(1.0f);
            }
        }
        /// <summary>
        /// Applies cached damage directly rather than through the queue. Unlinked skills jump to
        /// the last entry and apply it once; for example, 4 entries set excuted to 3 and leave it
        /// at 4, so later calls skip it. Linked skills apply one entry per call while excuted is
        /// below hitCount.
        /// </summary>
        void OnHitDamage()
        {
            if (owner == null || owner.skillCache == null || skill == null)
            {
                return;
            }
            var nresultlist = owner.skillCache.GetAttackResultExCache(skill.instId);
            for (var i = 0; nresultlist != null && i < nresultlist.Count; ++i)
            {
                var nresult = nresultlist[i];
                if (nresult != null && owner != null && nresult.result != null)
                {
                    var m_result = nresult.result;
                    if (skill.linkToAction == false && m_result.m_damageHp != null)
                    {
                        var lastIndex = m_result.m_damageHp.Count <= 1 ? 0 : m_result.m_damageHp.Count - 1;
                        if (nresult.excuted <= lastIndex)
                        {
                            nresult.excuted = lastIndex;
                            PlayOnHitWithResult(m_result);
                            owner.OnHandleAttackResult(nresult, nresult.excuted);
                            nresult.excuted++;
                        }
                    }
                    else if (nresult.excuted < skill.hitCount)
                    {
                        PlayOnHitWithResult(m_result);
                        owner.OnHandleAttackResult(nresult, nresult.excuted);
                        nresult.excuted++;
                    }
                }
            }
        }
        void PlayOnHitWithResult(GS2U_AttackResultHandled ar)
        {
            // After a Spell, hit effects play here with the damage, and only for the result aimed
            // at the current target.
            if (ar != null && m_isSpell && skill.target != null && skill.target.code == ar.m_targetCode)
            {
                PlayOnHitEffect(skill.target);
            }
        }
		public override void OnNumericalResultRecv (int index)
		{
			// Linked skills wait for the missile to land before applying damage.
			if(skill.linkToAction == false)
			{
				OnHitDamage();
			}
		}
	}
}
