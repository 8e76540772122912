/*
 * Shows a timed progress bar while digging treasure. When the bar fills, it sends a use-item
 * request for the item UID read from the command and moves the entity to Idle. ReadBar supplies
 * the timing and the panel; this class changes how the command is parsed and the bar text.
 */
using System;
using UnityEngine;

using Locale;

using Common;
using Network.Messages;
using PelroTo;

namespace PelnoTra
{
    public class DigTreasure : ReadBar
    {
        /// <summary>
        /// Static, so each construction overwrites it with the current localized text, shared by
        /// all instances.
        /// </summary>
        static string DigStr = string.Empty;

        UInt64 m_uid;

        public DigTreasure()
            : base(PelroTo.EntityState.DigTreasure, PelroTo.EntityState._Begin)
        {
            DigStr = TextManager.GetText_S(Locale.TextDef.Treasure_HarvestPro);
        }
        protected override void  SetReadBarStr()
        {
 	        m_readBarStr = DigStr;
        }

        /// <summary>
        /// Only the item UID is read, so m_code keeps the 0 set in OnEnable and the panel's code is
        /// 0.
        /// </summary>
        protected override void SetParmas()
        {
            using (DataReader dr = m_cmd.CreateReader())
            {
                m_uid = dr.Read<UInt64>();
            }
        }

        protected override uint CheckTransImp(float dt)
        {
            // m_readTime grows in ReadBar.OnUpdate. With the default 3 seconds, one item is used
            // on the first check after 3 seconds of updates.
            if (m_readTime >= m_maxReadTime)
            {
                Network.Networker.Instance.SendMessage(new U2GS_UseItem() { m_itemUID = m_uid, m_useNum = 1});
                return (uint)PelroTo.EntityState.Idle;
            }

            // Until the bar fills, the state reports DigTreasure as its id.
            return (uint)PelroTo.EntityState.DigTreasure;
        }
    }
}
