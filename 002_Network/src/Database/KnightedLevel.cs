/*
 * Gives typed, read-only access to the knightedLevel rows held by the shared Lua database, keyed
 * by integer id. Get reads one row on demand and keeps it in a static id cache. CacheAll fills
 * that cache from every row at once, and GetKeys keeps its own list of ids. Both caches are static
 * and shared by every caller; ClearCache or Reload empties them so the next reads go back to Lua.
 * ReadOne is where a Lua row becomes a KnightedLevel, including its power and reward arrays.
 */
using System.Collections.Generic;

namespace Database
{
    public class KnightedLevel
    {
        const string DBName = "knightedLevel";

        #region properties

        public int id { get { return m_id; } }
        public int exp { get { return m_exp; } }
        public int icon { get { return m_icon; } }
        public int is_effect { get { return m_is_effect; } }
        public string show { get { return m_show; } }
        public string txt { get { return m_txt; } }
        public string vip_buff_explain { get { return m_vip_buff_explain; } }

        private int m_id = 0;
        private int m_exp = 0;
        private int m_icon = 0;
        private int m_is_effect = 0;
        private string m_show = string.Empty;
        private string m_txt = string.Empty;
        private string m_vip_buff_explain = string.Empty;

        #endregion

        public static string DbName
        {
            get
            {
                return DBName;
            }
        }

        /// <summary>
        /// Ids fetched by the first GetKeys call. The list is kept until ClearCache sets it back to
        /// null.
        /// </summary>
        static List<int> m_ids;
        /// <summary>
        /// Rows already read, by id. Get and CacheAll add to it and ClearCache empties it. Misses
        /// are not stored, so every Get of an absent id goes to Lua again.
        /// </summary>
        static Common.Collections.Generic.Lit.Dictionary<int, KnightedLevel> m_idCache;
        public static Common.Collections.Generic.Lit.Dictionary<int, KnightedLevel> idCacheData
        {
            get { return m_idCache; }
        }

#region Load

        /// <summary>
        /// Has no body. Calling it still runs the static constructor the first time, which sets up
        /// the cache and loads the dataset.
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
        /// The cache is cleared whatever Reload returns, so rows read before are not served again.
        /// Objects already handed out keep their old values.
        /// </summary>
        public static bool Reload()
        {
            bool ret = UniLuax.LuaDatabase.sharedInstance.Reload(DBName);
            ClearCache();
            return ret;
        }

        /// <summary>
        /// Runs before any static member is first used, so the cache exists before Get or CacheAll
        /// touch it. The type is registered with DBLoadedItems only when Load reports success.
        /// </summary>
        static KnightedLevel()
        {
            m_ids = null;
            m_idCache = new Common.Collections.Generic.Lit.Dictionary<int, KnightedLevel>();

            if (UniLuax.LuaDatabase.sharedInstance.Load(DBName))
                DBLoadedItems.MarkAutoLoaded(DBName, typeof(KnightedLevel));
        }

        /// <summary>
        /// Rebuilds the cache from every row and returns how many were cached. Values that are not
        /// tables are skipped, so the count can be lower than the number of entries.
        /// </summary>
        public static int CacheAll()
        {
            ClearCache();

            var db = UniLuax.LuaDatabase.sharedInstance;
            var L = db.GetLuaState();
            // The stack top is saved so the finally block drops the pushed dataset and anything
            // the loop leaves behind, even when reading a row throws.
            int saveTop = db.GetLuaTop();
            try
            {
                db.PushDataset(DBName);
                UniLuax.LuaDatabase.LuaTable_iForEach(L, (_L, id) =>
                {
                    // Index -1 is the top of the Lua stack, where the loop's current row is read
                    // from.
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
        /// Without sort, the shared cached list itself is returned, so callers must not change it.
        /// With sort, a copy is sorted (ascending, or by pred) and the cached list keeps its order.
        /// For example, cached {5, 2, 9} returns {2, 5, 9} and m_ids stays {5, 2, 9}.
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
        /// Returns null when the queried value is not a table. The id comes from the caller, not
        /// the row. txt and vip_buff_explain pass through DecodeFromUtf8, while show is kept as
        /// read.
        /// </summary>
        private static KnightedLevel ReadOne(UniLuax.LuaDatabase.Query q, int id)
        {
            if (!q.IsTable())
                return null;

            var item = new KnightedLevel();
            item.m_id = id;
            item.m_exp = q.RawGetInt("exp");
            item.m_icon = q.RawGetInt("icon");
            item.m_is_effect = q.RawGetInt("is_effect");
            item.m_show = q.RawGetString("show");
            item.m_txt = Database.Dataset.DecodeFromUtf8(q.RawGetString("txt"));
            item.m_vip_buff_explain = Database.Dataset.DecodeFromUtf8(q.RawGetString("vip_buff_explain"));
            item.m_power = ReadPower(Database.Dataset.LoadArray("power", q));
            item.m_reward = ReadReward(Database.Dataset.LoadArray("reward", q));
            return item;
        }

        /// <summary>
        /// Returns null for id 0, for a value that is not a table, or when ReadOne gives null. The
        /// first successful read is cached, so later calls return the same instance until the cache
        /// is cleared.
        /// </summary>
        public static KnightedLevel Get(int id)
        {
            if (id == 0)
                return null;

            KnightedLevel item = null;
            if (m_idCache.TryGetValue(id, out item))
                return item;

            var db = UniLuax.LuaDatabase.sharedInstance;
            // The row stays on the Lua stack at the returned index, and the non-table branch
            // removes it before returning.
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
        /// A privilege the level grants: power = { {id, level}, ... }.
        /// </summary>
        public class Power
        {
            public int id;
            public int level;
        }

        /// <summary>
        /// An item given on reaching the level: reward = { {id, number}, ... }.
        /// </summary>
        public class RewardItem
        {
            public int id;
            public int number;
        }

        private Power[] m_power;
        private RewardItem[] m_reward;
        public Power[] power { get { return m_power; } }
        public RewardItem[] reward { get { return m_reward; } }

        /// <summary>
        /// Returns null when there is no array; otherwise it gives one Power per entry, in order.
        /// An entry that is not a table gives Power{0, 0}, so no slot is null. For example, {{3,
        /// 2}, {7, 1}} gives Power{id 3, level 2} and Power{id 7, level 1}.
        /// </summary>
        static Power[] ReadPower(Common.DataTable t)
        {
            if (t == null)
                return null;
            Power[] list = new Power[t.GetArrayCount()];
            for (int i = 0; i < list.Length; i++)
            {
                Common.DataTable pair = t.GetTable(i);
                list[i] = new Power();
                if (pair != null)
                {
                    list[i].id = pair.GetInteger(0);
                    list[i].level = pair.GetInteger(1);
                }
            }
            return list;
        }

        /// <summary>
        /// Works the same way as ReadPower. The first value is the item id and the second is the
        /// number, and a non-table entry gives RewardItem{0, 0}.
        /// </summary>
        static RewardItem[] ReadReward(Common.DataTable t)
        {
            if (t == null)
                return null;
            RewardItem[] list = new RewardItem[t.GetArrayCount()];
            for (int i = 0; i < list.Length; i++)
            {
                Common.DataTable pair = t.GetTable(i);
                list[i] = new RewardItem();
                if (pair != null)
                {
                    list[i].id = pair.GetInteger(0);
                    list[i].number = pair.GetInteger(1);
                }
            }
            return list;
        }

    }
}
