/*
 * Keeps the client's view of the player's team in sync with the game server and drives the team
 * prompts shown to the player. Server messages bound in RegistMsgProcessor update the shared
 * m_teamInfo, and every roster change ends in NotifyUpdateUI, which puts the leader first and
 * fires both the Sig.Team signal and the m_onTeamMemberChanged delegate. Outgoing requests go
 * through the Send_ methods, and invite and apply-in requests are rate-limited per target.
 * Incoming invitations are shown one at a time, with later ones queued. While the local player
 * leads the team, per-member join timers tick in Update and can prompt the leader to add a
 * teammate as a friend.
 */
using System;
using System.Collections.Generic;
using Game;
using Locale;
using Network;
using Network.Messages;
using PelroTo;
using PelnoTra;
public class TeamManager : Singleton<TeamManager>
{
    /// <summary>
    /// Null whenever the player is in no team. Handlers that clear the team set it back to null,
    /// while the add-member handler can create it with m_leaderID still 0.
    /// </summary>
    public TeamManager.TeamInfo m_teamInfo;
    public GS2U_NearTeamInfo m_nearbyTeams;
    public GS2U_LoadNearByFriendInfoList m_nearbyPlayer;
    public TeamManager.OnTeamMemberChanged m_onTeamMemberChanged;
    public TeamManager.OnNearbyPlayerChanged m_onNearbyPlayerChanged;
    public TeamManager.OnNearbyTeamChanged m_onNearbyTeamChanged;
    /// <summary>
    /// Invitations that arrived while another one was on screen, kept in arrival order and holding
    /// no two entries with the same inviter and invite type.
    /// </summary>
    protected List<GS2U_BeenInviteTeam> m_inviteQueue = new List<GS2U_BeenInviteTeam>();
    /// <summary>
    /// The invitation now shown to the player, or null. UserAckInvite answers it and then pulls the
    /// next one from m_inviteQueue.
    /// </summary>
    protected GS2U_BeenInviteTeam m_beenInvitedInfo;
    protected NetMessageReg m_msgReg;
    protected bool m_isInit;
    /// <summary>
    /// Seconds that must pass after an invite or apply-in to the same target before IsInviteAble
    /// allows another.
    /// </summary>
    private const float KInviteInternal = 5f;
    /// <summary>
    /// True while an add-friend prompt from AddFriendTest is open. It blocks further prompts until
    /// one of its buttons is pressed.
    /// </summary>
    protected bool m_isAsking;
    /// <summary>
    /// Time.time of the last invite or apply-in, keyed by the target ID passed to Send_TeamOperate.
    /// That ID is a role ID for invites and a team ID for apply-ins.
    /// </summary>
    protected Dictionary<ulong, float> m_lastInvitesTime = new Dictionary<ulong, float>();
    /// <summary>
    /// Per-member timers, keyed by player ID, counting how long a teammate has been in the team
    /// while the local player leads. They decide when the add-friend prompt appears.
    /// </summary>
    protected Dictionary<ulong, TeamManager.TJoinTimer> m_joinTeamTime = new Dictionary<ulong, TeamManager.TJoinTimer>();
    /// <summary>
    /// Returns the live member list rather than a copy, or null when there is no team.
    /// </summary>
    public List<TeamManager.TeamMember> teamMembers
    {
        get
        {
            if (this.m_teamInfo != null)
            {
                return this.m_teamInfo.m_members;
            }
            return null;
        }
    }
    /// <summary>
    /// Guarded by m_isInit, so repeated calls do nothing. OnRecv_TeamMemberInfo relies on this and
    /// calls it on every team snapshot. The signal subscriptions here are removed only by
    /// WrapedUninitialize, so calling Uninitialize alone and then Initialize again would subscribe
    /// the handlers twice.
    /// </summary>
    public override void Initialize()
    {
        if (!this.m_isInit)
        {
            this.m_teamInfo = null;
            this.m_beenInvitedInfo = null;
            this.m_nearbyPlayer = null;
            this.m_nearbyTeams = null;
            this.m_onNearbyPlayerChanged = null;
            this.m_onTeamMemberChanged = null;
            this.RegistMsgProcessor();
            Sig.scene.slot_QuitToLogin += new SigDef.QuitToLogin(this.WrapedUninitialize);
            Sig.Friend.slot_AddFriend += new SigDef.AddFriend(this.OnAddOneFriend);
            Sig.Friend.slot_DelFriend += new SigDef.DelFriend(this.OnDelOneFriend);
            this.m_isInit = true;
        }
    }
    /// <summary>
    /// Resets the team state and detaches the network handlers but leaves the signal subscriptions
    /// in place. The join timers and the invite queue are not cleared here.
    /// </summary>
    public override void Uninitialize()
    {
        if (this.m_isInit)
        {
            this.m_teamInfo = null;
            this.m_beenInvitedInfo = null;
            this.m_nearbyPlayer = null;
            this.m_nearbyTeams = null;
            this.m_onNearbyPlayerChanged = null;
            this.m_onTeamMemberChanged = null;
            this.m_lastInvitesTime.Clear();
            this.UnRegistMsgProcessor();
            this.m_isInit = false;
        }
    }
    /// <summary>
    /// A team with m_leaderID of 0 does not count. This covers a team built only from add-member
    /// messages before any leader is known.
    /// </summary>
    public bool isInTeam()
    {
        return this.m_teamInfo != null && this.m_teamInfo.m_leaderID != 0uL;
    }
    /// <summary>
    /// Compares the local player's RoleID with the leader ID. With no scene, player or props the
    /// local ID becomes 0, which never equals a leader ID, because the outer check already requires
    /// it to be above 0.
    /// </summary>
    public bool isLpLeader()
    {
        if (this.m_teamInfo != null && this.m_teamInfo.m_leaderID > 0uL)
        {
            PelnoTra.Scene activeScene = WorldState.activeScene;
            LocalPlayer localPlayer = (activeScene != null) ? activeScene.GetLocalPlayer() : null;
            ulong localRoleId = (ulong)((!(localPlayer != null) || !(localPlayer.props != null)) ? 0L : ((long)localPlayer.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID)));
            return localRoleId == this.m_teamInfo.m_leaderID;
        }
        return false;
    }
    /// <summary>
    /// Matches on the member's m_code rather than the player ID. Offline members have m_code set to
    /// 0, so a code of 0 matches any offline member.
    /// </summary>
    public bool IsTeamMate(ulong code)
    {
        return this.m_teamInfo != null && this.m_teamInfo.m_members != null && this.m_teamInfo.GetMemberCode(code) != null;
    }
    public bool IsTeamMatePlayerID(ulong playerID)
    {
        return this.m_teamInfo != null && this.m_teamInfo.m_members != null && this.m_teamInfo.GetMember(playerID) != null;
    }
    /// <summary>
    /// True if the player was never targeted or at least KInviteInternal seconds have passed. For
    /// example, an invite at Time.time 12.0 blocks another until 17.0: at 15.0 the gap is 3 and the
    /// result is false.
    /// </summary>
    public bool IsInviteAble(ulong playerID)
    {
        float lastInviteTime = 0f;
        return !this.m_lastInvitesTime.TryGetValue(playerID, out lastInviteTime) || UnityEngine.Time.time - lastInviteTime >= KInviteInternal;
    }
    /// <summary>
    /// Inverts the reject-team-request setting, so the switch being on means invitations are
    /// refused.
    /// </summary>
    public bool IsAllowedBeInvite()
    {
        return !Singleton<GameSettingData>.Instance.isSwitchOn(GameSettingData.GameSettingType.PlayerBitVar_RejectTeamRequest);
    }
    /// <summary>
    /// Timers advance only on frames where the local player leads, so the time spent as a plain
    /// member never counts toward the add-friend prompt.
    /// </summary>
    public void Update()
    {
        if (!this.isLpLeader())
        {
            return;
        }
        foreach (KeyValuePair<ulong, TeamManager.TJoinTimer> current in this.m_joinTeamTime)
        {
            current.Value.m_timer += UnityEngine.Time.deltaTime;
        }
        if (!this.m_isAsking)
        {
            this.AddFriendTest();
        }
    }
    /// <summary>
    /// Scans the join timers and, for the first teammate who is online, is not the leader, has a
    /// timer above its threshold and is not yet a friend, shows a single add-friend prompt, then
    /// stops.
    /// </summary>
    private void AddFriendTest()
    {
        foreach (KeyValuePair<ulong, TeamManager.TJoinTimer> current in this.m_joinTeamTime)
        {
            TeamManager.TeamMember member = this.m_teamInfo.GetMember(current.Key);
            // m_leaderID is the local player here, since Update runs this only for the leader, so
            // this condition skips the player's own entry.
            if (member != null && member.m_isOnline && member.m_playerID != this.m_teamInfo.m_leaderID && current.Value.m_timer > current.Value.
                m_timeCount && !Singleton<FriendsManager>.Instance.IsFriend(current.Key))
            {
                // Set before the panel opens, so no second prompt stacks up before the player
                // answers this one.
                this.m_isAsking = true;
                ButtonInformation confirmButton = new ButtonInformation();
                ButtonInformation cancelButton = new ButtonInformation();
                confirmButton.buttonName = Singleton<TextManager>.Instance.GetTextConfirm();
                // The closure uses the captured member. Both buttons rearm the timer from 0 with
                // an 1800-second threshold, so after 300 seconds of leading an answered prompt
                // returns only after another 1800 seconds if the teammate is still not a friend.
                confirmButton.buttonDelegate = delegate(UnityEngine.GameObject _go)
                {
                    this.m_isAsking = false;
                    // Sends the request by name. The timer entry is removed only when
                    // OnAddOneFriend sees the friend actually added.
                    Singleton<FriendsManager>.Instance.Send_AddFriend(member.m_playerName);
                    TeamManager.TJoinTimer tJoinTimer = null;
                    if (this.m_joinTeamTime.TryGetValue(member.m_playerID, out tJoinTimer))
                    {
                        tJoinTimer.m_timer = 0f;
                        tJoinTimer.m_timeCount = 1800f;
                    }
                };
                cancelButton.buttonName = Singleton<TextManager>.Instance.GetTextCancel();
                cancelButton.buttonDelegate = delegate(UnityEngine.GameObject _go)
                {
                    this.m_isAsking = false;
                    TeamManager.TJoinTimer tJoinTimer = null;
                    if (this.m_joinTeamTime.TryGetValue(member.m_playerID, out tJoinTimer))
                    {
                        tJoinTimer.m_timer = 0f;
                        tJoinTimer.m_timeCount = 1800f;
                    }
                };
                string msg = string.Format(TextManager.GetText_S(TextDef.Friend_Add_ExpiredDes), member.m_playerName);
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.CommonMsg, msg, confirmButton, cancelButton, 0, MsgPriority.Low, true);
                break;
            }
        }
    }
    /// <summary>
    /// Losing a friend rearms that teammate's timer with the long 1800-second threshold. It does
    /// this only if the entry still exists, because adding the friend removed it.
    /// </summary>
    protected void OnDelOneFriend(ulong id, TFriendType type)
    {
        if (type == TFriendType.EFriendType_Friend)
        {
            TeamManager.TJoinTimer tJoinTimer = null;
            if (this.m_joinTeamTime.TryGetValue(id, out tJoinTimer))
            {
                tJoinTimer.m_timer = 0f;
                tJoinTimer.m_timeCount = 1800f;
            }
        }
    }
    /// <summary>
    /// Dropping the entry stops any further add-friend prompts for this teammate.
    /// </summary>
    protected void OnAddOneFriend(ulong id, TFriendType type)
    {
        if (type == TFriendType.EFriendType_Friend)
        {
            this.m_joinTeamTime.Remove(id);
        }
    }
    protected void UserAcceptTeamInvite(UnityEngine.GameObject go)
    {
        this.UserAckInvite(true);
    }
    protected void UserRefuseTeamInvite(UnityEngine.GameObject go)
    {
        this.UserAckInvite(false);
    }
    /// <summary>
    /// Answers the current invitation, if any, and then replays the oldest queued one through
    /// OnRecv_BeenInviteTeam. Clearing m_beenInvitedInfo first is what lets that replay show
    /// instead of being queued again.
    /// </summary>
    protected void UserAckInvite(bool isAccept)
    {
        if (this.m_beenInvitedInfo != null)
        {
            this.Send_AckInviteTeam(isAccept, this.m_beenInvitedInfo.m_inviteType, this.m_beenInvitedInfo.m_inviterPlayerID);
            this.m_beenInvitedInfo = null;
        }
        if (this.m_inviteQueue.Count > 0)
        {
            GS2U_BeenInviteTeam msg = this.m_inviteQueue[0];
            this.m_inviteQueue.RemoveAt(0);
            this.OnRecv_BeenInviteTeam(msg);
        }
    }
    /// <summary>
    /// Binds each server message type to its handler once. m_msgReg stays non-null until
    /// UnRegistMsgProcessor disposes it.
    /// </summary>
    protected void RegistMsgProcessor()
    {
        if (this.m_msgReg == null)
        {
            this.m_msgReg = new NetMessageReg(new KeyValuePair<MessageType, NetMessageHandler>[]
			{
				NetMessageReg.Bind<GS2U_BeenInviteTeam>(new Action<GS2U_BeenInviteTeam>(this.OnRecv_BeenInviteTeam)),
				NetMessageReg.Bind<GS2U_AddTeamMemberInfo>(new Action<GS2U_AddTeamMemberInfo>(this.OnRecv_AddTeamMemberInfo)),
				NetMessageReg.Bind<GS2U_DelTeammateInfo>(new Action<GS2U_DelTeammateInfo>(this.OnRecv_DelTeammateInfo)),
				NetMessageReg.Bind<GS2U_LoadNearByFriendInfoList>(new Action<GS2U_LoadNearByFriendInfoList>(this.OnRecv_NearbyPlayer)),
				NetMessageReg.Bind<GS2U_TeammateLeaveAwayTeam>(this.OnRecv_TeammateLeaveAwayTeam),
				NetMessageReg.Bind<GS2U_TeamChangeLeader>(this.OnRecv_TeamChangeLeader),
				NetMessageReg.Bind<GS2U_KickOutByLeader>(this.OnRecv_KickOutByLeader),
				NetMessageReg.Bind<GS2U_TeamDisbanded>(this.OnRecv_TeamDisbanded),
				NetMessageReg.Bind<GS2U_NearTeamInfo>(new Action<GS2U_NearTeamInfo>(this.OnRecv_NearbyTeam)),
				NetMessageReg.Bind<GS2U_TeamMemberOnline>(this.OnRecv_TeamMemberOnline),
				NetMessageReg.Bind<GS2U_TeamMemberOffline>(this.OnRecv_TeamMemberOffline),
				NetMessageReg.Bind<GS2U_TeamMemberExtInfo>(this.OnRecv_TeamMemberExInfo),
				NetMessageReg.Bind<GS2U_TeammateLocation>(this.OnRecv_TeamLocation),
				NetMessageReg.Bind<GS2U_RequestFightingCapacity>(this.OnRecv_RespForce),
				NetMessageReg.Bind<GS2U_FastTeamAck>(this.OnRecvMessage),
				NetMessageReg.Bind<GS2U_FastTeamSucc>(this.OnRecvMessage),
				NetMessageReg.Bind<GS2U_Error>(this.OnRecv_Error)
			});
        }
    }
    /// <summary>
    /// Used as the quit-to-login handler. Besides the reset, it removes the three signal
    /// subscriptions that Initialize added, so the next Initialize starts clean.
    /// </summary>
    private void WrapedUninitialize()
    {
        this.Uninitialize();
        Sig.scene.slot_QuitToLogin -= new SigDef.QuitToLogin(this.WrapedUninitialize);
        Sig.Friend.slot_AddFriend -= new SigDef.AddFriend(this.OnAddOneFriend);
        Sig.Friend.slot_DelFriend -= new SigDef.DelFriend(this.OnDelOneFriend);
    }
    protected void UnRegistMsgProcessor()
    {
        if (this.m_msgReg != null)
        {
            this.m_msgReg.Dispose();
            this.m_msgReg = null;
        }
    }
    /// <summary>
    /// Moves the leader to index 0 on every update, so the list the UI receives always starts with
    /// the leader when the leader is present. A playerID of 0 is passed when the change is not tied
    /// to one member.
    /// </summary>
    protected void NotifyUpdateUI(ulong playerID = 0uL)
    {
        if (this.m_teamInfo != null)
        {
            TeamManager.TeamMember member = this.m_teamInfo.GetMember(this.m_teamInfo.m_leaderID);
            if (member != null)
            {
                this.m_teamInfo.m_members.Remove(member);
                this.m_teamInfo.m_members.Insert(0, member);
            }
        }
        // The signal fires even when m_teamInfo is null, and listeners treat that as having no
        // team.
        Sig.Team.emit_TeamMemberChanged.Invoke(this.m_teamInfo, playerID);
        if (this.m_onTeamMemberChanged != null)
        {
            this.m_onTeamMemberChanged(this.m_teamInfo, playerID);
        }
    }
    /// <summary>
    /// Removes only the first member with this ID, together with its join timer. The UI is notified
    /// even if no member matched.
    /// </summary>
    protected void RemoveMember(ulong id)
    {
        if (this.m_teamInfo != null)
        {
            for (int i = 0; i < this.m_teamInfo.m_members.Count; i++)
            {
                if (this.m_teamInfo.m_members[i].m_playerID == id)
                {
                    this.m_teamInfo.m_members.RemoveAt(i);
                    this.m_joinTeamTime.Remove(id);
                    break;
                }
            }
            this.NotifyUpdateUI(0uL);
        }
    }
    /// <summary>
    /// Picks the action from the target's own TeamID. If the target is in a team and the local
    /// player is not, this applies to join that team. If the target has no team, this invites the
    /// target by RoleID. If both are in teams, it only shows a prompt.
    /// </summary>
    public void Send_TeamOperate(PelnoTra.Player player)
    {
        if (null == player)
        {
            return;
        }
        RolePropertyComponent props = player.props;
        if (null == props)
        {
            return;
        }
        ulong id = props.GetBaseProp<ulong>(RolebaseAttribute.TeamID);
        if (id != 0uL)
        {
            if (this.isInTeam())
            {
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.Team_You_already_in_Team), null, null, 0, MsgPriority.Low, true);
            }
            else
            {
                Singleton<TeamManager>.Instance.Send_TeamOperate(TeamManager.TTeamOpType.ETeamOpType_ApplyIn, id);
            }
        }
        else
        {
            Singleton<TeamManager>.Instance.Send_TeamOperate(TeamManager.TTeamOpType.ETeamOpType_Invite, Convert.ToUInt64(props.GetBaseProp<ulong>(RolebaseAttribute.RoleID)));
        }
    }
    /// <summary>
    /// The enum value is sent as a byte. Only ApplyIn and Invite start the KInviteInternal
    /// cooldown, and RemoveMember and AwardLeader leave it untouched.
    /// </summary>
    public void Send_TeamOperate(TeamManager.TTeamOpType type, ulong targetID)
    {
        U2GS_OperateTeam u2GS_OperateTeam = new U2GS_OperateTeam();
        u2GS_OperateTeam.m_operateType = (byte)type;
        u2GS_OperateTeam.m_operatedID = targetID;
        Networker.Instance.SendMessage(u2GS_OperateTeam);
        if (type == TeamManager.TTeamOpType.ETeamOpType_ApplyIn)
        {
            this.m_lastInvitesTime[targetID] = UnityEngine.Time.time;
        }
        else if (type == TeamManager.TTeamOpType.ETeamOpType_Invite)
        {
            this.m_lastInvitesTime[targetID] = UnityEngine.Time.time;
        }
    }
    public void Send_AckInviteTeam(bool isAgree, byte type, ulong targetID)
    {
        Network.Messages.U2GS_AckInviteTeam u2GS_AckInviteTeam = new Network.Messages.U2GS_AckInviteTeam();
        // The server receives 1 for agree and 0 for refuse.
        u2GS_AckInviteTeam.m_isAgree = (byte)((!isAgree) ? 0 : 1);
        u2GS_AckInviteTeam.m_inviteType = type;
        u2GS_AckInviteTeam.m_inviterPlayerID = targetID;
        Networker.Instance.SendMessage(u2GS_AckInviteTeam);
    }
    /// <summary>
    /// No request goes to the server. The list is built from the entities in the active scene and
    /// handed to OnRecv_NearbyPlayer, so listeners see it exactly as they would a server reply.
    /// Nothing happens without an active scene.
    /// </summary>
    public void Send_RequestNearbyPlayer()
    {
        if (WorldState.activeScene != null)
        {
            GS2U_LoadNearByFriendInfoList resp = new GS2U_LoadNearByFriendInfoList();
            resp.m_nearbyInfoList = new List<BlackOrNearbyinfo>();
            PelroTo.EntityContainer entities = WorldState.activeScene.entities;
            entities.ForEach(delegate(ulong code, PelroTo.Entity o)
            {
                // Skips the local player and any other player who already has an entry in
                // FriendsManager.
                if (o is PelnoTra.Player && !o.IsLocal())
                {
                    PelnoTra.Player player = o as PelnoTra.Player;
                    PelnoTra.RolePropertyComponent props = player.props;
                    ulong baseProp = props.GetBaseProp<ulong>(RolebaseAttribute.RoleID);
                    FriendInfo friendInfo = Singleton<FriendsManager>.Instance.GetFriendInfo(baseProp);
                    if (friendInfo == null)
                    {
                        BlackOrNearbyinfo blackOrNearbyinfo = new BlackOrNearbyinfo();
                        // Uses props.id here, while the friend lookup above used the RoleID base
                        // property.
                        blackOrNearbyinfo.m_friendID = props.id;
                        blackOrNearbyinfo.m_friendName = props.GetBaseProp<string>(RolebaseAttribute.Name);
                        // Career, level and VIP are narrowed to bytes, so values above 255 wrap
                        // around.
                        blackOrNearbyinfo.m_friendCareer = (byte)props.GetBaseProp<int>(RolebaseAttribute.Career);
                        blackOrNearbyinfo.m_friendLevel = (byte)props.GetBaseProp<int>(RolebaseAttribute.Level);
                        blackOrNearbyinfo.m_friendVip = (byte)props.GetBaseProp<int>(RolebaseAttribute.Vip);
                        resp.m_nearbyInfoList.Add(blackOrNearbyinfo);
                    }
                }
            });
            this.OnRecv_NearbyPlayer(resp);
        }
    }
    public void Send_RequestNearbyTeam()
    {
        U2GS_RequestNearByTeamInfo u2GS_RequestNearByTeamInfo = new U2GS_RequestNearByTeamInfo();
        Networker.Instance.SendMessage(u2GS_RequestNearByTeamInfo);
    }
    public void Send_ChangeInviteState(bool isAllowInvite)
    {
        // The stored setting is the reject flag, so allowing invites writes false.
        Singleton<GameSettingData>.Instance.SwitchServerData(GameSettingData.GameSettingType.PlayerBitVar_RejectTeamRequest, !isAllowInvite, true);
    }
    public void Send_LeaveAwayTeam()
    {
        U2GS_LeaveAwayTeam u2GS_LeaveAwayTeam = new U2GS_LeaveAwayTeam();
        Networker.Instance.SendMessage(u2GS_LeaveAwayTeam);
    }
    /// <summary>
    /// Does nothing outside a team. The answer arrives as OnRecv_RespForce.
    /// </summary>
    public void Send_RequestTeammateForce()
    {
        if (this.isInTeam())
        {
            U2GS_RequestFightingCapacity u2GS_RequestFightingCapacity = new U2GS_RequestFightingCapacity();
            Networker.Instance.SendMessage(u2GS_RequestFightingCapacity);
        }
    }
    /// <summary>
    /// Only m_teamType 0 is handled. If an invitation is already shown, one from the same inviter
    /// with the same type is dropped, and others are queued once each.
    /// </summary>
    private void OnRecv_BeenInviteTeam(GS2U_BeenInviteTeam msg)
    {
        if (msg.m_teamType != 0)
        {
            return;
        }
        if (this.m_beenInvitedInfo != null)
        {
            if (msg.m_inviterPlayerID != this.m_beenInvitedInfo.m_inviterPlayerID || msg.m_inviteType != this.m_beenInvitedInfo.m_inviteType)
            {
                bool alreadyQueued = this.m_inviteQueue.Exists((GS2U_BeenInviteTeam o) => o.m_inviterPlayerID == msg.m_inviterPlayerID && o.m_inviteType == msg.
                    m_inviteType);
                if (!alreadyQueued)
                {
                    this.m_inviteQueue.Add(msg);
                }
            }
        }
        else
        {
            // Stored before the setting check, so that the automatic refusal below has an
            // invitation to answer. That refusal also drains the queue, refusing each queued
            // invitation in turn through the same path.
            this.m_beenInvitedInfo = msg;
            if (!this.IsAllowedBeInvite())
            {
                this.UserRefuseTeamInvite(null);
            }
            else
            {
                ButtonInformation confirmButton = new ButtonInformation();
                ButtonInformation cancelButton = new ButtonInformation();
                confirmButton.buttonName = Singleton<TextManager>.Instance.GetTextConfirm();
                confirmButton.buttonDelegate = new UIEventListener.VoidDelegate(this.UserAcceptTeamInvite);
                cancelButton.buttonName = Singleton<TextManager>.Instance.GetTextCancel();
                cancelButton.buttonDelegate = new UIEventListener.VoidDelegate(this.UserRefuseTeamInvite);
                string text = msg.m_inviterPlayerName;
                // An invite type of 1 equals EBeenInviteType_BeInvite and uses the invite text.
                // Any other value uses the apply-in text.
                if (msg.m_inviteType == 1)
                {
                    text = string.Format(Singleton<TextManager>.Instance.GetText(TextDef.UI_Team_Invite), text);
                }
                else
                {
                    text = string.Format(Singleton<TextManager>.Instance.GetText(TextDef.UI_Team_ApplyIn_Invited), text);
                }
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.TeamInvite, text, confirmButton, cancelButton, 0, MsgPriority.Low, true);
            }
        }
    }
    /// <summary>
    /// Replaces the whole roster from a snapshot and restarts every listed member's join timer at 0
    /// with a 300-second threshold. Timers for players missing from the snapshot are left as they
    /// were.
    /// </summary>
    public void OnRecv_TeamMemberInfo(GS2U_TeamInfo msg)
    {
        if (msg.m_teamType != 0)
        {
            return;
        }
        this.Initialize();
        if (this.m_teamInfo == null)
        {
            this.m_teamInfo = new TeamManager.TeamInfo();
            this.m_teamInfo.m_members = new List<TeamManager.TeamMember>();
        }
        this.m_teamInfo.m_members.Clear();
        this.m_teamInfo.m_leaderID = msg.m_leaderID;
        this.m_teamInfo.m_teamID = msg.m_teamID;
        for (int i = 0; i < msg.m_info_list.Count; i++)
        {
            TeamManager.TeamMember teamMember = new TeamManager.TeamMember();
            teamMember.Set(msg.m_info_list[i]);
            this.m_teamInfo.m_members.Add(teamMember);
            this.m_joinTeamTime[teamMember.m_playerID] = new TeamManager.TJoinTimer(0f, 300f);
        }
        this.NotifyUpdateUI(0uL);
        this.Send_RequestTeammateForce();
    }
    /// <summary>
    /// Updates the UI only when SetEx reports that level, HP or map actually changed.
    /// </summary>
    private void OnRecv_TeamMemberExInfo(GS2U_TeamMemberExtInfo msg)
    {
        if (this.m_teamInfo != null)
        {
            TeamManager.TeamMember member = this.m_teamInfo.GetMember(msg.m_roleID);
            if (member != null && member.SetEx(msg))
            {
                this.NotifyUpdateUI(msg.m_roleID);
            }
        }
    }
    /// <summary>
    /// Adds the member or refreshes an existing one. A join timer starts only for a newly seen
    /// player ID, so a repeated message does not reset it. The fighting-capacity request goes out
    /// even when m_memberInfo is null.
    /// </summary>
    private void OnRecv_AddTeamMemberInfo(GS2U_AddTeamMemberInfo msg)
    {
        if (msg.m_teamType != 0)
        {
            return;
        }
        if (this.m_teamInfo == null)
        {
            this.m_teamInfo = new TeamManager.TeamInfo();
            this.m_teamInfo.m_members = new List<TeamManager.TeamMember>();
        }
        if (msg.m_memberInfo != null)
        {
            TeamManager.TeamMember teamMember = this.m_teamInfo.GetMember(msg.m_memberInfo.m_playerID);
            if (teamMember == null)
            {
                teamMember = new TeamManager.TeamMember();
                this.m_teamInfo.m_members.Add(teamMember);
                this.m_joinTeamTime[msg.m_memberInfo.m_playerID] = new TeamManager.TJoinTimer(0f, 300f);
            }
            teamMember.Set(msg.m_memberInfo);
            this.NotifyUpdateUI(0uL);
        }
        this.Send_RequestTeammateForce();
    }
    private void OnRecv_DelTeammateInfo(GS2U_DelTeammateInfo msg)
    {
        if (msg.m_teamType != 0)
        {
            return;
        }
        this.RemoveMember(msg.m_teammateID);
    }
    private void OnRecv_NearbyPlayer(GS2U_LoadNearByFriendInfoList msg)
    {
        this.m_nearbyPlayer = msg;
        if (this.m_onNearbyPlayerChanged != null)
        {
            this.m_onNearbyPlayerChanged(this.m_nearbyPlayer);
        }
    }
    private void OnRecv_NearbyTeam(GS2U_NearTeamInfo msg)
    {
        if (msg.m_teamType != 0)
        {
            return;
        }
        this.m_nearbyTeams = msg;
        if (this.m_onNearbyTeamChanged != null)
        {
            this.m_onNearbyTeamChanged(this.m_nearbyTeams);
        }
    }
    /// <summary>
    /// Leaving the team by kick clears the team and every join timer, then asks the server for
    /// nearby teams.
    /// </summary>
    private void OnRecv_KickOutByLeader(GS2U_KickOutByLeader msg)
    {
        if (msg.m_teamType != 0)
        {
            return;
        }
        this.m_teamInfo = null;
        this.m_joinTeamTime.Clear();
        this.NotifyUpdateUI(0uL);
        this.Send_RequestNearbyTeam();
    }
    private void OnRecv_TeamDisbanded(GS2U_TeamDisbanded msg)
    {
        if (msg.m_teamType != 0)
        {
            return;
        }
        this.m_teamInfo = null;
        this.m_joinTeamTime.Clear();
        this.NotifyUpdateUI(0uL);
        this.Send_RequestNearbyTeam();
    }
    private void OnRecv_TeammateLeaveAwayTeam(GS2U_TeammateLeaveAwayTeam msg)
    {
        if (msg.m_teamType != 0)
        {
            return;
        }
        this.RemoveMember(msg.m_teammateID);
    }
    /// <summary>
    /// NotifyUpdateUI then moves the new leader to the front of the list. Join timers keep running
    /// but advance only while the local player is the leader.
    /// </summary>
    private void OnRecv_TeamChangeLeader(GS2U_TeamChangeLeader msg)
    {
        if (msg.m_teamType != 0)
        {
            return;
        }
        if (this.m_teamInfo != null)
        {
            this.m_teamInfo.m_leaderID = msg.m_newLeaderID;
            this.NotifyUpdateUI(0uL);
        }
    }
    /// <summary>
    /// Besides marking the member online, this refreshes the level and the m_code used by
    /// IsTeamMate. The UI is notified with this player's ID even if no member matched.
    /// </summary>
    private void OnRecv_TeamMemberOnline(GS2U_TeamMemberOnline msg)
    {
        if (msg.m_teamType != 0)
        {
            return;
        }
        if (this.m_teamInfo != null)
        {
            for (int i = 0; i < this.m_teamInfo.m_members.Count; i++)
            {
                if (this.m_teamInfo.m_members[i].m_playerID == msg.m_playerID)
                {
                    this.m_teamInfo.m_members[i].m_isOnline = true;
                    this.m_teamInfo.m_members[i].m_level = msg.m_level;
                    this.m_teamInfo.m_members[i].m_code = msg.m_code;
                    break;
                }
            }
            this.NotifyUpdateUI(msg.m_playerID);
        }
    }
    /// <summary>
    /// Clearing m_code stops IsTeamMate from matching this member by a scene code, although a
    /// lookup with code 0 will still match.
    /// </summary>
    private void OnRecv_TeamMemberOffline(GS2U_TeamMemberOffline msg)
    {
        if (msg.m_teamType != 0)
        {
            return;
        }
        if (this.m_teamInfo != null)
        {
            for (int i = 0; i < this.m_teamInfo.m_members.Count; i++)
            {
                if (this.m_teamInfo.m_members[i].m_playerID == msg.m_playerID)
                {
                    this.m_teamInfo.m_members[i].m_isOnline = false;
                    this.m_teamInfo.m_members[i].m_code = 0uL;
                    break;
                }
            }
            this.NotifyUpdateUI(msg.m_playerID);
        }
    }
    /// <summary>
    /// Tells the server whether the map panel is open. While it is, positions arrive through
    /// OnRecv_TeamLocation.
    /// </summary>
    public void RequireForTeamMemberPos(bool isRequire)
    {
        U2GS_IsOpenMapPanel u2GS_IsOpenMapPanel = new U2GS_IsOpenMapPanel();
        u2GS_IsOpenMapPanel.m_isOpen = isRequire;
        Networker.Instance.SendMessage(u2GS_IsOpenMapPanel);
    }
    /// <summary>
    /// Only positions are changed, and listeners hear about it through the position signal rather
    /// than NotifyUpdateUI.
    /// </summary>
    private void OnRecv_TeamLocation(GS2U_TeammateLocation msg)
    {
        if (this.m_teamInfo != null)
        {
            for (int i = 0; i < msg.m_teammateLocations.Count; i++)
            {
                TeamManager.TeamMember member = this.m_teamInfo.GetMember(msg.m_teammateLocations[i].m_playerID);
                if (member != null)
                {
                    member.m_x = msg.m_teammateLocations[i].m_x;
                    member.m_y = msg.m_teammateLocations[i].m_y;
                }
            }
            Sig.Team.emit_TeamMemberPosChanged.Invoke(this.m_teamInfo);
        }
    }
    private void OnRecv_RespForce(GS2U_RequestFightingCapacity msg)
    {
        if (this.m_teamInfo != null && msg != null && msg.m_fightingCapacityInfos != null)
        {
            for (int i = 0; i < msg.m_fightingCapacityInfos.Count; i++)
            {
                TeamManager.TeamMember member = this.m_teamInfo.GetMember(msg.m_fightingCapacityInfos[i].m_roleID);
                if (member != null)
                {
                    member.m_force = msg.m_fightingCapacityInfos[i].m_fightingCapacity;
                }
            }
            this.NotifyUpdateUI(0uL);
        }
    }
    /// <summary>
    /// Only one error code is handled here and every other code is ignored. Confirming the prompt
    /// leaves the team, and the cancel button has no handler.
    /// </summary>
    private void OnRecv_Error(GS2U_Error msg)
    {
        if (msg != null)
        {
            if (msg.m_errorCode == 10003u)
            {
                ButtonInformation confirmButton = new ButtonInformation();
                ButtonInformation cancelButton = new ButtonInformation();
                confirmButton.buttonName = Singleton<TextManager>.Instance.GetTextConfirm();
                cancelButton.buttonName = Singleton<TextManager>.Instance.GetTextCancel();
                confirmButton.buttonDelegate = delegate(UnityEngine.GameObject o)
                {
                    Singleton<TeamManager>.Instance.Send_LeaveAwayTeam();
                };
                string prompt = TextManager.GetText_S(TextDef.Team_ExceedMaxDistance);
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, prompt, confirmButton, cancelButton, 0, MsgPriority.Low, true);
            }
        }
    }
    /// <summary>
    /// The ack opens the panel in its prepare state after the signal. The success message opens the
    /// enter state first and then passes the server's m_time on with its signal.
    /// </summary>
    private void OnRecvMessage(GS2U_FastTeamAck msg)
    {
        Sig.Team.emit_SampleTeamApplySuccess.Invoke();
        SampleTeamPanel.Open(SampleTeamPanel.TState.PrepareTeam);
    }
    private void OnRecvMessage(GS2U_FastTeamSucc msg)
    {
        SampleTeamPanel.Open(SampleTeamPanel.TState.EnterCopy);
        Sig.Team.emit_PrepareEnterCopy.Invoke(msg.m_time);
    }
    /// <summary>
    /// One roster entry. m_code is the member's code and is 0 while offline. m_hpPC is a percentage
    /// that starts at 100.
    /// </summary>
    public class TeamMember
    {
        public ulong m_playerID;
        public ulong m_code;
        public string m_playerName = string.Empty;
        public ushort m_level;
        public byte m_career;
        public byte m_hpPC = 100;
        public bool m_isOnline = true;
        public ushort m_mapID;
        public float m_x;
        public float m_y;
        public ulong m_force;
        /// <summary>
        /// Online status follows m_code: a non-zero code means online. The local player is always
        /// marked online even when the server sends code 0.
        /// </summary>
        public void Set(TeamMemberInfo info)
        {
            this.m_playerID = info.m_playerID;
            this.m_code = info.m_code;
            this.m_playerName = info.m_playerName;
            this.m_level = info.m_level;
            this.m_career = info.m_career;
            this.m_hpPC = info.m_hpPercent;
            this.m_isOnline = (this.m_code != 0uL);
            this.m_mapID = info.m_mapID;
            LocalPlayer localPlayer = (WorldState.activeScene != null) ? WorldState.activeScene.GetLocalPlayer() : null;
            // If there is no scene or local player, the local ID is 0, so only a member with
            // player ID 0 would be forced online.
            ulong localRoleId = (ulong)((long)((localPlayer != null) ? localPlayer.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID) : 0uL));
            if (localRoleId == info.m_playerID)
            {
                this.m_isOnline = true;
            }
        }
        /// <summary>
        /// Copies level, HP and map unconditionally, but the result reports whether any of the
        /// three differed from the old values.
        /// </summary>
        public bool SetEx(GS2U_TeamMemberExtInfo msg)
        {
            bool result = (int)this.m_level != (int)msg.m_level || (int)this.m_hpPC != (int)msg.m_hpPC || this.m_mapID != msg.m_mapID;
            this.m_level = msg.m_level;
            this.m_hpPC = msg.m_hpPC;
            this.m_mapID = msg.m_mapID;
            return result;
        }
    }
    /// <summary>
    /// Both lookups are linear scans that return the first match, or null when m_members is null or
    /// nothing matches.
    /// </summary>
    public class TeamInfo
    {
        public long m_teamID;
        public ulong m_leaderID;
        public List<TeamManager.TeamMember> m_members;
        public TeamManager.TeamMember GetMember(ulong id)
        {
            if (this.m_members != null)
            {
                for (int i = 0; i < this.m_members.Count; i++)
                {
                    if (this.m_members[i].m_playerID == id)
                    {
                        return this.m_members[i];
                    }
                }
            }
            return null;
        }
        public TeamManager.TeamMember GetMemberCode(ulong code)
        {
            if (this.m_members != null)
            {
                for (int i = 0; i < this.m_members.Count; i++)
                {
                    if (this.m_members[i].m_code == code)
                    {
                        return this.m_members[i];
                    }
                }
            }
            return null;
        }
    }
    /// <summary>
    /// m_timer is seconds accumulated by Update, and m_timeCount is the threshold it must exceed
    /// before AddFriendTest prompts. New members start at 0 with 300, and answered prompts reset
    /// the pair to 0 with 1800.
    /// </summary>
    public class TJoinTimer
    {
        public float m_timeCount;
        public float m_timer;
        public TJoinTimer(float time, float timeCount = 300f)
        {
            this.m_timer = time;
            this.m_timeCount = timeCount;
        }
    }
    public delegate void OnTeamMemberChanged(TeamManager.TeamInfo data, ulong whoChanged);
    public delegate void OnNearbyPlayerChanged(GS2U_LoadNearByFriendInfoList data);
    public delegate void OnNearbyTeamChanged(GS2U_NearTeamInfo data);
    /// <summary>
    /// The values start at 1 and are sent as a byte in U2GS_OperateTeam.m_operateType.
    /// </summary>
    public enum TTeamOpType
    {
        ETeamOpType_Invite = 1,
        ETeamOpType_ApplyIn,
        ETeamOpType_RemoveMember,
        ETeamOpType_AwardLeader
    }
    /// <summary>
    /// Matches the invite type byte read in OnRecv_BeenInviteTeam, where 1 selects the invite text.
    /// </summary>
    protected enum TBennInviteType
    {
        EBeenInviteType_BeInvite = 1,
        EBeenInviteType_ApplyIn
    }
}
