// Stand-in for the game's servers: companions. The partner team a player belongs to (none for a
// new player), sent when the client asks for it; creating one makes the player its leader. The
// wing: a new player's is at level 1; each feather used on it (the level's gold cast_money from the
// wing table, one item from the bag) gives WingItemExp, and the level's exp takes it a level up.
// Transform cards: the fragments a card's next level asks for (transform table) are taken from
// the bag, then the card goes up that level.
using System.Collections.Generic;
using Network;
using Network.Messages;

namespace GameServerStandIn
{
    public partial class Servers
    {
        public partial class PlayerState
        {
            /// <summary>The members of the player's partner team; empty while the player has none.</summary>
            public List<CompanionMember> partners = new List<CompanionMember>();
            public int wingLevel = 1;
            public int wingExp;
            /// <summary>The player's transform cards by card id (none lit for a new player).</summary>
            public Dictionary<byte, WakeInfo> cards = new Dictionary<byte, WakeInfo>();
        }

        /// <summary>How many members a partner team takes.</summary>
        const ushort PartnerTeamSize = 5;
        /// <summary>The wing experience one feather gives.</summary>
        const int WingItemExp = 50;

        partial void RegisterCompanions()
        {
            Wire.Reader(MessageType.MSG_U2GS_RequestCompanion, r => new U2GS_RequestCompanion());
            Wire.Writer<GS2U_RequestCompanion>((w, m) =>
            {
                Wire.WriteList(w, m.m_members);
                MessageSerializer.Write_UInt16(w, m.m_max_member);
                MessageSerializer.Write_UInt16(w, m.m_profileLevel);
            });
            Wire.Reader(MessageType.MSG_U2GS_CreateCompanion, r => new U2GS_CreateCompanion());
            Wire.Reader(MessageType.MSG_U2GS_WingRise, r => new U2GS_WingRise { m_itemID = MessageSerializer.Read_UInt32(r), m_useAll = MessageSerializer.Read_Boolean(r) });
            Wire.Writer<GS2U_PropSync>((w, m) =>
            {
                MessageSerializer.Write_UInt64(w, m.m_code);
                Wire.WriteList(w, m.m_ints);
                Wire.WriteList(w, m.m_int64s);
                Wire.WriteList(w, m.m_floats);
                Wire.WriteList(w, m.m_strs);
            });
            Wire.Writer<GS2U_WingRise>((w, m) =>
            {
                MessageSerializer.Write_UInt32(w, m.m_itemID);
                MessageSerializer.Write_Int32(w, m.m_expChange);
            });
            m_enterWorld.Add(SendWing);
            Wire.Reader(MessageType.MSG_U2GS_UpWakeInfo, r => new U2GS_UpWakeInfo { m_cardID = MessageSerializer.Read_Byte(r), m_num = MessageSerializer.Read_UInt16(r) });
            Wire.Reader(MessageType.MSG_U2GS_UpGradeWakeInfo, r => new U2GS_UpGradeWakeInfo { m_cardID = MessageSerializer.Read_Byte(r) });
            Wire.Writer<GS2U_WakeInfoList>((w, m) => Wire.WriteList(w, m.m_wakeInfoList));
            Wire.Writer<GS2U_WakeInfo>((w, m) =>
            {
                MessageSerializer.Write_Byte(w, m.m_cardID);
                MessageSerializer.Write_Byte(w, m.m_level);
                MessageSerializer.Write_UInt16(w, m.m_curNum);
            });
            m_enterWorld.Add(c => c.Send(new GS2U_WakeInfoList { m_wakeInfoList = new List<WakeInfo>(State(c).cards.Values) }));
            Handle<U2GS_UpWakeInfo>(UpWakeInfo);
            Handle<U2GS_UpGradeWakeInfo>(UpGradeWakeInfo);
            Handle<U2GS_WingRise>(WingRise);
            Handle<U2GS_RequestCompanion>((c, m) => SendPartners(c));
            Handle<U2GS_CreateCompanion>((c, m) =>
            {
                // A player already in a team keeps it: the reply is the team as it is.
                List<CompanionMember> partners = State(c).partners;
                if (partners.Count == 0)
                {
                    CompanionMember leader = new CompanionMember();
                    leader.m_roleid = c.player.m_roleID;
                    leader.m_name = c.player.m_name;
                    leader.m_lvl = (ushort)c.player.m_level;
                    leader.m_relation = (byte)PartnerRelation.TeamLeader;
                    leader.m_career = (byte)c.player.m_career;
                    leader.m_mapID = (ushort)c.player.m_mapID;
                    partners.Add(leader);
                    log(string.Format("companions: role {0} creates a partner team", c.player.m_roleID));
                }
                SendPartners(c);
            });
        }

        void SendPartners(Connection c)
        {
            GS2U_RequestCompanion team = new GS2U_RequestCompanion();
            team.m_members = State(c).partners;
            team.m_max_member = PartnerTeamSize;
            log(string.Format("companions: role {0} partner team of {1} member(s)", c.player.m_roleID, team.m_members.Count));
            c.Send(team);
        }

        /// <summary>The wing's level (as the packed wing model value, shown) and experience.</summary>
        void SendWing(Connection c)
        {
            PlayerState s = State(c);
            GS2U_PropSync sync = new GS2U_PropSync();
            sync.m_code = c.player.m_roleID;
            sync.m_ints = new PropInt_List();
            sync.m_ints.Add(new PropInt { m_index = (ushort)RolebaseAttribute.WingModelID, m_value = s.wingLevel });
            sync.m_ints.Add(new PropInt { m_index = (ushort)RolebaseAttribute.PriProp_WingExp, m_value = s.wingExp });
            sync.m_int64s = new PropInt64_List();
            sync.m_floats = new PropFloat_List();
            sync.m_strs = new List<PropString>();
            c.Send(sync);
        }

        void WingRise(Connection c, U2GS_WingRise m)
        {
            PlayerState s = State(c);
            Dictionary<string, object> wing;
            TableRows("wing").TryGetValue(s.wingLevel, out wing);
            int need = (int)Col(wing, "exp");
            GS2U_WingRise result = new GS2U_WingRise();
            result.m_itemID = m.m_itemID;
            // At the top level (exp -1), without the item or without the gold nothing is used.
            if (wing == null || need < 0 || !TakeGoods(c, m.m_itemID, 1))
            {
                log(string.Format("companions: role {0} wing level {1} feather {2} refused", c.player.m_roleID, s.wingLevel, m.m_itemID));
                c.Send(result);
                return;
            }
            if (!ChangeMoney(c, (byte)WealthType.Gold, -(int)Col(wing, "cast_money")))
            {
                GiveGoods(c, m.m_itemID, 1);
                log(string.Format("companions: role {0} wing feather without the gold, refused", c.player.m_roleID));
                c.Send(result);
                return;
            }
            s.wingExp += WingItemExp;
            if (s.wingExp >= need)
            {
                s.wingExp -= need;
                s.wingLevel++;
            }
            result.m_expChange = WingItemExp;
            log(string.Format("companions: role {0} wing feather {1}: level {2}, exp {3}", c.player.m_roleID, m.m_itemID, s.wingLevel, s.wingExp));
            SendWing(c);
            c.Send(result);
        }

        WakeInfo Card(PlayerState s, byte id)
        {
            WakeInfo card;
            if (!s.cards.TryGetValue(id, out card))
            {
                card = s.cards[id] = new WakeInfo { m_cardID = id };
            }
            return card;
        }

        /// <summary>Hands in fragments of a card: those of its next level (transform table), taken from the bag.</summary>
        void UpWakeInfo(Connection c, U2GS_UpWakeInfo m)
        {
            WakeInfo card = Card(State(c), m.m_cardID);
            object item = TableValue("transform", (int)m.m_cardID, card.m_level + 1, "Fragment", 1);
            object num = TableValue("transform", (int)m.m_cardID, card.m_level + 1, "Fragment", 2);
            if (item == null || num == null || card.m_curNum >= (double)num || !TakeGoods(c, (uint)(double)item, (int)(double)num - card.m_curNum))
            {
                log(string.Format("companions: role {0} card {1} fragments refused", c.player.m_roleID, m.m_cardID));
                return;
            }
            card.m_curNum = (ushort)(double)num;
            log(string.Format("companions: role {0} card {1} gets {2} fragment(s) {3}", c.player.m_roleID, m.m_cardID, num, item));
        }

        /// <summary>A card with its next level's fragments handed in goes up that level.</summary>
        void UpGradeWakeInfo(Connection c, U2GS_UpGradeWakeInfo m)
        {
            WakeInfo card = Card(State(c), m.m_cardID);
            object num = TableValue("transform", (int)m.m_cardID, card.m_level + 1, "Fragment", 2);
            if (num == null || card.m_curNum < (double)num)
            {
                log(string.Format("companions: role {0} card {1} level up refused", c.player.m_roleID, m.m_cardID));
                return;
            }
            card.m_level++;
            card.m_curNum = 0;
            log(string.Format("companions: role {0} card {1} to level {2}", c.player.m_roleID, m.m_cardID, card.m_level));
            c.Send(new GS2U_WakeInfo { m_cardID = card.m_cardID, m_level = card.m_level, m_curNum = card.m_curNum });
        }
    }
}
