/*
 * Keeps the client-side team list for the cross-server arena and reacts to the server's arena
 * messages. Initialize binds each arena message type to an OnNetMessage overload, and Uninitialize
 * disposes that binding and clears the state. Member updates, removals and ready flags edit
 * m_curArenaPlayerData and then refresh the prepare panel and the main-panel activity button.
 * Ranking, role-list and battle-result messages are passed on to their panels. Setting isMatch
 * always pushes the new match state to the prepare panel and the main panel, so ClearData
 * refreshes the UI as well.
 */
using System.Collections.Generic;
using Daily;
using Database;
using PelnoTra;
using Locale;
using Network;
using Network.Messages;
using UnityEngine;

public class CrossServerArenaManager : Singleton<CrossServerArenaManager>
{
    /// <summary>
    /// One team member as the client holds it. It is filled either from the server's member info
    /// or, for the local player, from the current scene.
    /// </summary>
    public class ArenaPlayerData
    {
        public ulong id;
        public ulong code;
        public string name;
        public bool isLeader;
        public byte level;
        public byte career;
        public ulong force;
        public uint arenaVal;
        public bool isPrepare;

        /// <summary>
        /// Builds the local player's entry before any server data exists: it is marked as leader
        /// and ready, with arena value 0. If there is no active scene, or the player's properties
        /// can't be found, every field keeps its default value.
        /// </summary>
        public ArenaPlayerData(ulong code)
        {
            Scene scene = WorldState.activeScene;
            if (scene != null)
            {
                Player player = scene.Find<Player>(code);
                RolePropertyComponent props = player != null ? player.props : null;
                if (props != null)
                {
                    this.code = code;
                    id = props.GetBaseProp<ulong>(RolebaseAttribute.RoleID);
                    name = props.GetBaseProp<string>(RolebaseAttribute.Name);
                    isLeader = true;
                    level = (byte)props.GetBaseProp<int>(RolebaseAttribute.Level);
                    career = (byte)props.GetBaseProp<int>(RolebaseAttribute.Career);
                    force = props.GetBaseProp<ulong>(RolebaseAttribute.PriProp_PlayerForce);
                    arenaVal = 0;
                    isPrepare = true;
                }
            }
        }

        public ArenaPlayerData(ArenaTeamMemberInfo info)
        {
            SetInfo(info);
        }

        /// <summary>
        /// A null info leaves the fields unchanged, so an existing entry is never wiped by a null
        /// record.
        /// </summary>
        public void SetInfo(ArenaTeamMemberInfo info)
        {
            if (info != null)
            {
                id = info.m_id;
                code = info.m_code;
                name = info.m_name;
                isLeader = info.m_isLeader;
                level = info.m_level;
                career = info.m_career;
                force = info.m_force;
                arenaVal = info.m_arenaVal;
                isPrepare = info.m_isPrepare;
            }
        }
    }

    public class ArenaStageData
    {
        public int stageValue;
        public string stageDesc;
    }

    /// <summary>
    /// Team size shown next to the member count on the main panel, for example 2 of 3.
    /// </summary>
    public const int m_maxArenaCount = 3;

    /// <summary>
    /// Sorted cache built on first use by GetArenaStageData. It stays null while the arena_Title
    /// setup is missing, so the read is tried again on each call.
    /// </summary>
    private static ArenaStageData[] arenaStageData = null;

    private NetMessageReg m_msgReg;

    /// <summary>
    /// The current arena team, holding at most one entry per role id, because UpdateArenaTeamMember
    /// replaces an entry with the same id instead of adding a new one.
    /// </summary>
    private List<ArenaPlayerData> m_curArenaPlayerData = new List<ArenaPlayerData>();

    private bool m_isMatch = false;

    public override void Initialize()
    {
        m_msgReg = new NetMessageReg(new KeyValuePair<Network.MessageType, Network.NetMessageHandler>[]{
            NetMessageReg.Bind<GS2U_UpdateArenaTeamMember>(OnNetMessage),
            NetMessageReg.Bind<DeleteArenaTeamMember>(OnNetMessage),
            NetMessageReg.Bind<GS2U_ArenaRoleList>(OnNetMessage),
            NetMessageReg.Bind<GS2U_ArenaRoleDead>(OnNetMessage),
            NetMessageReg.Bind<GS2U_ArenaBattleList>(OnNetMessage),
            NetMessageReg.Bind<CrosArenaMatch>(OnNetMessage),
            NetMessageReg.Bind<ArenaTeamMemberPrepare>(OnNetMessage),
            NetMessageReg.Bind<GS2U_CrosArenaBattleRanks>(OnNetMessage),
            NetMessageReg.Bind<GS2U_CrosArenaBattleHighRanks>(OnNetMessage),});
    }

    public override void Uninitialize()
    {
        if (m_msgReg != null)
        {
            m_msgReg.Dispose();
            m_msgReg = null;
        }
        UninitializeData();
    }

    public void UninitializeData()
    {
        ClearData();
    }

    private void OnNetMessage(GS2U_UpdateArenaTeamMember msg)
    {
        bool needOpen = false;
        ulong lpId = PelnoTra.LPersistentData.lpRoleId;
        // Taken before the loop so that needOpen is raised only when the local player first
        // appears in this message. That case opens the prepare panel; later updates only refresh a
        // panel that is already open.
        bool clientCreated = GetArenaPlayerDataById(lpId) == null ? false : true;
        if (msg != null && msg.m_teamMemberInfos != null)
        {
            for (int index = 0; index < msg.m_teamMemberInfos.Count; index++)
            {
                ArenaTeamMemberInfo info = msg.m_teamMemberInfos[index];
                UpdateArenaTeamMember(info);
                if (!clientCreated && info != null && info.m_id == lpId)
                {
                    needOpen = true;
                }
            }
        }
        // Called even for a null or empty message, so the open panel and the main-panel button get
        // a full refresh every time.
        UpdatePanel(needOpen);
    }

    private void OnNetMessage(DeleteArenaTeamMember msg)
    {
        if (msg != null)
        {
            // When the local player is removed, the whole team is cleared, the prepare panel is
            // closed and the main-panel button is updated. The prompt is shown only when
            // m_isMyself is false.
            if (msg.m_id == LPersistentData.lpRoleId)
            {

                if (!msg.m_isMyself)
                {
                    Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt,
                        TextManager.GetText_S(TextDef.Notice_75), 
                        null, null, 0, MsgPriority.Low, true);
                }

                ClearData();
                ClosePanel();
                UpdateMainPanelShowInfo();
            }
            else
            {
                // Removing another member refreshes with info null, so the full list and the
                // main-panel button are redrawn.
                ArenaPlayerData info = GetArenaPlayerDataById(msg.m_id);
                if (info != null)
                {
                    m_curArenaPlayerData.Remove(info);
                }
                UpdatePanel(false);
            }            
        }
    }

    private void OnNetMessage(GS2U_ArenaRoleList msg)
    {
        if (msg != null)
        {
            ArenaInfoPanel.Open(msg);
        }
    }

    private void OnNetMessage(GS2U_ArenaRoleDead msg)
    {
        if (msg != null)
        {
            ArenaInfoPanel panel = Singleton<Common.UIManager>.Instance.FindUISceneByType<ArenaInfoPanel>();
            if (panel != null)
            {
                panel.PlayerDead(msg.m_id);
            }
        }
    }

    private void OnNetMessage(GS2U_ArenaBattleList msg)
    {
        if (msg != null)
        {
            ArenaResultPanel.Open(msg);
        }
    }

    private void OnNetMessage(CrosArenaMatch msg)
    {
        if (msg != null)
        {
            // Set through the property so that the panels see the new match state.
            isMatch = msg.m_isMatch;
        }
    }

    private void OnNetMessage(ArenaTeamMemberPrepare msg)
    {
        if (msg != null)
        {
            // Ready flags for unknown ids are ignored. A known id refreshes only that member's
            // row, so the main-panel button is not updated.
            ArenaPlayerData info = GetArenaPlayerDataById(msg.m_id);
            if (info != null)
            {
                info.isPrepare = msg.m_isPrepare;
                UpdatePanel(false, info);
            }
        }
    }

    private void OnNetMessage(GS2U_CrosArenaBattleRanks msg)
    {
        if (msg != null)
        {
            ArenaRankPanel.Open(msg);
        }
    }

    private void OnNetMessage(GS2U_CrosArenaBattleHighRanks msg)
    {
        if (msg != null)
        {
            ArenaRankPanel.Open(msg);
        }
    }

    public void ClearData()
    {
        // Setting isMatch through the property also refreshes the prepare panel and the main
        // panel, even during Uninitialize.
        m_curArenaPlayerData.Clear();
        isMatch = false;
    }

    /// <summary>
    /// Returns the updated or newly added entry, or null when info is null.
    /// </summary>
    public ArenaPlayerData UpdateArenaTeamMember(ArenaTeamMemberInfo info)
    {
        ArenaPlayerData playerData = null;
        if (info != null)
        {
            playerData = GetArenaPlayerDataById(info.m_id);
            if (playerData != null)
            {
                playerData.SetInfo(info);
            }
            else
            {
                playerData = new ArenaPlayerData(info);
                m_curArenaPlayerData.Add(playerData);
            }
        }
        return playerData;
    }

    public ArenaPlayerData GetArenaPlayerDataById(ulong id)
    {
        return m_curArenaPlayerData.Find(t => { return t.id == id; });
    }

    /// <summary>
    /// With needCreat true and an empty team, this creates the team on the client. It adds the
    /// local player's own entry and tells the server it is ready. If the local player leads the
    /// normal team, it also sends one add request for each other team member, and the replies
    /// arrive as GS2U_UpdateArenaTeamMember. The returned list is the live one, not a copy.
    /// </summary>
    public List<ArenaPlayerData> GetArenaPlayerData(bool needCreat)
    {
        if (needCreat && m_curArenaPlayerData.Count <= 0)
        {
            m_curArenaPlayerData.Add(new ArenaPlayerData(PelnoTra.LPersistentData.playerCode));
            Networker.sharedInstance.SendMessage(new U2GS_ReadyArena());

            if (Singleton<TeamManager>.Instance.isLpLeader())
            {
                ulong lpId = PelnoTra.LPersistentData.lpRoleId;
                List<TeamManager.TeamMember> members = Singleton<TeamManager>.Instance.teamMembers;
                if (members != null)
                {
                    for (int index = 0; index < members.Count; index++)
                    {
                        if (members[index] != null && members[index].m_playerID != lpId)
                        {
                            U2GS_AddArenaTeamMember req = new U2GS_AddArenaTeamMember();
                            req.m_id = members[index].m_playerID;
                            Networker.Instance.SendMessage(req);
                        }
                    }
                }
            }
        }
        return m_curArenaPlayerData;
    }

    public bool AllPlayerIsPrepare()
    {
        // An empty team counts as all ready, and a null entry counts as not ready.
        bool ready = true;
        for (int index = 0; index < m_curArenaPlayerData.Count; index++)
        {
            if (m_curArenaPlayerData[index] == null || !m_curArenaPlayerData[index].isPrepare)
            {
                ready = false;
                break;
            }
        }

        return ready;
    }

    public bool LPIsLeader()
    {
        ArenaPlayerData lpData = GetArenaPlayerDataById(PelnoTra.LPersistentData.lpRoleId);

        // Returns false when the local player isn't in the arena team.
        return lpData != null && lpData.isLeader;
    }

    /// <summary>
    /// With needOpen true the prepare panel is opened; otherwise only a panel that is already open
    /// gets updated. info null means a full refresh, which also updates the main-panel button. A
    /// single info updates only that member's row.
    /// </summary>
    public void UpdatePanel(bool needOpen, ArenaPlayerData info = null)
    {
        ArenaPreparePanel panel = null;
        if (needOpen)
        {
            panel = ArenaPreparePanel.Open();
        }
        else
        {
            panel = Singleton<Common.UIManager>.Instance.FindUISceneByType<ArenaPreparePanel>();
        }

        if (panel != null)
        {
            panel.UpdatePlayerInfo(info, m_isMatch);
        }

        if (info == null)
        {
            UpdateMainPanelShowInfo();
        }
    }

    public void UpdatePanelMatch(bool isMatch)
    {
        ArenaPreparePanel panel = Singleton<Common.UIManager>.Instance.FindUISceneByType<ArenaPreparePanel>();
        if (panel != null)
        {
            panel.UpdateIsMatch(isMatch);
        }

        UpdateMainPanelShowInfo();
    }

    public bool isMatch
    {
        set
        {
            m_isMatch = value;
            UpdatePanelMatch(m_isMatch);
        }

        get
        {
            return m_isMatch;
        }
    }

    public void UpdateMainPanelShowInfo()
    {
        // Nothing changes while the cross-server arena daily activity isn't valid. When there are
        // members, the button shows the count against m_maxArenaCount, using the matching or the
        // not-matching text. With no members it shows Notice_97. Clicking the button opens the
        // prepare panel.
        if (Singleton<DailyManager>.Instance.CheckValid(DailyType.CrossServerArena))
        {
            string content = string.Empty;
            if (m_curArenaPlayerData.Count > 0)
            {
                content = string.Format(TextManager.GetText_S(isMatch ? TextDef.Notice_99 : TextDef.Notice_94),
                     m_curArenaPlayerData.Count, m_maxArenaCount);
            }
            else
            {
                content = TextManager.GetText_S(TextDef.Notice_97);
            }
            string icon = "gantanhao";
            MainPanel.SetTempActivityBtn(content, icon, () => 
            {
                ArenaPreparePanel.Open();
            });
        }
    }

    public void ClosePanel()
    {
        ArenaPreparePanel.Close();
    }

    public static string GetArenaDesc(int value)
    {
        // Returns the description of the highest threshold that is not above value, which depends
        // on the ascending sort. For example, thresholds 0, 1000 and 2000 with value 1500 give the
        // 1000 stage's text. A value below the lowest threshold, or missing stage data, gives an
        // empty string.
        string desc = string.Empty;
        ArenaStageData[] datas = GetArenaStageData;
        if (datas != null)
        {
            for (int index = 0; index < datas.Length; index++)
            {
                if (datas[index] != null)
                {
                    if (value >= datas[index].stageValue)
                    {
                        desc = datas[index].stageDesc;
                    }
                    else
                    {
                        // Because the order is sorted, no later stage can match.
                        break;
                    }
                }
            }
        }
        return desc;
    }

    public static string GetArenaDescByIndex(int index)
    {
        TextDef textDef;
        // Indexes 1 to 6 each pick a stage text; any other index falls back to the text used for
        // 1.
        switch (index)
        {
            case 1:
                textDef = TextDef.Notice_3;
                break;
                case 2:
                textDef = TextDef.Notice_84;
                break;
                case 3:
                textDef = TextDef.Notice_30;
                break;
                case 4:
                textDef = TextDef.Notice_29;
                break;
                case 5:
                textDef = TextDef.Notice_50;
                break;
                case 6:
                textDef = TextDef.Notice_73;
                break;
            default:
                textDef = TextDef.Notice_3;
                break;
        }

        return TextManager.GetText_S(textDef);
    }

    public static ArenaStageData[] GetArenaStageData
    {
        get
        {
            if (arenaStageData == null)
            {
                // Each element of the arena_Title setting is a row: its first entry is the
                // threshold and its second is the stage index passed to GetArenaDescByIndex. Rows
                // with fewer than two entries leave a null slot.
                GlobalSetup globalSetup = GlobalSetup.Get("arena_Title");
                if (globalSetup != null && globalSetup.setpara != null)
                {
                    int count = globalSetup.setpara.GetArrayCount();
                    arenaStageData = new ArenaStageData[count];
                    for (int index = 0; index < count; index++)
                    {
                        Common.DataTable t = globalSetup.setpara.GetValue(index).ToTable();
                        if (t != null && t.GetArrayCount() >= 2)
                        {
                            ArenaStageData data = new ArenaStageData();
                            data.stageValue = t.Get<int>(0);
                            data.stageDesc = GetArenaDescByIndex(t.Get<int>(1));
                            arenaStageData[index] = data;
                        }
                    }
                }

                if (arenaStageData != null)
                {
                    // Bubble sort by ascending stageValue, so that GetArenaDesc can stop at the
                    // first threshold above its value.
                    for (int i = 0; i < arenaStageData.Length - 1; i++)
                    {
                        for (int j = 0; j < arenaStageData.Length - i - 1; j++)
                        {
                            // Null slots left by short config rows are moved to the end.
                            if (arenaStageData[j] == null ? arenaStageData[j + 1] != null
                                : (arenaStageData[j + 1] != null && arenaStageData[j].stageValue > arenaStageData[j + 1].stageValue))
                            {
                                ArenaStageData data = arenaStageData[j];
                                arenaStageData[j] = arenaStageData[j + 1];
                                arenaStageData[j + 1] = data;
                            }
                        }
                    }
                }
            }
            return arenaStageData;
        }
    }
}
