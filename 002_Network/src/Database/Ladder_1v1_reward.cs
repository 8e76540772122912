/*
 * Serves the ladder_1v1_reward rows of the shared Lua database as Ladder_1v1_reward objects keyed
 * by id, each with a rank_end and an extraReward value. Get reads and caches rows one at a time in
 * a static dictionary, and CacheAll fills that dictionary from every row. GetKeys lists ids from
 * its own static cache. ClearCache and Reload reset both caches, and GetInfo hands out a detached
 * copy of a row's values.
 */
using System.Collections.Generic;

namespace Database
{
    public class Ladder_1v1_reward
    {
        const string DBName = "ladder_1v1_reward";

        #region properties

        public int id { get { return m_id; } }
        public int rank_end { get { return m_rank_end; } }
        public int extraReward { get { return m_extraReward; } }

        private int m_id = 0;
        private int m_rank_end = 0;
        private int m_extraReward = 0;

        #endregion

        public static string DbName
        {
            get
            {
                return DBName;
            }
        }

        /// <summary>
        /// Set by the first GetKeys call and reset to null by ClearCache.
        /// </summary>
        static List<int> m_ids;
        /// <summary>
        /// Ids that were not found are never stored here, so each Get for them goes back to Lua.
        /// </summary>
        static Common.Collections.Generic.Lit.Dictionary<int, Ladder_1v1_reward> m_idCache;
        public static Common.Collections.Generic.Lit.Dictionary<int, Ladder_1v1_reward> idCacheData
        {
            get { return m_idCache; }
        }

#region Load

        /// <summary>
        /// Calling this method runs the static constructor the first time, which loads the dataset;
        /// the body itself does nothing.
        /// </summary>
        public static void Touch() { }

        public static bool EnsureLoaded()
        {
            return UniLuax.LuaDatabase.sharedInstance.Load(DBName);
        }

        public static bool Load()       { return UniLuax.LuaDatabase.sharedInstance.Load(DBName); }
        public static bool IsLoaded()   { return UniLuax.LuaDatabase.sharedInstance.IsLoaded(DBName); }
        public static bool Unload()     { return UniLuax.LuaDatabase.sharedInstance.Unload(DBName); }
        /// <summary>
        /// The caches are cleared after the reload whatever it returns. Rows already handed out
        /// keep their old values.
        /// </summary>
        public static bool Reload()
        {
            bool ret = UniLuax.LuaDatabase.sharedInstance.Reload(DBName);
            ClearCache();
            return ret;
        }

        /// <summary>
        /// The cache must exist before the first Get. DBLoadedItems records the type only when Load
        /// succeeds.
        /// </summary>
        static Ladder_1v1_reward()
        {
            m_ids = null;
            m_idCache = new Common.Collections.Generic.Lit.Dictionary<int, Ladder_1v1_reward>();

            if (UniLuax.LuaDatabase.sharedInstance.Load(DBName))
                DBLoadedItems.MarkAutoLoaded(DBName, typeof(Ladder_1v1_reward));
        }

        public static int CacheAll()
        {
            ClearCache();

            var db = UniLuax.LuaDatabase.sharedInstance;
            var L = db.GetLuaState();
            // The saved top is restored in finally, so the dataset pushed below never stays on the
            // stack.
            int saveTop = db.GetLuaTop();
            try
            {
                db.PushDataset(DBName);
                UniLuax.LuaDatabase.LuaTable_iForEach(L, (_L, id) =>
                {
                    using (var q = db.CreateQuery(-1))
                    {
                        var item = ReadOne(q, id);
                        if (item != null)
                        {
                            m_idCache.Add(id, item);
                        }
                    }
                });
            }
            finally
            {
                db.SetLuaTop(saveTop);
            }

            return m_idCache.Count;
        }

        public static void ClearCache()
        {
            m_idCache.Clear();
            m_ids = null;
        }

        public static int Sweep(bool force = false)
        {
            return 0;
        }

        /// <summary>
        /// Unsorted calls return the shared list itself, which callers must not change. Sorted
        /// calls return a copy sorted ascending or by pred.
        /// </summary>
        public static List<int> GetKeys(bool sort = false, System.Comparison<int> pred = null)
        {
            if (m_ids == null)
                m_ids = UniLuax.LuaDatabase.sharedInstance.GetDatasetIKeys(DBName, sort, pred);

            var keys = m_ids;
            if (sort)
            {
                int m = m_ids.Count;
                keys = new List<int>(m);
                for (int i = 0; i < m; i++)
                {
                    keys.Add(m_ids[i]);
                }

                if (pred == null)
                    keys.Sort();
                else
                    keys.Sort(pred);
            }

            return keys;
        }

        /// <summary>
        /// Returns null when the value is not a table. The id is taken from the caller, and
        /// rank_end and extraReward from the row.
        /// </summary>
        private static Ladder_1v1_reward ReadOne(UniLuax.LuaDatabase.Query q, int id)
        {
            if (!q.IsTable())
                return null;

            var item = new Ladder_1v1_reward();
            item.m_id = id;
            item.m_rank_end = q.RawGetInt("rank_end");
            item.m_extraReward = q.RawGetInt("extraReward");

            return item;
        }

        /// <summary>
        /// Returns null for id 0 or for a value that is not a table. A row that is read
        /// successfully is cached and returned as the same instance until ClearCache.
        /// </summary>
        public static Ladder_1v1_reward Get(int id)
        {
            if (id == 0)
                return null;

            Ladder_1v1_reward item = null;
            if (m_idCache.TryGetValue(id, out item))
                return item;

            var db = UniLuax.LuaDatabase.sharedInstance;
            int idx = db.PushDatasetValue(DBName, id);

            var L = db.GetLuaState();
            if (!L.IsTable(idx))
            {
                L.Remove(idx);
                return null;
            }

            using (var q = db.CreateQuery(idx))
            {
                item = ReadOne(q, id);
                if (item != null)
                {
                    m_idCache.Add(id, item);
                    return item;
                }
            }

            return null;
        }

#endregion

        /// <summary>
        /// The rank range this row rewards (from its id up to m_rank_end) and the extra reward.
        /// </summary>
        public class RewardLevelInfo
        {
            public int m_rank_end;
            public int m_extraReward;
        }

        /// <summary>
        /// Builds a new RewardLevelInfo on each call, so changing it does not touch the cached row.
        /// </summary>
        public RewardLevelInfo GetInfo()
        {
            RewardLevelInfo info = new RewardLevelInfo();
            info.m_rank_end = m_rank_end;
            info.m_extraReward = m_extraReward;
            return info;
        }

    }
}
