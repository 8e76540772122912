/*
 * While a collider stays inside, fires the base trigger-in at once and then again every
 * m_intervalTime seconds, up to m_totalTriggerCount fires when that is positive; exit passes the
 * fire count to the base before the base trigger-out.
 */
using UnityEngine;
namespace MapElement{
public class ContinuousTrigger : Trigger {
    public float m_intervalTime = 1.0f;
    private int m_currentContinuousTriggerCount = 0;
    private float m_curIntervalTime = 0;
    public override void DoTriggerOut()
    {
        m_currentTriggerCount = m_currentContinuousTriggerCount;
        m_curIntervalTime = 0;
        --m_currentTriggerCount;
        base.DoTriggerOut();
    }

    void OnTriggerStay(Collider collider)
    {
        // A total of zero or less means no limit on the number of fires.
        if (m_totalTriggerCount <= 0 || m_currentContinuousTriggerCount < m_totalTriggerCount)
        {
       
        if (m_curIntervalTime <= 0)
        {
            m_curIntervalTime = m_intervalTime;
            base.DoTriggerIn();
            ++m_currentContinuousTriggerCount;
        }
        else
        {
            m_curIntervalTime -= Time.deltaTime;
        }
        }

    }
}
}
