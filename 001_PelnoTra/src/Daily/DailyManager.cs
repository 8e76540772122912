/*
 * Keeps the client-side state of the daily activities and handles the server messages that drive
 * them. Each activity is a DailyInfo entry whose validity comes from CheckValid. ChangeDailyInfo
 * re-evaluates one entry, and SortAndUpdate re-sorts the list and refreshes the activity tip
 * button and effect on the main panel. The handlers bound in Initialize cache the latest message
 * of each kind (boss battle, goblin state, activity phases, quiz, remaining counts) and then
 * re-evaluate the affected entry, so CheckValid always reads what the last message left.
 * InitDailyInfo loads the entries and schedules timed re-evaluations, and Uninitialize unbinds the
 * handlers and drops cached state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Network;
using Network.Messages;
using Common;
using Game;
using MapElement;
using PelnoTra;
using DailyTypeDef = Daily.DailyType;
using PelroTo;
using DarkLand;

namespace Daily
{

    /// <summary>
    /// Singleton for the daily activities. Its public message fields hold the last message of each
    /// kind received, or null until one arrives, and most entry state changes go through
    /// ChangeDailyInfo so the list order and main panel stay in step.
    /// </summary>
    public class DailyManager : Singleton<DailyManager>
    {
        /// <summary>
        /// Every entry loaded from the DailyInterface table, kept in comparer order after each add
        /// or change. ChangeDailyInfo and IsDailyActive find entries here by type.
        /// </summary>
        public List<DailyInfo> m_dailyInfo = new List<DailyInfo>();
        private DailyInfoComparer m_comparer = new DailyInfoComparer();
        /// <summary>
        /// Result of GetAllVfxState from the last SortAndUpdate: true when some valid, open
        /// activity asks for a tip effect.
        /// </summary>
        private bool activityVfx = false;
        /// <summary>
        /// Last queue number message; stored before DailyPanel is asked to refresh its Daily_8
        /// queue display.
        /// </summary>
        public GS2U_QueueNumber m_QueueNumber = null;
        /// <summary>
        /// Last quota reply; stored before DailyPanel is asked to refresh its Daily_14 queue
        /// display.
        /// </summary>
        public GS2U_AttackerDefenderQuotaNumberAck m_GS2U_AttackerDefenderQuotaNumberAck = null;
        //哥布林
        public GS2U_Goblin_Open_State m_Goblin_Open_State = null;
        /// <summary>
        /// Orders entries with valid ones first, then those needing an effect, then by ascending
        /// sortId. Each bool becomes 0 or 1 and the difference is negated, so true sorts before
        /// false. Example: x valid and y not gives 1 - 0 = 1, returned as -1, so x goes first. When
        /// both flags are equal, sortId 3 against 7 returns -4, so x again goes first.
        /// </summary>
        class DailyInfoComparer : IComparer<DailyInfo>
        {
            public DailyInfoComparer() { }

            public int Compare(DailyInfo x, DailyInfo y)
            {
                int isValidSub = Convert.ToInt32(x.isValid) - Convert.ToInt32(y.isValid);
                if (isValidSub != 0)
                {
                    return (-isValidSub);
                }
                int needVfxSub = Convert.ToInt32(x.needVfx) - Convert.ToInt32(y.needVfx);
                if (needVfxSub != 0)
                {
                    return (-needVfxSub);
                }
                return (x.sortId - y.sortId);
            }
        }

        /// <summary>
        /// Registration of every handler bound in Initialize; disposed and set to null in
        /// Uninitialize so messages stop reaching this object.
        /// </summary>
        private Network.NetMessageReg m_msgReg;
        /// <summary>
        /// Id of the first monster in the chaos record named by the defendcity_chest setting. Type
        /// 19 count entries are matched against it, and it stays 0 until
        /// SetGuardSkyCityCollectionId finds the record.
        /// </summary>
        private int m_guardSkyCityCollectionId;
        /// <summary>
        /// Value of the latest type 19 count entry whose id matches the collection id.
        /// GetMapEnterCountByType caps it at 1 for Daily_10, and ClearDailyCount resets it.
        /// </summary>
        private int m_guardSkyCity = 0;

        /// <summary>
        /// Count from the type 6, id 1 entry; GetMapEnterCountByType caps it at 15 for Daily_3.
        /// </summary>
        public int Time_DailyCount = 0;

        public int m_escort_singleplayer_num = 0; //护送单人次数
        public int m_escort_multiplayer_num = 0; //护送多人次数

        /// <summary>
        /// Latest boss battle state. A flag of 0 is treated as running by CheckValid, OnNpcTalk and
        /// the state handler; null until the first state arrives.
        /// </summary>
        public GS2U_BossBattleState m_bossBattleInfo = null;
        /// <summary>
        /// Latest rank result; dropped when a new battle starts with flag 0.
        /// </summary>
        public GS2U_BossBattleRankResult m_bossBattleRank = null;

        /// <summary>
        /// Wild boss list, replaced wholesale by each init message and updated in place by death
        /// notices; null before the first init.
        /// </summary>
        public List<WildBossInfo> m_wildBossInfo = null;

        /// <summary>
        /// Current question set. Its m_answerNum is advanced locally per answer result and compared
        /// with the list size to tell when all questions are answered.
        /// </summary>
        public GS2U_AnswerQuestion m_questions;
        public GS2U_AnswerFirstAndLuckyPlayer m_lastQAResult = null;
        public GS2U_PlayerAnswerInfo m_answerInfo = null;
        /// <summary>
        /// Activity state slots indexed by activity id. AddActivityState creates them lazily with
        /// 11 slots, and logout or Uninitialize drops them to null.
        /// </summary>
        private GS2U_ActivityState[] m_activityStateList = null;

        /// <summary>
        /// 每个活动入口玩法剩余次数
        /// </summary>
        public List<PlayerDailyCount> m_remainCountStore = new List<PlayerDailyCount>();
        /// <summary>
        /// 斩杀战排行缓存
        /// </summary>
        public List<BattleInfo> m_battleInfoStore = new List<BattleInfo>();

        /// <summary>
        /// 跨服地图ID
        /// </summary>
        public int m_crossServerMapId = 6016;
        /// <summary>
        /// 国王战地图ID
        /// </summary>
        public uint m_KingWarWorldMapId = 6000;
        /// <summary>
        /// 国王战NPCID
        /// </summary>
        public uint m_KingWarWorldNPCId = 398;
        /// <summary>
        /// 混乱战场 mapid
        /// </summary>
        public uint m_ChaoticbattlefieldMapId = 4000;
        #region 问答相关
        /// <summary>
        /// 问答准备时间 默认5分钟
        /// </summary>
        public float m_qaPrepareTime = 5 * 60.0f;
        /// <summary>
        /// 问答持续时间
        /// </summary>
        public float m_qaTime = 5 * 60.0f;
        /// <summary>
        /// Auto-answer helpers, reused across rounds. The robot message only ever adds to this
        /// list; surplus robots are cleared but kept, and Update ticks them.
        /// </summary>
        private List<TQARobot> m_qaRobot = new List<TQARobot>();
        #endregion

        // 新年活动
        public int m_newYearMissionCount = 1;
        /// <summary>
        /// NPC ids read from the fightall_statue setting, one per row and never de-duplicated;
        /// filled in Initialize and cleared in Uninitialize.
        /// </summary>
        public List<int> m_KingWarNPCIdList = new List<int>();
        /// <summary>
        /// A null checker is ignored and nothing is added. Each add re-sorts the whole list, so
        /// loading N entries sorts N times, and the new entry's needVfx decides whether the tip
        /// button is refreshed.
        /// </summary>
        public void AddDailyInfo(DailyType type, CheckIsValid check)
        {
            if(check != null)
            {
                var info = new DailyInfo(type, check);
                m_dailyInfo.Add(info);
                SortAndUpdate(info);
            }
        }

        /// <summary>
        /// Re-runs the entry's checker and stores the result in isValid, then re-sorts. Only the
        /// first entry of that type changes. If no entry has it, as before InitDailyInfo has loaded
        /// the table, the call does nothing.
        /// </summary>
        public void ChangeDailyInfo(DailyType type)
        {
            for (int i = 0; i < m_dailyInfo.Count; i++)
            {
                if (m_dailyInfo[i].type == type)
                {
                    var info = m_dailyInfo[i];
                    info.isValid = info.ckeckDel(type);
                    SortAndUpdate(info);
                    break;
                }
            }
        }

        /// <summary>
        /// Looks the entry up by numeric type. When none matches, info stays null and the static
        /// overload returns true, so an unknown type counts as active.
        /// </summary>
        public bool IsDailyActive(int type)
        {
            DailyInfo info = null;
            foreach (var dinfo in m_dailyInfo)
            {
                if(dinfo != null && (int)dinfo.type == type)
                {
                    info = dinfo;
                    break;
                }
            }
            return IsDailyActive(info);
        }
        /// <summary>
        /// Starts from true and narrows it. A Level condition needs the player level to be at least
        /// parameter, a Group condition needs that mission accepted or completed, and any other
        /// condition passes. The server gate from DailyServerActive applies only when info is
        /// non-null. Example: parameter 30 at level 25 gives false whatever the server settings
        /// say.
        /// </summary>
        public static bool IsDailyActive(DailyInfo info)
        {
            bool isInCondition = true;
            if (info != null)
            {
                switch (info.openconditions)
                {
                    case (int)Database.TFunctionOpenType.Level:
                        isInCondition = info.parameter <= ItemCheck.GetLevel;
                        break;
                    case (int)Database.TFunctionOpenType.Group:
                        isInCondition = (NewMission.MissionManager.Instance.IsMissionAccepted(info.parameter) ||
                            NewMission.MissionManager.Instance.IsMissionCompleted(info.parameter));
                        break;
                    default:
                        break;
                }
                isInCondition = isInCondition && DailyServerActive(info.type);
            }
            return isInCondition;
        }
        /// <summary>
        /// 某些活动受服务器设置控制
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static bool DailyServerActive(DailyTypeDef type)
        {
            // Types not listed, and the four grouped at the end, stay true. DarkLand follows
            // whether its main menu entry is active. Every other case reads a boolean server
            // setting by key; some cases negate it, so for those a true setting turns the activity
            // off rather than on.
            bool isInCondition = true;
            switch (type)
            {
                case DailyTypeDef.DarkLand:
                    isInCondition = MainMenuPanel.IsMenuActive(TMenuType.DarkLand);
                    break;
                case DailyTypeDef.Daily_3:
                    // 黄巾
                    isInCondition = Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool(1673620);
                    break;
                case DailyTypeDef.Daily_11:
                    // 哥布林
                    isInCondition = Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool(1673621);
                    break;
                case DailyTypeDef.Daily_4:
                    // 军团战
                    isInCondition = !Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool(1673622);
                    break;
                case DailyTypeDef.Daily_7:
                    // 龙穴首领
                    isInCondition = Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool(1673623);
                    break;
                case DailyTypeDef.Daily_2:
                    // 晶灵
                    isInCondition = !Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool(1673624);
                    break;
                case DailyTypeDef.QuastionAndAnswer:
                    // 问答
                    isInCondition = Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool(1673625);
                    break;
                case DailyTypeDef.Daily_10:
                    // 王城保卫战
                    isInCondition = Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool(1673626);
                    break;
                case DailyTypeDef.NewYearMission:
                    // 新年任务
                    isInCondition = Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool(1673629);
                    break;
                case DailyTypeDef.CrossServerBattle:
                    // 跨服战场
                    isInCondition = !Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool(1673632);
                    break;
                case DailyTypeDef.CrossServerArena:
                    // 跨服竞技场
                    isInCondition = !Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool(1673633);
                    break;
                case DailyTypeDef.WildBoss:
                case DailyTypeDef.Daily_20:
                case DailyTypeDef.GuildBattle:
                case DailyTypeDef.GuildResident:
                    break;
            }

            return isInCondition;
        }

        /// <summary>
        /// Re-sorts, then recomputes the effect flag and the type of the first entry that wants
        /// one. The tip button is touched only when the changed entry itself needs an effect and
        /// MainPanel exists; it shows when an effect is pending and ap.GetDailyOpen() is true. The
        /// activity panel's state is refreshed whenever that panel exists.
        /// </summary>
        private void SortAndUpdate(DailyInfo info)
        {
            m_dailyInfo.Sort(m_comparer);
            // 默认排序最后的需要vfx的活动
            int index = 0;
            var act = GetAllVfxState(ref index);
            activityVfx = act;
            var mp = Singleton<UIManager>.Instance.FindUISceneByType<MainPanel>();
            ActivityPanel ap = mp == null ? null : mp.m_activity;
            if (info.needVfx && mp != null)
            {
                mp.m_mainLeft.SetActivityTipsBtn(index, activityVfx && ap.GetDailyOpen());
            }
            if (ap != null)
            {
                ap.SetDailyState(activityVfx);
            }
        }

        /// <summary>
        /// 是否有需要活动标签
        /// </summary>
        /// <returns></returns>
        public bool GetAllVfxState(ref int index)
        {
            // Walks the sorted list and stops at the first entry that needs an effect, is valid
            // and passes IsDailyActive, and writes its type value to index. Valid, effect-needing
            // entries sort first by sortId, so this picks the lowest sortId among them that is
            // active. With none, index becomes 0 and the result is false.
            for (int i = 0; i < m_dailyInfo.Count; i++)
            {
                if (m_dailyInfo[i].needVfx && m_dailyInfo[i].isValid && IsDailyActive(m_dailyInfo[i]))
                {
                    index = (int)m_dailyInfo[i].type;
                    return true;
                }
            }
            index = 0;
            return false;
        }

        public override void Initialize()
        {
            // Binds each server message type to the OnNetMessage overload that takes it, chosen by
            // parameter type. Each of the bindings below must have a matching overload in this
            // class.
            m_msgReg = new Network.NetMessageReg(
                NetMessageReg.Bind<GS2U_RequestRiftNpcInfo>(OnNetMessage),
                NetMessageReg.Bind<GS2U_CopyMapProcessCurrentScheduleSurplusSecond>(OnNetMessage),
                NetMessageReg.Bind<GS2U_BossBattleState>(OnNetMessage),
                NetMessageReg.Bind<UpdataHurtToBoss>(OnNetMessage),
                NetMessageReg.Bind<GS2U_BossBattleRankResult>(OnNetMessage),
                NetMessageReg.Bind<GS2U_SendPlayerDailyCountList>(OnNetMessage),
                NetMessageReg.Bind<GS2U_KillPlayerNumber>(OnNetMessage),
                NetMessageReg.Bind<GS2U_KillRank>(OnNetMessage),
                NetMessageReg.Bind<GS2U_JoinHDBattle>(OnNetMessage),
                NetMessageReg.Bind<GS2U_InitWarriorTrialMissionInfo>(OnNetMessage),
                NetMessageReg.Bind<GS2U_QueueNumber>(OnNetMessage),
                NetMessageReg.Bind<GS2U_Goblin_Open_State>(OnNetMessage),
                // 王城
                NetMessageReg.Bind<GS2U_ActivityState>(OnNetMessage),
                NetMessageReg.Bind<GS2U_AttackerDefenderQuotaNumberAck>(OnNetMessage),
                NetMessageReg.Bind<GS2U_MarrorInfoAck>(OnNetMessage),
                NetMessageReg.Bind<GS2U_ActivityEnd>(OnNetMessage),
                //问答
                NetMessageReg.Bind<GS2U_AnswerQuestion>(OnNetMessage),
                NetMessageReg.Bind<GS2U_PlayerAnswerResult>(OnNetMessage),
                NetMessageReg.Bind<GS2U_PlayerAnswerInfo>(OnNetMessage),
                NetMessageReg.Bind<GS2U_AnswerFirstAndLuckyPlayer>(OnNetMessage),
                NetMessageReg.Bind<GS2U_RobitAutoAnswer>(OnNetMessage),

                // worldBoss
                NetMessageReg.Bind<GS2U_InitWildBossInfo>(OnNetMessage),
                NetMessageReg.Bind<GS2U_NoticeWildBossDead>(OnNetMessage),
                NetMessageReg.Bind<GS2U_NoticeWildBossTarget>(OnNetMessage),

                // 护送
                NetMessageReg.Bind<GS2U_ReturnEscortList>(OnNetMessage),
                NetMessageReg.Bind<GS2U_TriggerEventResult>(OnNetMessage),
                NetMessageReg.Bind<GS2U_EscortResult>(OnNetMessage),
                NetMessageReg.Bind<GS2U_TriggerEvent>(OnNetMessage),
                NetMessageReg.Bind<GS2U_CurEscortType>(OnNetMessage),
                NetMessageReg.Bind<GS2U_ActivityMapRankData>(OnNetMessage),
                NetMessageReg.Bind<GS2U_MyRankingAndDamage>(OnNetMessage),
                NetMessageReg.Bind<GS2U_MyKillNumber>(OnNetMessage),
                NetMessageReg.Bind<GS2U_DestinyStar>(OnNetMessage),
                NetMessageReg.Bind<GS2U_LotteryMoney>(OnNetMessage),
                NetMessageReg.Bind<GS2U_LotteryNote>(OnNetMessage),
                NetMessageReg.Bind<GS2U_LotteryResult>(OnNetMessage),
                NetMessageReg.Bind<GS2U_HDBattleOpenSurplusTime>(OnNetMessage),

                // 跨服战场
                NetMessageReg.Bind<GS2U_HDBattlePhase>(OnNetMessage),
                NetMessageReg.Bind<GS2U_HDBattleCD>(OnNetMessage),
                NetMessageReg.Bind<GS2U_HDBattleExploits>(OnNetMessage),
                NetMessageReg.Bind<GS2U_CrosBattleExploits>(OnNetMessage),

                NetMessageReg.Bind<GS2U_AcceptHolidayTaskSucc>(OnNetMessage)
                );

            // Must be set before type 19 count entries arrive, because the count handler compares
            // their id with this value.
            SetGuardSkyCityCollectionId();
            // The scene enter and quit-to-login hooks are added here, while the NPC talk hook is
            // added in InitDailyInfo; Uninitialize removes all three.
            Sig.scene.slot_EnterScene += OnEnterScene;
            Sig.scene.slot_QuitToLogin += QuitToLogin;
            // 王城占领者NPCID 表格global_setup fightall_statue
            Database.GlobalSetup statueSetup = Database.GlobalSetup.Get("fightall_statue");
            if(statueSetup != null && statueSetup.setpara != null)
            {
                // Each row of the statue setting is a table whose first value is an NPC id; rows
                // are appended in table order.
                for(int index=0; index<statueSetup.setpara.GetArrayCount(); index++)
                {
                    DataTable npcDt = statueSetup.setpara.GetValue(index).ToTable();
                    int npcId = npcDt.GetValue(0).ToInteger();
                    m_KingWarNPCIdList.Add(npcId);
                }
            }
        }

        void OnEnterScene(int mapid)
        {
            // Reacts only to the map named by the first value of fightall_map_id; every other map
            // leaves the panels alone.
            Database.GlobalSetup g = Database.GlobalSetup.Get("fightall_map_id");
            if (g != null)
            {
                // Entering the king war map hides the mission trace panels by scaling, calls
                // BuyAttribute.Open(false, 0) and turns the king war rank display on.
                // OpenOrCloseTemporaryPanel reverses this when the player leaves the map.
                int kingId = g.setpara.Get<int>(0);
                if (mapid == kingId)
                {
                    // 关闭经验窗口和任务面板
                    this.SetMissionPanelActive(false);
                    BuyAttribute.Open(false, 0);
                    //默认增加国王战排行榜
                    MainPanel m = Singleton<UIManager>.Instance.FindUISceneByType<MainPanel>();
                    // The rank panel is only shown when MainPanel already exists.
                    if (m != null)
                    {
                        m.activityPanel.SetKingWarWorldRankState(true);
                    }
                }
            }

        }
        void QuitToLogin()
        {
            // Activity phases belong to the session, so the cached array is dropped on logout and
            // the next activity state message recreates it.
            ClearActivityState();
        }
        private void SetGuardSkyCityCollectionId()
        {
            // The setting's first value is read as a float and truncated to an int chaos id. If
            // the setting or chaos record is missing, the collection id keeps its previous value.
            Database.GlobalSetup g = Database.GlobalSetup.Get("defendcity_chest");
            if (g != null)
            {
                int chaosId = (int)g.setpara.Get<float>(0);
                Database.Chaos chaos = Database.Chaos.Get(chaosId);
                if (chaos != null)
                {
                    m_guardSkyCityCollectionId = Database.Chaos.GetFirstMonster(chaos);
                }
            }
        }

        public override void Uninitialize()
        {
            // Undoes the hooks from Initialize and InitDailyInfo, disposes the message
            // registration, resets the rank panel's static hurt and rank, and drops cached quiz
            // and activity state. The entry list and remaining counts are left as they are.
            Sig.scene.slot_EnterScene -= OnEnterScene;
            Sig.npc.slot_NPCTalk -= OnNpcTalk;
            Sig.scene.slot_QuitToLogin -= QuitToLogin;
            if (m_msgReg != null)
            {
                m_msgReg.Dispose();
                m_msgReg = null;
            }
            BossBattleRankPanel.m_myHurt = 0;
            BossBattleRankPanel.m_myRank = 0;
            m_KingWarNPCIdList.Clear();
            ClearActivityState();
            m_questions = null;
            m_lastQAResult = null;
            m_answerInfo = null;
        }

        protected override void OnReset()
        {
            // Clearing before loading means each table key appears once after a reset; every entry
            // is rebuilt and re-checked.
            m_dailyInfo.Clear();
            LoadData();
        }

        public void InitDailyInfo()
        {
            // Subscribes to NPC talk, loads the entries, then registers timed callbacks that
            // re-evaluate an entry at the start and end of its window, so validity changes without
            // any server message.
            Sig.npc.slot_NPCTalk += OnNpcTalk;
            OnReset();

            //黄巾活动时间变更
            GameTime.AddFunc(Daily.ActionType.Daily8Add, () => ChangeDailyInfo(DailyType.Daily_8), "21:00:00");
            GameTime.AddFunc(Daily.ActionType.Daily8Del, () => ChangeDailyInfo(DailyType.Daily_8), "22:00:00");

            GameTime.AddFunc(Daily.ActionType.Daily10Add, () => ChangeDailyInfo(DailyType.Daily_10), "19:30:00");
            GameTime.AddFunc(Daily.ActionType.Daily10Del, () => ChangeDailyInfo(DailyType.Daily_10), "21:30:00");

            // 跨服战场
            GameTime.AddFunc(Daily.ActionType.CrossServerBattleAdd, () => ChangeDailyInfo(DailyType.CrossServerBattle), "21:00:00");
            GameTime.AddFunc(Daily.ActionType.CrossServerBattleDel, () => ChangeDailyInfo(DailyType.CrossServerBattle), "21:30:00");

            // 跨服竞技场
            GameTime.AddFunc(Daily.ActionType.CrossServerArenaAdd, () => ChangeDailyInfo(DailyType.CrossServerArena), "21:00:00");
            GameTime.AddFunc(Daily.ActionType.CrossServerArenaDel, () => ChangeDailyInfo(DailyType.CrossServerArena), "21:30:00");
        }

        private void LoadData()
        {
            // Every key of the DailyInterface table becomes an entry checked by CheckValid. The
            // quiz prepare and answer durations are then overwritten from their settings when
            // present; otherwise the five-minute defaults remain.
            var keys = Database.DailyInterface.GetKeys();
            for (int i = 0; i < keys.Count; i++)
            {
                AddDailyInfo((DailyType)keys[i], CheckValid);
            }
            var setup = Database.GlobalSetup.Get("qa_prepare_time");
            if(setup != null)
            {
                m_qaPrepareTime = setup.setpara.Get<float>(0);
            }
            setup = Database.GlobalSetup.Get("qa_time");
            if(setup != null)
            {
                m_qaTime = setup.setpara.Get<float>(0);
            }
        }

        void OnNpcTalk(ulong code, int id)
        {
            // Unknown NPC ids are ignored; the action depends only on the NPC's type from its
            // table row.
            var npcdb = Database.Npc.Get(id);
            if (npcdb == null)
            {
                return;
            }
            switch (npcdb.type)
            {
                case (byte)Database.NPCType.SpaceTimeCracks:
                    {
                        // The rift NPC's code goes to the server, and the reply arrives as
                        // GS2U_RequestRiftNpcInfo, which opens RiftPanel.
                        U2GS_RequestRiftNpcInfo msg = new U2GS_RequestRiftNpcInfo();
                        msg.m_npcCode=(code);
                        Networker.Instance.SendMessage(msg);
                    }
                    break;
                case (byte)Database.NPCType.WorldBoss:
                    // 告诉服务器，玩家屿城主NPC进行对话
                    // 问服务器bossbattle的情况，如果bossbattle有的话进入boss在本地有延迟，接收不到改变boss状态的广播，
                    // 导致面板屏蔽，而点击门口的NPC可以进入boss
                    if(m_bossBattleInfo != null && m_bossBattleInfo.m_flag == 0)
                    {
                        U2GS_EnterBossBattle msg = new U2GS_EnterBossBattle();
                        Networker.Instance.SendMessage(msg);
                    }
                    else
                    {
                        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.Alert_BossBattle));
                    }

                    break;
                default:
                    break;
            }
        }

        private void OnNetMessage(GS2U_RequestRiftNpcInfo msg)
        {
            // Opens the rift panel with the reply and resets it after every open.
            RiftPanel rft = RiftPanel.Open(msg);
            rft.Reset();
        }

        void OnNetMessage(GS2U_AcceptHolidayTaskSucc msg)
        {

        }

        private void OnNetMessage(GS2U_CopyMapProcessCurrentScheduleSurplusSecond msg)
        {
            // Opens the palace panel and hands it the remaining-seconds message to handle.
            var p = PalacePanel.Open();
            p.OnNetMessage(msg);
        }

		void OnNetMessage(Network.Messages.GS2U_InitWarriorTrialMissionInfo msg)
		{
			// Opens the warrior trial countdown panel and hands it the mission info to handle.
			var p = WarriorTrialCountdownPanel.Open ();
			p.OnNetMessage(msg);
		}

        void OnNetMessage(GS2U_QueueNumber msg)
        {
            // Stored first so the panel refresh reads the new number; the refresh happens only
            // when DailyPanel is open.
            m_QueueNumber = msg;
            var dp = Singleton<UIManager>.Instance.FindUISceneByType<DailyPanel>();
            if(dp != null)
            {
                dp.RefreshQueueNumber(DailyType.Daily_8);
            }
        }

        void OnNetMessage(GS2U_ActivityState msg)
        {
            // The phase is cached before any entry is re-evaluated so that CheckValid sees it.
            // Activity 5 counts only on the king war map and 7 only on the escort map, while 8 and
            // 10 count on any map. Other ids are cached but change no entry.
            AddActivityState(msg);
            if (msg.m_mapID == this.m_KingWarWorldMapId && msg.m_activityID == 5)//国王战
            {
                ChangeDailyInfo(DailyType.Daily_14);
            }
            else if (EscortBuyPanel.m_EscortMapid == msg.m_mapID && msg.m_activityID == 7) // 王都护送
            {
                ChangeDailyInfo(DailyType.Daily_17);
                ChangeDailyInfo(DailyType.Daily_20);
            }
            else if (msg.m_activityID == 8)
            {
                ChangeDailyInfo(DailyType.DarkLand);
            }
            else if (msg.m_activityID == 10)
            {
                ChangeDailyInfo(DailyType.GuildBattle);
            }
        }

        void OnNetMessage(GS2U_ActivityEnd msg)
        {
            // Any activity end message opens the king war over panel; the message content is not
            // read.
            KingWarWorldOverPanel.Open();
        }

        void OnNetMessage(GS2U_MarrorInfoAck msg)
        {
            // Fills the king attribute panel held by SinglePanelMgr with the reply.
            KingAttributePanel kap = Singleton<SinglePanelMgr>.Instance.KingAttributePanel;
            kap.SetData(msg);
        }

        void OnNetMessage(GS2U_AttackerDefenderQuotaNumberAck msg)
        {
            // Stored first so the Daily_14 queue refresh in DailyPanel reads the new quota; the
            // refresh happens only when the panel is open.
            m_GS2U_AttackerDefenderQuotaNumberAck = msg;
            var dp = Singleton<UIManager>.Instance.FindUISceneByType<DailyPanel>();
            if(dp != null)
            {
                dp.RefreshQueueNumber(DailyType.Daily_14);
            }
        }
        void OnNetMessage(GS2U_Goblin_Open_State msg)
        {
            // CheckValid takes Daily_11's validity from this message's m_isOpen, so it is stored
            // before the entry is re-evaluated.
            m_Goblin_Open_State = msg;
            ChangeDailyInfo(DailyType.Daily_11);
        }
        private void OnNetMessage(GS2U_BossBattleState msg)
        {
            // Stores the state and re-evaluates Daily_2 first. A flag of 0 starts a battle, so the
            // old rank is dropped, the rank panel's static rank reset and the player's hurt
            // reloaded from server data. Any other flag closes an open rank panel.
            m_bossBattleInfo = msg;
            ChangeDailyInfo(DailyType.Daily_2);
            if (m_bossBattleInfo != null)
            {
                if (m_bossBattleInfo.m_flag == 0)
                {
                    //活动开始后重置个人在boss战伤害记录
                    m_bossBattleRank = null;
                    BossBattleRankPanel.m_myRank = 0;
                    uint my_hurt = 0;
                    // The stored hurt is read into a uint starting at 0 and cast to int for the
                    // rank panel's static field.
                    Singleton<GameSettingData>.Instance.TryGetServerDataFromDict(25003, out my_hurt);
                    BossBattleRankPanel.m_myHurt = (int)my_hurt;
                }
                else
                {
                    BossBattleRankPanel brp = Singleton<UIManager>.Instance.FindUISceneByType<BossBattleRankPanel>();
                    if (brp != null)
                    {
                        Singleton<UIManager>.Instance.CloseScene(brp, true);
                    }
                }
            }

            // Runs whatever the flag is, so the main panel's activity view follows every state
            // change.
            Root.coro.StartCoroutine(UpdateBossBattleState());

        }

        IEnumerator UpdateBossBattleState()
        {
            // Polls every 0.1 seconds until MainPanel exists, so a state that arrives while
            // loading is applied once the panel appears. The loop has no limit and ends only when
            // the panel is found.
            var mp = Singleton<UIManager>.Instance.FindUISceneByType<MainPanel>();
            while (mp == null)
            {
                yield return new UnityEngine.WaitForSeconds(0.1f);
                mp = Singleton<UIManager>.Instance.FindUISceneByType<MainPanel>();
            }
            mp.activityPanel.UpdateBossBattleState();
        }

        private void OnNetMessage(GS2U_SendPlayerDailyCountList iMsg)
        {
            // Each entry first drives any side effect its type and id map to, then is merged into
            // m_remainCountStore, keyed by type and id. Types 29 and 22 act for any id; the others
            // act for one id only.
            List<PlayerDailyCount> skillData = iMsg.m_playerDailyCountList;
            for (int i = 0; i < skillData.Count; i++)
            {
                // 新手任务
                if (skillData[i].m_dailyType == 29)
                {
                    NewMission.MissionManager.Instance.CycleMissisonCount = (int)skillData[i].m_dailyValue;
                }
                if (skillData[i].m_dailyType == 80)
                {
                    Singleton<Welfare.WelfareManager>.Instance.ChangeRechargeDaily(skillData[i].m_dailyValue);
                    // Type 80 is forwarded to the welfare manager and skipped, so it never enters
                    // the store.
                    continue;
                }
                // 新年任务 剩余次数
                if (skillData[i].m_dailyType == 41 && skillData[i].m_dailyID == 1)
                {
                    // CheckValid treats a positive new year count as not valid, so the entry is
                    // re-evaluated as soon as the count changes.
                    this.m_newYearMissionCount = (int)skillData[i].m_dailyValue;
                    this.ChangeDailyInfo(DailyType.NewYearMission);
                }
                // 护送和每日计数
                if (skillData[i].m_dailyType == 6 && skillData[i].m_dailyID == 2)
                {
                    m_escort_singleplayer_num = (int)skillData[i].m_dailyValue; 
                }
                if (skillData[i].m_dailyType == 6 && skillData[i].m_dailyID == 3)
                {
                    m_escort_multiplayer_num = (int)skillData[i].m_dailyValue; 
                }
                if (skillData[i].m_dailyType == 6 && skillData[i].m_dailyID == 1)
                {
                    Time_DailyCount = (int)skillData[i].m_dailyValue;
                }

                // 奴隶抽卡轮次
                if (skillData[i].m_dailyType == 33 && skillData[i].m_dailyID == 1)
                {
                    SlaveDrawPanel.m_Lottery_AllNumber = (int)skillData[i].m_dailyValue;
                }
                // 奴隶抽卡主线进度
                if (skillData[i].m_dailyType == 33 && skillData[i].m_dailyID == 2)
                {
                    SlaveDrawPanel.m_Lottery_MainProcess = (int)skillData[i].m_dailyValue;
                }
                // 免费金币抽次数
                if (skillData[i].m_dailyType == 33 && skillData[i].m_dailyID == 3)
                {
                    ForServantsPanel.DailySubType_Lottery_GoldFreeNumber = (int)skillData[i].m_dailyValue;
                }
                // 免费钻石抽次数
                if (skillData[i].m_dailyType == 33 && skillData[i].m_dailyID == 4)
                {
                    ForServantsPanel.DailySubType_Lottery_DiamondFreeNumber = (int)skillData[i].m_dailyValue;
                }
                // 金币总次数
                if (skillData[i].m_dailyType == 33 && skillData[i].m_dailyID == 5)
                {
                    ForServantsPanel.DailySubType_Lottery_GoldTotalNumber = (int)skillData[i].m_dailyValue;
                }
                // 钻石总次数
                if (skillData[i].m_dailyType == 33 && skillData[i].m_dailyID == 6)
                {
                    ForServantsPanel.DailySubType_Lottery_DiamondTotalNumber = (int)skillData[i].m_dailyValue;
                }
                // Matched against the monster id from SetGuardSkyCityCollectionId rather than a
                // fixed id; when that id is still 0, only entries with id 0 match.
                if (skillData[i].m_dailyType == 19 && skillData[i].m_dailyID == m_guardSkyCityCollectionId)
                {
                    m_guardSkyCity = (int)skillData[i].m_dailyValue;
                }
                //如果为主线闯关类型, 则同时通知PatnerLogic 记录信息
                if (skillData[i].m_dailyType == 22)
                {
                    // Every type 22 entry is passed on with its id and value to the partner logic.
                    Singleton<PanelLogicManager>.Instance.partnerLogic.HandleTaskCount(skillData[i].m_dailyID, skillData[i].m_dailyValue);
                }

                // 王城守卫者膜拜
                if (skillData[i].m_dailyType == 21 && skillData[i].m_dailyID == 1)
                {
                    Singleton<ArenaPanelManager>.Instance.kingWorshipCount = (int)skillData[i].m_dailyValue;
                }

                // 以上类型和ID比较特殊，上面作特殊处理
                bool isAlreadyHave = false;
                for (int index = 0; index < m_remainCountStore.Count; index++) 
                {
                    if (skillData[i].m_dailyType == m_remainCountStore[index].m_dailyType &&
                        skillData[i].m_dailyID == m_remainCountStore[index].m_dailyID)
                    {
                        m_remainCountStore[index].m_dailyValue = skillData[i].m_dailyValue;
                        isAlreadyHave = true;
                    }
                }

                if (!isAlreadyHave)
                {
                    m_remainCountStore.Add(skillData[i]);
                }
            }
        }

        private void OnNetMessage(GS2U_JoinHDBattle iMsg)
        {
            // Asks the player with a two-button message. Only the confirm button sends the join
            // request; the other button's delegate is empty.
            ButtonInformation Yes = new ButtonInformation();
            Yes.buttonName = Locale.TextManager.GetText_S(Locale.TextDef.Attribute_Confirm);
            Yes.buttonFunc = null;
            Yes.buttonDelegate = _go =>
            {
                U2GS_RequestJoinHDBattle msg = new U2GS_RequestJoinHDBattle();
                Networker.Instance.SendMessage(msg);
            };

            ButtonInformation No = new ButtonInformation();
            No.buttonName = Locale.TextManager.GetText_S(Locale.TextDef.BattleField_GoLater);
            No.buttonFunc = null;
            No.buttonDelegate = _go =>
            {

            };

            string strMessage = Locale.TextManager.GetText_S(Locale.TextDef.KingWar_BattleFieldAsk);
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, strMessage, Yes, No);
        }

        private void OnNetMessage(GS2U_KillPlayerNumber iMsg)
        {
            // Kill count and rank position are narrowed to int; each panel is updated only if it
            // is open.
            int iKillNum = (int)iMsg.m_killNumber;
            int iRankPos = (int)iMsg.m_sortNumber;

            BattlePanel panel = Singleton<UIManager>.Instance.FindUISceneByType<BattlePanel>();
            if (panel != null)
            {
                panel.SetData(iMsg);
            }

            BattleRankPanel rankPanel = Singleton<UIManager>.Instance.FindUISceneByType<BattleRankPanel>();
            if (rankPanel != null)
            {
                rankPanel.UpdateBattleInfo(iRankPos, iKillNum);
            }

        }

        private void OnNetMessage(GS2U_KillRank iMsg)
        {
            // Rebuilds the rank cache from scratch and finds the local player's row by name. With
            // duplicate names the last match wins, and with no match both values stay 0.
            string strName = LPersistentData.props.GetBaseProp<string>(RolebaseAttribute.Name);
            BattlePanel panel = Singleton<UIManager>.Instance.FindUISceneByType<BattlePanel>();
            BattleRankPanel rankPanel = Singleton<SinglePanelMgr>.Instance.battleRankPanel;
            m_battleInfoStore.Clear();
            int iSelfKillNum = 0;
            int iSelfRankPos = 0;
            for (int i = 0; i < iMsg.m_rank.Count; i++)
            {
                BattleInfo newBattleInfo = new BattleInfo(iMsg.m_rank[i].m_playerName, (int)iMsg.m_rank[i].m_sortNumber, (int)iMsg.m_rank[i].m_killNumber);
                m_battleInfoStore.Add(newBattleInfo);
                if (strName == newBattleInfo.m_name)
                {
                    iSelfKillNum = newBattleInfo.m_killCount;
                    iSelfRankPos = newBattleInfo.m_rankPos;
                }
            }
            // BattlePanel gets the kill count only if open, while the rank panel from
            // SinglePanelMgr is always updated with the player's values and the full cache.
            if (panel != null)
            {
                panel.SetKillNum(iSelfKillNum);
            }

            rankPanel.UpdateBattleInfo(iSelfRankPos, iSelfKillNum);
            rankPanel.SetRankInfo(m_battleInfoStore);
        }
        #region 问答
        void OnNetMessage(GS2U_AnswerQuestion msg)
        {
            // A new question set stops all robots, drops the previous round's result and
            // per-player info, and replaces the questions before listeners are signalled, so
            // listeners see only the new set.
            for(int i = 0; i < m_qaRobot.Count; i++)
            {
                m_qaRobot[i].Clear();
            }
            m_lastQAResult = null;
            m_answerInfo = null;
            m_questions = msg;
            // A missing list is replaced with an empty one so the Count checks in the other quiz
            // handlers and isAnsweredAllQuestion always have a list to read.
            if(m_questions.m_questionList == null)
            {
                m_questions.m_questionList = new List<Question>();
            }
            Sig.QA.emit_OnRecvQuestion();
            ChangeDailyInfo(DailyType.QuastionAndAnswer);
        }

        void OnNetMessage(GS2U_PlayerAnswerResult msg)
        {
            Sig.QA.emit_OnRecvAnswerResult(msg);
            // Advances the local answer count after listeners get the result, never past the
            // number of questions. Example: with 10 questions, 9 becomes 10, and a further result
            // leaves it at 10.
            if(m_questions != null && m_questions.m_answerNum < m_questions.m_questionList.Count)
            {
                m_questions.m_answerNum ++;
            }
        }

        void OnNetMessage(GS2U_PlayerAnswerInfo msg)
        {
            m_answerInfo = msg;
            // Once every question has an answer, the exp and coin totals from this message are
            // formatted into the results text and posted to chat before listeners are told.
            if(null != m_questions && m_questions.m_answerNum >= m_questions.m_questionList.Count)
            {
                string str = Locale.TextManager.GetText_S(Locale.TextDef.QA_Results);
                str = string.Format(str, msg.m_totalExp, msg.m_totalCoin);
                ChatPanel.SystemMsg(str);
            }
            Sig.QA.emit_OnRecvAnswerInfo(msg);
        }

        void OnNetMessage(GS2U_AnswerFirstAndLuckyPlayer msg)
        {
            // At round end the robots stop, a null name list becomes empty, and per-player info is
            // dropped so only the last result remains cached.
            for(int i = 0; i < m_qaRobot.Count;i++)
            {
                m_qaRobot[i].Clear();
            }
            if(msg.m_playerName == null)
            {
                msg.m_playerName = new List<string>();
            }
            m_lastQAResult = msg;
            m_answerInfo = null;
            Sig.QA.emit_OnRecvLastResult();
            ChangeDailyInfo(DailyType.QuastionAndAnswer);
        }

        void OnNetMessage(GS2U_RobitAutoAnswer msg)
        {
            // Robots are matched to answers by position. Existing robots are reset with each
            // answer's start and interval, extra answers create new robots, and leftover robots
            // are cleared but kept. Example: 3 robots and 5 answers resets 3 and adds 2; 5 robots
            // and 2 answers resets 2 and clears 3. A null message or list counts as 0 answers and
            // clears them all.
            int msgCount = (msg != null && msg.m_answerList != null) ? msg.m_answerList.Count : 0;
            int i = 0;
            for(; i < msgCount; i++)
            {
                if(i < m_qaRobot.Count)
                {
                    m_qaRobot[i].Reset(msg.m_answerList[i].m_startTime, msg.m_answerList[i].m_intervalTime);
                }
                else
                {
                    m_qaRobot.Add(new TQARobot(msg.m_answerList[i].m_startTime, msg.m_answerList[i].m_intervalTime));
                }
            }
            for(; i < m_qaRobot.Count; i++)
            {
                m_qaRobot[i].Clear();
            }
        }

        /// <summary>
        /// 发送答案
        /// </summary>
        /// <param name="id">问题id</param>
        /// <param name="answer">答案(0~3)</param>
        public void SendAnswer(uint id, int answer)
        {
            U2GS_PlayerAnswerQuestion msg = new U2GS_PlayerAnswerQuestion();
            msg.m_questionID = id;
            // The answer index is narrowed to a byte; the summary above gives its range as 0 to 3.
            msg.m_answers = (byte)answer;
            Networker.Instance.SendMessage(msg);
        }
        #endregion

        public void ClearDailyCount()
        {
            // Resets the counters filled from the daily count list; the next count message fills
            // the store again.
            Time_DailyCount = 0; 
            m_guardSkyCity = 0;
            m_remainCountStore.Clear();
        }

        #region Mission Process
        public void SetMissionPanelActive(bool toShow)
        {
            // Hides or shows the three trace panels by scaling them to zero or one rather than
            // closing them, so their state is kept. Panels that are not open are skipped, and
            // nothing happens without a UIManager.
            UnityEngine.Vector3 scale = toShow ? UnityEngine.Vector3.one : UnityEngine.Vector3.zero;
            UIManager ui = Singleton<UIManager>.Instance;
            if(ui == null)
            {
                return;
            }
            NewMission.TraceMissionPanel missionPanel = ui.FindUISceneByType<NewMission.TraceMissionPanel>();
            if(missionPanel != null)
            {
                missionPanel.transform.localScale = scale;
            }
            NewMission.CycleTracePanel cyclePanel = ui.FindUISceneByType<NewMission.CycleTracePanel>();
            if(cyclePanel != null)
            {
                cyclePanel.transform.localScale = scale;
            }
            NewMission.EpicTracePanel epicPanel = ui.FindUISceneByType<NewMission.EpicTracePanel>();
            if(epicPanel != null)
            {
                epicPanel.transform.localScale = scale;
            }
        }
        #endregion

        public void OpenOrCloseTemporaryPanel(Database.Mapsetting currentMap, Database.Mapsetting goalMap)
        {
            // 关闭地图面板时候对地图面板先赋值，需要处理临时活动面板
            if(IsBattlekingWarWorld(currentMap))
            {
                // Leaving king war closes BuyAttribute and restores the trace panels hidden on
                // entry, then turns the king war rank display off.
                BuyAttribute ba = Singleton<UIManager>.Instance.FindUISceneByType<BuyAttribute>();
                if(ba != null)
                {
                    Singleton<UIManager>.Instance.CloseScene(ba, true);
                    SetMissionPanelActive (true);
                }
                MainPanel mp = Singleton<UIManager>.Instance.FindUISceneByType<MainPanel>();
                mp.activityPanel.SetKingWarWorldRankState(false);
            }
            else if(IsBattleEscort(currentMap))
            {
                EscortOverPanel eop = Singleton<UIManager>.Instance.FindUISceneByType<EscortOverPanel>();
                if(eop != null)
                {
                    Singleton<UIManager>.Instance.CloseScene(eop, true);
                }
            }
			else if(IsBattleWarriorTrial(currentMap))
			{
				WarriorTrialCountdownPanel.Close();
			}
            else if (IsBattlePalace(currentMap))
            {
                PalacePanel.Close();
            }
            else if (IsBattleField(currentMap))
            {
                // The battle panel is closed through SinglePanelMgr whether or not it is shown;
                // the rank panel is closed only if open.
                BattlePanel panel = Singleton<SinglePanelMgr>.Instance.battlePanel;
                Singleton<UIManager>.Instance.CloseScene(panel, true);
                BattleRankPanel rankPanel = Singleton<UIManager>.Instance.FindUISceneByType<BattleRankPanel>();
                if (rankPanel != null)
                {
                    Singleton<UIManager>.Instance.CloseScene(rankPanel, true);
                }
            }
            else if(IsGuildBattle(currentMap))
            {
                Guild.GuildBattleInfoPanel.Close();
            }
            else if(IsDarkLand(currentMap))
            {
                DarkLand.DarkLandInfoPanel.Close();
                // Cleared when leaving dark land; set again at the end when the goal map is also
                // dark land.
                Singleton<PanelLogicManager>.Instance.darkLandLogic.IsInDarkLand = false;
            }
            else if(IsCrossServerBattle(currentMap))
            {
                var stagePanel = GlobalUI.sharedInstance.TryGet<CrossServerStagePanel>(GlobalUI.GroupId.Default);
                if(stagePanel != null)
                {
                    Singleton<UIManager>.Instance.CloseScene(stagePanel, true);
                }
            }

            if (IsBattleField(goalMap))
            {
                // Entering a battlefield creates its battle panel through GlobalUI.
                GlobalUI.sharedInstance.Get<BattlePanel>(GlobalUI.GroupId.Default);
            }
            else if (IsCrossServerBattle(goalMap))
            {
                // Entering a cross-server battle turns on attack-player priority on the backboard
                // and creates the stage and tips panels. The tips panel gets the goal map id, or 0
                // when goalMap is null.
                LPersistentData.backboard.Write_AttackPlayerPriority(true);
                GlobalUI.sharedInstance.Get<CrossServerStagePanel>(GlobalUI.GroupId.Default);
                var tipsPanel = GlobalUI.sharedInstance.Get<CrossServerBattleTipsPanel>(GlobalUI.GroupId.Default);
                if(tipsPanel != null)
                {
                    tipsPanel.SetMapInfo((goalMap == null) ? 0 : goalMap.id);
                }
            }
            else if(!IsCrossServerArena(goalMap))
            {
                // Any goal other than a battlefield, cross-server battle or cross-server arena
                // closes the arena info and waiting panels.
                ArenaInfoPanel.Close();
                ArenaWaitingPanel.Close();
            }

            // Leaving a guild copy for a different map closes its mission panel; staying on the
            // same map id keeps it.
            if (goalMap.id != currentMap.id && currentMap.type == (byte)Database.TMapType.Instance 
                && currentMap.subtype == (byte)Database.TMapSubType.GuildCopy)
            {
                Guild.GuildMissionPanel.Close();
            }

            // The cross-server layout follows the goal map: the main panel switches layout, and
            // the trace panels are hidden while cross-server and shown otherwise.
            bool isCross = Database.MapUtil.MapIsInCross(goalMap);
            MainPanel mainPanel = Singleton<UIManager>.Instance.FindUISceneByType<MainPanel>();
            if (mainPanel != null)
            {
                mainPanel.SetCrossMainPanelShow(isCross);
            }
            SetMissionPanelActive(!isCross);


            // Entering a guild copy reopens its mission panel, which the step above may have just
            // closed.
            if (goalMap != null && goalMap.type == (byte)Database.TMapType.Instance
                && goalMap.subtype == (byte)Database.TMapSubType.GuildCopy)
            {
                Guild.GuildMissionPanel.Open();
            }

            if (IsDarkLand(goalMap))
            {
                Singleton<PanelLogicManager>.Instance.darkLandLogic.IsInDarkLand = true;
            }
        }
        /// <summary>
        /// 是否战场
        /// </summary>
        public bool IsBattleField(Database.Mapsetting map)
        {
            // Battlefields are instance maps with the battlefield subtype, while the palace and
            // warrior trial tests below use the train type.
            return map.type == (byte)Database.TMapType.Instance && map.subtype == (byte)Database.TMapSubType.BattleField;
        }
        /// <summary>
        /// 是否宫殿
        /// </summary>
        public bool IsBattlePalace(Database.Mapsetting map)
        {
            return map.type == (byte)Database.TMapType.Train && map.subtype == (byte)Database.TMapSubType.Palace;
        }
        /// <summary>
        /// 是否勇士试炼
        /// </summary>
        /// <returns></returns>
        public bool IsBattleWarriorTrial(Database.Mapsetting map)
        {
            return map.type == (byte)Database.TMapType.Train && map.subtype == (int)Database.TMapSubType.WarriorTrial;
        }
        /// <summary>
        /// 是否国王战世界地图
        /// </summary>
        public bool IsBattlekingWarWorld(Database.Mapsetting map)
        {
            // King war and chaotic battlefield are matched by the fixed map ids in the fields, not
            // by type.
            return map.id == m_KingWarWorldMapId;
        }
        /// <summary>
        /// 混乱战场
        /// </summary>
        public bool IsBattleChaoticbattlefield(Database.Mapsetting map)
        {
            return map.id == m_ChaoticbattlefieldMapId;
        }

        /// <summary>
        /// 是否护送
        /// </summary>
        /// <returns></returns>
        public bool IsBattleEscort(Database.Mapsetting map)
        {
            // Escort is matched against the escort panel's static map id.
            return map.id == EscortBuyPanel.m_EscortMapid;
        }
        /// <summary>
        /// 是否是军团战
        /// </summary>
        /// <param name="map"></param>
        /// <returns></returns>
        public bool IsGuildBattle(Database.Mapsetting map)
        {
            return map.type == (byte)Database.TMapType.Instance
            && map.subtype == (byte)Database.TMapSubType.GuildBattle;
        }
        /// <summary>
        /// 当前mapid是否是极境深渊
        /// </summary>
        /// <param name="map"></param>
        /// <returns></returns>
        public bool IsDarkLand(Database.Mapsetting map)
        {
            // Both the shared and the single-player dark land subtypes count.
            return map.type == (byte)Database.TMapType.Instance && 
              (map.subtype == (byte)Database.TMapSubType.DarkLand || map.subtype == (byte)Database.TMapSubType.DarkLandSingle);
        }
        /// <summary>
        /// 跨服战场
        /// </summary>
        /// <param name="map"></param>
        /// <returns></returns>
        public bool IsCrossServerBattle(Database.Mapsetting map)
        {
            // Same test that CurMapIsCrossBattle applies to the active scene's map.
            return (map.type == (byte)Database.TMapType.Instance && 
                (map.subtype == (byte)Database.TMapSubType.CrosBattlefield));
        }
        /// <summary>
        /// 跨服竞技场
        /// </summary>
        /// <param name="map"></param>
        /// <returns></returns>
        public bool IsCrossServerArena(Database.Mapsetting map)
        {
            return (map.type == (byte)Database.TMapType.Instance &&
                (map.subtype == (byte)Database.TMapSubType.CrossServerArena));
        }
        //--------------------------------------------------------------------------
        void OnNetMessage(GS2U_BossBattleRankResult iMsg)
        {
            // Stores the rank and puts the current rank number into the rank panel's static field
            // before asking it to redraw.
            m_bossBattleRank = iMsg;
            BossBattleRankPanel.m_myRank = (int)m_bossBattleRank.m_curRankNum;
            BossBattleRankPanel.UpdateMyRank();
        }

        void OnNetMessage(UpdataHurtToBoss iMsg)
        {
            // The hurt value is narrowed to int and pushed into the rank panel's static field
            // before the redraw.
            BossBattleRankPanel.m_myHurt = (int)iMsg.m_hurt;
            BossBattleRankPanel.UpdateMyHurt();
        }


        //每日活动表现出来的条件
        public bool CheckValid(DailyType type)
        {
            // A non-zero GM switch on the player makes every activity valid. Otherwise an activity
            // needs a table row and a player level of at least the row's level, then passes its
            // own rule; unlisted types are valid once the level check passes.
            RolePropertyComponent rp = LPersistentData.props;
            if (rp != null && rp.GetBaseProp<int>(RolebaseAttribute.PriProp_GMSwitch) != 0)
            {
                return true;
            }
            
            // Several rules below read state cached by the message handlers, so their result is
            // current only after ChangeDailyInfo runs on the newest message.
            bool result = false;
            Database.DailyInterface di = Database.DailyInterface.Get((int)type);
            Database.DailyInterface.EnsureLoaded();
            if (di != null && ItemCheck.GetLevel >= di.level)
            {
                switch (type)
                {
                    #region 世界boss
                    case DailyType.Daily_2:
                        // World boss is valid only while the stored state has flag 0; before any
                        // state arrives it stays false.
                        if (m_bossBattleInfo != null)
                        {
                            if (m_bossBattleInfo.m_flag == 0)
                            {
                                result = true;
                            }
                            else
                            {
                                result = false;
                            }
                        }
                        break;
                    #endregion
                    #region 王城保卫战
                    case DailyType.Daily_8:
                        // Valid between minutes 1260 and 1320 of the day, the same window as the
                        // Daily_8 callbacks scheduled in InitDailyInfo.
                        if (GameTime.IsInTimeSection(1260, 1320))
                        {
                            result = true;
                        }
                        break;
                    #endregion
                    #region 军团常驻
                        // 军团常驻和嗜血常驻开启条件是一样的
                    case DailyType.Daily_guildMore:
                        result = true;
                        break;
                    #endregion
                    #region 斩杀战
                    case DailyType.Daily_10:
                        {
                            // Valid on weekdays only, between minutes 1170 and 1290, and only
                            // while the row's num minus used entries is above 0. Used entries come
                            // from m_guardSkyCity capped at 1, so num 1 with one recorded entry
                            // gives 0 and the activity becomes invalid.
                            DateTime daytime = GameTime.GetCurDateTime;
                            if (daytime.DayOfWeek != DayOfWeek.Saturday)
                            {
                                if (GameTime.GetCurDateTime.DayOfWeek != DayOfWeek.Sunday)
                                {
                                    if (GameTime.IsInTimeSection(1170, 1290))
                                    {
                                        if (di.num - GetMapEnterCountByType(type) > 0)
                                        {
                                            result = true;
                                        }
                                    }
                                }
                            }
                        }
                        break;
                    #endregion
                    #region 哥布林
                    case DailyType.Daily_11:
                        // Before any goblin state message arrives the result stays false.
                        if (m_Goblin_Open_State != null)
                        {
                            result = m_Goblin_Open_State.m_isOpen;
                        }
                        break;
                    #endregion
                    #region 斩魔称功
                    case DailyType.Daily_15:
                        result = true;
                        break;
                    #endregion
                    #region 以下活动是判断次数的
                    case DailyType.Daily_1:
                    case DailyType.Daily_3:
                    case DailyType.Daily_4:
                    case DailyType.Daily_5:
                    case DailyType.Daily_6:
                    case DailyType.Daily_7:
                    case DailyType.Daily_12:
                        // 军团任务
                    case DailyType.Daily_guildOne:
                        // Valid while the used count for the type stays below the row's num.
                        // Example: num 3 with count 2 is valid; count 3 is not. Daily_3 uses the
                        // capped daily counter, and the others use the type 1 entry for their map.
                        int curMapEnterCountRemained = GetMapEnterCountByType(type);
                        int activityMaxEnterCount = di.num;
                        result = curMapEnterCountRemained < activityMaxEnterCount;
                        break;
                    #endregion
                    #region 国王战
                    case DailyType.Daily_14:
                        // King war is valid only when cached activity 5 is in phase 5; any other
                        // phase or no state leaves it false.
                        GS2U_ActivityState kwState = GetActivityState(ActivityType.WorldWar);
                        if(kwState != null)
                        {
                            if(kwState.m_activityID == 5 && kwState.m_phase == 5)
                            {
                                result = true;
                            }
                        }
                        break;
                    #endregion
                    #region 都城护送
                    case DailyType.Daily_17:
                    case DailyType.Daily_20:
                        // Both escort types share one rule: cached activity 7 must be in phase 2.
                        GS2U_ActivityState escortState = GetActivityState(ActivityType.WildEscort);
                        if(escortState != null)
                        {
                            if(escortState.m_activityID == 7 && escortState.m_phase == 2)
                            {
                                result = true;
                            }
                        }
                        break;
                    #endregion
                    #region 问答
                    case DailyType.QuastionAndAnswer:
                        // The quiz counts as valid during both the prepare window and the
                        // answering window.
                        result = (isInQA() || isInQAPrepare());
                        break;
                    #endregion

                    // 跨服战场 周一(1) 周三(3) 周五(5) 周日(0) 21:00-21:30 受服务器设置控制
                    case DailyType.CrossServerBattle:
                        {
                            int startTime = 1260;
                            int endTime = 1290;
                            // The weekday list is rebuilt on every call and passed to the
                            // day-aware overload of IsInTimeSection.
                            List<DayOfWeek> weekDays = new List<DayOfWeek>();
                            weekDays.Add(DayOfWeek.Monday);
                            weekDays.Add(DayOfWeek.Wednesday);
                            weekDays.Add(DayOfWeek.Friday);
                            weekDays.Add(DayOfWeek.Sunday);
                            if(GameTime.IsInTimeSection(startTime, endTime, weekDays))
                            {
                                result = true;
                            }
                        }
                        break;
                    // 跨服竞技场 12.00 - 18.00 受服务器设置控制
                    case DailyType.CrossServerArena:
                        // Valid between minutes 720 and 1080. Outside that window the temporary
                        // activity button is hidden as a side effect of the check.
                        if(GameTime.IsInTimeSection(720, 1080))
                        {
                            result = true;
                        }
                        else
                        {
                            MainPanel.HideTempActivityBtn();
                        }
                        break;

                    // 新年任务
                    case DailyType.NewYearMission:
                        // The new year task is valid only once its remaining count is 0 or lower;
                        // a positive count makes it invalid.
                        if (m_newYearMissionCount > 0)
                        {
                            result = false;
                        }
                        else
                        {
                            result = true;
                        }
                        break;
                    default:
                        result = true;
                        break;
                }

            }
            return result;
        }

        public void MoveToNpcById(int npcId)
        {
            // Builds a chain of movement goals to an NPC and writes it to the local player's
            // blackboard. It returns silently on id 0, an NPC without a map name, an unknown map,
            // no active scene or no minimap data.
            if(npcId == 0)
            {
                return;
            }
            var missionMgr = NewMission.MissionManager.Instance;

            string mapName = missionMgr.m_newAutoMiss.EntityTable.GetMapNameOfNpc(npcId);

            if (string.IsNullOrEmpty(mapName))
            {
                return;
            }
            Database.Mapsetting map = Database.Mapsetting.Get(mapName);
            Scene worldScene = WorldState.activeScene;
            if (map == null || worldScene == null)
            {
                return;
            }

            MapInfoData.MapBody mapInfo = MapInfoData.LoadSceneMsg(GameFilePathDef.MinimapDirPath, map.name);
            if (mapInfo != null)
            {
                var npcStub = mapInfo.mapNpcStubs.Find(t => t.m_id == npcId);
                if (ResourcePatch.CheckSceneAssetFile(map.GetLevelName()))
                {
                    List<NewMission.SubGole> subgoles = null;
                    // On the same map the chain paths to the NPC's stub position, or starts empty
                    // without a stub; on another map it flies there first, then moves to the stub
                    // if one exists. Either way it ends by targeting the NPC.
                    if (worldScene.mapId == map.id)
                    {
                        // Without an NPC stub only the target goal is used.
                        subgoles = npcStub != null ? NewMission.MissionUtils.MoveToPosition(npcStub.m_pos, worldScene.name) : new List<NewMission.SubGole>();
                    }
                    else
                    {
                        subgoles = new List<NewMission.SubGole>();
                        subgoles.Add(new NewMission.FlyToTreasureMapGole((uint)map.id));
                        if (mapInfo != null && npcStub != null)
                        {
                            subgoles.Add(new NewMission.MoveToPoistionGole(npcStub.m_pos));
                        }
                    }
                    subgoles.Add(new NewMission.TargetNpc(npcId));
                    NewMission.MissionUtils.WriteMoveGolesToBlackboard(subgoles);
                }
                else if(Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool(1673611))
                {
                    string tips = Locale.TextManager.GetText_S(Locale.TextDef.Alert_Need_Content_Decompress);
                    Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, tips);
                }
            }
        }

        public void OnPanelButtonClick(DailyType type)
        {
            // Turns a click on an activity into an action, then closes the daily, improve-force
            // and daily-active panels. The early returns for a missing map skip that closing step,
            // and types without a case look up their table row and walk to its NPC.
            switch (type)
            {
                #region 活动(地图迁移)
                case DailyType.Daily_9:
                case DailyType.Daily_10:
                    {
                        // Reads the row's lookup map and an (x, z) pair, both of which must parse.
                        // The player flies to the map only when not already on it, then walks to
                        // (x, 0, z).
                        Database.DailyInterface di = Database.DailyInterface.Get((int)type);
                        if (di != null)
                        {
                            Database.Mapsetting map = Database.Mapsetting.Get(di.lookup_mapid);
                            if (map == null)
                            { return; }
                            DataTable data = di.coordinate;
                            if (data != null)
                            {
                                int x = 0;
                                int z = 0;
                                if (data.TryGet<int>(0, out x) && data.TryGet<int>(1, out z))
                                {
                                    if (ResourcePatch.CheckSceneAssetFile(map.GetLevelName()))
                                    {
                                        List<NewMission.SubGole> subgoles = new List<NewMission.SubGole>();
                                        Scene worldScene = WorldState.activeScene;
                                        if (worldScene == null || worldScene.mapId != di.lookup_mapid)
                                        {
                                            subgoles.Add(new NewMission.FlyToTreasureMapGole((uint)di.lookup_mapid));
                                        }
                                        subgoles.Add(new NewMission.MoveToPoistionGole(new UnityEngine.Vector3(x, 0, z)));
                                        NewMission.MissionUtils.WriteMoveGolesToBlackboard(subgoles);
                                    }
                                    else if(Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool(1673611))
                                    {
                                        string tips = Locale.TextManager.GetText_S(Locale.TextDef.Alert_Need_Content_Decompress);
                                        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, tips);
                                    }
                                }
                            }
                        }
                    }
                    break;
                case DailyType.Daily_guildOne:
                    {
                        // After the resource check, a player in a team is asked to leave the team
                        // instead of entering. Confirming only sends the leave request, so
                        // entering needs another click. Outside a team it enters the copy and
                        // closes both guild panels.
                        int mapId = GetMapIdByType(DailyType.Daily_guildOne);
                        Singleton<DailyManager>.Instance.NeedUpdateResource(mapId, delegate() 
                        {
                            if (Singleton<TeamManager>.Instance.isInTeam())
                            {
                                ButtonInformation Yes = new ButtonInformation();
                                ButtonInformation No = new ButtonInformation();
                                Yes.buttonName = Singleton<Locale.TextManager>.Instance.GetTextConfirm();
                                No.buttonName = Singleton<Locale.TextManager>.Instance.GetTextCancel();
                                Yes.buttonDelegate = (UnityEngine.GameObject o) =>
                                {
                                    Singleton<TeamManager>.Instance.Send_LeaveAwayTeam();
                                };
                                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, Locale.TextManager.GetText_S(Locale.TextDef.Team_InTeam_NotGuildCopy), Yes, No);
                            }
                            else
                            {
                                EnterCopy((uint)GetMapIdByType(DailyType.Daily_guildOne));
                                Guild.GuildPanel gp = Singleton<UIManager>.Instance.FindUISceneByType<Guild.GuildPanel>();
                                if (gp != null)
                                {
                                    Singleton<UIManager>.Instance.CloseScene(gp, true);
                                }
                                Guild.GuildCopyPanel gcp = Singleton<UIManager>.Instance.FindUISceneByType<Guild.GuildCopyPanel>();
                                if (gcp != null)
                                {
                                    Singleton<UIManager>.Instance.CloseScene(gcp, true);
                                }
                            }
                        });
                    }
                    break;
                case DailyType.Daily_guildMore:
                    {
                        // Unlike the single guild copy, this sends the enter request directly with
                        // no team check, then closes both guild panels.
                        int mapId = GetMapIdByType(DailyType.Daily_guildMore);
                        Singleton<DailyManager>.Instance.NeedUpdateResource(mapId, delegate()
                        {
                            U2GS_EnterGuildCopy msg = new U2GS_EnterGuildCopy();
                            msg.m_mapID = (uint)GetMapIdByType(DailyType.Daily_guildMore);
                            Networker.Instance.SendMessage(msg);
                            Guild.GuildPanel gp = Singleton<UIManager>.Instance.FindUISceneByType<Guild.GuildPanel>();
                            if (gp != null)
                            {
                                Singleton<UIManager>.Instance.CloseScene(gp, true);
                            }
                            Guild.GuildCopyPanel gcp = Singleton<UIManager>.Instance.FindUISceneByType<Guild.GuildCopyPanel>();
                            if (gcp != null)
                            {
                                Singleton<UIManager>.Instance.CloseScene(gcp, true);
                            }
                        });
                    }
                    break;
                #endregion
                case DailyType.Daily_11:
                    if(m_Goblin_Open_State != null && m_Goblin_Open_State.m_isOpen)
                    {
                        // Uses the map from the goblin state message. The fly goal is added only
                        // when the player is on another map; on the same map an empty chain is
                        // written.
                        int mapId = (int)m_Goblin_Open_State.m_mapID;
                        var map = Database.Mapsetting.Get(mapId);
                        if (map == null)
                        {
                            return;
                        }
                        if (ResourcePatch.CheckSceneAssetFile(map.GetLevelName()))
                        {
                            List<NewMission.SubGole> subgoles = new List<NewMission.SubGole>();
                            Scene worldScene = WorldState.activeScene;
                            if (worldScene == null || worldScene.mapId != mapId)
                            {
                                subgoles.Add(new NewMission.FlyToTreasureMapGole((uint)mapId));
                            }
                            NewMission.MissionUtils.WriteMoveGolesToBlackboard(subgoles);
                        }
                        else if(Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool(1673611))
                        {
                            string tips = Locale.TextManager.GetText_S(Locale.TextDef.Alert_Need_Content_Decompress);
                            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, tips);
                        }
                    }
                    break;

                // 国王战
                case DailyType.Daily_14:
                    Database.GlobalSetup kwSetup = Database.GlobalSetup.Get("fightall_map_id");
                    if(kwSetup != null)
                    {
                        // Asks the server to join the WorldWar activity on the configured map
                        // instead of changing map directly.
                        int mapId = kwSetup.setpara.Get<int>(0);
                        Database.Mapsetting kwMap = Database.Mapsetting.Get(mapId);
                        if(ResourcePatch.CheckSceneAssetFile(kwMap.GetLevelName()))
                        {
                            U2GS_RequestInActivity msg = new U2GS_RequestInActivity();
                            msg.m_mapID = (uint)mapId;
                            msg.m_activityID = (Byte)ActivityType.WorldWar;
                            Network.Networker.Instance.SendMessage(msg);
                        }
                        else if(Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool(1673611))
                        {
                            string tips = Locale.TextManager.GetText_S(Locale.TextDef.Alert_Need_Content_Decompress);
                            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, tips);
                        }
                    }
                    break;
                case DailyType.DarkLand:
                    // Enters the dark land copy only after the resource check passes, and
                    // EnterCopy checks the asset again.
                    int dmapId = this.GetMapIdByType(DailyType.DarkLand);
                    Singleton<DailyManager>.Instance.NeedUpdateResource(dmapId, delegate() {
                        EnterCopy((uint)this.GetMapIdByType(DailyType.DarkLand));
                    });
                    break;
                case DailyType.GuildBattle:
                    {
                        int guildBattleMapID = GetMapIdByType( DailyType.GuildBattle );
                        Singleton<DailyManager>.Instance.NeedUpdateResource(guildBattleMapID, delegate()
                        {
                            U2GS_EnterCopyMap msg = new U2GS_EnterCopyMap();
                            msg.m_copyMapID = (ushort)guildBattleMapID;
                            Networker.Instance.SendMessage(msg);
                        });
                    }
                    break;

                case DailyType.CrossServerBattle:
                    // Only the single configured cross-server map is checked before the HD battle
                    // request is sent.
                    NeedUpdateResource(m_crossServerMapId, () =>
                    {
                        Networker.Instance.SendMessage(new U2GS_RequestHDBattle());
                    });
                    break;
                case DailyType.CrossServerArena:
                    // The arena opens only when all three listed maps and their scene assets are
                    // present.
                    NeedUpdateResource(new int[]{6018, 6019, 6020}, () =>
                    {
                        ArenaPreparePanel.Open();
                    });
                    break;
                // 新年任务
                case DailyType.NewYearMission:
                    // Sends the accept request with no local check; the success reply is bound to
                    // an empty handler.
                    U2GS_AcceptHolidayTask msg2 = new U2GS_AcceptHolidayTask();
                    Networker.Instance.SendMessage(msg2);
                    break;
                case DailyType.Daily_2:
                    // Enters the map named in the last boss battle state.
                    EnterCopy(m_bossBattleInfo.m_mapID);
                    break;
                default:
                    {
                        Database.DailyInterface npcDaily = Database.DailyInterface.Get((int)type);
                        if (npcDaily != null)
                        {
                            MoveToNpcById(npcDaily.npcid);
                        }
                    }
                    break;
            }
            CloseDailyPanel();
        }

        public void StartDaily(int type)
        {
            // Daily_8 joins the HD battle; every other type goes through EnterDailyMap. The daily
            // panel from SinglePanelMgr is closed afterwards in every case.
            switch ((DailyType)type)
            {
                case DailyType.Daily_8:
                    ApplyBattle();
                    break;
                default:
                    EnterDailyMap(type);
                    break;
            }
            DailyPanel dailyPanel = Singleton<SinglePanelMgr>.Instance.TryDailyPanel();
            if (dailyPanel != null)
            {
                Singleton<UIManager>.Instance.CloseScene(dailyPanel, true);
            }
        }
        /// <summary>
        /// 判断地图资源时候存在
        /// </summary>
        /// <param name="mapID"></param>
        /// <param name="action"></param>
        public void NeedUpdateResource(int mapID, Action action)
        {
            // Runs the action only when the map exists and its scene asset is present. Otherwise a
            // prompt appears only if a server setting enables it, and the action does not run
            // either way.
            Database.Mapsetting map = Database.Mapsetting.Get(mapID);
            if (map != null && ResourcePatch.CheckSceneAssetFile(map.GetLevelName()))
            {
                if (action != null)
                {
                    action();
                }
            }
            else if(Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool(1673611))
            {
                string tips = Locale.TextManager.GetText_S(Locale.TextDef.Alert_Need_Content_Decompress);
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, tips);
            }
        }
        public void NeedUpdateResource(int[] mapIDs, Action action)
        {
            // Every map must pass, and the first missing map or asset stops the scan. A null array
            // counts as passing and runs the action.
            bool jump = true;
            if(mapIDs != null)
            {
                for(int i = 0; i < mapIDs.Length; i++)
                {
                    Database.Mapsetting map = Database.Mapsetting.Get(mapIDs[i]);
                    if(map == null || !ResourcePatch.CheckSceneAssetFile(map.GetLevelName()))
                    {
                        jump = false;
                        break;
                    }
                }
            }
            if(jump)
            {
                if(action != null)
                {
                    action();
                }
            }
            else if(Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool(1673611))
            {
                string tips = Locale.TextManager.GetText_S(Locale.TextDef.Alert_Need_Content_Decompress);
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, tips);
            }
        }
        public void CloseDailyPanel()
        {
            // Each of the three panels is closed only if it is open.
            DailyPanel dailyPanel = Singleton<UIManager>.Instance.FindUISceneByType<DailyPanel>();
            if (dailyPanel != null)
            {
                Singleton<UIManager>.Instance.CloseScene(dailyPanel, true);
            }

            ImproveFoece.ImproveForcePanel improveForcePanel = Singleton<UIManager>.Instance.FindUISceneByType<ImproveFoece.ImproveForcePanel>();
            if(improveForcePanel != null)
            {
                Singleton<UIManager>.Instance.CloseScene(improveForcePanel, true);
            }
            DailyActivePanel dap = Singleton<UIManager>.Instance.FindUISceneByType<DailyActivePanel>();
            if(dap != null)
            {
                Singleton<UIManager>.Instance.CloseScene(dap, true);
            }
        }

        void ApplyBattle()
        {
            // Sends the same join request as the confirm button in the JoinHDBattle prompt.
            U2GS_RequestJoinHDBattle msg = new U2GS_RequestJoinHDBattle();
            Networker.Instance.SendMessage(msg);
        }


        void PreEnterMap()
        {
            // In combat it shows a prompt and returns without clearing anything; it returns
            // nothing, so EnterDailyMap checks combat again itself. Out of combat it stops
            // automatic behaviour: the blackboard is erased, auto-mission and its flags are
            // cleared, queued goals are dropped, and queued and running actions are stopped.
            Scene worldScene = WorldState.activeScene;
            if (worldScene != null)
            {
                LocalPlayer local = worldScene.GetLocalPlayer();
                if (local != null && local.props != null)
                {
                    if (local.props.IsInCombatState())
                    {
                        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.Battle_BattlingTip));
                        return;
                    }

                    PlayerController lpCtrl = WorldState.activeScene.GetLocalPlayerController() as PlayerController;
                    PelnoTra.PlayerBT.Blackboard bb = lpCtrl.blackboard;
                    bb.EraseAll();
                    bb.IsAutoMiss = false;
                    bb.QueSubGole.Clear();
                    bb.Clean_AllAutoMissFlag();
                    
                    ActionCmdController cmdController = local.actionCmdController;
                    cmdController.Clear();
                    if (cmdController.IsActionExecuting())
                        cmdController.StopAction();
                }
            }
        }
        void SendEnterCopyMessage(uint mapid)
        {
            C2S_ChangeMap msg = new C2S_ChangeMap();
            msg.m_mapId = mapid;
            // Every copy entry asks for the same named start waypoint.
            msg.m_waypointName = "StartPoint1";

            Networker.Instance.SendMessage(msg);
        }
        public void EnterCopy(uint mapId)
        {
            // Unlike NeedUpdateResource, a missing map or asset just returns without any prompt.
            Database.Mapsetting map = Database.Mapsetting.Get((int)mapId);
            if (map == null)
                return;
            if (ResourcePatch.CheckSceneAssetFile(map.GetLevelName()))
            {
                SendEnterCopyMessage(mapId);
            }
        }
        void EnterDailyMap(int dailyId)
        {
            // Sends the enter request when the map's asset is present, or when the type has no map
            // (-1). The NPC code is taken from the current NPC dialogue model.
            int mapId = GetMapIdByType((DailyType)dailyId);
            Database.Mapsetting map = Database.Mapsetting.Get(mapId);
            if ((map != null && ResourcePatch.CheckSceneAssetFile(map.GetLevelName())) || mapId == -1)
            {
                PreEnterMap();
                Scene curScene = WorldState.activeScene;
                LocalPlayer curLocal = curScene != null ? curScene.GetLocalPlayer() : null;
                // Repeats PreEnterMap's combat test, because PreEnterMap only shows its prompt and
                // cannot stop this method.
                if (curLocal != null && curLocal.props != null && curLocal.props.IsInCombatState())
                {
                    return;
                }

                U2GS_EnterActiveMap msg = new U2GS_EnterActiveMap();
                msg.m_activeID = (ushort)dailyId;
                msg.m_npcCode = NewMission.NewNpcDialoguePanel.m_model.NpcCode;
                Networker.Instance.SendMessage(msg);
            }
        }
        public int GetMapIdByType(DailyType type)
        {
            // Returns -1 when the type has no row or the row has no map table; otherwise picks
            // from that table with auto-adapt on.
            int map = -1;

            Database.DailyInterface di = Database.DailyInterface.Get((int)type);
            if (di != null && di.mapid != null)
            {
                map = GetMapIdByLpLevel(di.mapid, true);
            }

            return map;
        }

        /// <summary>
        /// 根据LP转生和等级获取地图ID
        /// </summary>
        /// <param name="idTable"></param>
        /// <returns></returns>
        public static int GetMapIdByLpLevel(DataTable idTable, bool bAutoAdapt = false)
        {
            int mapId = -1;
            // The level is rounded down to a multiple of ten: 47 / 10 = 4, then times 10 gives 40.
            // Example with rows (30,a), (40,b), (50,c): auto-adapt gives b because row 50 is
            // skipped, and an exact match also gives b. At level 25 the exact search finds no row
            // 20 and returns -1.
            int lpLevel = LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Level) / 10;
            int iBeautoAdaptLv = 0;

            lpLevel = lpLevel * 10;
            for (int j = 0; j < idTable.GetArrayCount(); j++)
            {
                DataTable levelValue = idTable.GetTable(j);
                // Empty or missing rows are skipped; each row holds a level key followed by a map
                // id.
                if(levelValue == null || levelValue.GetArrayCount() <= 0)
                    continue;
                // A key of -1 overwrites mapId in any mode, and later rows can overwrite it again.
                if (levelValue.GetInteger(0) == -1) // 不分等级生成的固定值
                {
                    mapId = levelValue.GetInteger(1);
                }
                else if (bAutoAdapt)
                {
                    // iBeautoAdaptLv stays 0, so any row with a positive key at or below the
                    // rounded level matches and the last such row in table order wins.
                    if (levelValue.GetInteger(0) <= lpLevel && iBeautoAdaptLv < levelValue.GetInteger(0))
                    {
                        mapId = levelValue.GetInteger(1);
                    }
                }
                else if (levelValue.GetInteger(0) == lpLevel)
                {
                    mapId = levelValue.GetInteger(1);
                    break;
                }
            }
            return mapId;
        }

        public int GetMapEnterCount(int mapId, int type = 1)
        {
            // Returns the last entry with the given type and map id, or 0 when none exists; type
            // defaults to 1.
            uint count = 0;
            for (int i = 0; i < m_remainCountStore.Count; i++)
            {
                if (m_remainCountStore[i].m_dailyType == type
                    && m_remainCountStore[i].m_dailyID == mapId)
                {
                    count = m_remainCountStore[i].m_dailyValue;
                }
            }
            return (int)count;
        }

        /// <summary>
        /// 获取日常次数
        /// </summary>
        /// <param name="type"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public int GetDailyCounter(TDailyCounter type, int id)
        {
            // Returns the first entry matching both type and id, or 0 when none exists.
            var data = m_remainCountStore != null ? m_remainCountStore.Find(r => r.m_dailyType == (int)type && r.m_dailyID == id) : null;
            return data != null ? (int)data.m_dailyValue : 0;
        }

        /// <summary>
        /// 获取次数
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public int GetMapEnterCountByType(DailyType type)
        {
            int count = 0;
            switch (type)
            {
                case DailyType.Daily_3:
                    {
                        // Capped at 15: a counter of 20 gives 15, and 7 stays 7.
                        count = Time_DailyCount <= 15 ? Time_DailyCount : 15;
                    }
                    break;
                case DailyType.Daily_10:
                    {
                        // Capped at 1, so any recorded entry counts as one use.
                        count = m_guardSkyCity <= 1 ? m_guardSkyCity : 1;
                    }
                    break;
                default:
                    {
                        // All other types look up the type 1 entry for the map chosen by
                        // GetMapIdByType, which is -1 when the type has no map.
                        count = GetMapEnterCount(GetMapIdByType(type));
                    }
                    break;
            }
            return count;
        }

        public uint GetValue(DailyType type)
        {
            // Matches on type only and returns the first entry's value whatever its id; 0 when
            // absent.
            for (int i = 0; i < m_remainCountStore.Count; i++)
            {
                if (m_remainCountStore[i].m_dailyType == (uint)type)
                {
                    return m_remainCountStore[i].m_dailyValue;
                }
            }
            return 0;
        }


        public bool isInQA()
        {
            if(m_questions != null)
            {
                // True strictly after the prepare time and up to prepare plus answer time from the
                // set's start. Example with both at 300: diff 200 is preparing, 400 is answering,
                // 700 is neither.
                ulong time = GameTime.GetCurTime;
                ulong diff = time - m_questions.m_startTime;
                return (diff > m_qaPrepareTime && diff <= (m_qaTime + m_qaPrepareTime));
            }
            return false;
        }

        public bool isAnsweredAllQuestion()
        {
            // False with no question set; with an empty list it is true as soon as one exists.
            return m_questions != null && m_questions.m_questionList != null && m_questions.m_answerNum >= m_questions.m_questionList.Count;
        }

        public bool isInQAPrepare()
        {
            if(m_questions != null)
            {
                // True from the set's start up to and including the prepare time, so at exactly
                // 300 with the defaults it is still preparing, not answering.
                ulong time = GameTime.GetCurTime;
                ulong diff = time - m_questions.m_startTime;
                return ((diff >= 0) && (diff <= m_qaPrepareTime));
            }
            return false;
        }

        public void Update()
        {
            // Robots are ticked only while the auto-answer switch is on; otherwise they are left
            // untouched.
            bool isRobitAnswer = Singleton<GameSettingData>.Instance.isSwitchOn(GameSettingData.GameSettingType.PlayerBitVar_RobitAnswer);
            if(isRobitAnswer)
            {
                for(int i = 0; i < m_qaRobot.Count; i++)
                {
                    m_qaRobot[i].Update();
                }
            }
        }

        void OnNetMessage(GS2U_InitWildBossInfo msg)
        {
            // Replaces the whole cached list with the message's list.
            m_wildBossInfo = msg.m_infos;
        }

        void OnNetMessage(GS2U_NoticeWildBossDead msg)
        {
            // A death notice updates the refresh time of the cached boss on that map; unknown maps
            // are ignored, and the wild boss panel is updated only if DailyPanel is open.
            WildBossInfo info = GetWildBossInfoById(msg.m_info.m_mapID);
            if ( info != null )
            {
                info.m_refreshTime = msg.m_info.m_refreshTime;

                DailyPanel panel = Singleton<UIManager>.Instance.FindUISceneByType<DailyPanel>();

                if (panel != null && panel.m_wildBossPanel != null)
                {
                    panel.m_wildBossPanel.UpdateBossInfo(info);
                }
            }
 
        }

        void OnNetMessage(GS2U_NoticeWildBossTarget msg)
        {
            // The flag decides whether the target view is opened with the message or closed.
            if (msg.m_isShow)
            {
                WildBossTarget.OPen(msg);
            }
            else
            {
                WildBossTarget.Close();
            }
        }
        #region 护送
        void OnNetMessage(GS2U_ReturnEscortList msg)
        {
            // Fills the plunder panel from SinglePanelMgr only when it returns one.
            PlunderPanel rft = Singleton<SinglePanelMgr>.Instance.GetPlunderPanel;
            if (rft != null)
            {
                rft.SetData(msg);
            }
        }

        void OnNetMessage(GS2U_TriggerEventResult msg)
        {
            // Opens the egg reward panel with the event id narrowed to int.
            EggRewardPanel.Open((int)msg.m_eventID);
        }

        void OnNetMessage(GS2U_EscortResult msg)
        {
            EscortOverPanel.Open(msg);
        }

        void OnNetMessage(GS2U_TriggerEvent msg)
        {
            MainPanel mPanel = Singleton<UIManager>.Instance.FindUISceneByType<MainPanel>();
            if (mPanel != null)
            {
                // Turns on the egg tip button on the main panel's left side when MainPanel exists.
                mPanel.m_mainLeft.SetEggsTipsBtn(true);
            }
        }

        void OnNetMessage(GS2U_CurEscortType msg)
        {
            // Stores the escort type in the escort panel's static field, then opens BuyAttribute
            // with it.
            EscortBuyPanel.m_EscortType = msg.m_escortType;
            BuyAttribute.Open(false,EscortBuyPanel.m_EscortType);
        }

        void OnNetMessage(GS2U_ActivityMapRankData msg)
        {
            // Each rank data message opens the king war rank panel with it.
            KingWarWorldRankPanel.Open(msg);
        }
        void OnNetMessage(GS2U_MyRankingAndDamage msg)
        {
            KingWarWorldRankPanel rp = Singleton<UIManager>.Instance.FindUISceneByType<KingWarWorldRankPanel>();
            // Updates only an open rank panel; with none open the message is dropped.
            if (rp != null)
                rp.SetMyRankingAndDamage(msg);
        }

        void OnNetMessage(GS2U_MyKillNumber msg)
        {
            KingWarWorldRankPanel rp = Singleton<UIManager>.Instance.FindUISceneByType<KingWarWorldRankPanel>();
            if (rp != null)
                rp.SetMyKillNumber(msg);
        }

        void OnNetMessage(GS2U_DestinyStar msg)
        { 
            ForServantsPanel fServants = Singleton<UIManager>.Instance.FindUISceneByType<ForServantsPanel>();
            if (fServants != null)
            {
                fServants.SetDestinyStar(msg);
            }
        }

        void OnNetMessage(GS2U_LotteryMoney msg)
        {
            ForServantRewardPanel rewardPanel = Singleton<UIManager>.Instance.FindUISceneByType<ForServantRewardPanel>();
            // rewardPanel is tested in bool form; while that holds the money update is dropped,
            // and otherwise it goes to the servants panel from SinglePanelMgr.
            if (rewardPanel)
            {
                return;
            }

            ForServantsPanel fServants = Singleton<SinglePanelMgr>.Instance.GetForServantsPanel;
            if (fServants != null)
            {                
                fServants.SetLotteryMoney(msg);
            }
        }

        void OnNetMessage(GS2U_LotteryNote msg)
        {
            ForServantsPanel fServants = Singleton<UIManager>.Instance.FindUISceneByType<ForServantsPanel>();
            // The same note message goes to both the servants panel and the situation panel, each
            // only if open.
            if (fServants != null)
            {
                fServants.SetLotteryNote(msg);
            }

            ForServantsSituationPanel situationPanel = Singleton<UIManager>.Instance.FindUISceneByType<ForServantsSituationPanel>();
            if (situationPanel != null)
            {
                situationPanel.SetLotteryNote(msg);
            }
        }

        void OnNetMessage(GS2U_LotteryResult msg)
        {
            // Shows the lottery result only when the slave draw panel is open.
            SlaveDrawPanel slavePanel = Singleton<UIManager>.Instance.FindUISceneByType<SlaveDrawPanel>();
            if (slavePanel != null)
            {
                slavePanel.SetLotteryResult(msg);
            }
        }
        #endregion

        void OnNetMessage(GS2U_HDBattleOpenSurplusTime msg)
        {
            // Passes the remaining seconds to the guard sky city logic.
            Singleton<PanelLogicManager>.Instance.guardSkyCityLogic.SetRemainSeconds(msg.m_surplusTime);
        }

        public WildBossInfo GetWildBossInfoById(uint mapId)
        {
            // Returns the first cached boss on the map, or null when none matches or the list was
            // never received.
            WildBossInfo info = null;
            if (m_wildBossInfo != null)
            {
                for (int i = 0; i < m_wildBossInfo.Count; ++i)
                {
                    if (m_wildBossInfo[i].m_mapID == mapId)
                    {
                        info = m_wildBossInfo[i];
                        break;
                    }
                }
            }
            return info;
        }

        private void AddActivityState(GS2U_ActivityState msg)
        {
            // Creates 11 slots on first use, so activity ids 0 to 10 are kept and larger ids are
            // dropped. A slot already filled gets its map id and phase overwritten in place; an
            // empty slot stores the message itself.
            if(m_activityStateList == null)
            {
                m_activityStateList = new GS2U_ActivityState[11];
            }
            if(msg != null && m_activityStateList.Length > msg.m_activityID)
            {
                GS2U_ActivityState state = m_activityStateList[msg.m_activityID];
                if(state != null)
                {
                    state.m_mapID = msg.m_mapID;
                    state.m_phase = msg.m_phase;
                }
                else
                {
                    m_activityStateList[msg.m_activityID] = msg;
                }
            }
        }

        public GS2U_ActivityState GetActivityState(ActivityType type)
        {
            // Indexes the slots by the activity type's numeric value; returns null before any
            // state arrives or after a logout.
            GS2U_ActivityState state = null;
            int index = (int)type;
            if(m_activityStateList != null && m_activityStateList.Length > index)
            {
                state = m_activityStateList[index];
            }
            return state;
        }

        private void ClearActivityState()
        {
            m_activityStateList = null;
        }

        void OnNetMessage(GS2U_HDBattlePhase msg)
        {
            // Stage data and remaining time go to the cross-server stage panel's static setters.
            CrossServerStagePanel.SetStageData(msg);
        }

        void OnNetMessage(GS2U_HDBattleCD msg)
        {
            CrossServerStagePanel.SetRestTime(msg.m_time);
        }

        void OnNetMessage(GS2U_HDBattleExploits msg)
        {
            if(msg != null)
            {
                // The message type is cast to the exploit panel's rank state before the exploits
                // are passed on.
                CrossServerExploitPanel.SetRankInfo((CrossServerExploitPanel.RankState)msg.m_type, msg.m_exploits);
            }
        }

        void OnNetMessage(GS2U_CrosBattleExploits msg)
        {
            if (msg != null)
            {
                // Passes the rank list to the cross-server rank panel's static setter.
                CrossServerRankPanel.SetRankInfo(msg.m_ranks);
            }
        }

        /// <summary>
        /// 当前地图是否跨服战场
        /// </summary>
        /// <returns></returns>
        public static bool CurMapIsCrossBattle()
        {
            // Applies the cross-battle test to the active scene's map; false with no scene or an
            // unknown map.
            bool isInCrossBattle = false;
            Scene activeScene = WorldState.activeScene;
            if(activeScene != null)
            {
                Database.Mapsetting map = Database.Mapsetting.Get(activeScene.mapId);
                if(map != null && map.type == (byte)Database.TMapType.Instance && 
                    map.subtype == (byte)Database.TMapSubType.CrosBattlefield)
                {
                    isInCrossBattle = true;
                }
            }
            return isInCrossBattle;
        }
    }
}
