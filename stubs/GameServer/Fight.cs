// Stand-in for the game's servers: skills and fighting. A player has the career's skills from the
// skill table, the first ones on the control pad's slots; one monster from the monster table stands
// near the player on each map it enters; a cast on it takes the skill's DamFactor from its HP, and
// at 0 it dies and the player gets its level as experience, ten times that in gold, and the drop
// table's items of its id (in a copy, the copy's result lists them). A copy (mapsetting type 1) is
// entered by a map change and left back to the map the player came from.
using System;
using System.Collections.Generic;
using System.IO;
using KeraLua;
using Network;
using Network.Messages;

namespace GameServerStandIn
{
    public partial class Servers
    {
        public partial class PlayerState
        {
            /// <summary>Skill id to its level.</summary>
            public Dictionary<uint, uint> skills = new Dictionary<uint, uint>();
            /// <summary>Active slot (1-5) to the skill on it.</summary>
            public Dictionary<uint, uint> activeSlots = new Dictionary<uint, uint>();
            public uint exp;
            /// <summary>The monsters near the player: code to HP left.</summary>
            public Dictionary<ulong, int> monsters = new Dictionary<ulong, int>();
            /// <summary>Monster code to its monster table row.</summary>
            public Dictionary<ulong, int> monsterRows = new Dictionary<ulong, int>();
        }

        const uint ActiveSlots = 4;
        const ulong FirstMonsterCode = 800001;

        partial void RegisterFight()
        {
            Wire.Reader(MessageType.MSG_U2GS_UpSkill, r => new U2GS_UpSkill { m_id = MessageSerializer.Read_UInt32(r) });
            Wire.Reader(MessageType.MSG_U2GS_ChangeSkillSlotRequest, r => new U2GS_ChangeSkillSlotRequest
            {
                m_changeType = MessageSerializer.Read_UInt32(r),
                m_skillType = MessageSerializer.Read_SByte(r),
                m_changeSkillInfo = MessageSerializer.Read_SkillSlotInfo(r),
            });
            Wire.Reader(MessageType.MSG_C2S_PlayerUseSkill, r => new C2S_PlayerUseSkill
            {
                m_code = MessageSerializer.Read_UInt64(r),
                m_skillId = MessageSerializer.Read_UInt64(r),
                m_serial = MessageSerializer.Read_UInt32(r),
                m_targetCodeList = MessageSerializer.ReadList_UInt64(r),
            });
            Wire.Writer<GS2U_SkillInfoList>((w, m) =>
            {
                MessageSerializer.Write_UInt64(w, m.m_code);
                Wire.WriteList(w, m.m_skillInfoList);
            });
            Wire.Writer<GS2U_SkillInfo>((w, m) =>
            {
                MessageSerializer.Write_UInt32(w, m.m_id);
                MessageSerializer.Write_UInt32(w, m.m_level);
            });
            Wire.Writer<GS2U_UpgradeSkill_Result>((w, m) =>
            {
                MessageSerializer.Write_UInt32(w, m.m_resultCode);
                m.m_skillinfo.Serialize(w);
            });
            Wire.Writer<GS2U_OpenSlotList>((w, m) => Wire.WriteList(w, m.m_slotList));
            Wire.Writer<GS2U_InitiativeSkillSlotInfoList>((w, m) => Wire.WriteList(w, m.m_skillSlotList));
            Wire.Writer<GS2U_ChangeSkillSlotResult>((w, m) =>
            {
                MessageSerializer.Write_UInt32(w, m.m_changeType);
                MessageSerializer.Write_SByte(w, m.m_skillType);
                MessageSerializer.Write_UInt32(w, m.m_oldIndex);
                m.m_newSkillInfo.Serialize(w);
            });
            Wire.Writer<GS2U_MonsterList>((w, m) => Wire.WriteList(w, m.m_monster_list));
            Wire.Writer<GS2U_UseSkillToObject>((w, m) =>
            {
                MessageSerializer.Write_UInt64(w, m.m_userCode);
                MessageSerializer.Write_UInt32(w, m.m_skillId);
                MessageSerializer.Write_UInt32(w, m.m_serial);
                MessageSerializer.WriteList_UInt64(w, m.m_targetCodeList);
                MessageSerializer.Write_UInt32(w, m.m_time);
            });
            Wire.Writer<GS2U_AttackResult>((w, m) =>
            {
                MessageSerializer.Write_UInt64(w, m.m_userCode);
                MessageSerializer.Write_UInt64(w, m.m_targetCode);
                MessageSerializer.Write_UInt32(w, m.m_skillId);
                MessageSerializer.Write_UInt32(w, m.m_serial);
                MessageSerializer.WriteList_UInt32(w, m.m_result);
                MessageSerializer.Write_Byte(w, m.m_bhp_per);
                MessageSerializer.Write_Byte(w, m.m_ahp_per);
                MessageSerializer.Write_Int32(w, m.m_diffHp);
                MessageSerializer.WriteList_Int32(w, m.m_damageHp);
                Wire.WriteList(w, m.m_arList);
            });
            Wire.Writer<GS2U_Dead>((w, m) =>
            {
                MessageSerializer.Write_UInt64(w, m.m_deadActorCode);
                MessageSerializer.Write_UInt64(w, m.m_killerCode);
                MessageSerializer.Write_String(w, m.m_killerName);
                MessageSerializer.Write_UInt32(w, m.m_skillID);
            });
            Wire.Writer<GS2U_PlayerAddExp>((w, m) =>
            {
                MessageSerializer.Write_UInt32(w, m.m_curExp);
                MessageSerializer.Write_Int32(w, m.m_addExp);
            });
            Wire.Writer<GS2U_PlayerLevelUp>((w, m) =>
            {
                MessageSerializer.Write_UInt64(w, m.m_code);
                MessageSerializer.Write_UInt32(w, m.m_curExp);
                MessageSerializer.Write_UInt32(w, m.m_maxExp);
                MessageSerializer.Write_UInt32(w, m.m_addExp);
                MessageSerializer.Write_Byte(w, m.m_level);
            });

            m_newPlayer.Add(NewFighter);
            m_enterWorld.Add(SendFight);
            Handle<U2GS_UpSkill>(UpSkill);
            Handle<U2GS_ChangeSkillSlotRequest>(ChangeSkillSlot);
            Handle<C2S_PlayerUseSkill>(UseSkill);
            Wire.Reader(MessageType.MSG_U2GS_EnterCopyMap, r => new U2GS_EnterCopyMap { m_copyMapID = MessageSerializer.Read_UInt16(r) });
            Wire.Reader(MessageType.MSG_U2GS_LeaveCopyMap, r => new U2GS_LeaveCopyMap());
            Wire.Writer<GS2U_CopyMapResult>((w, m) =>
            {
                MessageSerializer.Write_UInt16(w, m.m_copyMapID);
                MessageSerializer.Write_UInt16(w, m.m_second);
                MessageSerializer.Write_UInt32(w, m.m_goldReward);
                MessageSerializer.Write_UInt32(w, m.m_expReward);
                Wire.WriteList(w, m.m_dropItems);
            });
            Handle<U2GS_EnterCopyMap>((c, m) =>
            {
                if (!CopyOpenTo(c, m.m_copyMapID))
                {
                    log(string.Format("fight: role {0} enter copy {1} refused", c.player.m_roleID, m.m_copyMapID));
                    return;
                }
                ChangeMap(c, m.m_copyMapID, c.player.m_mapID);
            });
            Handle<U2GS_LeaveCopyMap>((c, m) =>
            {
                if (c.player.m_mapID != c.player.m_oldMapID)
                {
                    ChangeMap(c, c.player.m_oldMapID, c.player.m_oldMapID);
                }
            });
        }

        /// <summary>True when the map is a copy (mapsetting type 1) and the player is not on it already.</summary>
        static bool CopyOpenTo(Connection c, int map)
        {
            return Number("mapsetting", map, "type") == (int)Database.TMapType.Copy && c.player.m_mapID != map;
        }

        /// <summary>Data tables as read: file path to its write time and its value (see Table).</summary>
        static readonly Dictionary<string, KeyValuePair<DateTime, object>> s_tables = new Dictionary<string, KeyValuePair<DateTime, object>>();

        /// <summary>The data folder whose Persistent/Assets/DataBase holds the tables; null: the program's own (Application.rootPath).</summary>
        public static string dataFolder;

        /// <summary>
        /// The value a data table's file (PelnoTraData/Persistent/Assets/DataBase/name.lua) returns,
        /// read once each time the file changes: a table as a dictionary by its integer (long) and
        /// string keys, a number as a double, a string; null where the file is missing or fails.
        /// </summary>
        static object Table(string name)
        {
            string path = Path.Combine(dataFolder ?? UnityEngine.Application.rootPath, "Persistent", "Assets", "DataBase", name + ".lua");
            if (!File.Exists(path))
            {
                return null;
            }
            DateTime written = File.GetLastWriteTimeUtc(path);
            lock (s_tables)
            {
                KeyValuePair<DateTime, object> table;
                if (!s_tables.TryGetValue(path, out table) || table.Key != written)
                {
                    using (Lua L = new Lua())
                    {
                        table = new KeyValuePair<DateTime, object>(written, L.DoFile(path) ? null : LuaValue(L));
                    }
                    s_tables[path] = table;
                }
                return table.Value;
            }
        }

        /// <summary>The Lua value on the top of the stack as Table gives it.</summary>
        static object LuaValue(Lua L)
        {
            if (L.Type(-1) == LuaType.Number)
            {
                return L.ToNumber(-1);
            }
            if (L.Type(-1) == LuaType.String)
            {
                return L.ToString(-1);
            }
            if (!L.IsTable(-1))
            {
                return null;
            }
            Dictionary<object, object> table = new Dictionary<object, object>();
            L.CheckStack(2);
            L.PushNil();
            while (L.Next(-2))
            {
                object key = L.IsInteger(-2) ? (object)L.ToInteger(-2) : L.Type(-2) == LuaType.String ? L.ToString(-2) : null;
                object value = LuaValue(L);
                if (key != null && value != null)
                {
                    table[key] = value;
                }
                L.Pop(1);
            }
            return table;
        }

        /// <summary>The number and text columns of a data table's rows, by row id.</summary>
        static SortedDictionary<int, Dictionary<string, object>> TableRows(string name)
        {
            SortedDictionary<int, Dictionary<string, object>> rows = new SortedDictionary<int, Dictionary<string, object>>();
            Dictionary<object, object> table = Table(name) as Dictionary<object, object>;
            if (table == null)
            {
                return rows;
            }
            foreach (KeyValuePair<object, object> entry in table)
            {
                Dictionary<object, object> columns = entry.Value as Dictionary<object, object>;
                if (entry.Key is long && columns != null)
                {
                    Dictionary<string, object> row = new Dictionary<string, object>();
                    rows[(int)(long)entry.Key] = row;
                    foreach (KeyValuePair<object, object> column in columns)
                    {
                        if (column.Key is string && !(column.Value is Dictionary<object, object>))
                        {
                            row[(string)column.Key] = column.Value;
                        }
                    }
                }
            }
            return rows;
        }

        /// <summary>
        /// The value at keys (row ids and column names) in a data table: a number, a string, or
        /// true for a table; null where nothing is.
        /// </summary>
        static object TableValue(string name, params object[] keys)
        {
            object value = Table(name);
            foreach (object key in keys)
            {
                Dictionary<object, object> table = value as Dictionary<object, object>;
                if (table == null)
                {
                    return null;
                }
                table.TryGetValue(key is int ? (object)(long)(int)key : (string)key, out value);
            }
            return value is Dictionary<object, object> ? true : value;
        }

        void NewFighter(PlayerState s)
        {
            // The career's active skills (types 1-3) the player's level has reached, at level 1, the first ones on the slots.
            foreach (KeyValuePair<int, Dictionary<string, object>> row in TableRows("skill"))
            {
                double type = Col(row.Value, "SkillType");
                if (Col(row.Value, "SkillClass") == s.data.m_career && type >= 1 && type <= 3 && Col(row.Value, "BaseLevel") <= s.data.m_level)
                {
                    s.skills[(uint)row.Key] = 1;
                    if (s.activeSlots.Count < ActiveSlots)
                    {
                        s.activeSlots[(uint)s.activeSlots.Count + 1] = (uint)row.Key;
                    }
                }
            }
        }

        static double Col(Dictionary<string, object> row, string name)
        {
            object v;
            return row != null && row.TryGetValue(name, out v) && v is double ? (double)v : 0;
        }

        void SendFight(Connection c)
        {
            PlayerState s = State(c);
            GS2U_SkillInfoList skills = new GS2U_SkillInfoList();
            skills.m_code = c.player.m_roleID;
            skills.m_skillInfoList = new List<SkillInfo>();
            foreach (KeyValuePair<uint, uint> k in s.skills)
            {
                skills.m_skillInfoList.Add(new SkillInfo { m_id = k.Key, m_level = k.Value });
            }
            GS2U_OpenSlotList open = new GS2U_OpenSlotList();
            open.m_slotList = new OpenSlot_List();
            GS2U_InitiativeSkillSlotInfoList slots = new GS2U_InitiativeSkillSlotInfoList();
            slots.m_skillSlotList = new List<SkillSlotInfo>();
            for (uint i = 1; i <= ActiveSlots; ++i)
            {
                open.m_slotList.Add(new OpenSlot { m_slot = (byte)i, m_type = 1 });
                uint id;
                if (s.activeSlots.TryGetValue(i, out id))
                {
                    slots.m_skillSlotList.Add(new SkillSlotInfo { m_index = i, m_skillID = id });
                }
            }
            log(string.Format("fight: role {0} has {1} skill(s), {2} on the pad", c.player.m_roleID, s.skills.Count, s.activeSlots.Count));
            c.Send(skills);
            c.Send(open);
            c.Send(slots);
            // One monster, the monster table's first row, a few steps from the player.
            foreach (KeyValuePair<int, Dictionary<string, object>> row in TableRows("monster"))
            {
                LookInfoMonster m = new LookInfoMonster();
                m.m_code = FirstMonsterCode;
                m.m_id = (uint)row.Key;
                m.m_type = (byte)RoleType.Monster;
                object showName;
                m.m_name = row.Value.TryGetValue("ShowName", out showName) ? showName as string : string.Empty;
                m.m_x = m.m_targetX = firstX + 3f;
                m.m_y = m.m_targetY = firstY + 3f;
                m.m_move_speed = (float)Col(row.Value, "MoveSpeed");
                m.m_hp_per = 100;
                m.m_camp = (sbyte)Camp.CampMonsterEnemies;
                m.m_attack_speed = 1f;
                m.m_level = (ushort)Col(row.Value, "Level");
                m.m_buffs = new BuffBaseInfo_List();
                lock (s)
                {
                    s.monsters[m.m_code] = (int)Col(row.Value, "MaxHP");
                    s.monsterRows[m.m_code] = row.Key;
                }
                GS2U_MonsterList list = new GS2U_MonsterList();
                list.m_monster_list = new List<LookInfoMonster> { m };
                log(string.Format("fight: monster {0} ({1}) at ({2}, {3}) near role {4}", m.m_code, m.m_id, m.m_x, m.m_y, c.player.m_roleID));
                c.Send(list);
                break;
            }
        }

        void ChangeMap(Connection c, uint map, uint from)
        {
            lock (m_lock)
            {
                c.player.m_oldMapID = from;
                c.player.m_mapID = map;
            }
            PlayerState s = State(c);
            s.x = firstX;
            s.y = firstY;
            log(string.Format("fight: role {0} goes to map {1}", c.player.m_roleID, map));
            c.Send(new Any_ChangeMap { m_mapId = map, m_x = firstX, m_y = firstY });
        }

        void UpSkill(Connection c, U2GS_UpSkill m)
        {
            PlayerState s = State(c);
            GS2U_UpgradeSkill_Result result = new GS2U_UpgradeSkill_Result();
            uint level;
            s.skills.TryGetValue(m.m_id, out level);
            // The next level's gold from player_skills_upgrading; no next level or too little gold: refused.
            double cost = level == 0 || TableValue("player_skills_upgrading", (int)m.m_id, (int)level + 1) == null ? -1
                : Convert.ToDouble(TableValue("player_skills_upgrading", (int)m.m_id, (int)level + 1, "currency", 1, 2) ?? 0.0);
            // The level's material (its item row's first entry) is taken with the gold.
            object item = level == 0 ? null : TableValue("player_skills_upgrading", (int)m.m_id, (int)level + 1, "item", 1, 1);
            object count = level == 0 ? null : TableValue("player_skills_upgrading", (int)m.m_id, (int)level + 1, "item", 1, 2);
            if (cost >= 0 && item != null && !TakeGoods(c, (uint)(double)item, (int)(double)count))
            {
                result.m_resultCode = (uint)GameLogic.ErrorCode.SkillLevelNotEnough;
                result.m_skillinfo = new SkillInfo { m_id = m.m_id, m_level = level };
                log(string.Format("fight: role {0} upgrade skill {1} without its material {2}, refused", c.player.m_roleID, m.m_id, item));
                c.Send(result);
                return;
            }
            if (cost < 0 || !ChangeMoney(c, (byte)WealthType.Gold, -(int)cost))
            {
                result.m_resultCode = cost < 0 ? (uint)GameLogic.ErrorCode.SkillMaxLevelLimited : (uint)GameLogic.ErrorCode.SystemNotEnoughMoney;
                result.m_skillinfo = new SkillInfo { m_id = m.m_id, m_level = level };
                log(string.Format("fight: role {0} upgrade skill {1} at level {2} refused ({3})", c.player.m_roleID, m.m_id, level, (GameLogic.ErrorCode)result.m_resultCode));
                c.Send(result);
                return;
            }
            s.skills[m.m_id] = level + 1;
            log(string.Format("fight: role {0} skill {1} to level {2} for {3} gold", c.player.m_roleID, m.m_id, level + 1, cost));
            c.Send(new GS2U_SkillInfo { m_id = m.m_id, m_level = level + 1 });
            result.m_resultCode = (uint)GameLogic.ErrorCode.OK;
            result.m_skillinfo = new SkillInfo { m_id = m.m_id, m_level = level + 1 };
            c.Send(result);
        }

        void ChangeSkillSlot(Connection c, U2GS_ChangeSkillSlotRequest m)
        {
            // Change type 0 puts the skill on the slot, 1 takes it off; only the player's own active skills.
            PlayerState s = State(c);
            GS2U_ChangeSkillSlotResult result = new GS2U_ChangeSkillSlotResult();
            result.m_changeType = m.m_changeType;
            result.m_skillType = m.m_skillType;
            result.m_newSkillInfo = m.m_changeSkillInfo;
            uint index = m.m_changeSkillInfo.m_index;
            uint id = m.m_changeSkillInfo.m_skillID;
            uint old = 0;
            foreach (KeyValuePair<uint, uint> slot in s.activeSlots)
            {
                if (slot.Value == id)
                {
                    old = slot.Key;
                }
            }
            if (!s.skills.ContainsKey(id) || index < 1 || index > ActiveSlots || m.m_changeType > 1)
            {
                result.m_changeType = 2;
                log(string.Format("fight: role {0} slot change {1} of skill {2} to {3} refused", c.player.m_roleID, m.m_changeType, id, index));
                c.Send(result);
                return;
            }
            s.activeSlots.Remove(old);
            if (m.m_changeType == 0)
            {
                s.activeSlots[index] = id;
            }
            result.m_oldIndex = old;
            log(string.Format("fight: role {0} skill {1} {2} slot {3}", c.player.m_roleID, id, m.m_changeType == 0 ? "on" : "off", index));
            c.Send(result);
        }

        void UseSkill(Connection c, C2S_PlayerUseSkill m)
        {
            PlayerState s = State(c);
            uint id = (uint)m.m_skillId;
            uint level;
            if (!s.skills.TryGetValue(id, out level))
            {
                log(string.Format("fight: role {0} cast skill {1} it has not, ignored", c.player.m_roleID, id));
                return;
            }
            Dictionary<string, object> skill;
            TableRows("skill").TryGetValue((int)id, out skill);
            int damage = (int)(Col(skill, "DamFactor") * (1 + (level - 1) * 0.5));
            GS2U_UseSkillToObject use = new GS2U_UseSkillToObject();
            use.m_userCode = c.player.m_roleID;
            use.m_skillId = id;
            use.m_serial = m.m_serial;
            use.m_targetCodeList = m.m_targetCodeList ?? new List<ulong>();
            c.Send(use);
            foreach (ulong target in use.m_targetCodeList)
            {
                int hp;
                lock (s)
                {
                    if (!s.monsters.TryGetValue(target, out hp) || hp <= 0)
                    {
                        continue;
                    }
                    s.monsters[target] = Math.Max(0, hp - damage);
                }
                int left = Math.Max(0, hp - damage);
                Dictionary<string, object> monster;
                TableRows("monster").TryGetValue(s.monsterRows[target], out monster);
                GS2U_AttackResult hit = new GS2U_AttackResult();
                hit.m_userCode = use.m_userCode;
                hit.m_targetCode = target;
                hit.m_skillId = id;
                hit.m_serial = m.m_serial;
                hit.m_result = new List<uint>();
                hit.m_bhp_per = (byte)(100 * left / Math.Max(1, (int)Col(monster, "MaxHP")));
                hit.m_ahp_per = 100;
                hit.m_damageHp = new List<int> { left - hp };
                hit.m_arList = new List<AttackResultList>();
                log(string.Format("fight: role {0} skill {1} (level {2}) hits {3} for {4}, {5} HP left", c.player.m_roleID, id, level, target, hp - left, left));
                c.Send(hit);
                if (left > 0)
                {
                    continue;
                }
                GS2U_Dead dead = new GS2U_Dead();
                dead.m_deadActorCode = target;
                dead.m_killerCode = use.m_userCode;
                dead.m_killerName = c.player.m_name;
                dead.m_skillID = id;
                c.Send(dead);
                int exp = (int)Col(monster, "Level");
                log(string.Format("fight: monster {0} dies; role {1} killed it", target, c.player.m_roleID));
                Give(c, exp, 0, exp * 10);
                // The drop: the drop table's item rows (dropType 0) of the monster's id, each its min.
                List<CopyMapDropItem> drops = new List<CopyMapDropItem>();
                foreach (Dictionary<string, object> drop in TableRows("drop").Values)
                {
                    if (Col(drop, "dropId") == s.monsterRows[target] && Col(drop, "dropType") == (int)Database.TDropType.Item)
                    {
                        GiveGoods(c, (uint)Col(drop, "dataId"), (int)Col(drop, "min"));
                        drops.Add(new CopyMapDropItem { m_itemID = (ushort)Col(drop, "dataId"), m_number = (ushort)Col(drop, "min") });
                    }
                }
                QuestKill(c, s.monsterRows[target]);
                if (c.player.m_mapID != c.player.m_oldMapID)
                {
                    GS2U_CopyMapResult result = new GS2U_CopyMapResult();
                    result.m_copyMapID = (ushort)c.player.m_mapID;
                    result.m_goldReward = (uint)exp * 10;
                    result.m_expReward = (uint)exp;
                    result.m_dropItems = drops;
                    log(string.Format("fight: role {0} clears copy {1}", c.player.m_roleID, c.player.m_mapID));
                    c.Send(result);
                }
            }
        }
    }
}
