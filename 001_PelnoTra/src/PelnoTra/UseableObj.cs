/*
 * Read-bar state for collecting a usable world object. The command payload gives the object's code
 * and table id; the table gives the collect time and the caption. When the read time reaches the
 * maximum, it flags the player's blackboard as waiting for an answer and sends the use request.
 * For objects that never refresh and have a second animation, it also switches the object's model
 * state, then returns Idle. SetMaxReadTime needs _id from SetParmas, and SetReadBarStr needs
 * m_objInfo from SetMaxReadTime.
 */
using System;
using PelroTo;
using Common;
using Locale;
using Game;
using NewMission;
using static UniSoundSystem;
using Database;

namespace PelnoTra
{
    public class UseableObj : ReadBar
    {
        /// <summary>
        /// The table's collect_time is divided by this, so a value of 3000 gives a 3-unit bar.
        /// </summary>
        const int timeRatio = 1000;
        Database.Object m_objInfo;
        int _id = 0;

        public UseableObj()
            : base(PelroTo.EntityState.UseableObj, PelroTo.EntityState._Begin)
        {
            // Default caption, kept when no table entry is found.
            m_readBarStr = Locale.TextManager.GetText_S(Locale.TextDef.task_collecting);
        }

        protected override bool OnEnable()
        {
            // Clears the object code and id so values from a previous use don't carry over.
            m_code = 0;
            _id = 0;
            base.OnEnable();
            return true;
        }

        protected override void SetParmas()
        {
            using (DataReader data = m_cmd.CreateReader())
            {
                if (data != null)
                {
                    m_code = data.Read<ulong>();
                    // Payload order: ulong object code, then int table id.
                    _id = data.Read<int>();
                }
            }
        }

        protected override void SetMaxReadTime()
        {
            Database.Object database = Database.Object.Get(_id);
            if (database != null)
            {
                m_objInfo = database;
                m_maxReadTime = database.collect_time / timeRatio;
            }
        }

        protected override void SetReadBarStr()
        {
            if (m_objInfo != null)
            {
                m_readBarStr = m_objInfo.collect_string;
            }
        }

        protected override uint CheckTransImp(float _dt)
        {
            if (m_readTime >= m_maxReadTime)
            {
                if (m_cmd != null)
                {
                    var PBehavior = (bww.actionCmdController as PlayerController).blackboard;
                    PBehavior.IsWaitForAnswer = true;
                    NewMission.MissionManager.Instance.MissNet.RequestUseableObj(m_code);
                    ChangeModelIfRefreshTimeIsZero(_id, m_code);
                }
                return (uint)EntityState.Idle;
            }

            return (uint)EntityState.UseableObj;
        }

        void ChangeModelIfRefreshTimeIsZero(int id, ulong code)
        {
            Database.Object database = Database.Object.Get(id);

            // Only objects with a refresh time of 0 get the model switch.
            if (database != null && database.refresh_time == 0)
            {
                UseableObject usableObj = bww.scene.entities.Find(code) as UseableObject;
                if (usableObj != null)
                {
                    if (!string.IsNullOrEmpty(database.animation2))
                    {
                        usableObj.SetAnimStatus(2);
                        // The helper component is fetched or added and given the id and target it
                        // needs for the switched model.
                        MissObjModelChangeBackConter missTar = UnityUtils.RequireComponent<MissObjModelChangeBackConter>(usableObj.gameObject);
                        if (missTar != null)
                        {
                            missTar.m_id = id;
                            missTar.m_target = usableObj;
                        }
                    }
                }
            }
        }
    }
}
