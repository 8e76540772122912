/*
 * Keeps the VIP level table, the VIP power table and the reward-claimed flags for the local
 * player. LoadData builds the level table from KnightedLevel config, where each level has an exp
 * threshold and a list of power grants, and copies the VipPower config into the power table. The
 * current level is never stored on its own: VipLevel recomputes it on each read from the player's
 * reputation property through CalLevel. Reward flags are added locally by bit index and later
 * overwritten by Any_UpdateBitVariant network messages, which the manager subscribes to in
 * Initialize and releases in Uninitialize.
 */
using Common;
using Database;
using PelnoTra;
using Locale;
using Network;
using Network.Messages;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Common
{
    /// <summary>
    /// One row of the level table, built by InitVipLevelInfo: exp is the threshold to reach this
    /// level, levelUpExp is the next level's threshold or -1 for the highest level, and data is the
    /// KnightedLevel record whose power list GetPowerLevel and FindLevelByPower read.
    /// </summary>
    public class VipLevelInfo
    {
        public int level;
        public int exp;
        public int levelUpExp;
        public string txt;
        public KnightedLevel data;
    }

    public class VipManager : Singleton<VipManager>
    {
        private NetMessageReg m_msgReg;

        /// <summary>
        /// Outer key is a VipPower config key; the inner dictionary is keyed by the level that
        /// GetPower(id, level) looks up.
        /// </summary>
        public Dictionary<int, Dictionary<int, VipPower>> m_powerInfoStore = new Dictionary<int, Dictionary<int, VipPower>>();
        private Dictionary<int, VipLevelInfo> m_levelInfoStore = new Dictionary<int, VipLevelInfo>();
        /// <summary>
        /// Flags are matched by m_bitIndex. Only AddRewardFlag adds entries, so network updates can
        /// change only indices already added here.
        /// </summary>
        private List<SwitchVariantInfo> m_rewardFlagList = new List<SwitchVariantInfo>();

        private int m_vipLevel =-1;
        public int VipLevel
        {
            // Recomputed on every read, so it follows reputation changes without any event; with
            // no props the reputation counts as 0.
            get
            {

                RolePropertyComponent props = LPersistentData.props;
                int rel = (props != null) ? props.GetBaseProp<int>(RolebaseAttribute.PriProp_Reputation) : 0;
                m_vipLevel = CalLevel(rel);
                return m_vipLevel;
            }
        }


        public override void Initialize()
        {
            // The registration is kept in m_msgReg so that Uninitialize can dispose it.
            m_msgReg = new NetMessageReg(new KeyValuePair<MessageType, NetMessageHandler>[]
			{
				NetMessageReg.Bind<Any_UpdateBitVariant>(OnNetMessage)
			});

            LoadData();
        }

        protected override void OnReset()
        {
            // Both stores must be emptied before reloading because InitVipPowerInfo uses Add,
            // which throws on a key that is already present. The reward flags are not cleared
            // here.
            m_levelInfoStore.Clear();
            m_powerInfoStore.Clear();
            LoadData();
        }

        public override void Uninitialize()
        {
            // The null check and reset make a second Uninitialize call do nothing.
            if (m_msgReg != null)
            {
                m_msgReg.Dispose();
                m_msgReg = null;
            }

        }

        /// <summary>
        /// Upsert by bit index: an existing entry is updated in place; otherwise a new one is
        /// appended.
        /// </summary>
        public void AddRewardFlag(uint index, bool flag)
        {
            SwitchVariantInfo info = null;
            for (int i = 0; i < m_rewardFlagList.Count; i++)
            {
                if (m_rewardFlagList[i].m_bitIndex == index)
                {
                    info = m_rewardFlagList[i];
                    break;
                }
            }

            if (info == null)
            {
                info = new SwitchVariantInfo();
                info.m_bitIndex = index;
                m_rewardFlagList.Add(info);
            }

            info.m_bitValue = flag;
        }

        /// <summary>
        /// Each incoming variant updates the first entry with the same bit index. Indices that were
        /// never added through AddRewardFlag are dropped.
        /// </summary>
        private void OnNetMessage(Any_UpdateBitVariant msg)
        {
            for (int i = 0; i < msg.m_updateVariantList.Count; i++)
            {
                SwitchVariantInfo info = msg.m_updateVariantList[i];
                for (int j = 0; j < m_rewardFlagList.Count; j++)
                {
                    if (m_rewardFlagList[j].m_bitIndex == info.m_bitIndex)
                    {
                        m_rewardFlagList[j].m_bitValue = info.m_bitValue;
                        break;
                    }
                }
            }
        }

        public bool IsRewarded(int level)
        {
            bool ret = false;
            if (m_rewardFlagList != null)
            {
                // The bit index is a fixed base plus level − 1, so level 1 uses the base and level
                // 2 the next index. A level with no registered flag reads as not rewarded.
                GameSettingData.GameSettingType type = (GameSettingData.GameSettingType)(1936096 + level - 1);
                for (int i = 0; i < m_rewardFlagList.Count; i++)
                {
                    SwitchVariantInfo info = m_rewardFlagList[i];
                    if (info.m_bitIndex == (uint)(int)type)
                    {
                        ret = info.m_bitValue;
                        break;
                    }
                }
            }
            return ret;
        }

        private void LoadData()
        {
            InitVipLevelInfo();
            InitVipPowerInfo();
        }


        /// <summary>
        /// Merges the power grants of levels 1 through level into id → highest granted level. For
        /// example, if level 1 grants power 5 at level 1 and level 2 grants power 5 at level 2,
        /// GetPowerLevel(2) returns {5: 2}.
        /// </summary>
        public Dictionary<int, int> GetPowerLevel(int level)
        {
            VipLevelInfo vipLvInfo = null;
            Dictionary<int, int> ret = new Dictionary<int, int>();

            // The loop starts at 1, so a level-0 row never contributes. Levels absent from the
            // store are skipped.
            for (int j = 1; j <= level; j++)
            {
                if (m_levelInfoStore.TryGetValue(j, out vipLvInfo))
                {
                    KnightedLevel.Power[] plist = vipLvInfo.data.power;
                    KnightedLevel.Power p = null;

                    for (int i = 0; plist != null && i < plist.Length; i++)
                    {
                        p = plist[i];

                        if (ret.ContainsKey(p.id))
                        {
                            ret[p.id] = Math.Max(p.level, ret[p.id]);
                        }
                        else
                        {
                            ret.Add(p.id, p.level);
                        }
                    }
                }
            }


            return ret;
        }

        public Dictionary<int, VipPower> GetPower(int id)
        {
            Dictionary<int, VipPower> ret = null;

            m_powerInfoStore.TryGetValue(id, out ret);

            return ret;
        }

        /// <summary>
        /// Scans every power group and returns the first VipPower whose param2 equals type, or null
        /// if none matches. The order of the scan follows dictionary enumeration.
        /// </summary>
        public VipPower GetDailyRelatedPower(int type)
        {
            foreach (KeyValuePair<int, Dictionary<int, VipPower>> p in m_powerInfoStore)
            {
                foreach (KeyValuePair<int, VipPower> p2 in p.Value)
                {
                    if (p2.Value.param2 == type)
                    {
                        return p2.Value;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns null if either the power id or the level is missing.
        /// </summary>
        public VipPower GetPower(int id, int level)
        {
            VipPower ret = null;

            Dictionary<int, VipPower> store = GetPower(id);

            if (store != null)
            {
                store.TryGetValue(level, out ret);
            }

            return ret;
        }

        /// <summary>
        /// Keeps the level of the last row, in enumeration order, whose threshold is at or below
        /// exp; with no match the result is 0. For example, with thresholds 0, 100 and 300 for
        /// levels 0, 1 and 2, an exp of 150 gives 1.
        /// </summary>
        private int CalLevel(int exp)
        {
            int level = 0;
            VipLevelInfo vipLvInfo = null;
            foreach (KeyValuePair<int, VipLevelInfo> p in m_levelInfoStore)
            {
                vipLvInfo = p.Value;
                if (exp >= p.Value.exp)
                {
                    level = p.Value.level;
                }
            }

            return level;
        }

        /// <summary>
        /// Returns the level key whose power list contains this id at this power level, or -1. The
        /// break leaves only the inner loop, so if several levels match, the last one enumerated
        /// wins.
        /// </summary>
        public int FindLevelByPower(int id, int level)
        {
            int ret = -1;
            foreach (KeyValuePair<int, VipLevelInfo> p in m_levelInfoStore)
            {
                KnightedLevel.Power[] plist = p.Value.data.power;
                KnightedLevel.Power p2 = null;

                for (int i = 0; plist != null && i < plist.Length; i++)
                {
                    p2 = plist[i];
                    if (p2.id == id && p2.level == level)
                    {
                        ret = p.Key;

                        break;
                    }
                }
            }

            return ret;
        }

        public VipLevelInfo GetLevelInfoByExp(int exp)
        {

            VipLevelInfo ret = null;
            int level = CalLevel(exp);
            // Unlike GetLevelInfo this uses the indexer, so a computed level that is not a key
            // throws KeyNotFoundException; an empty store makes CalLevel return 0 and hits this
            // case.
            ret = m_levelInfoStore[level];
            return ret;
        }

        public VipLevelInfo GetLevelInfo(int level)
        {
            VipLevelInfo ret = null;
            m_levelInfoStore.TryGetValue(level, out ret);

            return ret;
        }

        public int GetLevelInfoCount()
        {
            // One less than the number of rows; for example, rows for levels 0 through 10 give 10.
            int count = m_levelInfoStore.Count - 1;
            return count;
        }
        public VipLevelInfo GetCurrentLevelInfo()
        {
            VipLevelInfo ret = null;

            // Goes through VipLevel, so this also recomputes the level from reputation.
            m_levelInfoStore.TryGetValue(this.VipLevel, out ret);

            return ret;
        }

        /// <summary>
        /// The keys are sorted so that each row's levelUpExp can be read from the next key. Config
        /// entries that return null are skipped, but they can still act as the "next" entry, which
        /// then gives -1.
        /// </summary>
        private void InitVipLevelInfo()
        {
            List<int> allKnighted = KnightedLevel.GetKeys(false);
            allKnighted.Sort();

            for (int i = 0; i < allKnighted.Count; i++)
            {
                if (!m_levelInfoStore.ContainsKey(allKnighted[i]))
                {
                    KnightedLevel first = KnightedLevel.Get(allKnighted[i]);

                    if (first == null)
                    {
                        continue;
                    }

                    KnightedLevel second = null;

                    if (i + 1 != allKnighted.Count)
                    {
                        second = KnightedLevel.Get(allKnighted[i + 1]);
                    }

                    VipLevelInfo vi = new VipLevelInfo();
                    // Key -1 is stored as level 0.
                    vi.level = allKnighted[i] != -1 ? allKnighted[i] : 0;
                    vi.exp = first.exp;
                    vi.txt = first.txt;
                    // With keys 1 and 2 at thresholds 100 and 300, level 1 gets levelUpExp 300 and
                    // the last level gets -1.
                    vi.levelUpExp = second != null ? second.exp : -1;
                    vi.data = first;

                    // When both -1 and 0 exist, -1 sorts first and takes slot 0, so the later row
                    // is dropped.
                    if (!m_levelInfoStore.ContainsKey(vi.level))
                    {
                        m_levelInfoStore.Add(vi.level, vi);
                    }
                }
            }
        }

        private void InitVipPowerInfo()
        {
            // Sorting only fixes the insertion order. Null config entries are left out of the
            // store.
            List<int> allPower = VipPower.GetKeys(false);
            allPower.Sort();

            for (int i = 0; i < allPower.Count; i++)
            {
                Dictionary<int, VipPower> one = VipPower.Get(allPower[i]);
                if (one != null)
                {
                    m_powerInfoStore.Add(allPower[i], one);
                }
            }
        }
    }
}
