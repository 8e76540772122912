/*
 * Drives a skill state that hits its targets one at a time on a fixed beat and then ends. Before
 * the first attack result arrives, it only counts elapsed seconds. A local owner receives results
 * through OnNumericalResultRecv, and other owners poll the owner's skill cache in OnTick;
 * AttackResultHandle then raises the hit count, stretches the state's period and starts the beat.
 * Once started, OnTick fires OnHitTarget every m_castDuration milliseconds, then one closing
 * effect on the owner, then OnDisable. OnHit hides the owner's model and OnDisable shows it again.
 */
using UnityEngine;
using System.Collections.Generic;
using Database;
using PelroTo;
using PelroTo.VFX;

namespace PelnoTra
{
    public class Cycle : SkillState
    {
        /// <summary>
        /// Set by the first handled attack result; until then OnTick only counts time and looks for
        /// results.
        /// </summary>
        private bool m_isBegin = false;
        /// <summary>
        /// Hits played so far; OnTick compares it with m_targetCount to choose between a hit, the
        /// closing effect and the end.
        /// </summary>
        private int m_resultIndex = 0;
        /// <summary>
        /// Milliseconds carried toward the next beat; the cast duration is subtracted rather than
        /// zeroed, so leftover time rolls into the following beat.
        /// </summary>
        private float m_timeMark = 0f;
        /// <summary>
        /// Seconds spent waiting for the first result; GetDurationTime adds it so the period also
        /// covers that wait.
        /// </summary>
        private float m_timeCount = 0f;
        private bool m_isFirstResult = true;
        private float m_defaultPeriod = 2f;
        /// <summary>
        /// OnTargetResultRecv clears this to 0 and every handled result adds its damage entry
        /// count, so the value 3 only holds until a target result arrives.
        /// </summary>
        private int m_targetCount = 3;//AttackResultExLst may not revc yet TargetCount = AttackResultExLst.count -1
        public Cycle(Skill si) : base(si) { }
        public override void Initial()
        {
            // Two seconds cover the state until a result lets GetDurationTime size the period.
            SetPeriod(m_defaultPeriod);
        }
        public override void Initialize(Skill si)
        {
            base.Initialize(si);
        }
        public override bool Uninitialize()
        {
            // Every field goes back to its declared starting value, so a later Initialize starts
            // from the same state as a new instance.
            bool ret = base.Uninitialize();
            m_isFirstResult = true;
            m_isBegin = false;
            m_resultIndex = 0;
            m_timeMark = 0f;
            m_timeCount = 0f;
            m_defaultPeriod = 2f;
            m_targetCount = 3;
            return ret;
        }

		public override float GetDurationTime(SkillState skillState)
        {
            float duration = 0f;
            if (skill.targetResult != null)
            {
                // Worked example: m_targetCount 3, m_castDuration 500 ms and 0.2 s already waited
                // give (4.5 × 500) / 1000 + 0.2 = 2.45 s, so 1.5 beats are added beyond the hit
                // count.
                duration = ((m_targetCount + 1.5f) * skill.skillDef.m_castDuration) / 1000f + m_timeCount;
            }

            // Without a target result, or when the sum is exactly zero, the configured aftercast
            // time is used instead.
            if (duration == 0)
            {
                duration = _aftercast;
            }
            
            return duration;
        }

        static float _aftercast
        {
            get
            {
                // The "aftercast" setup holds milliseconds and is scaled to seconds; a missing
                // entry yields 0.
                GlobalSetup setup = GlobalSetup.Get("aftercast");
                if (setup != null)
                {
                    return setup.setpara.Get<float>(0) * 0.001f;
                }
                return 0;
            }
        }

        public override void OnEnable()
        {
            base.OnEnable();
            float duration = skill.PlayAnimation(this, skillDef.m_action, WrapMode.Once);
            skill.ResetAnimationLength(this, 0);
            skill.PlayActionSound(duration);
            // Coming from a Spell state, the FSM period and clock are restarted so this state's
            // period counts from now.
            if (skill.prevState is Spell)
            {
                skill.ResetCurrFsmPeriod(period);
                skill.ResetCurrFsmTime();
            }
        }

        public override void OnTick(float dt)
        {
            if (owner == null)
                return;
            if (m_isBegin)
            {
                // dt is in seconds; scaling by 1000 puts the mark in the same milliseconds as
                // m_castDuration.
                m_timeMark += dt * 1000;
                if (m_timeMark >= skill.skillDef.m_castDuration)
                {
                    // Beat order: hits while m_resultIndex is below m_targetCount, one closing
                    // effect on the owner when it equals it, then disable on the next beat. With 2
                    // targets: hit, hit, closing effect, disable.
                    if (m_resultIndex < m_targetCount)
                    {
                        m_timeMark -= skill.skillDef.m_castDuration;
                        OnHitTarget();
                    }
                    else if (m_resultIndex == m_targetCount)
                    {
                        m_timeMark -= skill.skillDef.m_castDuration;
                        OnHitEffect(owner.code);
                        ++m_resultIndex;
                    }
                    else
                    {
                        OnDisable();
                    }
                }
            }
            else
            {
                m_timeCount += dt;
                // Remote owners are polled here, and only the first cached result is passed on,
                // since handling it sets m_isBegin and ends this branch.
                if (!skill.owner.IsLocal())
                {
                        if (owner != null && owner.skillCache != null)
                        {
                            List<GS2U_AttackResultEx> lst = owner.skillCache.GetAttackResultExCache(skill.instId);
                            if (lst != null && lst.Count > 0)
                            {
                                AttackResultHandle(lst[0]);
                            }
                        }
                }
            }
            base.OnTick(dt);
        }

        public override void OnDisable()
        {
            if (owner != null)
            {
                // Clean-up runs only while an owner exists: the skill is marked for deletion, the
                // model hidden in OnHit is shown again and the buff keyed by this skill's ID is
                // removed.
                base.OnDisable();
                skill.MarkToDelete();
                skill.owner.model.gameObject.SetActive(true);
                owner.buffCache.DeleteBuff(skillDef.m_skillID);
            }
        }

        public override bool IsFinish()
        {
            return base.IsFinish();
        }

        public override void OnHit(int index)
        {

            if (skill.owner != null)
            {
                base.OnHit(index);

                // The owner's model stays hidden from this hit until OnDisable turns it back on.
                skill.owner.model.gameObject.SetActive(false);
            }
        }

       
        void OnHitEffect(ulong targetCode)
        {
            if (owner != null && owner.scene != null)
            {
                Character targetSelf = owner.scene.Find<Character>(targetCode);
                if (targetSelf != null)
                {
                    skill.PlayBeAtkSound(1.0f);
                    uint vfxId = 0;
                    var vfx = VFXHelper.PlayEntitySlotMissile<VFXffect>(targetSelf, skillDef.m_beAttackSfx, skillDef.m_SkillBeAtkSlots, out vfxId, false, 1f, skillDef.m_beAttackSfxScal, true, ModelLODLevel.None);
                    // Random.Range with int arguments excludes the upper bound, so the yaw is a
                    // whole number from 0 to 358 degrees.
                    var randomEuler = new Vector3(0f, Random.Range(0, 359), 0f);
                    if (vfx != null && vfx.transform != null)
                    {
                        vfx.transform.localEulerAngles = randomEuler;
                    }
                    skill.m_vfxIds.Add(vfxId);
                    skill.PlayHitVFX(targetSelf, 0);
                }
            }
        }

        void OnHitDamage(ulong targetCode, GS2U_AttackResultEx result)
        {
            // The damage runs later from the skill's action queue; the lambda returns true on
            // every path, including when the owner or cache is gone.
            skill.QueueAction(() =>
            {
                if (owner == null || owner.skillCache == null)
                {
                    return true;
                }


                List<GS2U_AttackResultEx> lst = owner.skillCache.GetAttackResultExCache(skill.instId);
                if (lst != null)
                {
                    if (result.result != null)
                    {
                        if (result.result.m_damageHp != null)
                        {
                            GS2U_AttackResultHandled result_handle = result.result;
                            // When not linked to the action, excuted jumps to the last damage
                            // entry so only that one is applied: 3 entries give excuted 2, entry 2
                            // is applied and excuted becomes 3. When linked, each call applies the
                            // next entry in order.
                            if(!skill.linkToAction)
                            {
                                //复数波及伤害平摊 到时间动作没数据 必伤后续永远不掉血
                                result.excuted = result_handle.m_damageHp.Count <= 1 ? 0 : result_handle.m_damageHp.Count - 1;
                            }
                        
                            // This bound keeps a repeated call from applying an entry past the end
                            // of m_damageHp.
                            if (result.excuted < result_handle.m_damageHp.Count)
                            {
                                owner.OnHandleAttackResult(result, result.excuted);
                                result.excuted++;
                            }
                        }
                    }
                }
                return true;
            }); //p.s 达到条件执行队列动作
           
        }

        /// <summary>
        /// Picks one cached result per beat: first one never applied at all, otherwise one that
        /// still has damage entries left. Each pick plays the hit effect when linked to the action,
        /// queues the damage and counts one hit.
        /// </summary>
        void OnHitTarget()
        {
            if (owner != null && owner.skillCache != null)
            {
                List<GS2U_AttackResultEx> lst = owner.skillCache.GetAttackResultExCache(skill.instId);
                if (lst != null)
                {
                    bool unexcuted = true;
                    for (int i = 0; i < lst.Count; i++)
                    {
                        GS2U_AttackResultEx attackResultEx = lst[i];
                        if (attackResultEx.excuted < 1 && attackResultEx.result != null)
                        {
                            if (skill.linkToAction)
                            {
                                OnHitEffect(attackResultEx.result.m_targetCode);
                            }
                            OnHitDamage(attackResultEx.result.m_targetCode, attackResultEx);
                            ++m_resultIndex;
                            unexcuted = false;
                            break;
                        }
                    }

                    if(unexcuted)
                    {
                        for (int i = 0; i < lst.Count; i++)
                        {
                            GS2U_AttackResultEx attackResultEx = lst[i];


                            if(attackResultEx != null && attackResultEx.result != null && attackResultEx.result.m_damageHp != null 
                                && attackResultEx.excuted < attackResultEx.result.m_damageHp.Count)
                            {
                                if (skill.linkToAction)
                                {
                                    OnHitEffect(attackResultEx.result.m_targetCode);
                                }
                                OnHitDamage(attackResultEx.result.m_targetCode, attackResultEx);
                                ++m_resultIndex;
                                unexcuted = false;
                                break;
                            }
                        }
                    }

                    // Nothing left to apply, so m_resultIndex jumps to m_targetCount and the next
                    // beat plays the closing effect and then ends.
                    if(unexcuted)
                    {
                        m_resultIndex = m_targetCount;
                    }
                }
            }
        }


        public override void OnNumericalResultRecv(int index)
        {
            // Only local owners take this path, and the index is checked against numericalResults
            // before use.
            if (skill.owner != null && skill.owner.IsLocal() && skill.numericalResults.Count > index)
            {
                GS2U_AttackResultEx result = skill.numericalResults[index].data;
                AttackResultHandle(result);
            }
        }
        public override void OnTargetResultRecv()
        {
            // The count restarts at zero so it ends up as the sum of damage entries over the
            // results handled afterwards.
            m_targetCount = 0;
        }

        void AttackResultHandle(GS2U_AttackResultEx result)
        {
            if (result != null)
            {
                if (result != null && result.result != null && result.result.m_damageHp != null)
                {
                    // Each result adds its damage entries to the expected hit count, and the
                    // recomputed period is pushed to the FSM so the state lasts long enough for
                    // the new hits.
                    m_targetCount += result.result.m_damageHp.Count;
                    SetPeriod(GetDurationTime(this));
                    skill.ResetCurrFsmPeriod(period);
                }
                
                // The first result hits at once and starts the beat; when not linked to the
                // action, a further OnHitTarget runs for each result, so the first result causes
                // two picks.
                if (m_isFirstResult)
                {
                    m_isFirstResult = false;
                    OnHitTarget();
                    m_isBegin = true;
                }
                if (!skill.linkToAction)
                {
                    OnHitTarget();
                }
            }
        }
    }
}
