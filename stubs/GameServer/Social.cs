// Stand-in for the game's servers: the social requests (friends, mail, team, ranks) and the
// switches a player sets. Each answers from what the client sent and from the players' states kept
// in memory; nothing here is the real servers' logic.
using System.Collections.Generic;
using System.IO;
using GameLogic;
using Network;
using Network.Messages;

namespace GameServerStandIn
{
    public partial class Servers
    {
        public partial class PlayerState
        {
            /// <summary>Role ids of this player's friends, and of the players who asked to be its friend.</summary>
            public List<ulong> friends = new List<ulong>();
            public List<ulong> friendAsks = new List<ulong>();
            public List<MailDetail> mails = new List<MailDetail>();
            /// <summary>A mail's send and read times by its id (server time; read 0: unread).</summary>
            public Dictionary<ulong, ulong> mailRead = new Dictionary<ulong, ulong>();
            public Dictionary<ulong, ulong> mailSent = new Dictionary<ulong, ulong>();
            /// <summary>The team the player is in (null: none), and who invited it last.</summary>
            public Team team;
            public ulong teamInviter;
            /// <summary>The guild the player is in (null: none).</summary>
            public Guild guild;
            /// <summary>The player's switches (GameSettingData's bits): which channels it hears, mail only from friends, team invites refused.</summary>
            public List<SwitchVariantInfo> switches = new List<SwitchVariantInfo>();
        }

        public class Guild
        {
            public ulong id;
            public string name;
            public PlayerState leader;
            public List<PlayerState> members = new List<PlayerState>();
            public List<PlayerState> asks = new List<PlayerState>();
        }

        public class Team
        {
            public long id;
            public ulong leader;
            public List<PlayerState> members = new List<PlayerState>();
        }

        ulong m_nextMailID = 1;
        ulong m_nextMailItemUID = 900001;
        long m_nextTeamID = 1;
        ulong m_nextGuildID = 1;
        readonly List<Guild> m_guilds = new List<Guild>();

        /// <summary>The gold a guild costs to make (globalsetup's guild_createCost, which the client shows).</summary>
        public int guildCreateCost = 1000;

        /// <summary>The mail item a new player's one mail carries (the item table's Iron Ore).</summary>
        public uint firstMailItemID = 5002;

        partial void RegisterSocial()
        {
            RegisterSocialWire();
            m_newPlayer.Add(s =>
            {
                // World, private, team, guild and system lines are heard (PlayerBitVar_WorldChatMsg to _SystemMsg).
                for (uint bit = 1769603; bit <= 1769607; ++bit)
                {
                    s.switches.Add(new SwitchVariantInfo { m_bitIndex = bit, m_bitValue = true });
                }
                MailDetail mail = new MailDetail();
                mail.m_mailID = m_nextMailID++;
                mail.m_remainDay = 30;
                s.mailRead[mail.m_mailID] = 0;
                s.mailSent[mail.m_mailID] = ServerNow();
                mail.m_sendPlayerName = "System";
                mail.m_mailTitle = "Welcome";
                mail.m_mailContent = "Welcome, " + s.data.m_name + ". A gift for the road.";
                MailItem item = new MailItem();
                item.m_itemUID = m_nextMailItemUID++;
                item.m_itemID = firstMailItemID;
                item.m_itemNumber = 1;
                item.m_quality = 1;
                mail.m_itemList = new List<MailItem> { item };
                mail.m_coinList = new List<MailCoin>();
                s.mails.Add(mail);
            });
            m_enterWorld.Add(c =>
            {
                PlayerState s = State(c);
                GS2U_LoadFriendInfoList friends = new GS2U_LoadFriendInfoList();
                friends.m_friendInfoList = new List<FriendInfo>();
                GS2U_MailInfo mails = new GS2U_MailInfo();
                mails.m_mailInfoList = new List<MailInfo>();
                lock (m_lock)
                {
                    foreach (ulong id in s.friends)
                    {
                        friends.m_friendInfoList.Add(FriendOf(m_states[id]));
                    }
                    foreach (MailDetail mail in s.mails)
                    {
                        mails.m_mailInfoList.Add(HeaderOf(s, mail));
                    }
                }
                Any_UpdateBitVariant switches = new Any_UpdateBitVariant();
                switches.m_updateVariantList = s.switches;
                log(string.Format("social: role {0} has {1} friend(s), {2} mail(s), {3} switch(es)", s.data.m_roleID,
                    friends.m_friendInfoList.Count, mails.m_mailInfoList.Count, switches.m_updateVariantList.Count));
                c.Send(switches);
                c.Send(friends);
                c.Send(mails);
                // The guild kept: its id and the player's rank in it, as on making or joining it.
                if (s.guild != null)
                {
                    log(string.Format("social: role {0} is in guild {1}", s.data.m_roleID, s.guild.id));
                    SendGuildProps(c, s.guild.id, s.guild.leader == s ? GuildLeaderLevel : GuildMemberLevel);
                }
            });

            // A switch the player set: its bit kept at the value sent, for the next world entry.
            Handle<Any_UpdateBitVariant>((c, m) =>
            {
                PlayerState s = State(c);
                lock (m_lock)
                {
                    foreach (SwitchVariantInfo bit in m.m_updateVariantList)
                    {
                        s.switches.RemoveAll(x => x.m_bitIndex == bit.m_bitIndex);
                        s.switches.Add(bit);
                        log(string.Format("social: role {0} switch {1} -> {2}", s.data.m_roleID, bit.m_bitIndex, bit.m_bitValue));
                    }
                }
            });

            // ---- friends ----
            // A search finds the other player of that name; no such player: the "offline or no such player" error.
            Handle<U2GS_SearchFriend>((c, m) =>
            {
                PlayerState other = Named(m.m_friendName);
                if (other == null || other.data == c.player)
                {
                    log(string.Format("social: \"{0}\" searched for \"{1}\": nobody", c.player.m_name, m.m_friendName));
                    SendError(c, ErrorCode.FriendAddOffline);
                    return;
                }
                GS2U_SearchFriendAck ack = new GS2U_SearchFriendAck();
                ack.m_friendInfo = new BlackOrNearbyinfo();
                ack.m_friendInfo.m_friendID = other.data.m_roleID;
                ack.m_friendInfo.m_friendName = other.data.m_name;
                ack.m_friendInfo.m_friendCareer = (byte)other.data.m_career;
                ack.m_friendInfo.m_friendLevel = (ushort)other.data.m_level;
                log(string.Format("social: \"{0}\" searched for \"{1}\": role {2}", c.player.m_name, m.m_friendName, other.data.m_roleID));
                c.Send(ack);
            });
            // Asking: the other player (online) is asked by name; the asker is told it waits.
            Handle<AddFriendRequest>((c, m) =>
            {
                PlayerState self = State(c);
                PlayerState other = Named(m.m_friendName);
                Connection to = other == null ? null : Online(other.data.m_roleID);
                if (to == null || other == self)
                {
                    log(string.Format("social: \"{0}\" asks \"{1}\" to be friends: not online", c.player.m_name, m.m_friendName));
                    SendError(c, other == self ? ErrorCode.FriendAddNoSelf : ErrorCode.FriendAddOffline);
                    return;
                }
                GS2U_AddFriendResult result = new GS2U_AddFriendResult();
                lock (m_lock)
                {
                    // 2: already friends, 1: waiting for the other's answer (GS2U_AddFriendResult's codes).
                    result.m_resultcode = (byte)(self.friends.Contains(other.data.m_roleID) ? 2 : 1);
                    if (result.m_resultcode == 1 && !other.friendAsks.Contains(self.data.m_roleID))
                    {
                        other.friendAsks.Add(self.data.m_roleID);
                    }
                }
                log(string.Format("social: \"{0}\" asks \"{1}\" to be friends -> {2}", c.player.m_name, m.m_friendName, result.m_resultcode));
                c.Send(result);
                if (result.m_resultcode == 1)
                {
                    AddFriendRequest ask = new AddFriendRequest();
                    ask.m_friendName = c.player.m_name;
                    to.Send(ask);
                }
            });
            // Agreeing to an ask makes both friends; each gets the other's info.
            Handle<U2GS_AddPeerFriendRequest>((c, m) =>
            {
                PlayerState self = State(c);
                PlayerState other = Named(m.m_friendName);
                bool asked;
                lock (m_lock)
                {
                    asked = other != null && self.friendAsks.Remove(other.data.m_roleID);
                    if (asked && !self.friends.Contains(other.data.m_roleID))
                    {
                        self.friends.Add(other.data.m_roleID);
                    }
                    if (asked && !other.friends.Contains(self.data.m_roleID))
                    {
                        other.friends.Add(self.data.m_roleID);
                    }
                }
                log(string.Format("social: \"{0}\" agrees to be friends with \"{1}\": {2}", c.player.m_name, m.m_friendName, asked ? "friends" : "no ask"));
                if (!asked)
                {
                    GS2U_AddFriendResult result = new GS2U_AddFriendResult();
                    result.m_resultcode = 5;
                    c.Send(result);
                    return;
                }
                SendFriend(c, other);
                Connection to = Online(other.data.m_roleID);
                if (to != null)
                {
                    SendFriend(to, self);
                }
            });
            // Deleting a friend (type 1) drops it from the player's list.
            Handle<U2GS_DelSomeoneRequest>((c, m) =>
            {
                PlayerState self = State(c);
                GS2U_DelSomeoneResult result = new GS2U_DelSomeoneResult();
                result.m_friendType = m.m_friendType;
                result.m_playerID = m.m_playerID;
                lock (m_lock)
                {
                    result.m_resultcode = (byte)(m.m_friendType == 1 && self.friends.Remove(m.m_playerID) ? 1 : 0);
                }
                log(string.Format("social: \"{0}\" deletes friend {1} -> {2}", c.player.m_name, m.m_playerID, result.m_resultcode));
                c.Send(result);
            });

            // ---- mail ----
            // Reading marks the mail read and sends its body.
            Handle<U2GS_ReadMail>((c, m) =>
            {
                PlayerState s = State(c);
                MailDetail mail;
                lock (m_lock)
                {
                    mail = s.mails.Find(x => x.m_mailID == m.m_mailID);
                    if (mail != null)
                    {
                        s.mailRead[mail.m_mailID] = ServerNow();
                    }
                }
                log(string.Format("social: role {0} reads mail {1}: {2}", s.data.m_roleID, m.m_mailID, mail != null ? mail.m_mailTitle : "no such mail"));
                if (mail != null)
                {
                    GS2U_Mail body = new GS2U_Mail();
                    body.m_detail = mail;
                    c.Send(body);
                }
            });
            // Taking an attachment moves it from the mail into the bag.
            Handle<U2GS_GetMailItem>((c, m) =>
            {
                PlayerState s = State(c);
                MailItem item = null;
                lock (m_lock)
                {
                    MailDetail mail = s.mails.Find(x => x.m_mailID == m.m_mailID);
                    item = mail == null ? null : mail.m_itemList.Find(x => x.m_itemUID == m.m_itemUID);
                    if (item != null)
                    {
                        mail.m_itemList.Remove(item);
                    }
                }
                log(string.Format("social: role {0} takes item {1} from mail {2}: {3}", s.data.m_roleID, m.m_itemUID, m.m_mailID,
                    item != null ? item.m_itemNumber + " x item " + item.m_itemID + " into the bag" : "no such item"));
                if (item == null)
                {
                    SendError(c, ErrorCode.GetMailAttachmentFailed);
                    return;
                }
                GS2U_DelMailItem taken = new GS2U_DelMailItem();
                taken.m_mailID = m.m_mailID;
                taken.m_itemUID = m.m_itemUID;
                c.Send(taken);
                GiveGoods(c, item.m_itemID, (int)item.m_itemNumber);
            });
            Handle<U2GS_DeleteMail>((c, m) =>
            {
                PlayerState s = State(c);
                int removed;
                lock (m_lock)
                {
                    removed = s.mails.RemoveAll(x => x.m_mailID == m.m_mailID);
                }
                log(string.Format("social: role {0} deletes mail {1}: {2}", s.data.m_roleID, m.m_mailID, removed > 0 ? "deleted" : "no such mail"));
                GS2U_DeleteMail deleted = new GS2U_DeleteMail();
                deleted.m_mailID = removed > 0 ? m.m_mailID : 0;
                c.Send(deleted);
            });

            // ---- team ----
            // Inviting asks the other player (online, in no team).
            Handle<U2GS_OperateTeam>((c, m) =>
            {
                PlayerState other;
                lock (m_lock)
                {
                    m_states.TryGetValue(m.m_operatedID, out other);
                }
                Connection to = other == null ? null : Online(m.m_operatedID);
                if (m.m_operateType != 1 || to == null || other.team != null)
                {
                    log(string.Format("social: \"{0}\" team operation {1} on {2}: refused", c.player.m_name, m.m_operateType, m.m_operatedID));
                    SendError(c, to == null ? ErrorCode.TeamInvitorOffline : ErrorCode.TeamErrorOperate);
                    return;
                }
                other.teamInviter = c.player.m_roleID;
                GS2U_BeenInviteTeam invite = new GS2U_BeenInviteTeam();
                invite.m_inviteType = 1;
                invite.m_inviterPlayerID = c.player.m_roleID;
                invite.m_inviterPlayerName = c.player.m_name;
                log(string.Format("social: \"{0}\" invites \"{1}\" to a team", c.player.m_name, other.data.m_name));
                to.Send(invite);
            });
            // Agreeing joins the inviter's team, which is made if the inviter has none.
            Handle<U2GS_AckInviteTeam>((c, m) =>
            {
                PlayerState self = State(c);
                PlayerState inviter;
                Team team = null;
                lock (m_lock)
                {
                    m_states.TryGetValue(m.m_inviterPlayerID, out inviter);
                    if (m.m_isAgree == 1 && inviter != null && self.teamInviter == m.m_inviterPlayerID && self.team == null)
                    {
                        team = inviter.team;
                        if (team == null)
                        {
                            team = new Team();
                            team.id = m_nextTeamID++;
                            team.leader = inviter.data.m_roleID;
                            team.members.Add(inviter);
                            inviter.team = team;
                        }
                        team.members.Add(self);
                        self.team = team;
                    }
                    self.teamInviter = 0;
                }
                log(string.Format("social: \"{0}\" answers the team invite of {1}: {2}", c.player.m_name, m.m_inviterPlayerID,
                    team != null ? "joins team " + team.id : "no team"));
                if (team == null)
                {
                    Connection to = Online(m.m_inviterPlayerID);
                    if (to != null)
                    {
                        SendError(to, ErrorCode.TeamDisagreeInvitation);
                    }
                    return;
                }
                SendTeam(team);
            });
            // Leaving: the leaver's team is gone for it; the others see it leave, or the team ends with one left.
            Handle<U2GS_LeaveAwayTeam>((c, m) =>
            {
                PlayerState self = State(c);
                Team team;
                List<PlayerState> rest;
                lock (m_lock)
                {
                    team = self.team;
                    if (team == null)
                    {
                        rest = null;
                    }
                    else
                    {
                        team.members.Remove(self);
                        self.team = null;
                        if (team.leader == self.data.m_roleID && team.members.Count > 0)
                        {
                            team.leader = team.members[0].data.m_roleID;
                        }
                        rest = new List<PlayerState>(team.members);
                        if (rest.Count < 2)
                        {
                            team.members.Clear();
                            foreach (PlayerState p in rest)
                            {
                                p.team = null;
                            }
                        }
                    }
                }
                log(string.Format("social: \"{0}\" leaves {1}", c.player.m_name, team == null ? "no team" : "team " + team.id));
                if (team == null)
                {
                    SendError(c, ErrorCode.TeamNotJoin);
                    return;
                }
                c.Send(new GS2U_TeamDisbanded());
                foreach (PlayerState p in rest)
                {
                    Connection to = Online(p.data.m_roleID);
                    if (to == null)
                    {
                        continue;
                    }
                    if (rest.Count < 2)
                    {
                        to.Send(new GS2U_TeamDisbanded());
                    }
                    else
                    {
                        GS2U_TeammateLeaveAwayTeam left = new GS2U_TeammateLeaveAwayTeam();
                        left.m_teammateID = self.data.m_roleID;
                        to.Send(left);
                    }
                }
            });

            // The teams there are, by their leaders.
            Handle<U2GS_RequestNearByTeamInfo>((c, m) =>
            {
                GS2U_NearTeamInfo near = new GS2U_NearTeamInfo();
                near.m_teamInfoList = new List<NearTeamInfo>();
                lock (m_lock)
                {
                    List<Team> teams = new List<Team>();
                    foreach (PlayerState p in m_states.Values)
                    {
                        if (p.team != null && !teams.Contains(p.team))
                        {
                            teams.Add(p.team);
                            PlayerState leader = m_states[p.team.leader];
                            NearTeamInfo info = new NearTeamInfo();
                            info.m_teamID = p.team.id;
                            info.m_leaderID = leader.data.m_roleID;
                            info.m_leaderName = leader.data.m_name;
                            info.m_leaderLevel = (short)leader.data.m_level;
                            info.m_numberOfTeam = (byte)p.team.members.Count;
                            near.m_teamInfoList.Add(info);
                        }
                    }
                }
                log(string.Format("social: teams for \"{0}\": {1}", c.player.m_name, near.m_teamInfoList.Count));
                c.Send(near);
            });

            // ---- guild ----
            Handle<U2GS_GuildList>((c, m) =>
            {
                PlayerState self = State(c);
                GS2U_GuildList list = new GS2U_GuildList();
                list.m_nowPage = 1;
                list.m_maxPage = 1;
                list.m_guildInfoList = new List<GuildInfo>();
                lock (m_lock)
                {
                    foreach (Guild g in m_guilds)
                    {
                        GuildInfo info = new GuildInfo();
                        info.m_guildID = g.id;
                        info.m_guildName = g.name;
                        info.m_guildLevel = 1;
                        info.m_memberNumber = (uint)g.members.Count;
                        info.m_maxMemberNumber = GuildMaxMembers;
                        info.m_leaderName = g.leader.data.m_name;
                        info.m_leaderRoleID = g.leader.data.m_roleID;
                        info.m_isRequest = (byte)(g.asks.Contains(self) ? 1 : 0);
                        list.m_guildInfoList.Add(info);
                    }
                }
                log(string.Format("social: guild list for \"{0}\": {1} guild(s)", c.player.m_name, list.m_guildInfoList.Count));
                c.Send(list);
            });
            // Making a guild: a name no guild has, by a player in none who pays its cost; the maker leads it.
            Handle<U2GS_CreateGuild>((c, m) =>
            {
                PlayerState self = State(c);
                string name = (m.m_guildName ?? string.Empty).Trim();
                ErrorCode refused = ErrorCode.OK;
                Guild guild = null;
                lock (m_lock)
                {
                    if (name.Length == 0)
                    {
                        refused = ErrorCode.GuildCreateFailedName;
                    }
                    else if (m_guilds.Exists(g => g.name == name))
                    {
                        refused = ErrorCode.GuildCreateFailedRepeatName;
                    }
                    else if (self.guild != null)
                    {
                        refused = ErrorCode.GuildCreateFailed;
                    }
                    else if (!ChangeMoney(c, 1, -guildCreateCost))
                    {
                        refused = ErrorCode.GuildCreateFailedGold;
                    }
                    else
                    {
                        guild = new Guild();
                        guild.id = m_nextGuildID++;
                        guild.name = name;
                        guild.leader = self;
                        guild.members.Add(self);
                        self.guild = guild;
                        m_guilds.Add(guild);
                    }
                }
                log(string.Format("social: \"{0}\" makes guild \"{1}\" -> {2}", c.player.m_name, name, guild != null ? "guild " + guild.id : refused.ToString()));
                GS2U_GuildOpResult result = new GS2U_GuildOpResult();
                result.m_roleCode = c.player.m_roleID;
                result.m_opResult = guild != null;
                if (guild == null)
                {
                    SendError(c, refused);
                }
                else
                {
                    SendGuildProps(c, guild.id, GuildLeaderLevel);
                }
                c.Send(result);
            });
            // Applying puts the player on the guild's ask list.
            Handle<U2GS_RequestJoinGuild>((c, m) =>
            {
                PlayerState self = State(c);
                Guild guild;
                lock (m_lock)
                {
                    guild = self.guild == null ? m_guilds.Find(g => g.id == m.m_guildID) : null;
                    if (guild != null && !guild.asks.Contains(self))
                    {
                        guild.asks.Add(self);
                    }
                }
                log(string.Format("social: \"{0}\" applies to guild {1}: {2}", c.player.m_name, m.m_guildID, guild != null ? "asked" : "refused"));
                SendError(c, guild != null ? ErrorCode.GUILD_REQUEST_SEND : ErrorCode.GUILD_ADD_FAIL);
            });
            Handle<U2GS_RequestJoinGuildList>((c, m) =>
            {
                PlayerState self = State(c);
                GS2U_RequestJoinGuildList list = new GS2U_RequestJoinGuildList();
                list.m_requestList = new List<GuildMemberInfo>();
                lock (m_lock)
                {
                    if (self.guild != null && self.guild.leader == self)
                    {
                        foreach (PlayerState p in self.guild.asks)
                        {
                            list.m_requestList.Add(GuildMemberOf(self.guild, p));
                        }
                    }
                }
                log(string.Format("social: guild asks for \"{0}\": {1}", c.player.m_name, list.m_requestList.Count));
                c.Send(list);
            });
            // The leader's answer: each agreed asker (in no guild) joins.
            Handle<U2GS_DealRequestJoin>((c, m) =>
            {
                PlayerState self = State(c);
                List<PlayerState> joined = new List<PlayerState>();
                lock (m_lock)
                {
                    Guild guild = self.guild;
                    if (guild != null && guild.leader == self && guild.id == m.m_guildID)
                    {
                        foreach (PlayerState p in guild.asks.FindAll(x => m.m_roleIDs.Contains(x.data.m_roleID)))
                        {
                            guild.asks.Remove(p);
                            if (m.m_agree == 1 && p.guild == null && guild.members.Count < GuildMaxMembers)
                            {
                                guild.members.Add(p);
                                p.guild = guild;
                                joined.Add(p);
                            }
                        }
                    }
                }
                log(string.Format("social: \"{0}\" answers {1} guild ask(s) with {2}: {3} joined", c.player.m_name, m.m_roleIDs.Count, m.m_agree, joined.Count));
                foreach (PlayerState p in joined)
                {
                    Connection to = Online(p.data.m_roleID);
                    if (to != null)
                    {
                        SendGuildProps(to, m.m_guildID, GuildMemberLevel);
                    }
                }
            });
            Handle<U2GS_OpenGuildForm>((c, m) =>
            {
                PlayerState self = State(c);
                GS2U_OpenGuildForm form = new GS2U_OpenGuildForm();
                lock (m_lock)
                {
                    Guild guild = self.guild;
                    if (guild != null)
                    {
                        form.m_guildID = guild.id;
                        form.m_guildName = guild.name;
                        form.m_guildLevel = 1;
                        form.m_memberNumber = (uint)guild.members.Count;
                        form.m_maxMemberNumber = GuildMaxMembers;
                        form.m_requestJoinNum = (uint)guild.asks.Count;
                        form.m_onlineMemberNum = (uint)guild.members.FindAll(p => Online(p.data.m_roleID) != null).Count;
                        form.m_selfGuildLevel = guild.leader == self ? GuildLeaderLevel : GuildMemberLevel;
                    }
                }
                log(string.Format("social: guild form for \"{0}\": {1}", c.player.m_name, form.m_guildID != 0 ? form.m_guildName : "no guild"));
                c.Send(form);
                // The first member page goes with the form, as the member request answers it.
                SendGuildMembers(c);
            });
            Handle<U2GS_RequestLookMemberList>((c, m) => SendGuildMembers(c));
            // Leaving (a member; the leader ends its guild instead): the guild ends with none left.
            Handle<U2GS_ExitGuild>((c, m) =>
            {
                PlayerState self = State(c);
                Guild guild;
                lock (m_lock)
                {
                    guild = self.guild;
                    if (guild != null)
                    {
                        guild.members.Remove(self);
                        self.guild = null;
                        if (guild.members.Count == 0)
                        {
                            m_guilds.Remove(guild);
                        }
                    }
                }
                log(string.Format("social: \"{0}\" leaves {1}", c.player.m_name, guild == null ? "no guild" : "guild " + guild.id));
                if (guild != null)
                {
                    SendGuildProps(c, 0, 0);
                }
            });

            // The leader ends its guild: each member is in none.
            Handle<U2GS_DeleteGuild>((c, m) =>
            {
                PlayerState self = State(c);
                List<PlayerState> members = new List<PlayerState>();
                lock (m_lock)
                {
                    if (self.guild != null && self.guild.leader == self)
                    {
                        members.AddRange(self.guild.members);
                        m_guilds.Remove(self.guild);
                        foreach (PlayerState p in members)
                        {
                            p.guild = null;
                        }
                    }
                }
                log(string.Format("social: \"{0}\" ends its guild: {1} member(s) left", c.player.m_name, members.Count));
                if (members.Count == 0)
                {
                    SendError(c, ErrorCode.GuildDeleteFailed);
                }
                foreach (PlayerState p in members)
                {
                    Connection to = Online(p.data.m_roleID);
                    if (to != null)
                    {
                        SendGuildProps(to, 0, 0);
                    }
                }
            });

            // ---- ranks ----
            // A rank list of every player the stand-in has, by level (highest first).
            Handle<U2GS_RequestRank>((c, m) =>
            {
                GS2U_SendRank rank = new GS2U_SendRank();
                rank.m_type = m.m_type;
                rank.m_datas = new List<RankInfo>();
                List<UserPlayerData> players = new List<UserPlayerData>();
                lock (m_lock)
                {
                    foreach (PlayerState s in m_states.Values)
                    {
                        players.Add(s.data);
                    }
                }
                players.Sort((a, b) => a.m_level != b.m_level ? b.m_level.CompareTo(a.m_level) : a.m_roleID.CompareTo(b.m_roleID));
                for (int i = 0; i < players.Count; ++i)
                {
                    RankInfo info = new RankInfo();
                    info.m_rankSort = (byte)(i + 1);
                    info.m_roleID = players[i].m_roleID;
                    info.m_name = players[i].m_name;
                    info.m_rankValue1 = players[i].m_level;
                    info.m_title = new TitleData();
                    rank.m_datas.Add(info);
                }
                log(string.Format("social: rank list {0} for \"{1}\": {2} player(s)", m.m_type, c.player.m_name, players.Count));
                c.Send(rank);
            });
            Handle<U2GS_RequestPropList>((c, m) => SendLooks(c, m.m_roleID));
        }

        /// <summary>A player's looks (a ranked player's, a partner's): its career, the equipment it wears and the refine levels.</summary>
        void SendLooks(Connection c, ulong roleID)
        {
            PlayerState s;
            lock (m_lock)
            {
                m_states.TryGetValue(roleID, out s);
            }
            if (s == null)
            {
                log(string.Format("social: looks of role {0}: no such player", roleID));
                return;
            }
            GS2U_SendPropList props = new GS2U_SendPropList();
            props.m_roleID = roleID;
            props.m_playerCode = roleID;
            props.m_career = s.data.m_career;
            props.m_equipIDList = s.data.m_visible_equips.ConvertAll(x => new PlayerEquip { m_equipID = x.m_equipID, m_quality = x.m_quality });
            props.m_equipLevelList = s.data.m_refine_levels.ConvertAll(x => new PlayerEquipLevel { m_type = x.m_type, m_level = x.m_level });
            log(string.Format("social: looks of role {0} for \"{1}\": {2} piece(s) worn", roleID, c.player.m_name, props.m_equipIDList.Count));
            c.Send(props);
        }

        /// <summary>The player of that name, or null.</summary>
        PlayerState Named(string name)
        {
            lock (m_lock)
            {
                foreach (PlayerState s in m_states.Values)
                {
                    if (s.data.m_name == name)
                    {
                        return s;
                    }
                }
            }
            return null;
        }

        /// <summary>The connection of the role when it is in the world, or null.</summary>
        Connection Online(ulong roleID)
        {
            return InWorld().Find(x => x.player.m_roleID == roleID);
        }

        FriendInfo FriendOf(PlayerState s)
        {
            FriendInfo info = new FriendInfo();
            info.m_friendID = s.data.m_roleID;
            info.m_friendName = s.data.m_name;
            info.m_friendCareer = (byte)s.data.m_career;
            info.m_friendLevel = (ushort)s.data.m_level;
            bool online = Online(s.data.m_roleID) != null;
            info.m_friendCode = online ? s.data.m_roleID : 0;
            info.m_friendOnline = (byte)(online ? 1 : 0);
            return info;
        }

        void SendFriend(Connection c, PlayerState friend)
        {
            GS2U_FriendInfo msg = new GS2U_FriendInfo();
            msg.m_friendInfo = FriendOf(friend);
            c.Send(msg);
        }

        /// <summary>Server time: seconds from the year 0, as GameTime reads it (its daysFrom before 1970).</summary>
        static ulong ServerNow()
        {
            return Now() + 62167219200UL;
        }

        MailInfo HeaderOf(PlayerState s, MailDetail mail)
        {
            MailInfo info = new MailInfo();
            info.m_mailID = mail.m_mailID;
            info.m_mailTitle = mail.m_mailTitle;
            info.m_senderName = mail.m_sendPlayerName;
            info.m_ishaveAttach = mail.m_itemList.Count > 0 || mail.m_coinList.Count > 0;
            info.m_mailReadTime = s.mailRead[mail.m_mailID];
            info.m_mailSendTime = s.mailSent[mail.m_mailID];
            return info;
        }

        /// <summary>The whole team to each of its members in the world.</summary>
        void SendTeam(Team team)
        {
            GS2U_TeamInfo info = new GS2U_TeamInfo();
            info.m_teamID = team.id;
            info.m_info_list = new List<TeamMemberInfo>();
            List<PlayerState> members;
            lock (m_lock)
            {
                info.m_leaderID = team.leader;
                members = new List<PlayerState>(team.members);
            }
            foreach (PlayerState p in members)
            {
                TeamMemberInfo member = new TeamMemberInfo();
                member.m_playerID = p.data.m_roleID;
                member.m_code = p.data.m_roleID;
                member.m_playerName = p.data.m_name;
                member.m_level = (ushort)p.data.m_level;
                member.m_career = (byte)p.data.m_career;
                member.m_hpPercent = 100;
                member.m_mapID = (ushort)p.data.m_mapID;
                info.m_info_list.Add(member);
            }
            log(string.Format("social: team {0}: {1} member(s), leader {2}", team.id, members.Count, info.m_leaderID));
            foreach (PlayerState p in members)
            {
                Connection to = Online(p.data.m_roleID);
                if (to != null)
                {
                    to.Send(info);
                }
            }
        }

        /// <summary>The guild level (rank in it) of a leader and of a member (GuildManager.GetGuildLvName).</summary>
        const byte GuildLeaderLevel = 9;
        const byte GuildMemberLevel = 1;
        const uint GuildMaxMembers = 50;

        /// <summary>The guild's members, all on one page.</summary>
        void SendGuildMembers(Connection c)
        {
            PlayerState self = State(c);
            GS2U_RequestLookMemberList list = new GS2U_RequestLookMemberList();
            list.m_nowPage = 1;
            list.m_maxPage = 1;
            list.m_memberList = new List<GuildMemberInfo>();
            lock (m_lock)
            {
                if (self.guild != null)
                {
                    foreach (PlayerState p in self.guild.members)
                    {
                        list.m_memberList.Add(GuildMemberOf(self.guild, p));
                    }
                }
            }
            log(string.Format("social: guild members for \"{0}\": {1}", c.player.m_name, list.m_memberList.Count));
            c.Send(list);
        }

        GuildMemberInfo GuildMemberOf(Guild guild, PlayerState p)
        {
            GuildMemberInfo info = new GuildMemberInfo();
            info.m_guildID = guild.id;
            info.m_roleID = p.data.m_roleID;
            info.m_roleCode = p.data.m_roleID;
            info.m_roleName = p.data.m_name;
            info.m_level = (ushort)p.data.m_level;
            info.m_career = (byte)p.data.m_career;
            info.m_roleGuildLevel = guild.leader == p ? GuildLeaderLevel : GuildMemberLevel;
            return info;
        }

        /// <summary>The player's guild id and its level in the guild, as its properties.</summary>
        static void SendGuildProps(Connection c, ulong guildID, byte level)
        {
            GS2U_PropSync sync = PropSync(c);
            sync.m_ints.Add(new PropInt { m_index = (ushort)RolebaseAttribute.GuildLevel, m_value = level });
            sync.m_int64s.Add(new PropInt64 { m_index = (ushort)RolebaseAttribute.GuildID, m_value = guildID });
            c.Send(sync);
        }

        /// <summary>A refused request: the result code that GS2U_Error carries.</summary>
        static void SendError(Connection c, ErrorCode code)
        {
            GS2U_Error error = new GS2U_Error();
            error.m_errorCode = (uint)code;
            error.m_params = new List<string>();
            c.Send(error);
        }

        static void RegisterSocialWire()
        {
            Wire.Reader(MessageType.MSG_Any_UpdateBitVariant, r => Any_UpdateBitVariant.Create(r));
            Wire.Reader(MessageType.MSG_U2GS_SearchFriend, r => new U2GS_SearchFriend { m_friendName = MessageSerializer.Read_String(r) });
            Wire.Reader(MessageType.MSG_AddFriendRequest, r => AddFriendRequest.Create(r));
            Wire.Reader(MessageType.MSG_U2GS_AddPeerFriendRequest, r => new U2GS_AddPeerFriendRequest { m_friendName = MessageSerializer.Read_String(r) });
            Wire.Reader(MessageType.MSG_U2GS_DelSomeoneRequest, r => new U2GS_DelSomeoneRequest
            {
                m_friendType = MessageSerializer.Read_Byte(r),
                m_playerID = MessageSerializer.Read_UInt64(r)
            });
            Wire.Reader(MessageType.MSG_U2GS_ReadMail, r => new U2GS_ReadMail { m_mailID = MessageSerializer.Read_UInt64(r) });
            Wire.Reader(MessageType.MSG_U2GS_GetMailItem, r => new U2GS_GetMailItem
            {
                m_mailID = MessageSerializer.Read_UInt64(r),
                m_itemUID = MessageSerializer.Read_UInt64(r)
            });
            Wire.Reader(MessageType.MSG_U2GS_DeleteMail, r => new U2GS_DeleteMail { m_mailID = MessageSerializer.Read_UInt64(r) });
            Wire.Reader(MessageType.MSG_U2GS_OperateTeam, r => new U2GS_OperateTeam
            {
                m_teamType = MessageSerializer.Read_Byte(r),
                m_operateType = MessageSerializer.Read_Byte(r),
                m_operatedID = MessageSerializer.Read_UInt64(r)
            });
            Wire.Reader(MessageType.MSG_U2GS_AckInviteTeam, r => new U2GS_AckInviteTeam
            {
                m_teamType = MessageSerializer.Read_Byte(r),
                m_isAgree = MessageSerializer.Read_Byte(r),
                m_inviteType = MessageSerializer.Read_Byte(r),
                m_inviterPlayerID = MessageSerializer.Read_UInt64(r)
            });
            Wire.Reader(MessageType.MSG_U2GS_LeaveAwayTeam, r => new U2GS_LeaveAwayTeam
            {
                m_teamType = MessageSerializer.Read_Byte(r),
                m_id = MessageSerializer.Read_Byte(r)
            });
            Wire.Reader(MessageType.MSG_U2GS_RequestNearByTeamInfo, r => new U2GS_RequestNearByTeamInfo { m_teamType = MessageSerializer.Read_Byte(r) });
            Wire.Reader(MessageType.MSG_U2GS_GuildList, r => new U2GS_GuildList { m_requestPageNumber = MessageSerializer.Read_UInt32(r) });
            Wire.Reader(MessageType.MSG_U2GS_CreateGuild, r => new U2GS_CreateGuild { m_guildName = MessageSerializer.Read_String(r) });
            Wire.Reader(MessageType.MSG_U2GS_RequestJoinGuild, r => new U2GS_RequestJoinGuild { m_guildID = MessageSerializer.Read_UInt64(r) });
            Wire.Reader(MessageType.MSG_U2GS_RequestJoinGuildList, r => new U2GS_RequestJoinGuildList());
            Wire.Reader(MessageType.MSG_U2GS_DealRequestJoin, r => new U2GS_DealRequestJoin
            {
                m_guildID = MessageSerializer.Read_UInt64(r),
                m_roleIDs = MessageSerializer.ReadList_UInt64(r),
                m_agree = MessageSerializer.Read_Byte(r)
            });
            Wire.Reader(MessageType.MSG_U2GS_OpenGuildForm, r => new U2GS_OpenGuildForm());
            Wire.Reader(MessageType.MSG_U2GS_RequestLookMemberList, r => new U2GS_RequestLookMemberList { m_requestPageNumber = MessageSerializer.Read_UInt32(r) });
            Wire.Reader(MessageType.MSG_U2GS_ExitGuild, r => new U2GS_ExitGuild());
            Wire.Reader(MessageType.MSG_U2GS_DeleteGuild, r => new U2GS_DeleteGuild());
            Wire.Reader(MessageType.MSG_U2GS_RequestRank, r => new U2GS_RequestRank { m_type = MessageSerializer.Read_Byte(r) });
            Wire.Reader(MessageType.MSG_U2GS_RequestPropList, r => new U2GS_RequestPropList
            {
                m_type = MessageSerializer.Read_Byte(r),
                m_roleID = MessageSerializer.Read_UInt64(r)
            });

            Wire.Writer<GS2U_Error>((w, m) =>
            {
                MessageSerializer.Write_UInt32(w, m.m_errorCode);
                MessageSerializer.WriteList_String(w, m.m_params);
            });
            Wire.Writer<GS2U_LoadFriendInfoList>((w, m) => Wire.WriteList(w, m.m_friendInfoList));
            Wire.Writer<GS2U_FriendInfo>((w, m) => m.m_friendInfo.Serialize(w));
            Wire.Writer<GS2U_SearchFriendAck>((w, m) => m.m_friendInfo.Serialize(w));
            Wire.Writer<GS2U_AddFriendResult>((w, m) => MessageSerializer.Write_Byte(w, m.m_resultcode));
            Wire.Writer<GS2U_DelSomeoneResult>((w, m) =>
            {
                MessageSerializer.Write_Byte(w, m.m_resultcode);
                MessageSerializer.Write_Byte(w, m.m_friendType);
                MessageSerializer.Write_UInt64(w, m.m_playerID);
            });
            Wire.Writer<GS2U_MailInfo>((w, m) => Wire.WriteList(w, m.m_mailInfoList));
            Wire.Writer<GS2U_Mail>((w, m) => m.m_detail.Serialize(w));
            Wire.Writer<GS2U_DelMailItem>((w, m) =>
            {
                MessageSerializer.Write_UInt64(w, m.m_mailID);
                MessageSerializer.Write_UInt64(w, m.m_itemUID);
            });
            Wire.Writer<GS2U_DeleteMail>((w, m) => MessageSerializer.Write_UInt64(w, m.m_mailID));
            Wire.Writer<GS2U_BeenInviteTeam>((w, m) =>
            {
                MessageSerializer.Write_Byte(w, m.m_teamType);
                MessageSerializer.Write_Byte(w, m.m_inviteType);
                MessageSerializer.Write_UInt64(w, m.m_inviterPlayerID);
                MessageSerializer.Write_String(w, m.m_inviterPlayerName);
            });
            Wire.Writer<GS2U_TeamInfo>((w, m) =>
            {
                MessageSerializer.Write_Byte(w, m.m_teamType);
                MessageSerializer.Write_Int64(w, m.m_teamID);
                MessageSerializer.Write_UInt64(w, m.m_leaderID);
                Wire.WriteList(w, m.m_info_list);
                MessageSerializer.Write_String(w, m.m_customProp);
            });
            Wire.Writer<GS2U_TeamDisbanded>((w, m) => MessageSerializer.Write_Byte(w, m.m_teamType));
            Wire.Writer<GS2U_TeammateLeaveAwayTeam>((w, m) =>
            {
                MessageSerializer.Write_Byte(w, m.m_teamType);
                MessageSerializer.Write_UInt64(w, m.m_teammateID);
            });
            Wire.Writer<GS2U_NearTeamInfo>((w, m) =>
            {
                MessageSerializer.Write_Byte(w, m.m_teamType);
                Wire.WriteList(w, m.m_teamInfoList);
            });
            Wire.Writer<GS2U_GuildList>((w, m) =>
            {
                MessageSerializer.Write_UInt32(w, m.m_nowPage);
                MessageSerializer.Write_UInt32(w, m.m_maxPage);
                Wire.WriteList(w, m.m_guildInfoList);
            });
            Wire.Writer<GS2U_GuildOpResult>((w, m) =>
            {
                MessageSerializer.Write_UInt64(w, m.m_roleCode);
                MessageSerializer.Write_Byte(w, m.m_opType);
                MessageSerializer.Write_Boolean(w, m.m_opResult);
            });
            Wire.Writer<GS2U_RequestJoinGuildList>((w, m) => Wire.WriteList(w, m.m_requestList));
            Wire.Writer<GS2U_RequestLookMemberList>((w, m) =>
            {
                MessageSerializer.Write_UInt32(w, m.m_nowPage);
                MessageSerializer.Write_UInt32(w, m.m_maxPage);
                Wire.WriteList(w, m.m_memberList);
            });
            Wire.Writer<GS2U_OpenGuildForm>((w, m) =>
            {
                MessageSerializer.Write_UInt64(w, m.m_guildID);
                MessageSerializer.Write_String(w, m.m_guildName);
                MessageSerializer.Write_Byte(w, m.m_guildLevel);
                MessageSerializer.Write_UInt32(w, m.m_memberNumber);
                MessageSerializer.Write_UInt32(w, m.m_maxMemberNumber);
                MessageSerializer.Write_UInt32(w, m.m_resource);
                MessageSerializer.Write_String(w, m.m_notice);
                MessageSerializer.Write_UInt32(w, m.m_nowExp);
                MessageSerializer.Write_UInt32(w, m.m_maxExp);
                MessageSerializer.Write_UInt32(w, m.m_requestJoinNum);
                MessageSerializer.Write_UInt32(w, m.m_onlineMemberNum);
                MessageSerializer.Write_UInt32(w, m.m_homeid);
                MessageSerializer.Write_UInt32(w, m.m_homeLevel);
                MessageSerializer.Write_UInt32(w, m.m_selfContribute);
                MessageSerializer.Write_Byte(w, m.m_selfGuildLevel);
            });
            Wire.Writer<GS2U_SendRank>((w, m) =>
            {
                MessageSerializer.Write_Byte(w, m.m_type);
                Wire.WriteList(w, m.m_datas);
            });
            Wire.Writer<GS2U_SendPropList>((w, m) =>
            {
                MessageSerializer.Write_UInt64(w, m.m_roleID);
                MessageSerializer.Write_UInt64(w, m.m_playerCode);
                MessageSerializer.Write_SByte(w, m.m_career);
                Wire.WriteList(w, m.m_equipIDList);
                Wire.WriteList(w, m.m_equipLevelList);
            });
        }
    }
}
