/*
 * A read-bar state for collecting a world object. SetParmas, SetMaxReadTime and SetReadBarStr
 * supply the ReadBar base with the command's object code and id, the object's collect time and its
 * bar label. Once the read time reaches the maximum, CheckTransImp marks the player's blackboard
 * as waiting for an answer, sends the request that matches the object type and returns Idle. Until
 * then it stays in Collect.
 */
using System;
using UnityEngine;
using PelroTo;
using Database;
using NewMission;
using Guild;

namespace PelnoTra
{
    public class Collect : ReadBar
    {
        public Collect()
            : base(EntityState.Collect, EntityState._Begin)
        {
            // This is the default bar text. SetReadBarStr replaces it with the object's
            // collect_string when the object is found.
            this.m_readBarStr = Locale.TextManager.GetText_S(Locale.TextDef.Task3008);
        }
        
        protected override bool OnEnable()
        {
            // The code and id are reset before the base enable so that values from a previous
            // collection do not carry over.
            m_code = 0;
            _id = 0;
            base.OnEnable();
            return true;
        }

        protected override void SetParmas()
        {
            // Read order: ulong object code, then int object id.
            using (var rd = m_cmd.CreateReader())
            {
                if (rd != null)
                {
                    m_code = rd.Read<UInt64>();
                    _id = rd.Read<int>();
                }
            }
        }

        protected override void SetMaxReadTime()
        {
            Database.Object objct = Database.Object.Get(_id);
            if (objct != null)
            {
                m_objInfo = objct;
                // The object's collect_time is divided by timeRatio (1000). If the object id is
                // not found, both m_objInfo and m_maxReadTime keep their previous values.
                m_maxReadTime = objct.collect_time / timeRatio;
            }
        }

        protected override void SetReadBarStr()
        {
            if(m_objInfo != null)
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
                    // The cast assumes the entity's action controller is a PlayerController.
                    PlayerBT.Blackboard blackboard = ((PlayerController)bww.actionCmdController).blackboard;

                    blackboard.IsWaitForAnswer = true;
                    if(m_objInfo != null)
                    {
                        // GuildBattle sends a guild battle request with the object code,
                        // GuildPhantasm calls the phantasm, and any other type goes through the
                        // mission collection request. With no object info, nothing is sent, but
                        // the blackboard is still marked as waiting.
                        switch(m_objInfo.type)
                        {
                            case (int)EObjectType.GuildBattle:
                                GuildBattleManager.Instance.RequestGuildBattle(m_code);
                                break;
                            case (int)EObjectType.GuildPhantasm:
                                GuildManager.Instance.RequestCallPhantasm();
                                break;
                            default:
                                MissionManager.Instance.MissNet.RequestCollectionObj(m_code);
                                break;
                        }
                    }

                    // Outside auto mode, the blackboard no longer counts the object as being
                    // handled.
                    if (!blackboard.IsAutoMiss)
                    {
                        blackboard.IsHandlingMissObj = false;
                    }
                }

                return (uint)EntityState.Idle;
            }

            return (uint)EntityState.Collect;
        }

        Database.Object m_objInfo = null;
        int _id = 0;

        const int timeRatio = 1000;
    }
}
