/*
 * Temporarily holds a mission object in a changed model state. Start reads the hold time for m_id
 * from the object table. Once that time has passed, the component resets the target's animation
 * status to 0 and removes itself.
 */
using PelnoTra;
using UnityEngine;
using Database;

namespace NewMission
{
    public class MissObjModelChangeBackConter : MonoBehaviour
    {
        private float counterTime = 0.0f;
        private const int timeRatio = 1000;

        public int m_id = 0;
        public MissionObject m_target = null;

        public float m_backTime;

        void Start()
        {
            Database.Object objDb = Database.Object.Get(m_id);
            if (objDb != null)
            {
                // hold_time is divided as milliseconds to give seconds. Float division keeps the
                // remainder, for example 1500 gives 1.5.
                m_backTime = objDb.hold_time / (float)timeRatio;
            }
        }
        /// <summary>
        /// If there is no table row, m_backTime keeps its field value, which is 0 unless set in the
        /// inspector. The reset then happens on the first frame.
        /// </summary>
        void Update()
        {
            counterTime += Time.deltaTime;
            if (counterTime > m_backTime)
            {
                if(m_target != null)
                {
                    m_target.SetAnimStatus(0);
                }
                Destroy(this);
            }
        }
    }
}
