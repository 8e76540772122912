/*
 * Queues system ids and skill ids for NewSystemGuidePanel and shows them one at a time from Tick.
 * m_guildPanelClose is the gate: Tick opens a panel only while it is true and clears it when it
 * does, and the panel sets it again when it closes.
 */
using System;
using System.Collections.Generic;
using Common;
using Game;
using Guide;
using UnityEngine;

class GuidePanelLogic
{
    private List<uint> m_skillGuildList = new List<uint>();
    private List<int> m_systemGuildList = new List<int>();
    public bool m_guildPanelClose = true;
    public GuidePanelLogic()
    {
    }


    public bool guildPanelClose
    {
        set { m_guildPanelClose = value; }
    }

    public void QuitGameData()
    {
        m_skillGuildList.Clear();
        m_systemGuildList.Clear();
        m_guildPanelClose = true;
    }

    public void AddSkillGuild(uint skillId)
    {
        // Duplicates are ignored while queued; the gate is reopened when no notice panel exists,
        // so Tick may open one.
        if (!m_skillGuildList.Contains(skillId)) { m_skillGuildList.Add(skillId); }
        if (Singleton<SinglePanelMgr>.Instance.TryGetNewSystemGuidePanel() == null)
        {
            m_guildPanelClose = true;
        }
    }

    public void AddSystemGuild(int sysId)
    {
        if (!m_systemGuildList.Contains(sysId)) { m_systemGuildList.Add(sysId); }
        if (Singleton<SinglePanelMgr>.Instance.TryGetNewSystemGuidePanel() == null)
        {
            m_guildPanelClose = true;
        }
    }

    /// <summary>
    /// System ids go before skill ids, oldest first; an id leaves its queue only once a panel was
    /// obtained, so a failed get is retried on the next Tick.
    /// </summary>
    public void Tick(float deltaTime)
    {
        if (m_guildPanelClose)
        {
            if (m_systemGuildList.Count > 0)
            {
                NewSystemGuidePanel temp = Singleton<SinglePanelMgr>.Instance.GetNewSystemGuidePanel();
                if (temp != null)
                {
                    m_guildPanelClose = false;
                    temp.MenuId = m_systemGuildList[0];
                    m_systemGuildList.RemoveAt(0);
                }
            }
            else if (m_skillGuildList.Count > 0)
            {
                NewSystemGuidePanel temp = Singleton<SinglePanelMgr>.Instance.GetNewSystemGuidePanel();
                if (temp != null)
                {
                    m_guildPanelClose = false;
                    temp.WriteSkillTipContent(m_skillGuildList[0]);
                    m_skillGuildList.RemoveAt(0);
                }
            }
        }
    }
}
