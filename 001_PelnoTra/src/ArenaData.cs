/*
 * Holds client-side arena ladder data built from server messages. This covers the local player's
 * status, the challenge targets and the king list, each stored as PlayerArenaInfo pairs of base
 * info and arena status. SetChallengePlayerArenaInfos and SetKingPlayerArenaInfos empty their
 * list, localize incoming names on the message itself, sort the entries by ascending rank and
 * convert each one. Challenge targets also receive an extra-reward text, looked up in a
 * rank-to-reward map expanded from the Ladder_1v1_reward table. The most recently constructed
 * ArenaData is reachable through the static Instance, which myRank reads.
 */
using System;
using System.Collections.Generic;
using Common;
using CommonHelper = Common.CommonHelper;
using Network.Messages;

public class ArenaData
{
    /// <summary>
    /// Identity and equipment of one player. Unless set otherwise, m_hpPC starts at 100 and
    /// m_isOnline at true.
    /// </summary>
    public class PlayerCommonBaseInfoFor
    {
        public ulong m_playerID;
        public ulong m_code;
        public UInt16 m_level;
        public SByte m_career;
        public ulong m_force;
        public byte m_hpPC = 100;
        private string _playerName = string.Empty;
        /// <summary>
        /// The setter stores Database.ServerStrings.Localize of the value. Callers therefore pass
        /// the server string, and reads return the localized result.
        /// </summary>
        public string m_playerName
        {
            get { return _playerName; }
            set
            {
                _playerName = Database.ServerStrings.Localize(value);
            }
        }
        public List<PlayerEquip> m_equipIDList;
        public List<PlayerEquipLevel> m_equipLevelList;

        public bool m_isOnline = true;

        public PlayerCommonBaseInfoFor() { }
        /// <summary>
        /// code arrives as a uint and is widened into the ulong m_code. The name goes through the
        /// localizing setter.
        /// </summary>
        public PlayerCommonBaseInfoFor(ulong playerID, string playerName, SByte career, UInt16 level, List<PlayerEquip> equipIDList = null, List<PlayerEquipLevel> equipLevelList = null, uint code = 0, ulong force = 0, byte hpPC = 100, bool isOnline = true)
        {
            m_playerID = playerID;
            m_code = code;
            m_level = level;
            m_career = career;
            m_force = force;
            m_hpPC = hpPC;
            m_playerName = playerName;
            m_isOnline = isOnline;
            m_equipIDList = equipIDList;
            m_equipLevelList = equipLevelList;
        }

        /// <summary>
        /// Copies only the role ID, player code, career and the two equipment lists. Name, level,
        /// force, HP percent and online flag keep their current values. The lists are assigned by
        /// reference, so later changes to the message's lists show through here.
        /// </summary>
        public void SetData(GS2U_SendPropList props)
        {
            m_playerID = props.m_roleID;
            m_code = props.m_playerCode;
            m_career = props.m_career;
            m_equipIDList = props.m_equipIDList;
            m_equipLevelList = props.m_equipLevelList;
        }

    }

    /// <summary>
    /// Arena figures for one player. Which fields are filled depends on the source: SetMyArenaInfo
    /// sets the self block, SetChallengePlayerInfo only rank, battle value and the appended text,
    /// and SetKingPlayerInfo rank and worship count.
    /// </summary>
    public class PlayerArenaStatus
    {
        public uint m_arenaRank;
        public uint m_arenaBattleValue;
        public uint m_arenaTotalExploit;
        public UInt16 m_arenaCurChallengeCount;
        public UInt16 m_arenaMaxChallengeCount;
        public Byte m_arenaChallengeCostMoneyType;
        public uint m_arenaChallengeMoneyCost;
        public uint m_arenaRewardTime;  
        public UInt16 m_arenaCurComboWin;
        public UInt16 m_arenaMaxComboWin;
        public uint m_arenaTotalWin;
        public uint m_arenaExploit;

        public string m_arenaAppendMsg; //额外信息 字段

        public String m_arenaHonour; //称号

        public uint m_kingWorshipCount;  //膜拜次数

        public PlayerArenaStatus() { }
        /// <summary>
        /// Fields that are not parameters stay at zero or null: max challenge count, cost type and
        /// amount, max combo win and the appended message.
        /// </summary>
        public PlayerArenaStatus(uint arenaRank, uint arenaBattleValue, UInt16 arenaChallengeCount, uint arenaRewardTime, UInt16 arenaComboWin, uint arenaExploit, uint arenaTotalExploit, uint arenaTotalWin, uint kingWorshipCount,
        String arenaHonour = null)
        {
            m_arenaRank = arenaRank;
            m_arenaCurChallengeCount = arenaChallengeCount;
            m_arenaRewardTime = arenaRewardTime;
            m_arenaBattleValue = arenaBattleValue;
            m_arenaCurComboWin = arenaComboWin;
            m_arenaExploit = arenaExploit;
            m_arenaTotalExploit = arenaTotalExploit;
            m_arenaTotalWin = arenaTotalWin;
            m_arenaHonour = arenaHonour;
            m_kingWorshipCount = kingWorshipCount;
        }

    }

    public class PlayerArenaInfo
    {
        public PlayerCommonBaseInfoFor m_playerCommonBaseInfo = new PlayerCommonBaseInfoFor();
		public PlayerArenaStatus m_playerArenaStatus = new PlayerArenaStatus();

        /// <summary>
        /// The field initializers already create both parts. The checks keep the guarantee that
        /// callers can write into m_playerCommonBaseInfo and m_playerArenaStatus without testing
        /// for null.
        /// </summary>
        public static PlayerArenaInfo Create()
        {
            PlayerArenaInfo info = new PlayerArenaInfo();
            if (info.m_playerCommonBaseInfo == null)
            {
                info.m_playerCommonBaseInfo = new PlayerCommonBaseInfoFor();
            }
            if (info.m_playerArenaStatus == null)
            {
                info.m_playerArenaStatus = new PlayerArenaStatus();
            }
            return info;
        }
    }

    /// <summary>
    /// m_expiredTime is 0 when no expiry time is given.
    /// </summary>
    public class ArenaEventInfo
    {
        public string m_eventName;
        public ulong m_expiredTime;
        public ArenaEventInfo(string eventName, ulong expiredTime = 0)
        {
            m_eventName = eventName;
            m_expiredTime = expiredTime;
        }
    }

    public PlayerArenaInfo m_localPlayerArenaInfo;
    public List<PlayerArenaInfo> m_challengePlayerArenaInfos;
    public List<PlayerArenaInfo> m_kingPlayerArenaInfos;
    /// <summary>
    /// Each constructor call overwrites this, so it refers to the most recently created ArenaData.
    /// </summary>
    public static ArenaData Instance;
    public ArenaData()
    {
        Instance = this;
    }

    //key: rank 
    private CommonHelper.ContainerUtils.DictionaryOptimised_NormalType<int, int> m_extraReward = new CommonHelper.ContainerUtils.DictionaryOptimised_NormalType<int, int>();
    /// <summary>
    /// Expands each Ladder_1v1_reward row into one map entry per rank. The row key is the first
    /// rank of a band and m_rank_end is the last. For example, key 4 with m_rank_end 6 and
    /// m_extraReward 30 adds 4→30, 5→30 and 6→30. A row adds nothing when its reward is 0 or less,
    /// or when its end rank is below its key.
    /// </summary>
    void InitCacheExtraRewardData()
    {
        if (m_extraReward == null)
        {
            m_extraReward = new CommonHelper.ContainerUtils.DictionaryOptimised_NormalType<int, int>();
        }
        List<int> ladderRewards = Database.Ladder_1v1_reward.GetKeys(false);
        if (ladderRewards != null)
        {
            for (int i = 0; i < ladderRewards.Count; i++)
            {
                int lv_ID = ladderRewards[i];
                Database.Ladder_1v1_reward lv_dbdata = Database.Ladder_1v1_reward.Get(lv_ID);
                if (lv_dbdata != null)
                {
                    Database.Ladder_1v1_reward.RewardLevelInfo rewardInfo = lv_dbdata.GetInfo();
                    if (rewardInfo != null)
                    {
                        int extraReward = rewardInfo.m_extraReward;
                        if (extraReward > 0)
                        {
                            for (int max = rewardInfo.m_rank_end, rank = lv_ID; rank <= max; rank++)
                            {
                                m_extraReward.Add(rank, extraReward);
                            }
                        }
                    }
                }
            }
        }
    }


    /// <summary>
    /// True while an ArenaChallengingPanel is found among the UI manager's scenes.
    /// </summary>
    public static bool isInArena
    {
        get
        {
            return Singleton<Common.UIManager>.Instance.FindUISceneByType<ArenaChallengingPanel>() != null;
        }
    }

    /// <summary>
    /// The list is emptied before anything else, so a null message, or one without targets, leaves
    /// it empty. Self info is applied only when the message carries it.
    /// </summary>
    public void SetChallengePlayerArenaInfos(GS2U_LadderTargetList ladderTargetList)
    {
        if (m_challengePlayerArenaInfos == null)
        {
            m_challengePlayerArenaInfos = new List<PlayerArenaInfo>(); 
        }
        else
        {
            m_challengePlayerArenaInfos.Clear();
        }
        if (ladderTargetList != null)
        {
            if (ladderTargetList.m_targets != null)
            {
                for (int i = 0; i < ladderTargetList.m_targets.Count; i++)
                {
                    // Names are replaced in place on the message's target objects, so the caller's
                    // message is changed as well.
                    ladderTargetList.m_targets[i].m_name = Database.ServerStrings.Localize(ladderTargetList.m_targets[i].m_name);
                }
            }
            SelfBattleInfo selfBattleInfo = ladderTargetList.m_selfInfo;
            if (selfBattleInfo != null)
            {
                SetMyArenaInfo(selfBattleInfo);
            }
            List<LadderTargetInfo> tagInfos = ladderTargetList.m_targets;
            if (tagInfos != null && tagInfos.Count > 0)
            {
                SetChallengePlayerInfos(tagInfos);
            }
        }
    }

    public void SetKingPlayerArenaInfos(GS2U_ReturnKingList returnKingList)
    {
        if (m_kingPlayerArenaInfos == null)
        {
            m_kingPlayerArenaInfos = new List<PlayerArenaInfo>();
        }
        else
        {
            m_kingPlayerArenaInfos.Clear();
        }
        // The king list is refilled only from a non-empty message. Otherwise it stays empty.
        if (returnKingList != null && returnKingList.m_kings != null && returnKingList.m_kings.Count > 0)
        {
            for (int i = 0; i < returnKingList.m_kings.Count; i++)
            {
                returnKingList.m_kings[i].m_roleName = Database.ServerStrings.Localize(returnKingList.m_kings[i].m_roleName);
            }
            SetKingPlayerInfos(returnKingList.m_kings);
        }
    }

    /// <summary>
    /// Each call replaces m_localPlayerArenaInfo with a fresh object and fills only its arena
    /// status, leaving the base info at its defaults. m_exploit goes into the total exploit,
    /// m_exploitValue into m_arenaExploit, and m_surplusSec into m_arenaRewardTime.
    /// </summary>
    void SetMyArenaInfo(SelfBattleInfo selfBattleInfo)
    {
        if (selfBattleInfo != null)
        {
            m_localPlayerArenaInfo = PlayerArenaInfo.Create();
            m_localPlayerArenaInfo.m_playerArenaStatus.m_arenaRank = selfBattleInfo.m_ranksort;
            m_localPlayerArenaInfo.m_playerArenaStatus.m_arenaBattleValue = selfBattleInfo.m_fightingCapacity;
            m_localPlayerArenaInfo.m_playerArenaStatus.m_arenaTotalExploit = selfBattleInfo.m_exploit;

            m_localPlayerArenaInfo.m_playerArenaStatus.m_arenaCurChallengeCount = selfBattleInfo.m_cur_ChallengeTimes;
            m_localPlayerArenaInfo.m_playerArenaStatus.m_arenaMaxChallengeCount =  selfBattleInfo.m_max_ChallengeTimes;
            m_localPlayerArenaInfo.m_playerArenaStatus.m_arenaChallengeCostMoneyType = selfBattleInfo.m_moneyType;
            m_localPlayerArenaInfo.m_playerArenaStatus.m_arenaChallengeMoneyCost = selfBattleInfo.m_money;
            m_localPlayerArenaInfo.m_playerArenaStatus.m_arenaCurComboWin = selfBattleInfo.m_cur_win;
            m_localPlayerArenaInfo.m_playerArenaStatus.m_arenaMaxComboWin = selfBattleInfo.m_max_win;
            m_localPlayerArenaInfo.m_playerArenaStatus.m_arenaTotalWin = selfBattleInfo.m_win_times;
            m_localPlayerArenaInfo.m_playerArenaStatus.m_arenaRewardTime = selfBattleInfo.m_surplusSec;
            m_localPlayerArenaInfo.m_playerArenaStatus.m_arenaExploit = selfBattleInfo.m_exploitValue;

        }
    }

    /// <summary>
    /// Returns 0 when no ArenaData exists or no self info has been received yet.
    /// </summary>
    public static uint myRank
    {
        get
        {
            var data = Instance;
            if(data != null && data.m_localPlayerArenaInfo != null && data.m_localPlayerArenaInfo.m_playerArenaStatus != null)
            {
                return data.m_localPlayerArenaInfo.m_playerArenaStatus.m_arenaRank;
            }
            return 0;
        }
    }

    /// <summary>
    /// Sorts the message's list in place by ascending m_ranksort. Null entries compare equal to
    /// anything, and List.Sort is unstable, so entries with equal ranks may change order.
    /// m_challengePlayerArenaInfos must already be non-null, which SetChallengePlayerArenaInfos
    /// ensures.
    /// </summary>
    void SetChallengePlayerInfos(List<LadderTargetInfo> tagInfos)
    {
        if (tagInfos != null && tagInfos.Count > 0)
        {
            tagInfos.Sort((_a, _b) =>
            {
                if(_a != null && _b != null)
                {
                    if(_a.m_ranksort < _b.m_ranksort)
                    {
                        return -1;
                    }
                    if (_a.m_ranksort > _b.m_ranksort)
                    {
                        return 1;
                    }
                }
                return 0;
            });
            for (int kk = 0; kk < tagInfos.Count; kk++)
            { 
                LadderTargetInfo lTargetInfo = tagInfos[kk];
                if (lTargetInfo != null)
                {
                    m_challengePlayerArenaInfos.Add(SetChallengePlayerInfo(lTargetInfo));
                }
            }
        }
    }

    /// <summary>
    /// InitCacheExtraRewardData is called for every target before the reward lookup. The result
    /// holds ID, name, level, career, rank and battle value. A null target yields null, which the
    /// caller never adds.
    /// </summary>
    PlayerArenaInfo SetChallengePlayerInfo(LadderTargetInfo tagInfo)
    {
        if (tagInfo != null)
        {
            InitCacheExtraRewardData();
            PlayerArenaInfo playerArenaInfo = PlayerArenaInfo.Create();
            playerArenaInfo.m_playerCommonBaseInfo.m_playerID = tagInfo.m_roleID;
            playerArenaInfo.m_playerCommonBaseInfo.m_playerName = tagInfo.m_name;
            playerArenaInfo.m_playerCommonBaseInfo.m_level = tagInfo.m_level;
            playerArenaInfo.m_playerCommonBaseInfo.m_career = tagInfo.m_career;
			playerArenaInfo.m_playerArenaStatus.m_arenaRank = tagInfo.m_ranksort;
			playerArenaInfo.m_playerArenaStatus.m_arenaBattleValue = tagInfo.m_fightingCapacity;

            if (m_extraReward != null)
            {
                int library_id = 0;
                // A rank with no entry leaves m_arenaAppendMsg null. Otherwise the mapped value,
                // for example 30 for rank 5, is formatted into the Arena_extra_exploit_des text.
                if(m_extraReward.TryGetValue((int)tagInfo.m_ranksort, out library_id))
                {
                    playerArenaInfo.m_playerArenaStatus.m_arenaAppendMsg = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.Arena_extra_exploit_des), library_id);
                }
            }
            return playerArenaInfo;
        }
        return null;
    }

    /// <summary>
    /// Assumes a non-null list and an initialized m_kingPlayerArenaInfos, both of which
    /// SetKingPlayerArenaInfos guarantees. Kings are ordered by ascending m_ranksort, the same as
    /// challenge targets.
    /// </summary>
    void SetKingPlayerInfos(List<KingRole> tagInfos)
    {
        tagInfos.Sort((_a, _b) =>
        {
            if (_a != null && _b != null)
            {
                if (_a.m_ranksort < _b.m_ranksort)
                {
                    return -1;
                }
                if (_a.m_ranksort > _b.m_ranksort)
                {
                    return 1;
                }
            }
            return 0;
        });
        for (int kk = 0; kk < tagInfos.Count; kk++)
        {
            KingRole lTargetInfo = tagInfos[kk];
            if (lTargetInfo != null)
            {
                m_kingPlayerArenaInfos.Add(SetKingPlayerInfo(lTargetInfo));
            }
        }
    }

    /// <summary>
    /// King entries have no level or battle value. Only ID, localized name, career, rank and
    /// worship count are set.
    /// </summary>
    PlayerArenaInfo SetKingPlayerInfo(KingRole tagInfo)
    {
        if (tagInfo != null)
        {
            PlayerArenaInfo playerArenaInfo = PlayerArenaInfo.Create();
            playerArenaInfo.m_playerCommonBaseInfo.m_playerID = tagInfo.m_roleID;
            playerArenaInfo.m_playerCommonBaseInfo.m_playerName = tagInfo.m_roleName;
            playerArenaInfo.m_playerCommonBaseInfo.m_career = tagInfo.m_career;
            playerArenaInfo.m_playerArenaStatus.m_arenaRank = tagInfo.m_ranksort;
            playerArenaInfo.m_playerArenaStatus.m_kingWorshipCount = tagInfo.m_worshipTimes;

            return playerArenaInfo;
        }
        return null;
    }

    public enum ArenaDailyCountType
    {
        Daily_KingWorship = 1
    }
}
