/*
 * Buff that queues periodic hurt results and passes them to the owner once it has begun.
 */
using UnityEngine;
using System.Collections.Generic;

namespace PelnoTra
{
    public class BuffCycle : Buff
    {
        List<BuffHurtData> m_hurtDataCache = new List<BuffHurtData>();
        public BuffCycle(BuffInfo aBuff)
            :base(aBuff)
        {
        }

        public void AddCycleData(BuffHurtData aInfo)
        {
            m_hurtDataCache.Add(aInfo);
        }

        public override void OnEnd(bool isNormalOver)
        {
            // A final zero-time tick flushes any queued results before the base cleanup.
            OnTick(0);
            base.OnEnd(isNormalOver);
        }

        public override void OnTick(float dt)
        {
            // Before begin, queued results are held and delivered on the first tick after it.
            if(m_isBegined)
            {
                for (int i = 0; i < m_hurtDataCache.Count; ++i)
                {
                    BuffHurtData data = m_hurtDataCache[i];

                    Owner.OnHandleBuffResult(data);
                }
                m_hurtDataCache.Clear();
            }
        }
    }
}
