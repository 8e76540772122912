/*
 * Handles a melee skill whose damage is applied as soon as the state is enabled, not on an
 * animation frame. OnEnable plays the attack effect and sound. It then applies one damage entry
 * for each cached result that matches the owner's lifeIndex. Numerical results that arrive later
 * are applied as they come.
 */
using UnityEngine;
using PelroTo;
using PelroTo.VFX;


namespace PelnoTra
{
    //立即触发的近战技能，不需要监听动作帧
	public class ImmediateMelee : SkillState
	{
		public  ImmediateMelee(Skill si) : base (si)
		{
		}

		public override void Initial()
		{
			SetPeriod(GetDurationTime (this));
		}

		public override void Initialize (Skill si)
		{
			base.Initialize (si);
		}

		public override bool Uninitialize()
		{
			return base.Uninitialize();
		}
		
		public override void OnTick(float dt)
		{
            base.OnTick(dt);
		}

		public override void OnEnable ()
		{
            // With no owner nothing runs here, not even base.OnEnable.
            if (owner != null)
            {
                base.OnEnable();
                VFXHelper.PlayEntitySlotsVFX(owner, skillDef.m_attackSfx, skillDef.m_attackSfxSlots, ref skill.m_vfxIds, true, null, 1.0f, skillDef.m_attackSfxScal);
                skill.PlayActionSound(1.0f);
                if (owner.skillCache != null)
                {
                    var nresultlist = owner.skillCache.GetAttackResultExCache(skill.instId);
                    if (nresultlist != null)
                    {
                        if (nresultlist == null || nresultlist.Count == 0)
                        {
                            return;
                        }
                        for (var i = 0; i < nresultlist.Count; ++i)
                        {
                            var nresult = nresultlist[i];
                            // Only results whose m_userLifeIndex equals the owner's lifeIndex are
                            // applied.
                            if (nresult != null && nresult.result != null && nresult.result.m_userLifeIndex == owner.lifeIndex && nresult != null && nresult.result != null)
                            {
                                OnHitDamage(nresult);
                            }
                        }
                    }
                }
            }
		}
		
		public override void OnDisable()
		{
			// The skill is marked for deletion before base cleanup, so it ends together with this
			// state.
			skill.MarkToDelete();
			base.OnDisable();
		}
	
		public override bool IsFinish()
		{
			return base.IsFinish();
		}

		public override void OnNumericalResultRecv (int index)
		{
			var result = skill.GetNResult(index);
			if (result != null && result.result != null && result.result.m_damageHp != null) 
			{
				// Unlinked skills apply only the final damage entry. With three entries, excuted
				// becomes 2, entry 2 is applied and excuted ends at 3. With zero or one entry,
				// index 0 is used.
				if(skill.linkToAction == false)
				{
				    GS2U_AttackResultHandled m_result = result.result;
				    result.excuted = m_result.m_damageHp.Count <= 1 ? 0 : m_result.m_damageHp.Count - 1;
				    if (owner != null) 
					{
					    owner.OnHandleAttackResult (result, result.excuted);
					}
				    result.excuted++;
				}
				else
				{
					// Linked skills apply the next entry in order.
					OnHitDamage(result);   
				}
			}
		}

        /// <summary>
        /// Plays the hit effect on the current target, applies the entry at the result's excuted
        /// index and then advances that index.
        /// </summary>
        void OnHitDamage(GS2U_AttackResultEx result)
        {
            if (owner == null || owner.skillCache == null)
                return;
            if (skill != null)
            {
			    skill.PlayHitVFX(skill.target, 0);
            }
            if (result != null  && owner != null)
            {//出伤害
                owner.OnHandleAttackResult(result, result.excuted);
                result.excuted++;
            }
        }
	}
}
