// Stand-in for the game's servers: companions. The partner team a player belongs to (none for a
// new player), sent when the client asks for it; creating one makes the player its leader, whose
// id the team goes by. A member invites a friend in the world who is in no team, who joins on
// agreeing; a member leaves (the leader leaving breaks the team up), the leader puts one out;
// each member in the world is sent the team as it then is, and a member's looks as Social's. The
// wing: a new player's is at level 1; each feather used on it (the level's gold cast_money from the
// wing table, one item from the bag) gives WingItemExp, and the level's exp takes it a level up.
// Transform cards: the fragments a card's next level asks for (transform table) are taken from
// the bag, then the card goes up that level (the card panel's improve asks for both at once).
// Mounts and pets: a new player has the pet table's first two, the first one out; the list is sent
// on entering the world, and a switch calls the asked-for pet out and sends the one out to rest;
// the pet out is called back (it stays the current pet, away) and out again. The pet out stands
// beside the player on each map it enters and where the player stands when it is called out; one
// sent to rest or called back leaves the map. It is ridden on the player's asking; a dismount puts
// the player where it last stood.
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
            // The partner panel asks each other member's looks.
            Wire.Reader(MessageType.MSG_U2GS_RequestPlayerInfo, r => new U2GS_RequestPlayerInfo { m_roleID = MessageSerializer.Read_UInt64(r) });
            Handle<U2GS_RequestPlayerInfo>((c, m) => SendLooks(c, m.m_roleID));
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
            // The card panel's improve: the next level's fragments handed in, then the level up.
            Wire.Reader(MessageType.MSG_U2GS_OnKeyUpWakeInfo, r => new U2GS_OnKeyUpWakeInfo { m_cardID = MessageSerializer.Read_Byte(r) });
            Handle<U2GS_OnKeyUpWakeInfo>((c, m) =>
            {
                UpWakeInfo(c, new U2GS_UpWakeInfo { m_cardID = m.m_cardID });
                UpGradeWakeInfo(c, new U2GS_UpGradeWakeInfo { m_cardID = m.m_cardID });
            });
            Handle<U2GS_WingRise>(WingRise);
            Handle<U2GS_RequestCompanion>((c, m) => SendPartners(c));
            Handle<U2GS_CreateCompanion>((c, m) =>
            {
                // A player already in a team keeps it: the reply is the team as it is.
                List<CompanionMember> partners = State(c).partners;
                if (partners.Count == 0)
                {
                    partners.Add(Partner(c, PartnerRelation.TeamLeader));
                    log(string.Format("companions: role {0} creates a partner team", c.player.m_roleID));
                }
                SendPartners(c);
            });
            Wire.Reader(MessageType.MSG_U2GS_InviteFriend, r => new U2GS_InviteFriend { m_target_roleid = MessageSerializer.Read_UInt64(r) });
            Wire.Reader(MessageType.MSG_U2GS_AgreeInvite, r => new U2GS_AgreeInvite { m_companionID = MessageSerializer.Read_UInt64(r), m_isAgree = MessageSerializer.Read_Boolean(r) });
            Wire.Reader(MessageType.MSG_U2GS_ExitCompanion, r => new U2GS_ExitCompanion());
            Wire.Reader(MessageType.MSG_U2GS_KickCompanion, r => new U2GS_KickCompanion { m_target_roleid = MessageSerializer.Read_UInt64(r) });
            Wire.Writer<GS2U_RecvInviteFriend>((w, m) =>
            {
                MessageSerializer.Write_String(w, m.m_name);
                MessageSerializer.Write_UInt64(w, m.m_companionID);
            });
            Handle<U2GS_InviteFriend>(InvitePartner);
            Handle<U2GS_AgreeInvite>(AgreePartner);
            Handle<U2GS_ExitCompanion>((c, m) =>
            {
                // A member leaves; the leader leaving breaks the team up.
                List<CompanionMember> team = State(c).partners;
                bool leader = team.Count > 0 && team[0].m_roleid == c.player.m_roleID;
                log(string.Format("companions: role {0} leaves the partner team of {1} member(s){2}", c.player.m_roleID, team.Count, leader ? ", which breaks up" : string.Empty));
                DropPartners(team, p => leader || p.m_roleid == c.player.m_roleID);
            });
            Handle<U2GS_KickCompanion>((c, m) =>
            {
                // The leader puts another member out.
                List<CompanionMember> team = State(c).partners;
                if (team.Count == 0 || team[0].m_roleid != c.player.m_roleID || m.m_target_roleid == c.player.m_roleID || !team.Exists(p => p.m_roleid == m.m_target_roleid))
                {
                    log(string.Format("companions: role {0} puts role {1} out of the partner team -> refused", c.player.m_roleID, m.m_target_roleid));
                    return;
                }
                log(string.Format("companions: role {0} puts role {1} out of the partner team", c.player.m_roleID, m.m_target_roleid));
                DropPartners(team, p => p.m_roleid == m.m_target_roleid);
            });
        }

        /// <summary>The connection's player as a member of a partner team.</summary>
        static CompanionMember Partner(Connection c, PartnerRelation relation)
        {
            return new CompanionMember { m_roleid = c.player.m_roleID, m_name = c.player.m_name, m_lvl = (ushort)c.player.m_level, m_relation = (byte)relation,
                m_career = (byte)c.player.m_career, m_mapID = (ushort)c.player.m_mapID };
        }

        /// <summary>A member of a team with room asks a friend in the world who is in no team; the team goes by its leader's id.</summary>
        void InvitePartner(Connection c, U2GS_InviteFriend m)
        {
            List<CompanionMember> team = State(c).partners;
            Connection to = Online(m.m_target_roleid);
            if (team.Count == 0 || team.Count >= PartnerTeamSize || !State(c).friends.Contains(m.m_target_roleid) || to == null || State(to).partners.Count > 0)
            {
                log(string.Format("companions: role {0} invites role {1} into the partner team -> refused", c.player.m_roleID, m.m_target_roleid));
                return;
            }
            log(string.Format("companions: role {0} invites role {1} into the partner team of role {2}", c.player.m_roleID, m.m_target_roleid, team[0].m_roleid));
            to.Send(new GS2U_RecvInviteFriend { m_name = c.player.m_name, m_companionID = team[0].m_roleid });
        }

        /// <summary>An agreed invite: a player in no team joins the team of that leader while it has room; all its members are told.</summary>
        void AgreePartner(Connection c, U2GS_AgreeInvite m)
        {
            PlayerState leader;
            lock (m_lock)
            {
                m_states.TryGetValue(m.m_companionID, out leader);
            }
            List<CompanionMember> team = leader == null ? null : leader.partners;
            if (!m.m_isAgree || team == null || team.Count == 0 || team[0].m_roleid != m.m_companionID || team.Count >= PartnerTeamSize || State(c).partners.Count > 0)
            {
                log(string.Format("companions: role {0} {1} the partner team of role {2}", c.player.m_roleID, m.m_isAgree ? "cannot join" : "declines", m.m_companionID));
                return;
            }
            team.Add(Partner(c, PartnerRelation.Member));
            State(c).partners = team;
            log(string.Format("companions: role {0} joins the partner team of role {1}", c.player.m_roleID, m.m_companionID));
            TellPartners(team);
        }

        /// <summary>The members that drop leave the team, each with no team; all who were in it are told.</summary>
        void DropPartners(List<CompanionMember> team, System.Predicate<CompanionMember> drop)
        {
            List<CompanionMember> was = new List<CompanionMember>(team);
            foreach (CompanionMember member in team.FindAll(drop))
            {
                team.Remove(member);
                lock (m_lock)
                {
                    m_states[member.m_roleid].partners = new List<CompanionMember>();
                }
            }
            TellPartners(was);
        }

        /// <summary>Each member of the team in the world gets the team as it now is for them.</summary>
        void TellPartners(List<CompanionMember> team)
        {
            foreach (CompanionMember member in team)
            {
                Connection to = Online(member.m_roleid);
                if (to != null)
                {
                    SendPartners(to);
                }
            }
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
            if (item == null || num == null || card.m_curNum < (double)num && !TakeGoods(c, (uint)(double)item, (int)(double)num - card.m_curNum))
            {
                log(string.Format("companions: role {0} card {1} fragments refused", c.player.m_roleID, m.m_cardID));
                return;
            }
            card.m_curNum = (ushort)(double)num;
            log(string.Format("companions: role {0} card {1} gets {2} fragment(s) {3}", c.player.m_roleID, m.m_cardID, num, item));
            c.Send(new GS2U_WakeInfo { m_cardID = card.m_cardID, m_level = card.m_level, m_curNum = card.m_curNum });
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
            Wire.Writer<GS2U_PetList>((w, m) => Wire.WriteList(w, m.m_pet_list));
            Wire.Writer<GS2U_OnMountPetAck>((w, m) =>
            {
                MessageSerializer.Write_UInt64(w, m.m_ownerCode);
                MessageSerializer.Write_UInt64(w, m.m_petCode);
                MessageSerializer.Write_UInt16(w, m.m_petId);
            });
            Wire.Writer<GS2U_OffMountPetAck>((w, m) =>
            {
                MessageSerializer.Write_UInt64(w, m.m_code);
                MessageSerializer.Write_Single(w, m.m_x);
                MessageSerializer.Write_Single(w, m.m_y);
            });
            m_enterWorld.Add(c =>
            {
                // The pet that is out stands beside the player on the map.
                ushort id;
                if (PetOutOf(c, out id))
                {
                    PetOnMap(c, id, firstX, firstY);
                }
            });
            Wire.Reader(MessageType.MSG_U2GS_OnMountPet, r => new U2GS_OnMountPet());
            Wire.Reader(MessageType.MSG_U2GS_OffMountPet, r => new U2GS_OffMountPet());
            Handle<U2GS_OnMountPet>((c, m) =>
            {
                ushort id;
                if (!PetOutOf(c, out id))
                {
                    log(string.Format("companions: role {0} has no pet out to ride", c.player.m_roleID));
                    return;
                }
                log(string.Format("companions: role {0} rides pet {1}", c.player.m_roleID, id));
                c.Send(new GS2U_OnMountPetAck { m_ownerCode = c.player.m_roleID, m_petCode = PetCode(c, id), m_petId = id });
            });
            Handle<U2GS_OffMountPet>((c, m) =>
            {
                PlayerState s = State(c);
                log(string.Format("companions: role {0} dismounts at ({1:0.#}, {2:0.#})", c.player.m_roleID, s.x, s.y));
                c.Send(new GS2U_OffMountPetAck { m_code = c.player.m_roleID, m_x = s.x, m_y = s.y });
            });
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

        /// <summary>The id of the player's pet that is out; false when none is.</summary>
        bool PetOutOf(Connection c, out ushort id)
        {
            foreach (KeyValuePair<ushort, byte> pet in State(c).pets)
            {
                if (pet.Value == PetOut)
                {
                    id = pet.Key;
                    return true;
                }
            }
            id = 0;
            return false;
        }

        /// <summary>The code of a player's pet on the map: the role id, then two digits of the pet id.</summary>
        static ulong PetCode(Connection c, ushort id)
        {
            return c.player.m_roleID * 100 + id;
        }

        /// <summary>The pet comes onto the player's map beside (x, y).</summary>
        void PetOnMap(Connection c, ushort id, float x, float y)
        {
            log(string.Format("companions: pet {0} of role {1} on map {2}", id, c.player.m_roleID, c.player.m_mapID));
            c.Send(new GS2U_PetList { m_pet_list = new List<LookInfoPet> { new LookInfoPet { m_code = PetCode(c, id), m_id = id, m_name = (string)TableValue("pet", (int)id, "PetName"),
                m_playerCode = c.player.m_roleID, m_x = x + 1f, m_y = y, m_targetX = x + 1f, m_targetY = y, m_move_speed = MoveSpeed, m_hp_per = 100,
                m_camp = c.camp, m_buffs = new BuffBaseInfo_List() } } });
        }

        /// <summary>The pet leaves the player's map (the client takes its own pet off on a logout of its code).</summary>
        void PetOffMap(Connection c, ushort id)
        {
            log(string.Format("companions: pet {0} of role {1} leaves map {2}", id, c.player.m_roleID, c.player.m_mapID));
            c.Send(new Any_PlayerLogout { m_code = PetCode(c, id) });
        }

        /// <summary>The current pet in status from goes to status to (called back, leaving the map, or out again, beside the player).</summary>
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
                    if (to == PetOut)
                    {
                        PetOnMap(c, id, State(c).x, State(c).y);
                    }
                    else
                    {
                        PetOffMap(c, id);
                    }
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

        /// <summary>A pet of the player's that is resting goes out, beside the player; the one out goes to rest, leaving the map.</summary>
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
                    if (pets[id] == PetOut)
                    {
                        PetOffMap(c, id);
                    }
                    pets[id] = 0;
                    c.Send(new GS2U_UpdatePetStatus { m_petID = id, m_status = 0 });
                }
            }
            pets[m.m_petId] = PetOut;
            log(string.Format("companions: role {0} calls out pet {1}", c.player.m_roleID, m.m_petId));
            c.Send(new GS2U_UpdatePetStatus { m_petID = m.m_petId, m_status = PetOut });
            PetOnMap(c, m.m_petId, State(c).x, State(c).y);
        }
    }
}
