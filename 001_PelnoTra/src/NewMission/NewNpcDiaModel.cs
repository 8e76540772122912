/*
 * Holds the data for one NPC dialogue: NpcButtonInfo pairs a button label with its click handler,
 * and NewNpcDiaModel carries the NPC's ids, name, text, head image path, position and the buttons
 * to show.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace NewMission
{
    public class NpcButtonInfo
    {
        public string m_buttonName;
        public UIEventListener.VoidDelegate m_buttonCallback;

        public NpcButtonInfo(string btnName, UIEventListener.VoidDelegate callback)
        {
            m_buttonName = btnName;
            m_buttonCallback = callback;
        }
    }
    public class NewNpcDiaModel
    {
        private const string headPathPre = "Textures/Image_npc/NpcShow_";
        private string m_name = null;
        private string m_content = null;
        private string m_headImage = null;
        private UInt32 m_npcId;
        private UInt64 m_npcCode;
        private Vector3 m_npcPosition;
        private string m_npcTalk;
        /// <summary>
        /// Starts empty and is filled by the caller in display order, so an NPC with no button
        /// types gets no buttons.
        /// </summary>
        public List<NpcButtonInfo> m_npcBtnInfo = new List<NpcButtonInfo>();

        public NewNpcDiaModel()
        {
        }

        public String NpcTalk
        {
            get { return m_npcTalk; }
            set { m_npcTalk = value; }
        }

        public UInt32 NpcId
        {
            get { return m_npcId; }
            set { m_npcId = value; }
        }

        public UInt64 NpcCode
        {
            get { return m_npcCode; }
            set { m_npcCode = value; }
        }

        public String Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        public String Content
        {
            get { return m_content; }
            set { m_content = value; }
        }

        public String HeadImage
        {
            get { return m_headImage; }
            // Only the first assignment takes effect and gets the path prefix, e.g. 12 gives
            // "Textures/Image_npc/NpcShow_12"; later values are ignored.
            set { if(m_headImage == null) m_headImage = headPathPre + value; }
        }

        public Vector3 NpcPosition
        {
            get { return m_npcPosition; }
            set { m_npcPosition = value; }
        }
    }
}
