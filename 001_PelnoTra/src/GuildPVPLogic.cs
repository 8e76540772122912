/*
 * Client-side controller for the guild battle. It routes server messages for revive wait time,
 * live scores, final ranking and the weekly sign-up list to their panels. It also holds the red
 * and blue guild IDs that those panels share. The show panel writes the IDs when it gets its first
 * score message, and entering a guild-battle map clears them, so each battle assigns sides afresh.
 * Initialize subscribes ChangeMap to map changes and Uninitialize removes it, so the two should be
 * called in pairs.
 */
using System;
using Network;
using Network.Messages;
using Locale;
using Common;
using Database;

public class GuildPVPLogic
{   
    private ulong m_redGuildID;
    private bool m_isShowFinish = false;
    private ulong m_blueGuildID;

    // 死亡等待时间
    private static int m_deadWaitTime = 0;

    public ulong redGuildID
    {
        get { return m_redGuildID; }
        set { m_redGuildID = value; }
    }

    public bool isShowFinish
    {
        get { return m_isShowFinish; }
    }

    public ulong blueGuildID
    {
        get { return m_blueGuildID; }
        set { m_blueGuildID = value; }
    }

    /// <summary>
    /// Read-once: returning the value also resets it to 0, so a second read with no new message in
    /// between gives 0.
    /// </summary>
    public static int deadWaitTime
    {
        get
        {
            int time = m_deadWaitTime;
            m_deadWaitTime = 0;
            return time;
        }
    }

    public void Initialize()
    {
        m_deadWaitTime = 0;
        Game.Sig.scene.slot_ChangeMap += ChangeMap;
    }
    
    public void Uninitialize()
    {
        Game.Sig.scene.slot_ChangeMap -= ChangeMap;
    }

    public void EnterToLoginInitData()
    {
        m_deadWaitTime = 0;
    }

    public void BackToLoginClearData()
    {
        m_deadWaitTime = 0;
    }

    #region 死亡等待时间

    public void OnRecei_WaitReviveTime(GS2U_WaitReviveTime msg)
    {
        m_deadWaitTime = msg.m_waitTime;
    }
    #endregion

    #region 实时战场积分

    /// <summary>
    /// If the show panel is not open yet, this is the first score of a battle. The finish flag is
    /// cleared and HandleFirstResult assigns the side colours before showing scores; otherwise only
    /// the scores are refreshed.
    /// </summary>
    public void OnRecei_GuildBattlePoint(GS2U_GuildBattlePoint msg)
    {
        GuildPVPShowPanel pvpShowPanel = Singleton<SinglePanelMgr>.Instance.TryGetGuildPVPShowPanel();
        if (pvpShowPanel != null)
        {
            pvpShowPanel.RealTimeGuildPVPResult(msg);
        }
        else
        {
            m_isShowFinish = false;
            pvpShowPanel = Singleton<SinglePanelMgr>.Instance.GetGuildPVPShowPanel();
            if (pvpShowPanel != null)
            {
                pvpShowPanel.HandleFirstResult(msg);
            }
        }
    }
    private void ClearGuildMark()
    {
        redGuildID = 0UL;
        blueGuildID = 0UL;
    }
    #endregion

    #region 结束等级排行结果响应

    /// <summary>
    /// The finish flag is set before the panels are touched, so any later score message makes the
    /// show panel display zero time left.
    /// </summary>
    public void OnRecei_GuildBattleRank(GS2U_GuildBattleRank msg)
    {
        m_isShowFinish = true;
        GuildPVPResultPanel resultPanel = Singleton<SinglePanelMgr>.Instance.GetGuildPVPResultPanel();
        if (resultPanel != null)
        {
            resultPanel.LoadResult(msg);
        }
        GuildPVPShowPanel pvpShowPanel = Singleton<SinglePanelMgr>.Instance.TryGetGuildPVPShowPanel();
        if (pvpShowPanel != null)
        {
            pvpShowPanel.NoTimeLeft();
        }
    }

    #endregion

    #region 报名结果

    public void OnRecei_GuildBattleList(GS2U_GuildBattleList msg)
    {
        GuildPVPPanel guildPVPPanel = Singleton<SinglePanelMgr>.Instance.GetGuildPVPPanel();
        if (guildPVPPanel != null)
        {
            guildPVPPanel.ReceiveAllResult(msg);
        }
    }

    #endregion

    #region 地图改变

    /// <summary>
    /// Entering a guild-battle map closes the sign-up panel and any open guild panel and clears the
    /// side IDs; moving to any other map closes the live score panel.
    /// </summary>
    public void ChangeMap(Database.Mapsetting mapInfo)
    {
        if (Database.MapUtil.MapIsGuildPVP(mapInfo))
        {
            SinglePanelMgr.ClosePanel<GuildPVPPanel>();
            Guild.GuildPanel guildPanel = Singleton<Common.UIManager>.Instance.FindUISceneByType<Guild.GuildPanel>();
            if (guildPanel != null)
            {
                Singleton<Common.UIManager>.Instance.CloseScene(guildPanel, true);
            }
            ClearGuildMark();
        }
        else
        {
            SinglePanelMgr.ClosePanel<GuildPVPShowPanel>();
        }
    }

    #endregion

    #region 自身所属阵营

    /// <summary>
    /// True only when all of these hold: an active scene exists, the player is found in it, the
    /// current map is a guild-battle map, and the player is not associated with the local player.
    /// Otherwise false.
    /// </summary>
    public static bool IsInGuildPVPAgainstCamp(UInt64 playerCode)
    {
        bool isIn = false;
        PelnoTra.Scene scene = WorldState.activeScene;
        if (scene != null)
        {
            int mapId = scene.mapId;
            PelnoTra.Player player = scene.Find<PelnoTra.Player>(playerCode);
            if (player != null)
            {
                isIn = Database.MapUtil.MapIsGuildPVP(Database.Mapsetting.Get(mapId)) &&
                    (!PelnoTra.CombatUtil.IsInAssociation(scene.GetLocalPlayer(), player));
            }
        }
        return isIn;
    }

    #endregion

    #region 今日是否开启

    /// <summary>
    /// The battle is open Monday to Friday by game time; Saturday and Sunday return false.
    /// </summary>
    public static bool IsTodayOpen()
    {
        DateTime date = GameTime.GetCurDateTime;
        return date.DayOfWeek != DayOfWeek.Saturday && date.DayOfWeek != DayOfWeek.Sunday;
    }

    #endregion
}
