// Stand-in for the game's servers: companions. The partner team a player belongs to (none for a
// new player), sent when the client asks for it; creating one makes the player its leader. The
// wing: a new player's is at level 1; each feather used on it (the level's gold cast_money from the
// wing table, one item from the bag) gives WingItemExp, and the level's exp takes it a level up.
// Transform cards: the fragments a card's next level asks for (transform table) are taken from
// the bag, then the card goes up that level.
// Mounts and pets: a new player has the pet table's first two, the first one out; the list is sent
// on entering the world, and a switch calls the asked-for pet out and sends the one out to rest;
// the pet out is called back (it stays the current pet, away) and out again.
// Pet equipment: each piece of the petEquipment table at level 1; a piece goes a level up for the
// material its next level asks for (petEquipmentLevel table), taken from the bag.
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
            /// <summary>The player's pets by pet id, with their status (0 resting, 2 out).</summary>
            public SortedDictionary<ushort, byte> pets = new SortedDictionary<ushort, byte>();
            /// <summary>The pet's equipment pieces by id, with their level.</summary>
            public SortedDictionary<byte, byte> petEquips = new SortedDictionary<byte, byte>();
        }

        /// <summary>How many members a partner team takes.</summary>
        const ushort PartnerTeamSize = 5;
        /// <summary>The wing experience one feather gives.</summary>
        const int WingItemExp = 50;

        /// <summary>The status of the pet that is out (MountAndPet.TState.BattleIn), and of it called back (BattleOut).</summary>
        const byte PetOut = 2, PetBack = 3;

        partial void RegisterCompanions()
        {
            RegisterPets();
            Wire.Reader(MessageType.MSG_U2GS_RequestCompanion, r => new U2GS_RequestCompanion());
            Wire.Writer<GS2U_RequestCompanion>((w, m) =>
            {
                Wire.WriteList(w, m.m_members);
                MessageSerializer.Write_UInt16(w, m.m_max_member);
                MessageSerializer.Write_UInt16(w, m.m_profileLevel);
            });
            Wire.Reader(MessageType.MSG_U2GS_CreateCompanion, r => new U2GS_CreateCompanion());
            Wire.Reader(MessageType.MSG_U2GS_WingRise, r => new U2GS_WingRise { m_itemID = MessageSerializer.Read_UInt32(r), m_useAll = MessageSerializer.Read_Boolean(r) });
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
            GS2U_PropSync sync = PropSync(c);
            sync.m_ints.Add(new PropInt { m_index = (ushort)RolebaseAttribute.WingModelID, m_value = s.wingLevel });
            sync.m_ints.Add(new PropInt { m_index = (ushort)RolebaseAttribute.PriProp_WingExp, m_value = s.wingExp });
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
    
        void RegisterPets()
        {
            Wire.Reader(MessageType.MSG_PetSwitch, r => PetSwitch.Create(r));
            Wire.Writer<GS2U_PetInfoList>((w, m) => Wire.WriteList(w, m.m_petInfoList));
            Wire.Writer<GS2U_UpdatePetStatus>((w, m) =>
            {
                MessageSerializer.Write_UInt16(w, m.m_petID);
                MessageSerializer.Write_Byte(w, m.m_status);
            });
            m_newPlayer.Add(s =>
            {
                foreach (int id in TableRows("pet").Keys)
                {
                    if (s.pets.Count < 2)
                    {
                        s.pets[(ushort)id] = s.pets.Count == 0 ? PetOut : (byte)0;
                    }
                }
            });
            m_enterWorld.Add(c =>
            {
                GS2U_PetInfoList list = new GS2U_PetInfoList();
                list.m_petInfoList = new List<PetBaseInfo>();
                foreach (KeyValuePair<ushort, byte> pet in State(c).pets)
                {
                    list.m_petInfoList.Add(new PetBaseInfo { m_petID = pet.Key, m_status = pet.Value, m_petName = (string)TableValue("pet", (int)pet.Key, "PetName"), m_skillList = new List<PetSkillBaseInfo>(), m_petProps = new List<AddProp>() });
                }
                log(string.Format("companions: role {0} has {1} pet(s)", c.player.m_roleID, list.m_petInfoList.Count));
                c.Send(list);
            });
            Handle<PetSwitch>(SwitchPet);
            Wire.Reader(MessageType.MSG_U2GS_HideMountPet, r => new U2GS_HideMountPet());
            Wire.Reader(MessageType.MSG_U2GS_ShowMountPet, r => new U2GS_ShowMountPet());
            Handle<U2GS_HideMountPet>((c, m) => RecallPet(c, PetOut, PetBack));
            Handle<U2GS_ShowMountPet>((c, m) => RecallPet(c, PetBack, PetOut));
            Wire.Reader(MessageType.MSG_U2GS_PetStr, r => new U2GS_PetStr { m_equipID = MessageSerializer.Read_Byte(r), m_type = MessageSerializer.Read_Byte(r) });
            Wire.Writer<GS2U_PetEquipInfoList>((w, m) => Wire.WriteList(w, m.m_petEquipInfoList));
            Wire.Writer<GS2U_PetStrAck>((w, m) => m.m_petEquipInfo.Serialize(w));
            m_newPlayer.Add(s =>
            {
                foreach (int id in TableRows("petEquipment").Keys)
                {
                    s.petEquips[(byte)id] = 1;
                }
            });
            m_enterWorld.Add(c =>
            {
                GS2U_PetEquipInfoList list = new GS2U_PetEquipInfoList { m_petEquipInfoList = new List<PetEquipInfo>() };
                foreach (KeyValuePair<byte, byte> piece in State(c).petEquips)
                {
                    list.m_petEquipInfoList.Add(new PetEquipInfo { m_equipID = piece.Key, m_equipLv = piece.Value });
                }
                c.Send(list);
            });
            Handle<U2GS_PetStr>(PetEquipUp);
        }

        /// <summary>The current pet in status from goes to status to (called back, or out again).</summary>
        void RecallPet(Connection c, byte from, byte to)
        {
            SortedDictionary<ushort, byte> pets = State(c).pets;
            foreach (ushort id in new List<ushort>(pets.Keys))
            {
                if (pets[id] == from)
                {
                    pets[id] = to;
                    log(string.Format("companions: role {0} pet {1} {2}", c.player.m_roleID, id, to == PetOut ? "out again" : "called back"));
                    c.Send(new GS2U_UpdatePetStatus { m_petID = id, m_status = to });
                    return;
                }
            }
            log(string.Format("companions: role {0} has no pet to call {1}", c.player.m_roleID, to == PetOut ? "out" : "back"));
        }

        /// <summary>A piece goes a level up for its next level's material (petEquipmentLevel table), taken from the bag.</summary>
        void PetEquipUp(Connection c, U2GS_PetStr m)
        {
            SortedDictionary<byte, byte> pieces = State(c).petEquips;
            byte level;
            object item = null, num = null;
            if (pieces.TryGetValue(m.m_equipID, out level))
            {
                item = TableValue("petEquipmentLevel", level + 1, "item", 1, 1);
                num = TableValue("petEquipmentLevel", level + 1, "item", 1, 2);
            }
            if (item == null || num == null || !TakeGoods(c, (uint)(double)item, (int)(double)num))
            {
                log(string.Format("companions: role {0} pet equipment {1} level up refused", c.player.m_roleID, m.m_equipID));
                return;
            }
            pieces[m.m_equipID] = ++level;
            log(string.Format("companions: role {0} pet equipment {1} to level {2} for {3} of item {4}", c.player.m_roleID, m.m_equipID, level, num, item));
            c.Send(new GS2U_PetStrAck { m_petEquipInfo = new PetEquipInfo { m_equipID = m.m_equipID, m_equipLv = level } });
        }

        /// <summary>A pet of the player's that is resting goes out; the one out goes to rest.</summary>
        void SwitchPet(Connection c, PetSwitch m)
        {
            SortedDictionary<ushort, byte> pets = State(c).pets;
            byte status;
            if (!pets.TryGetValue(m.m_petId, out status) || status >= PetOut)
            {
                log(string.Format("companions: role {0} pet {1} switch refused", c.player.m_roleID, m.m_petId));
                return;
            }
            foreach (ushort id in new List<ushort>(pets.Keys))
            {
                if (pets[id] >= PetOut)
                {
                    pets[id] = 0;
                    c.Send(new GS2U_UpdatePetStatus { m_petID = id, m_status = 0 });
                }
            }
            pets[m.m_petId] = PetOut;
            log(string.Format("companions: role {0} calls out pet {1}", c.player.m_roleID, m.m_petId));
            c.Send(new GS2U_UpdatePetStatus { m_petID = m.m_petId, m_status = PetOut });
        }
    }
}
