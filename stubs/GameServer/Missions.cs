// Stand-in for the game's servers: quests, the map's NPCs and the player's moves, and
// the activities (daily activity points, welfare, achievements, notices). The server keeps
// each player's accepted quests (with their aim counts), the completed ids and what the player has
// taken, sends them when the player has loaded a map, and answers each request from them. A reward
// is what the client's table row names, given through Give (exp, money) and GiveGoods (items).
// Nothing here is the real servers' logic.
using System.Collections.Generic;
using Network;
using Network.Messages;

namespace GameServerStandIn
{
    public partial class Servers
    {
        public partial class PlayerState
        {
            public List<acceptedBaseTask> tasks = new List<acceptedBaseTask>();
            public List<int> doneTasks = new List<int>();
            public float x;
            public float y;
            public ulong selectedCode;
            // Activities: daily activity counts and the points rewards taken, the sign-in flags,
            // level and online rewards taken, seven-day goals and achievement steps.
            public Dictionary<byte, byte> daily = new Dictionary<byte, byte>();
            public List<ushort> dailyAwards = new List<ushort>();
            public int signIn;
            public int signInReward;
            public List<byte> levelRewards = new List<byte>();
            public ulong onlineRewards;
            public List<SevenDayMissionData> sevenDay = new List<SevenDayMissionData>();
            public List<AchieveSchedule> achieves = new List<AchieveSchedule>();
            public int achievePoints;
            /// <summary>When the player was made, and since when it is online (the connection it came on).</summary>
            public ulong created;
            public ulong onlineSince;
            public Connection onlineOn;
        }

        /// <summary>The notices the game server hands out, by type (1 new features, 2 events), in the JSON the notice panel reads.</summary>
        public readonly Dictionary<byte, string> notices = new Dictionary<byte, string>
        {
            { 1, "{\"text\":\"Quests now walk you to the NPC.\",\"color\":\"16777215\"}" },
            { 2, "[{\"active_name\":\"Harvest Week\",\"desc\":\"Double rewards from daily activities.\",\"items\":[{\"item_id\":\"5001\",\"item_num\":\"2\"}]}]" },
        };

        /// <summary>How fast a player walks (metres a second).</summary>
        public const float MoveSpeed = 5f;

        /// <summary>The NPCs standing on the first map: code, NPC table id, position.</summary>
        public readonly List<LookInfoNpc> npcs = new List<LookInfoNpc>
        {
            new LookInfoNpc { m_code = 900001, m_id = 2001, m_x = 76f, m_y = 72f },
            new LookInfoNpc { m_code = 900002, m_id = 2002, m_x = 54f, m_y = 78f },
        };

        partial void RegisterMissions()
        {
            Wire.Reader(MessageType.MSG_U2GS_RequestAcceptTask, r => new U2GS_RequestAcceptTask { m_taskID = MessageSerializer.Read_Int32(r), m_code = MessageSerializer.Read_UInt64(r) });
            Wire.Reader(MessageType.MSG_U2GS_SumbitTask, r => new U2GS_SumbitTask { m_taskID = MessageSerializer.Read_Int32(r), m_code = MessageSerializer.Read_UInt64(r) });
            Wire.Reader(MessageType.MSG_U2GS_DropTask, r => new U2GS_DropTask { m_taskID = MessageSerializer.Read_Int32(r) });
            Wire.Reader(MessageType.MSG_U2GS_TalkToNpc, r => new U2GS_TalkToNpc { m_code = MessageSerializer.Read_UInt64(r) });
            Wire.Reader(MessageType.MSG_U2GS_MoveTo, r => new U2GS_MoveTo { m_code = MessageSerializer.Read_UInt64(r), m_posX = MessageSerializer.Read_Single(r), m_posY = MessageSerializer.Read_Single(r), m_posInfos = MessageSerializer.ReadList_PosInfo(r) });
            Wire.Reader(MessageType.MSG_U2GS_StopMove, r => new U2GS_StopMove { m_code = MessageSerializer.Read_UInt64(r), m_posX = MessageSerializer.Read_Single(r), m_posY = MessageSerializer.Read_Single(r) });
            Wire.Writer<GS2U_CompleteTaskList>((w, m) => Wire.WriteList(w, m.m_list));
            Wire.Writer<GS2U_AcceptTaskList>((w, m) => Wire.WriteList(w, m.m_list));
            Wire.Writer<GS2U_NpcList>((w, m) => Wire.WriteList(w, m.m_npc_list));
            Wire.Writer<GS2U_AddNewAcceptTask>((w, m) => { MessageSerializer.Write_Int32(w, m.m_taskID); MessageSerializer.Write_Int32(w, m.m_result); });
            Wire.Writer<GS2U_AddNewCompleteTask>((w, m) => { MessageSerializer.Write_Int32(w, m.m_result); MessageSerializer.Write_Int32(w, m.m_taskID); });
            Wire.Writer<GS2U_DeleteAcceptTask>((w, m) => { MessageSerializer.Write_Int32(w, m.m_taskID); MessageSerializer.Write_Int32(w, m.m_result); });
            Wire.Writer<GS2U_TalkToNpcResult>((w, m) => { MessageSerializer.Write_Int32(w, m.m_result); MessageSerializer.Write_UInt64(w, m.m_code); });
            Wire.Writer<GS2U_BattlePropList>((w, m) => { MessageSerializer.Write_UInt64(w, m.m_code); MessageSerializer.Write_UInt16(w, m.m_id); Wire.WriteList(w, m.m_battleProp); });
            Wire.Writer<GS2U_UpdateAcceptTask>((w, m) => { MessageSerializer.Write_Int32(w, m.m_result); m.m_acceptTaskInfo.Serialize(w); });

            // On the map: the player's move speed and the NPCs, then, half a second later (the
            // client makes its quest manager once it has entered the world), the completed quests
            // (64 ids a slot, bit j of slot s is id s*64+j) and the accepted ones.
            m_enterWorld.Add(c =>
            {
                GS2U_BattlePropList speed = new GS2U_BattlePropList { m_code = c.player.m_roleID, m_battleProp = new BattleProp_List() };
                speed.m_battleProp.Add(new BattleProp { m_index = (byte)AllBattleProp.Movespeed, m_value = MoveSpeed });
                c.Send(speed);
                c.Send(new GS2U_NpcList { m_npc_list = npcs });
            });
            m_enterWorld.Add(c => System.Threading.Tasks.Task.Delay(500).ContinueWith(_ =>
            {
                PlayerState s = State(c);
                GS2U_CompleteTaskList done = new GS2U_CompleteTaskList { m_list = new List<SubmittedTaskInfo>() };
                foreach (int id in s.doneTasks)
                {
                    SubmittedTaskInfo slot = done.m_list.Find(t => t.m_slot == id / 64);
                    if (slot == null)
                    {
                        slot = new SubmittedTaskInfo { m_slot = (ushort)(id / 64) };
                        done.m_list.Add(slot);
                    }
                    slot.m_value |= 1ul << (id % 64);
                }
                c.Send(done);
                c.Send(new GS2U_AcceptTaskList { m_list = new List<acceptedBaseTask>(s.tasks) });
                log(string.Format("game: role {0}: {1} NPC(s), {2} quest(s) done, {3} accepted", c.player.m_roleID, npcs.Count, s.doneTasks.Count, s.tasks.Count));
            }));

            // Accept: a quest neither accepted nor done is added with one aim at count 0.
            Handle<U2GS_RequestAcceptTask>((c, m) =>
            {
                PlayerState s = State(c);
                bool ok = !s.doneTasks.Contains(m.m_taskID) && s.tasks.Find(t => t.m_taskID == m.m_taskID) == null;
                if (ok)
                {
                    s.tasks.Add(new acceptedBaseTask { m_taskID = m.m_taskID, m_taskProcess = new List<acceptedAimTask> { new acceptedAimTask() } });
                }
                log(string.Format("game: role {0} accepts quest {1} -> {2}", c.player.m_roleID, m.m_taskID, ok ? "accepted" : "refused"));
                c.Send(new GS2U_AddNewAcceptTask { m_taskID = m.m_taskID, m_result = ok ? 1 : 0 });
            });

            // Hand in: an accepted quest whose count has reached its target moves to the done list
            // and gives the task table's reward (reward_num 2 exp, 3 bound gold, 4 gold; its items;
            // the equipment of the player's career).
            Handle<U2GS_SumbitTask>((c, m) =>
            {
                PlayerState s = State(c);
                acceptedBaseTask task = s.tasks.Find(t => t.m_taskID == m.m_taskID);
                int missing = task == null ? 0 : KillTarget(m.m_taskID) - task.m_taskProcess[0].m_aimCurCount;
                bool ok = task != null && missing <= 0;
                log(string.Format("game: role {0} hands in quest {1} -> {2}", c.player.m_roleID, m.m_taskID,
                    ok ? "done" : task == null ? "not accepted, refused" : missing + " short of its target, refused"));
                c.Send(new GS2U_AddNewCompleteTask { m_taskID = m.m_taskID, m_result = ok ? 1 : 0 });
                if (!ok)
                {
                    return;
                }
                s.tasks.Remove(task);
                s.doneTasks.Add(m.m_taskID);
                Give(c, Number("tasknew", m.m_taskID, "reward_num", 2), Number("tasknew", m.m_taskID, "reward_num", 3), Number("tasknew", m.m_taskID, "reward_num", 4));
                for (int i = 1; TableValue("tasknew", m.m_taskID, "reward_item", i) != null; ++i)
                {
                    GiveGoods(c, (uint)Number("tasknew", m.m_taskID, "reward_item", i, 1), Number("tasknew", m.m_taskID, "reward_item", i, 2));
                }
                for (int i = 1; TableValue("tasknew", m.m_taskID, "reward_equip", i) != null; ++i)
                {
                    if (Number("tasknew", m.m_taskID, "reward_equip", i, 2) == c.player.m_career)
                    {
                        GiveGoods(c, (uint)Number("tasknew", m.m_taskID, "reward_equip", i, 1), 1);
                    }
                }
                DailyDone(c, QuestActivity);
                HandInGoals(c);
            });

            Handle<U2GS_DropTask>((c, m) =>
            {
                bool ok = State(c).tasks.RemoveAll(t => t.m_taskID == m.m_taskID) > 0;
                log(string.Format("game: role {0} drops quest {1} -> {2}", c.player.m_roleID, m.m_taskID, ok ? "dropped" : "not accepted"));
                c.Send(new GS2U_DeleteAcceptTask { m_taskID = m.m_taskID, m_result = ok ? 1 : 0 });
            });

            // Talk: answered 1 for an NPC standing on the map, else 0.
            Handle<U2GS_TalkToNpc>((c, m) =>
            {
                LookInfoNpc npc = npcs.Find(n => n.m_code == m.m_code);
                log(string.Format("game: role {0} talks to NPC code {1} -> {2}", c.player.m_roleID, m.m_code, npc != null ? "NPC " + npc.m_id : "no such NPC"));
                c.Send(new GS2U_TalkToNpcResult { m_result = npc != null ? 1 : 0, m_code = m.m_code });
            });

            // Selecting an NPC (or any entity) as the target: kept, nothing to answer.
            Wire.Reader(MessageType.MSG_U2GS_SelectTarget, r => new U2GS_SelectTarget { m_code = MessageSerializer.Read_UInt64(r) });
            Handle<U2GS_SelectTarget>((c, m) =>
            {
                State(c).selectedCode = m.m_code;
                log(string.Format("game: role {0} selects code {1}", c.player.m_roleID, m.m_code));
            });

            // Moves: the player's position is kept where it heads for, and where it stops (the pet's moves, under its own code, are not the player's).
            Handle<U2GS_MoveTo>((c, m) =>
            {
                if (m.m_code != c.player.m_roleID)
                {
                    return;
                }
                PlayerState s = State(c);
                log(string.Format("game: role {0} moves from ({1:0.#}, {2:0.#}) to ({3:0.#}, {4:0.#}), {5} path point(s)", c.player.m_roleID, s.x, s.y, m.m_posX, m.m_posY, m.m_posInfos == null ? 0 : m.m_posInfos.Count));
                s.x = m.m_posX;
                s.y = m.m_posY;
            });
            Handle<U2GS_StopMove>((c, m) =>
            {
                if (m.m_code != c.player.m_roleID)
                {
                    return;
                }
                PlayerState s = State(c);
                s.x = m.m_posX;
                s.y = m.m_posY;
                log(string.Format("game: role {0} stops at ({1:0.#}, {2:0.#})", c.player.m_roleID, m.m_posX, m.m_posY));
            });
            RegisterActivities();
        }

        /// <summary>The daily activity a handed-in quest counts for.</summary>
        const byte QuestActivity = 1;

        /// <summary>The goal kind of a hand-in (severday_task's type, an achievement step's goal_kill kind).</summary>
        const int HandInGoal = 2;

        /// <summary>
        /// A hand-in counts one more for each seven-day goal of the hand-in kind short of its max,
        /// and for each achievement whose next step is of that kind (goal_kill { kind, param,
        /// target }: the step is done at its target); the client is told of each.
        /// </summary>
        void HandInGoals(Connection c)
        {
            PlayerState s = State(c);
            foreach (SevenDayMissionData goal in s.sevenDay)
            {
                if (Number("severday_task", (int)goal.m_missionid, "type") == HandInGoal && goal.m_number < goal.m_max)
                {
                    goal.m_number++;
                    log(string.Format("game: role {0} seven-day goal {1} at {2}/{3}", c.player.m_roleID, goal.m_missionid, goal.m_number, goal.m_max));
                    c.Send(new GS2U_SevenMissionDataUpdate { m_missionid = goal.m_missionid, m_isFinish = goal.m_isFinish, m_number = goal.m_number, m_max = goal.m_max });
                }
            }
            foreach (AchieveSchedule a in s.achieves)
            {
                int step = a.m_scheduleCompleteID + 1;
                if (Number("achievement", (int)a.m_achieveID, "goal_kill", step, 1) == HandInGoal)
                {
                    a.m_scheduleCompleteNum++;
                    if (a.m_scheduleCompleteNum >= Number("achievement", (int)a.m_achieveID, "goal_kill", step, 3))
                    {
                        a.m_scheduleCompleteID++;
                    }
                    log(string.Format("game: role {0} achievement {1} at {2}, {3} step(s) done", c.player.m_roleID, a.m_achieveID, a.m_scheduleCompleteNum, a.m_scheduleCompleteID));
                    c.Send(new GS2U_AchieveSchedule { m_achieveID = a.m_achieveID, m_scheduleRewardID = a.m_scheduleRewardID, m_scheduleCompleteNum = a.m_scheduleCompleteNum, m_scheduleCompleteID = a.m_scheduleCompleteID });
                }
            }
        }

        /// <summary>The kills a kill quest (target_type 11, target_para { monster, count }) needs; 0 for other quests.</summary>
        static int KillTarget(int task)
        {
            return Number("tasknew", task, "target_type") == 11 ? Number("tasknew", task, "target_para", 2) : 0;
        }

        /// <summary>A monster of that table id killed by the player: each accepted kill quest on it short of its target counts one more, and the client is told.</summary>
        public void QuestKill(Connection c, int monster)
        {
            foreach (acceptedBaseTask task in State(c).tasks)
            {
                int target = KillTarget(task.m_taskID);
                if (target > 0 && Number("tasknew", task.m_taskID, "target_para", 1) == monster && task.m_taskProcess[0].m_aimCurCount < target)
                {
                    task.m_taskProcess[0].m_aimCurCount++;
                    log(string.Format("game: role {0} quest {1} kills {2}/{3}", c.player.m_roleID, task.m_taskID, task.m_taskProcess[0].m_aimCurCount, target));
                    c.Send(new GS2U_UpdateAcceptTask { m_result = 1, m_acceptTaskInfo = task });
                }
            }
        }

        /// <summary>
        /// Gives a reward's exp (GS2U_PlayerAddExp), bound gold and gold (through ChangeMoney), each
        /// where above 0. Exp that reaches the level's max (player_base's row of the level and
        /// career) raises the level, as often as it does, keeping what is over the max, and the
        /// client is told with GS2U_PlayerLevelUp in place of GS2U_PlayerAddExp.
        /// </summary>
        public void Give(Connection c, int exp, int boundGold, int gold)
        {
            PlayerState s = State(c);
            if (exp > 0)
            {
                s.exp += (uint)exp;
                log(string.Format("game: role {0} gets {1} exp ({2})", c.player.m_roleID, exp, s.exp));
                int level = c.player.m_level;
                int max;
                while ((max = Number("player_base", (int)c.player.m_level, (int)c.player.m_career, "Exp")) > 0 && s.exp >= max)
                {
                    s.exp -= (uint)max;
                    c.player.m_level++;
                }
                if (c.player.m_level == level)
                {
                    c.Send(new GS2U_PlayerAddExp { m_curExp = s.exp, m_addExp = exp });
                }
                else
                {
                    log(string.Format("game: role {0} reaches level {1} ({2}/{3} exp)", c.player.m_roleID, c.player.m_level, s.exp, max));
                    c.Send(new GS2U_PlayerLevelUp { m_code = c.player.m_roleID, m_curExp = s.exp, m_maxExp = (uint)max, m_addExp = (uint)exp, m_level = (byte)c.player.m_level });
                }
            }
            if (boundGold > 0)
            {
                ChangeMoney(c, (byte)WealthType.BindGold, boundGold);
            }
            if (gold > 0)
            {
                ChangeMoney(c, (byte)WealthType.Gold, gold);
            }
        }

        /// <summary>Gives the items a reward row at keys in a data table names (item1/num1 to item5/num5).</summary>
        void GiveRow(Connection c, string table, params object[] row)
        {
            List<object> keys = new List<object>(row) { null };
            for (int n = 1; n <= 5; ++n)
            {
                keys[row.Length] = "item" + n;
                int id = Number(table, keys.ToArray());
                keys[row.Length] = "num" + n;
                int count = Number(table, keys.ToArray());
                if (id > 0 && count > 0)
                {
                    GiveGoods(c, (uint)id, count);
                }
            }
        }

        /// <summary>The number at keys in a data table (see TableValue), 0 where there is none.</summary>
        static int Number(string table, params object[] keys)
        {
            object value = TableValue(table, keys);
            return value is double ? (int)(double)value : 0;
        }

        void RegisterActivities()
        {
            Wire.Reader(MessageType.MSG_U2GS_ReceiveDailyActiveAward, r => new U2GS_ReceiveDailyActiveAward { m_dailyActivityValue = MessageSerializer.Read_UInt16(r) });
            Wire.Reader(MessageType.MSG_U2GS_SignIn, r => new U2GS_SignIn());
            Wire.Reader(MessageType.MSG_U2GS_AccuReward, r => new U2GS_AccuReward { m_id = MessageSerializer.Read_Byte(r) });
            Wire.Reader(MessageType.MSG_PlayerLevelReward, r => PlayerLevelReward.Create(r));
            Wire.Reader(MessageType.MSG_U2GS_ReceivePlayerLevelReward, r => new U2GS_ReceivePlayerLevelReward { m_level = MessageSerializer.Read_Byte(r) });
            Wire.Reader(MessageType.MSG_GetPlayerOnlineReward, r => GetPlayerOnlineReward.Create(r));
            Wire.Reader(MessageType.MSG_U2GS_QuerySevenMissionData, r => new U2GS_QuerySevenMissionData());
            Wire.Reader(MessageType.MSG_U2GS_SevenMissionCompletion, r => Wire.Read<U2GS_SevenMissionCompletion>(r));
            Wire.Reader(MessageType.MSG_U2GS_ReceiveAchieveValue, r => new U2GS_ReceiveAchieveValue { m_achieveID = MessageSerializer.Read_UInt16(r) });
            Wire.Reader(MessageType.MSG_U2GS_XmlNoticeRequest, r => new U2GS_XmlNoticeRequest { m_type = MessageSerializer.Read_Byte(r), m_sign = MessageSerializer.Read_String(r) });
            Wire.Writer<GS2U_InitDailyActiveInfo>((w, m) => { Wire.WriteList(w, m.m_dailyActiveInfoList); MessageSerializer.WriteList_UInt16(w, m.m_receivedAwardList); });
            Wire.Writer<GS2U_UpdateDailyActiveInfo>((w, m) => m.m_dailyActiveInfo.Serialize(w));
            Wire.Writer<GS2U_ReceiveDailyActiveAwardResult>((w, m) => MessageSerializer.Write_UInt16(w, m.m_dailyActivityValue));
            Wire.Writer<GS2U_SyncServerTime>((w, m) => MessageSerializer.Write_UInt32(w, m.m_time));
            Wire.Writer<GS2U_SignIn>((w, m) => { Wire.WriteList(w, m.m_info_list); MessageSerializer.Write_UInt64(w, m.m_time); });
            Wire.Writer<GS2U_ReceivePlayerLevelRewardResult>((w, m) => MessageSerializer.Write_Byte(w, m.m_level));
            Wire.Writer<GS2U_AchieveScheduleList>((w, m) => Wire.WriteList(w, m.m_scheduleList));
            Wire.Writer<GS2U_AchieveSchedule>((w, m) => { MessageSerializer.Write_UInt16(w, m.m_achieveID); MessageSerializer.Write_Byte(w, m.m_scheduleRewardID); MessageSerializer.Write_UInt32(w, m.m_scheduleCompleteNum); MessageSerializer.Write_Byte(w, m.m_scheduleCompleteID); });
            Wire.Writer<GS2U_XmlNoticeResponse>((w, m) => { MessageSerializer.Write_Byte(w, m.m_type); MessageSerializer.Write_Byte(w, m.m_ret); MessageSerializer.Write_String(w, m.m_content); MessageSerializer.Write_String(w, m.m_sign); });

            // A new player has entered the world once (activity 2), has one seven-day goal met
            // (reach level 1), the first step of achievement 1 (first login) done and achievement 2
            // (hand-ins) at 0.
            m_newPlayer.Add(s =>
            {
                s.created = Now();
                s.daily[2] = 1;
                s.sevenDay.Add(new SevenDayMissionData { m_missionid = 1, m_number = 1, m_max = 1 });
                s.sevenDay.Add(new SevenDayMissionData { m_missionid = 2, m_number = 0, m_max = 3 });
                s.achieves.Add(new AchieveSchedule { m_achieveID = 1, m_scheduleCompleteNum = 1, m_scheduleCompleteID = 1 });
                s.achieves.Add(new AchieveSchedule { m_achieveID = 2 });
            });

            m_enterWorld.Add(c =>
            {
                PlayerState s = State(c);
                // Online since the first map this connection loaded.
                if (s.onlineOn != c)
                {
                    s.onlineOn = c;
                    s.onlineSince = Now();
                }
                GS2U_InitDailyActiveInfo daily = new GS2U_InitDailyActiveInfo { m_dailyActiveInfoList = new List<DailyActiveInfo>(), m_receivedAwardList = new List<ushort>(s.dailyAwards) };
                foreach (KeyValuePair<byte, byte> d in s.daily)
                {
                    daily.m_dailyActiveInfoList.Add(new DailyActiveInfo { m_dailyID = d.Key, m_curTimes = d.Value });
                }
                c.Send(daily);
                // The server's clock (the client's day for sign-in), then the day's sign-in (type
                // 0), which can be taken while today's bits are clear.
                c.Send(new GS2U_SyncServerTime { m_time = (uint)Now() });
                SignInInfo today = new SignInInfo { m_signType = 0, m_itemList = SignInItems(0) };
                today.m_signState = (byte)((s.signIn & 0x3F) == 0 ? 0 : 1);
                c.Send(new GS2U_SignIn { m_info_list = new List<SignInInfo> { today }, m_time = Now() });
                c.Send(Props(c, s));
                c.Send(new GS2U_AchieveScheduleList { m_scheduleList = new List<AchieveSchedule>(s.achieves) });
                log(string.Format("game: role {0}: {1} daily activity(ies), sign-in flags {2}, {3} achievement(s)", c.player.m_roleID, s.daily.Count, s.signIn, s.achieves.Count));
            });

            // Points reward: taken once, when the player's points reach its value (10 points an activity done).
            Handle<U2GS_ReceiveDailyActiveAward>((c, m) =>
            {
                PlayerState s = State(c);
                int points = 0;
                foreach (byte times in s.daily.Values)
                {
                    points += times * 10;
                }
                bool ok = m.m_dailyActivityValue <= points && !s.dailyAwards.Contains(m.m_dailyActivityValue);
                log(string.Format("game: role {0} takes the {1}-point reward with {2} points -> {3}", c.player.m_roleID, m.m_dailyActivityValue, points, ok ? "given" : "refused"));
                if (ok)
                {
                    s.dailyAwards.Add(m.m_dailyActivityValue);
                    c.Send(new GS2U_ReceiveDailyActiveAwardResult { m_dailyActivityValue = m.m_dailyActivityValue });
                    // The reward is the item of the global setup's activereward pair { points, item }.
                    for (int i = 1; TableValue("globalsetup", "activereward", "setpara", i) != null; ++i)
                    {
                        if (Number("globalsetup", "activereward", "setpara", i, 1) == m.m_dailyActivityValue)
                        {
                            GiveGoods(c, (uint)Number("globalsetup", "activereward", "setpara", i, 2), 1);
                        }
                    }
                }
            });

            // Sign-in: bits 0-5 today, 6-11 days signed this month, 12-17 the first day signed.
            Handle<U2GS_SignIn>((c, m) =>
            {
                PlayerState s = State(c);
                bool ok = (s.signIn & 0x3F) == 0;
                if (ok)
                {
                    int days = ((s.signIn >> 6) & 0x3F) + 1;
                    int first = (s.signIn >> 12) & 0x3F;
                    s.signIn = 1 | (days << 6) | ((first == 0 ? System.DateTime.UtcNow.Day : first) << 12);
                    DailyDone(c, 3);
                    c.Send(Props(c, s));
                    foreach (SignItem item in SignInItems(0))
                    {
                        GiveGoods(c, item.m_itemID, (int)item.m_itemNumber);
                    }
                }
                log(string.Format("game: role {0} signs in -> {1}", c.player.m_roleID, ok ? "signed, day " + ((s.signIn >> 6) & 0x3F) : "already signed today, refused"));
            });

            // Sign-in day-count reward: bit (days - 1), once the player has signed that many days.
            Handle<U2GS_AccuReward>((c, m) =>
            {
                PlayerState s = State(c);
                int bit = 1 << (m.m_id - 1);
                bool ok = m.m_id > 0 && m.m_id <= ((s.signIn >> 6) & 0x3F) && (s.signInReward & bit) == 0;
                log(string.Format("game: role {0} takes the {1}-day sign-in reward -> {2}", c.player.m_roleID, m.m_id, ok ? "given" : "refused"));
                if (ok)
                {
                    s.signInReward |= bit;
                    c.Send(Props(c, s));
                    GiveRow(c, "monthly_signinaward", System.DateTime.UtcNow.Month, (int)m.m_id);
                }
            });

            Handle<PlayerLevelReward>((c, m) =>
            {
                PlayerState s = State(c);
                log(string.Format("game: role {0} level rewards taken: {1}", c.player.m_roleID, s.levelRewards.Count));
                c.Send(new PlayerLevelReward { m_receiveRewardLevel = new List<byte>(s.levelRewards) });
            });

            // Level reward: once, at or above its level.
            Handle<U2GS_ReceivePlayerLevelReward>((c, m) =>
            {
                PlayerState s = State(c);
                bool ok = m.m_level <= c.player.m_level && !s.levelRewards.Contains(m.m_level);
                log(string.Format("game: role {0} (level {1}) takes the level {2} reward -> {3}", c.player.m_roleID, c.player.m_level, m.m_level, ok ? "given" : "refused"));
                if (ok)
                {
                    s.levelRewards.Add(m.m_level);
                    c.Send(new GS2U_ReceivePlayerLevelRewardResult { m_level = m.m_level });
                    GiveRow(c, "level_reward", (int)m.m_level);
                }
            });

            // Online reward: bit (id - 1) of the player's online-reward flags, once, when the
            // player has been online the row's minutes.
            Handle<GetPlayerOnlineReward>((c, m) =>
            {
                PlayerState s = State(c);
                ulong bit = 1ul << (int)(m.m_timeID - 1);
                int need = Number("online_reward", (int)m.m_timeID, "time");
                bool ok = m.m_timeID > 0 && (s.onlineRewards & bit) == 0 && OnlineMinutes(s) >= need;
                log(string.Format("game: role {0} takes online reward {1} after {2} of {3} minute(s) -> {4}", c.player.m_roleID, m.m_timeID, OnlineMinutes(s), need, ok ? "given" : "refused"));
                if (ok)
                {
                    s.onlineRewards |= bit;
                    GiveRow(c, "online_reward", (int)m.m_timeID);
                }
                c.Send(Props(c, s));
            });

            Handle<U2GS_QuerySevenMissionData>((c, m) =>
            {
                PlayerState s = State(c);
                log(string.Format("game: role {0} seven-day goals: {1}", c.player.m_roleID, s.sevenDay.Count));
                // The days since the player was made (day 1 the first), the seconds left of the seven.
                ulong age = Now() - s.created;
                c.Send(new GS2U_SevenMissionDataList { m_days = (byte)(age / 86400 + 1), m_timeoutSeconds = (uint)System.Math.Max(0L, 7 * 86400L - (long)age), m_lists = new List<SevenDayMissionData>(s.sevenDay) });
            });

            // Seven-day goal reward: once, when the goal is met.
            Handle<U2GS_SevenMissionCompletion>((c, m) =>
            {
                SevenDayMissionData goal = State(c).sevenDay.Find(d => d.m_missionid == m.m_missionid);
                bool ok = goal != null && !goal.m_isFinish && goal.m_number >= goal.m_max;
                log(string.Format("game: role {0} takes seven-day goal {1} -> {2}", c.player.m_roleID, m.m_missionid, ok ? "given" : "refused"));
                if (ok)
                {
                    goal.m_isFinish = true;
                    c.Send(new GS2U_SevenMissionDataUpdate { m_missionid = goal.m_missionid, m_isFinish = true, m_number = goal.m_number, m_max = goal.m_max });
                    GiveRow(c, "severday_task", (int)goal.m_missionid);
                }
            });

            // Achievement reward: the next step, while more steps are done than rewarded; the step's
            // reward { kind, points, diamonds } raises the achievement points and gives the diamonds.
            Handle<U2GS_ReceiveAchieveValue>((c, m) =>
            {
                PlayerState s = State(c);
                AchieveSchedule a = s.achieves.Find(x => x.m_achieveID == m.m_achieveID);
                bool ok = a != null && a.m_scheduleCompleteID > a.m_scheduleRewardID;
                log(string.Format("game: role {0} takes achievement {1} -> {2}", c.player.m_roleID, m.m_achieveID, ok ? "step " + (a.m_scheduleRewardID + 1) + " given" : "nothing to take"));
                if (ok)
                {
                    a.m_scheduleRewardID++;
                    c.Send(new GS2U_AchieveSchedule { m_achieveID = a.m_achieveID, m_scheduleRewardID = a.m_scheduleRewardID, m_scheduleCompleteNum = a.m_scheduleCompleteNum, m_scheduleCompleteID = a.m_scheduleCompleteID });
                    s.achievePoints += Number("achievement", (int)a.m_achieveID, "reward", (int)a.m_scheduleRewardID, 2);
                    c.Send(Props(c, s));
                    int diamonds = Number("achievement", (int)a.m_achieveID, "reward", (int)a.m_scheduleRewardID, 3);
                    if (diamonds > 0)
                    {
                        ChangeMoney(c, (byte)WealthType.Diamond, diamonds);
                    }
                }
            });

            // The daily panel asks for the battle queue and the attack/defence quotas: nobody has
            // applied to either (the stand-in keeps no applications).
            Wire.Reader(MessageType.MSG_U2GS_RequestQueueNumber, r => new U2GS_RequestQueueNumber());
            Wire.Reader(MessageType.MSG_U2GS_AttackDefenderQuotaNumber, r => new U2GS_AttackDefenderQuotaNumber { m_activityID = MessageSerializer.Read_UInt16(r), m_mapID = MessageSerializer.Read_UInt32(r) });
            Wire.Writer<GS2U_QueueNumber>((w, m) => { MessageSerializer.Write_UInt32(w, m.m_queueNumber); MessageSerializer.Write_Boolean(w, m.m_isStart); MessageSerializer.Write_Boolean(w, m.m_isIMApply); });
            Wire.Writer<GS2U_AttackerDefenderQuotaNumberAck>((w, m) => { MessageSerializer.Write_UInt16(w, m.m_activityID); MessageSerializer.Write_UInt32(w, m.m_mapID); MessageSerializer.Write_UInt16(w, m.m_acctackerQuotaNum); MessageSerializer.Write_UInt16(w, m.m_defenderQuotaNum); });
            Handle<U2GS_RequestQueueNumber>((c, m) =>
            {
                log(string.Format("game: role {0} asks for the battle queue -> 0 queued", c.player.m_roleID));
                c.Send(new GS2U_QueueNumber());
            });
            Handle<U2GS_AttackDefenderQuotaNumber>((c, m) =>
            {
                log(string.Format("game: role {0} asks for the quotas of activity {1} on map {2} -> 0 attackers, 0 defenders", c.player.m_roleID, m.m_activityID, m.m_mapID));
                c.Send(new GS2U_AttackerDefenderQuotaNumberAck { m_activityID = m.m_activityID, m_mapID = m.m_mapID });
            });

            // Welfare's refresh of the exchange activities: the stand-in runs none, so none is sent.
            Wire.Reader(MessageType.MSG_U2GS_OperateExchangeRefresh, r => new U2GS_OperateExchangeRefresh());
            Handle<U2GS_OperateExchangeRefresh>((c, m) => log(string.Format("game: role {0} asks for the exchange activities -> none running", c.player.m_roleID)));

            // A daily activity's map: its dailyInterface row's first { level, map } pair, entered as
            // a copy is (left back with U2GS_LeaveCopyMap); refused where that map is no copy.
            Wire.Reader(MessageType.MSG_U2GS_EnterActiveMap, r => new U2GS_EnterActiveMap { m_npcCode = MessageSerializer.Read_UInt64(r), m_activeID = MessageSerializer.Read_UInt16(r) });
            Handle<U2GS_EnterActiveMap>((c, m) =>
            {
                int map = Number("dailyInterface", (int)m.m_activeID, "mapid", 1, 2);
                bool ok = CopyOpenTo(c, map);
                log(string.Format("game: role {0} enters activity {1} -> {2}", c.player.m_roleID, m.m_activeID, ok ? "map " + map : "refused"));
                if (ok)
                {
                    ChangeMap(c, (uint)map, c.player.m_mapID);
                }
            });

            // Notice: the text of the type asked for, signed with its hash; 0 for an unknown type.
            Handle<U2GS_XmlNoticeRequest>((c, m) =>
            {
                string text;
                bool ok = notices.TryGetValue(m.m_type, out text);
                GS2U_XmlNoticeResponse res = new GS2U_XmlNoticeResponse { m_type = m.m_type, m_ret = (byte)(ok ? 1 : 0), m_content = ok ? text : string.Empty };
                res.m_sign = ok ? text.GetHashCode().ToString("x8") : string.Empty;
                log(string.Format("game: role {0} asks for notice {1} -> {2}", c.player.m_roleID, m.m_type, ok ? text.Length + " characters" : "none"));
                c.Send(res);
            });
        }

        /// <summary>Counts one more of a daily activity, and tells the client.</summary>
        void DailyDone(Connection c, byte id)
        {
            PlayerState s = State(c);
            byte times;
            s.daily.TryGetValue(id, out times);
            s.daily[id] = ++times;
            c.Send(new GS2U_UpdateDailyActiveInfo { m_dailyActiveInfo = new DailyActiveInfo { m_dailyID = id, m_curTimes = times } });
        }

        /// <summary>What a sign-in of the type (0 the day's) gives: signinaward's items of the type ([type][item] = { itemnum }).</summary>
        static List<SignItem> SignInItems(int type)
        {
            List<SignItem> items = new List<SignItem>();
            Dictionary<object, object> table = Table("signinaward") as Dictionary<object, object>;
            object rows;
            if (table != null && table.TryGetValue((long)type, out rows))
            {
                foreach (object item in ((Dictionary<object, object>)rows).Keys)
                {
                    items.Add(new SignItem { m_itemID = (ushort)(long)item, m_itemNumber = (ushort)Number("signinaward", type, (int)(long)item, "itemnum") });
                }
            }
            return items;
        }

        /// <summary>The whole minutes the player has been online on its connection.</summary>
        static int OnlineMinutes(PlayerState s)
        {
            return (int)((Now() - s.onlineSince) / 60);
        }

        /// <summary>The player's sign-in, online time and reward, and achievement point properties.</summary>
        static GS2U_PropSync Props(Connection c, PlayerState s)
        {
            GS2U_PropSync p = PropSync(c);
            p.m_ints.Add(new PropInt { m_index = (ushort)RolebaseAttribute.PriProp_DailySignIn, m_value = s.signIn });
            p.m_ints.Add(new PropInt { m_index = (ushort)RolebaseAttribute.PriProp_DailySignInReward, m_value = s.signInReward });
            p.m_ints.Add(new PropInt { m_index = (ushort)RolebaseAttribute.PriProp_OnLineTime, m_value = OnlineMinutes(s) });
            p.m_ints.Add(new PropInt { m_index = (ushort)RolebaseAttribute.PriProp_Achieve, m_value = s.achievePoints });
            p.m_int64s.Add(new PropInt64 { m_index = (ushort)RolebaseAttribute.PriProp_OnLineReward, m_value = s.onlineRewards });
            return p;
        }
    }
}
