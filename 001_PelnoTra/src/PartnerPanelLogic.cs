/*
 * Holds the client-side partner team state and rebuilds it from server messages.
 * OnRecv_TeamMemberInfo clears the previous snapshot, copies the team fields, and adds and sorts
 * the members. It rebuilds the task list from the separately kept m_taskCount, then refreshes or
 * opens the panel. While members are added, the local player's equipment is filled from the
 * backpack and role properties, and a U2GS_RequestPlayerInfo is sent for every other member. The
 * replies arrive later in OnRecv_PartnerEquip. Invite and help messages show a confirm dialog
 * whose buttons send the answer back.
 */
using UnityEngine;
using Network;
using Network.Messages;
using System;
using System.Linq;
using System.Collections.Generic;
using Locale;
using Goods;


/// <summary>
/// In this class m_teamID is only ever invalidTeamId or validTeamId, depending on whether the last
/// companion message had any members.
/// </summary>
public class PartnerTeamInfo
{
    public long m_teamID;
    public int max_member;
    public int m_profitLevel;
    /// <summary>
    /// Left in SortByOnline order after each rebuild.
    /// </summary>
    public List<PartnerMemberInfo> m_partnerMemberInfoList = new List<PartnerMemberInfo>();
}

public class PartnerTaskInfo
{
    public List<PartnerTask> m_partnerTaskList = new List<PartnerTask>();
}

public class PartnerMemberInfo
{
    public ulong m_playerID;
    public string m_playerName = string.Empty;
    public ushort m_level;
    public PartnerRelation m_relation = PartnerRelation.Undefine;
    public uint m_todayActive;
    public uint m_weekActive;
    public uint m_todayMaxActive;
    public ulong m_leaveTime;//0--代表在线 ，非0--代表离线时间
    public Career career;
    public bool m_onlineTimeEnough;
    public int m_styleId;
    public int m_mapId;//0--代表离线 ，非0--代表所在地图
    /// <summary>
    /// These stay null until equipment is known. For partners they come from the server reply, and
    /// for the local player from local backpack and role data.
    /// </summary>
    public List<PlayerEquip> m_equipIDList = null;
    public List<PlayerEquipLevel> m_equipLevelList = null;
}

/// <summary>
/// One entry per key in m_taskCount at the time of the last team rebuild.
/// </summary>
public class PartnerTask
{
    public int m_taskId;
    public int m_taskProgress;
}

public class PartnerPanelLogic
{
    #region public
    private const uint m_oneHoursSecondes = 60u * 60u;
    private const uint m_oneDaySecondes = 24u * 60u * 60u;
    /// <summary>
    /// The team ID is a flag rather than a real ID. InitTeamInfo stores validTeamId when the
    /// message has members and invalidTeamId otherwise.
    /// </summary>
    public const int invalidTeamId = 0;
    public const int validTeamId = 1;
    /// <summary>
    /// Upper limit on the day count shown by GetLeaveTimeDescrible.
    /// </summary>
    private const int m_maxLeftDay = 99;

    /// <summary>
    /// When true and no panel is open, the next OnRecv_TeamMemberInfo opens the panel. That handler
    /// resets the flag to false after every reply.
    /// </summary>
    public bool isClickForPanel = false;

    public PartnerTeamInfo partnerTeamInfo
    {
        get { return m_partnerTeamInfo; }
    }

    public PartnerTaskInfo partnerTaskInfo
    {
        get { return m_partnerTaskInfo; }
    }

    public PartnerRelation myRelation
    {
        get { return m_myRelation; }
    }

    #endregion
    
    #region private
    /// <summary>
    /// Progress keyed by task ID. Team rebuilds do not clear it; only the login clear methods do.
    /// InitTask copies it into m_partnerTaskInfo.
    /// </summary>
    private Dictionary<uint,uint> m_taskCount = new Dictionary<uint, uint>();
    private PartnerTeamInfo m_partnerTeamInfo = new PartnerTeamInfo();
    private PartnerTaskInfo m_partnerTaskInfo = new PartnerTaskInfo();
    private PartnerRelation m_myRelation = PartnerRelation.Undefine;
    #endregion

    public void Request_Partner()
    {
      
    }


    /// <summary>
    /// Linear search by player ID. Returns null when the role is not in the current team, for
    /// example when an equipment reply arrives after a rebuild that dropped that member.
    /// </summary>
    public PartnerMemberInfo GetMemberInfo(ulong roleId)
    {
        PartnerMemberInfo memberInfo = null;
        for (int i = 0; i < m_partnerTeamInfo.m_partnerMemberInfoList.Count; i++)
        {
            if (m_partnerTeamInfo.m_partnerMemberInfoList[i].m_playerID == roleId)
            {
                memberInfo = m_partnerTeamInfo.m_partnerMemberInfoList[i];
                break;
            }
        }
        return memberInfo;
    }

    /// <summary>
    /// Clearing first keeps members and tasks from piling up across messages. Resetting
    /// m_myRelation leaves it Undefine when the local player is not among the members.
    /// </summary>
    public void OnRecv_TeamMemberInfo(GS2U_RequestCompanion msg)
    {
        ClearForPartnerInitMsgData();
        m_myRelation = PartnerRelation.Undefine;
        InitTeamInfo(msg);
        InitMember(msg);
        InitTask();

        // An open panel is refreshed in place. Otherwise the panel is opened only when
        // isClickForPanel was set.
        PartnerPanel panel = Singleton<SinglePanelMgr>.Instance.TryGetPartnerPanel();
        if (panel != null)
        {
            panel.RefreshAllMemberData();
        }
        else if(isClickForPanel)
        {
            Singleton<SinglePanelMgr>.Instance.GetPartnerPanel();
        }
        isClickForPanel = false;
    }

    /// <summary>
    /// The latest value replaces the old one rather than adding to it. The change shows in
    /// partnerTaskInfo only after the next team rebuild.
    /// </summary>
    public void HandleTaskCount(uint taskId,uint value)
    {
        if (!m_taskCount.ContainsKey(taskId))
        {
            m_taskCount.Add(taskId, value);
        }
        else
        {
            m_taskCount[taskId] = value;
        }
    }

    /// <summary>
    /// Unknown task IDs yield 0.
    /// </summary>
    public uint GetTaskCount(uint taskId)
    {
        uint count = 0;
        m_taskCount.TryGetValue(taskId,out count);
        return count;
    }

    /// <summary>
    /// Leaves max_member, m_myRelation and m_taskCount untouched. Callers reset those where needed.
    /// </summary>
    void ClearForPartnerInitMsgData()
    {
        m_partnerTeamInfo.m_teamID = invalidTeamId;
        m_partnerTeamInfo.m_profitLevel = 0;
        m_partnerTeamInfo.m_partnerMemberInfoList.Clear();
        m_partnerTaskInfo.m_partnerTaskList.Clear();
    }

    void InitTeamInfo(GS2U_RequestCompanion msg)
    {
        m_partnerTeamInfo.max_member = msg.m_max_member;
        if (null == msg.m_members || msg.m_members.Count <= 0)
        {
            m_partnerTeamInfo.m_teamID = invalidTeamId;
        }
        else
        {
            m_partnerTeamInfo.m_teamID = validTeamId;
        }
        m_partnerTeamInfo.m_profitLevel = msg.m_profileLevel;
    }

    void InitMember(GS2U_RequestCompanion msg)
    {
        if (msg.m_members != null)
        {
            for (int i = 0; i < msg.m_members.Count; ++i)
            {
                // AddPartnerMember also sends an equipment request for each member other than the
                // local player.
                AddPartnerMember(msg.m_members[i]);

                //设置自己的相关属性
                bool isMyInfo = ((ulong)msg.m_members[i].m_roleid == PelnoTra.LPersistentData.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID));
                if (isMyInfo)
                {
                    m_myRelation = (PartnerRelation)msg.m_members[i].m_relation;
                }
            }
        }

        //按在线时间排序
        m_partnerTeamInfo.m_partnerMemberInfoList.Sort(SortByOnline);
    }

    /// <summary>
    /// Online members (leave time 0) come first, then members sorted by rising offline time. On
    /// equal leave times the team leader goes before the others. Example: a is online and not
    /// leader, b is the leader and has been offline 3600 s, so a sorts first (-1). Null entries
    /// compare as equal.
    /// </summary>
    int SortByOnline(PartnerMemberInfo a,PartnerMemberInfo b)
    {
        if (null != a && null != b)
        {
            //暂定为玩家时长 和 领袖
            if (a.m_leaveTime < b.m_leaveTime)
            {
                return -1;
            }
            else if (a.m_leaveTime > b.m_leaveTime)
            {
                return 1;
            }
            else
            {
                if (a.m_relation == PartnerRelation.TeamLeader && b.m_relation != PartnerRelation.TeamLeader)
                {
                    return -1;
                }
                else if(b.m_relation == PartnerRelation.TeamLeader && a.m_relation != PartnerRelation.TeamLeader)
                {
                    return 1;
                }
            }
        }
        return 0;
    }

    /// <summary>
    /// Copies one server member into a new PartnerMemberInfo, appends it to the team list, and then
    /// arranges its equipment.
    /// </summary>
    PartnerMemberInfo AddPartnerMember(CompanionMember msgMember)
    {
        var info = new PartnerMemberInfo();
        info.m_level = msgMember.m_lvl;
        info.m_playerID = msgMember.m_roleid;
        info.m_playerName = msgMember.m_name;
        info.m_relation = (PartnerRelation)msgMember.m_relation;
        info.m_todayActive = msgMember.m_cur_lively;
        info.m_weekActive = msgMember.m_all_lively;
        info.m_todayMaxActive = msgMember.m_max_lively;
        info.m_leaveTime = msgMember.m_offlinetime;
        info.career = (Career)msgMember.m_career;  
        info.m_onlineTimeEnough = msgMember.m_onlineTimeEnough;

        // The map ID is kept only for online members, which keeps the rule that an m_mapId of 0
        // means offline.
        if (msgMember.m_offlinetime == 0)
        {
            info.m_mapId = msgMember.m_mapID;
        }
        else 
        {
            info.m_mapId = 0;
        }

        // A style ID of 0 falls back to the career's default animation ID.
        if (msgMember.m_styleID == 0)
        {
            info.m_styleId = Database.PartnerAnimation.CareerDefaultAniId((int)msgMember.m_career);
        }
        else
        {
            info.m_styleId = msgMember.m_styleID;
        }

        m_partnerTeamInfo.m_partnerMemberInfoList.Add(info);
       
        // The local player's equipment is read from local data straight away. For anyone else a
        // request is sent, and the result lands in OnRecv_PartnerEquip.
        if (PelnoTra.LPersistentData.props != null && msgMember.m_roleid == PelnoTra.LPersistentData.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID))
       {
           SetEquipOfSelf(info);
       }
        else
        {
            RequsetPartnerEquip(msgMember.m_roleid);
        }
        
        return info;
    }

    void RequsetPartnerEquip(ulong roleId)
    {
        U2GS_RequestPlayerInfo msgs = new U2GS_RequestPlayerInfo();
        msgs.m_roleID = roleId;
        Networker.Instance.SendMessage(msgs);
    }
    /// <summary>
    /// A reply for a role no longer in the team is dropped, but the panel is still told to refresh.
    /// For the local player, the lists in the message are ignored and local data is used instead.
    /// </summary>
    public void OnRecv_PartnerEquip(GS2U_SendPropList msg)
    {
        PartnerMemberInfo memberInfo = GetMemberInfo(msg.m_roleID);
        if (memberInfo != null)
        {
            if (PelnoTra.LPersistentData.props != null && msg.m_roleID == PelnoTra.LPersistentData.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID))
            {
                SetEquipOfSelf(memberInfo);
            }
            else
            {
                memberInfo.m_equipIDList = msg.m_equipIDList;
                memberInfo.m_equipLevelList = msg.m_equipLevelList;
            }
            
        }
        PartnerPanel panel = Singleton<SinglePanelMgr>.Instance.TryGetPartnerPanel();
        if (panel != null)
        {
            panel.OnRev_PartnerEquip();
        }
    }

    /// <summary>
    /// Rebuilds both equipment lists, reusing the existing list objects when present. The level
    /// list is filled even when the dress container has no goods map.
    /// </summary>
    void SetEquipOfSelf(PartnerMemberInfo info)
    {
        if (info != null && PelnoTra.LPersistentData.props != null)
        {
            //获取身上穿戴的装备列表
            Dictionary<byte, GoodsInfoBase> dicEquip = Singleton<BackpackInfoManager>.Instance.GetBackpackInfoByType(ContainerType.Item_Location_Dress).m_goodsOfIndex;
            if (dicEquip != null)
            {
                if (info.m_equipIDList != null)
                {
                    info.m_equipIDList.Clear();
                }
                else
                {
                    info.m_equipIDList = new List<PlayerEquip>();
                }
                // Reads dress slots 0 to 2 and skips empty slots. The list can therefore hold
                // fewer than three entries, and no entry records its slot.
                for(byte i = 0; i <= 2; ++ i)
                {
                    PlayerEquip playerEquip = new PlayerEquip();
                    GoodsInfoBase equip = Singleton<BackpackInfoManager>.Instance.GetGoodsByIndex(ContainerType.Item_Location_Dress, i);
                    if (equip != null)
                    {
                        playerEquip.m_equipID = equip.m_id;
                        info.m_equipIDList.Add(playerEquip);
                    }
                }
                
            }

            //获取身上装备的强化等级
            if (info.m_equipLevelList != null)
            {
                info.m_equipLevelList.Clear();
            }
            else
            {
                info.m_equipLevelList = new List<PlayerEquipLevel>();
            }
            // One level entry per refining attribute from __EquipRefiningBegin up to, but not
            // including, __EquipRefiningEnd. m_type is the offset from the begin marker, so the
            // first attribute becomes type 0. Levels are cast to byte.
            for (RolebaseAttribute attr = RolebaseAttribute.__EquipRefiningBegin; attr < RolebaseAttribute.__EquipRefiningEnd;++ attr)
            {
                PlayerEquipLevel lvlInfo = new PlayerEquipLevel();
                lvlInfo.m_level = (byte)PelnoTra.LPersistentData.props.GetBaseProp<int>(attr);
                lvlInfo.m_type = (byte)(attr - RolebaseAttribute.__EquipRefiningBegin);
                info.m_equipLevelList.Add(lvlInfo);
            }
        }
    }

    /// <summary>
    /// Appends one PartnerTask per stored task count, in the dictionary's key order. This relies on
    /// ClearForPartnerInitMsgData having emptied the list first.
    /// </summary>
    void InitTask()
    {
        List<uint> keys = m_taskCount.Keys.ToList();
        if (keys != null)
        {
            for (int i = 0; i < keys.Count; ++i)
            {
                PartnerTask task = new PartnerTask();
                task.m_taskId = (int)keys[i];
                task.m_taskProgress = (int)m_taskCount[keys[i]];
                m_partnerTaskInfo.m_partnerTaskList.Add(task);
            }
        }
    }

    /// <summary>
    /// Both buttons answer the same companion ID captured from this message and differ only in
    /// m_isAgree.
    /// </summary>
    public void OnRecv_MakePartnerRequest(GS2U_RecvInviteFriend msg)
    {
        ButtonInformation confirm=new ButtonInformation();
        ButtonInformation cancle = new ButtonInformation();
        confirm.buttonName = Singleton<TextManager>.Instance.GetTextConfirm();
        confirm.buttonDelegate = (go) => 
        {
            U2GS_AgreeInvite msgs = new U2GS_AgreeInvite();
            msgs.m_companionID = msg.m_companionID;
            msgs.m_isAgree = true;
            Networker.Instance.SendMessage(msgs);
        };
        cancle.buttonName = Singleton<TextManager>.Instance.GetTextCancel();
        cancle.buttonDelegate = (go) =>
        {
            U2GS_AgreeInvite msgs = new U2GS_AgreeInvite();
            msgs.m_companionID = msg.m_companionID;
            msgs.m_isAgree = false;
            Networker.Instance.SendMessage(msgs);
        };
        string name = string.Format(TextManager.GetText_S(TextDef.Partner_Inviting), msg.m_name);
        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.TeamInvite, name, confirm, cancle,0);
    }


    /// <summary>
    /// An input of 0 gives the online text. Under one day it shows whole hours elapsed plus one:
    /// 5000 s gives 5000/3600 = 1, plus 1, so 2. Otherwise it shows whole days, capped at 99:
    /// 200000 s gives 2, and 10000000 s gives 115, shown as 99.
    /// </summary>
    public static string GetLeaveTimeDescrible(ulong leaveTime)
    {
        string skinStr = string.Empty;
        if (leaveTime <= 0)
        {
            skinStr = TextManager.GetText_S(TextDef.Online_Text);
        }
        else if (leaveTime < m_oneDaySecondes)
        {
            skinStr = string.Format(TextManager.GetText_S(TextDef.Online_Leave), leaveTime / m_oneHoursSecondes + 1);
        }
        else
        { 
            int day = (int)(leaveTime / m_oneDaySecondes);
            skinStr = string.Format(TextManager.GetText_S(TextDef.Offline_Leave), (day <= m_maxLeftDay) ? day:m_maxLeftDay);
        }
        return skinStr;
    }

    /// <summary>
    /// A relation whose numeric value is 0 gets the not-joined text. Any relation not matched here
    /// gives an empty string.
    /// </summary>
    public static string GetRelationDescrible(PartnerRelation relation)
    {
        string tmp = string.Empty;
        if (relation == PartnerRelation.TeamLeader)
        {
            tmp = TextManager.GetText_S(TextDef.Team_President);
        }
        else if (relation == PartnerRelation.Self)
        {
            tmp = TextManager.GetText_S(TextDef.SignInfo_Self);
        }
        else if (relation == 0)
        {
            tmp = TextManager.GetText_S(TextDef.SingInfo_DidnotJoin);
        }
        return tmp;
    }

    /// <summary>
    /// Unlike BackToLoginClearData, this keeps m_myRelation and isClickForPanel.
    /// </summary>
    public void EnterToLoginInitData()
    {
        ClearForPartnerInitMsgData();
        m_taskCount.Clear();
    }

    public void BackToLoginClearData()
    {
        ClearForPartnerInitMsgData();
        m_taskCount.Clear();
        m_myRelation = PartnerRelation.Undefine;
        isClickForPanel = false;
    }

    /// <summary>
    /// The reply carries the inviter's role ID and whether the player will come. Both buttons send
    /// it; only m_comming differs.
    /// </summary>
    public static void OnRecv_PartnerAskForHelp(GS2U_InviteFriendToMe msg)
    {
        ButtonInformation confirm = new ButtonInformation();
        ButtonInformation cancle = new ButtonInformation();
        confirm.buttonName = Singleton<TextManager>.Instance.GetTextConfirm();
        confirm.buttonDelegate = (go) =>
        {
            U2GS_ToTargetFriendResult msgs = new U2GS_ToTargetFriendResult();
            msgs.m_inviteRoleID = msg.m_inviteRoleID;
            msgs.m_comming = true;
            Networker.Instance.SendMessage(msgs);
        };
        cancle.buttonName = Singleton<TextManager>.Instance.GetTextCancel();
        cancle.buttonDelegate = (go) =>
        {
            U2GS_ToTargetFriendResult msgs = new U2GS_ToTargetFriendResult();
            msgs.m_inviteRoleID = msg.m_inviteRoleID;
            msgs.m_comming =  false;
            Networker.Instance.SendMessage(msgs);
        };
        string name = string.Format(TextManager.GetText_S(TextDef.Partner_InviteMyHelp), msg.m_inviteName);
        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.PartnerHelp, name, confirm, cancle,0);
    }
}
