/*
 * Gives typed, cached access to the "guide" Lua dataset, keyed by int, plus a second index that
 * groups guide ids by their trigger value. Rows reach m_idCache through Get or CacheAll, both of
 * which build them with ReadOne. CacheByTrigger walks every key, calls Get for each one and fills
 * m_dicCachedIdByTrigger, which the trigger lookups read. Only CacheByTrigger and ClearCacheEx
 * clear that index; ClearCache and Reload leave it alone. CacheByTrigger must therefore run before
 * trigger queries return anything, and again after a reload.
 */
using Common;
using Common.Collections.Generic.Lit;
using System;
using System.Collections.Generic;
using UniLua;
using UniLuax;

namespace Database
{
    public class Guide
    {
        private int m_id;
        private const string DBName = "guide";
        private int m_colse;
        private int m_finish_parameter;
        private int m_finish_type;
        private int m_guidetype;
        private string m_help_text2 = string.Empty;
        private int m_next;
        private int m_parameter_1;
        private string m_parameter_3 = string.Empty;
        private string m_parameter_4 = string.Empty;
        private string m_parameter_5 = string.Empty;
        private int m_pull_over;
        private int m_time;
        private int m_trigger;
        private int m_UiAndItem;
        private static List<int> m_ids;
        private static Common.Collections.Generic.Lit.Dictionary<int, Guide> m_idCache;
        /// <summary>
        /// The values line up with the int trigger column, from None at 0 through EnterPlane at 6.
        /// The alias names share those numbers, so LevelUp and LevelUpTo both look up trigger 3.
        /// </summary>
        public enum Triggertype
        {
            None,
            CompleteMiss,
            AcceptMiss,
            LevelUpTo,
            AfterSomeGuide,
            ClearCornerMark,
            EnterPlane,
            /// <summary>
            /// The names GuideManager uses for the triggers above.
            /// </summary>
            LevelUp = LevelUpTo,
            EnterPlaneOrInstance = EnterPlane,
            CompleteMission = CompleteMiss,
            AcceptMission = AcceptMiss,
        }

        /// <summary>
        /// Maps a trigger value to the ids of every guide row that has that trigger, in the order
        /// GetKeys returned them. It stays empty until CacheByTrigger runs.
        /// </summary>
        private static System.Collections.Generic.Dictionary<int, List<int>> m_dicCachedIdByTrigger;

        public Guide()
        {
        }

        /// <summary>
        /// The trigger index is created empty here and is filled only by CacheByTrigger. The
        /// dataset is marked auto-loaded only when the load succeeds.
        /// </summary>
        static Guide()
        {
            m_dicCachedIdByTrigger = new System.Collections.Generic.Dictionary<int, List<int>>();
            m_ids = null;
            m_idCache = new Common.Collections.Generic.Lit.Dictionary<int, Guide>();
            if (LuaDatabase.sharedInstance.Load(DBName))
            {
                DBLoadedItems.MarkAutoLoaded(DBName, typeof(Guide));
            }
        }

        public int id
        {
            get
            {
                return this.m_id;
            }
        }

        public int colse
        {
            get
            {
                return this.m_colse;
            }
        }

        public int finish_parameter
        {
            get
            {
                return this.m_finish_parameter;
            }
        }

        public int finish_type
        {
            get
            {
                return this.m_finish_type;
            }
        }

        public int guidetype
        {
            get
            {
                return this.m_guidetype;
            }
        }

        public string help_text2
        {
            get
            {
                return this.m_help_text2;
            }
        }

        public int next
        {
            get
            {
                return this.m_next;
            }
        }

        public int parameter_1
        {
            get
            {
                return this.m_parameter_1;
            }
        }

        public string parameter_3
        {
            get
            {
                return this.m_parameter_3;
            }
        }

        public string parameter_4
        {
            get
            {
                return this.m_parameter_4;
            }
        }

        public string parameter_5
        {
            get
            {
                return this.m_parameter_5;
            }
        }

        public int pull_over
        {
            get
            {
                return this.m_pull_over;
            }
        }

        public int time
        {
            get
            {
                return this.m_time;
            }
        }

        public int trigger
        {
            get
            {
                return this.m_trigger;
            }
        }

        public int UiAndItem
        {
            get
            {
                return this.m_UiAndItem;
            }
        }

        public static string DbName
        {
            get
            {
                return DBName;
            }
        }

        public static Common.Collections.Generic.Lit.Dictionary<int, Guide> idCacheData
        {
            get
            {
                return m_idCache;
            }
        }

        /// <summary>
        /// Has no body. Calling it runs the static constructor, which loads the dataset.
        /// </summary>
        public static void Touch()
        {
        }

        public static bool EnsureLoaded()
        {
            return LuaDatabase.sharedInstance.Load(DBName);
        }

        public static bool Load()
        {
            return LuaDatabase.sharedInstance.Load(DBName);
        }

        public static bool IsLoaded()
        {
            return LuaDatabase.sharedInstance.IsLoaded(DBName);
        }

        public static bool Unload()
        {
            return LuaDatabase.sharedInstance.Unload(DBName);
        }

        /// <summary>
        /// Clears m_idCache and m_ids after the reload so that Get reads fresh rows. The trigger
        /// index is left as it was.
        /// </summary>
        public static bool Reload()
        {
            bool reloaded = LuaDatabase.sharedInstance.Reload(DBName);
            ClearCache();
            return reloaded;
        }

        /// <summary>
        /// Builds one Guide for each table row found under the dataset's integer keys and returns
        /// the number cached. The saved Lua stack top is restored in finally, even if a row read
        /// throws.
        /// </summary>
        public static int CacheAll()
        {
            ClearCache();
            LuaDatabase sharedInstance = LuaDatabase.sharedInstance;
            ILuaState luaState = sharedInstance.GetLuaState();
            int luaTop = sharedInstance.GetLuaTop();
            try
            {
                sharedInstance.PushDataset(DBName);
                LuaDatabase.LuaTable_iForEach(luaState, delegate(ILuaState _L, int id)
                {
                    using (LuaDatabase.Query query = sharedInstance.CreateQuery(-1))
                    {
                        Guide item = ReadOne(query, id);
                        if (item != null)
                        {
                            m_idCache.Add(id, item);
                        }
                    }
                });
            }
            finally
            {
                sharedInstance.SetLuaTop(luaTop);
            }
            return m_idCache.Count;
        }

        public static void ClearCache()
        {
            m_idCache.Clear();
            m_ids = null;
        }

        /// <summary>
        /// Always returns 0 and leaves the cache untouched.
        /// </summary>
        public static int Sweep(bool force = false)
        {
            return 0;
        }

        /// <summary>
        /// The first call fetches the keys from the loader into m_ids. When sort is false the
        /// shared cached list is returned, so a caller that changes it alters m_ids. When sort is
        /// true a copy is sorted, with pred when given.
        /// </summary>
        public static List<int> GetKeys(bool sort = false, Comparison<int> pred = null)
        {
            if (m_ids == null)
            {
                m_ids = LuaDatabase.sharedInstance.GetDatasetIKeys(DBName, sort, pred);
            }

            List<int> result = m_ids;
            if (sort)
            {
                int count = m_ids.Count;
                result = new List<int>(count);
                for (int i = 0; i < count; i++)
                {
                    result.Add(m_ids[i]);
                }

                if (pred == null)
                {
                    result.Sort();
                }
                else
                {
                    result.Sort(pred);
                }
            }
            return result;
        }

        /// <summary>
        /// Returns null for a non-table value. help_text2, parameter_3 and parameter_5 pass through
        /// Dataset.DecodeFromUtf8, while parameter_4 is stored as RawGetString returns it.
        /// </summary>
        private static Guide ReadOne(LuaDatabase.Query q, int id)
        {
            if (q.IsTable())
            {
                Guide guide = new Guide();
                guide.m_id = id;
                guide.m_colse = q.RawGetInt("colse");
                guide.m_finish_parameter = q.RawGetInt("finish_parameter");
                guide.m_finish_type = q.RawGetInt("finish_type");
                guide.m_guidetype = q.RawGetInt("guidetype");
                guide.m_help_text2 = Dataset.DecodeFromUtf8(q.RawGetString("help_text2"));
                guide.m_next = q.RawGetInt("next");
                guide.m_parameter_1 = q.RawGetInt("parameter_1");
                guide.m_parameter_3 = Dataset.DecodeFromUtf8(q.RawGetString("parameter_3"));
                guide.m_parameter_4 = q.RawGetString("parameter_4");
                guide.m_parameter_5 = Dataset.DecodeFromUtf8(q.RawGetString("parameter_5"));
                guide.m_pull_over = q.RawGetInt("pull_over");
                guide.m_time = q.RawGetInt("time");
                guide.m_trigger = q.RawGetInt("trigger");
                guide.m_UiAndItem = q.RawGetInt("UiAndItem");
                return guide;
            }
            return null;
        }

        /// <summary>
        /// An id of 0 returns null before the cache or Lua is consulted, so an int field such as
        /// next that holds 0 resolves to no guide. Any other id follows the cache-then-Lua path,
        /// and a built row is cached.
        /// </summary>
        public static Guide Get(int id)
        {
            if (id == 0)
            {
                return null;
            }
            Guide result;
            if (m_idCache.TryGetValue(id, out result))
            {
                return result;
            }
            LuaDatabase sharedInstance = LuaDatabase.sharedInstance;
            int index = sharedInstance.PushDatasetValue(DBName, id);
            ILuaState luaState = sharedInstance.GetLuaState();
            if (!luaState.IsTable(index))
            {
                luaState.Remove(index);
                return null;
            }
            using (LuaDatabase.Query query = sharedInstance.CreateQuery(index))
            {
                Guide guide = ReadOne(query, id);
                if (guide != null)
                {
                    m_idCache.Add(id, guide);
                    return guide;
                }
            }
            return null;
        }

        /// <summary>
        /// Empties only the trigger index. m_idCache and m_ids are kept.
        /// </summary>
        public static void ClearCacheEx()
        {
            m_dicCachedIdByTrigger.Clear();
        }

        /// <summary>
        /// Rebuilds the trigger index from scratch. For example, if ids 101 and 105 have trigger 1
        /// and id 102 has trigger 3, the index becomes 1 → [101, 105] and 3 → [102]. Because each
        /// id goes through Get, this also fills m_idCache as a side effect.
        /// </summary>
        public static void CacheByTrigger()
        {
            m_dicCachedIdByTrigger.Clear();
            List<int> keys = GetKeys(false, null);
            for (int i = 0; i < keys.Count; i++)
            {
                Guide guide = Get(keys[i]);
                List<int> triggerIds = null;
                // The first id seen for a trigger value creates that value's list, and later ids
                // are appended to it.
                if (!m_dicCachedIdByTrigger.TryGetValue(guide.trigger, out triggerIds))
                {
                    List<int> newTriggerIds = new List<int>();
                    m_dicCachedIdByTrigger.Add(guide.trigger, newTriggerIds);
                    newTriggerIds.Add(guide.id);
                }
                else
                {
                    triggerIds.Add(guide.id);
                }
            }
        }

        /// <summary>
        /// Returns null for null or empty input. Otherwise it returns one entry per id, in input
        /// order. An id that Get cannot resolve, such as 0, puts a null at its position.
        /// </summary>
        public static List<Guide> GetListOfGuideInfo(List<int> listOfGuideId)
        {
            if (listOfGuideId != null && listOfGuideId.Count > 0)
            {
                List<Guide> list = new List<Guide>();
                for (int i = 0; i < listOfGuideId.Count; i++)
                {
                    list.Add(Get(listOfGuideId[i]));
                }
                return list;
            }
            return null;
        }

        /// <summary>
        /// Returns null when CacheByTrigger has not run or when no row has that trigger. Otherwise
        /// it returns the list stored in the index itself, so any change a caller makes to it
        /// alters the index.
        /// </summary>
        public static List<int> GetGuideIdByTriggerType(Guide.Triggertype type)
        {
            List<int> result = null;
            m_dicCachedIdByTrigger.TryGetValue((int)type, out result);
            return result;
        }

        public static List<Guide> GetGuideInfoByTriggerType(Guide.Triggertype type)
        {
            List<int> guideIdByTriggerType = GetGuideIdByTriggerType(type);
            return GetListOfGuideInfo(guideIdByTriggerType);
        }

        /// <summary>
        /// Keeps only the guides whose parameter_1 equals para. For example, LevelUp with para 10
        /// yields the trigger-3 guides whose parameter_1 is 10. FindAll returns a new list, which
        /// is empty when nothing matches. The result is null when the trigger has no guides at all.
        /// </summary>
        public static List<Guide> GetGuideByTriggerType(Guide.Triggertype type, int para)
        {
            List<Guide> guideInfoByTriggerType = GetGuideInfoByTriggerType(type);
            return (guideInfoByTriggerType != null) ? guideInfoByTriggerType.FindAll(delegate(Guide t)
            {
                return t.parameter_1 == para;
            }) : null;
        }
    }
}
