/*
 * Reads the rows of the Lua dataset "dailyInterface" into objects carrying text, sort and star
 * values, a pvp flag, level and count limits, an open condition with its parameter, an npc id, and
 * two array columns. Get reads one row on demand and CacheAll reads every row, and both fill one
 * static id cache. ClearCache empties that cache and the key list. Loading happens in the static
 * constructor, which registers the class with DBLoadedItems when the load succeeds. DBLoadedItems
 * then reaches ClearCache and Sweep by reflection, so renaming or changing the signature of these
 * methods cuts this table out of those calls.
 */
using System.Collections.Generic;

namespace Database
{
    public class DailyInterface
    {
        const string DBName = "dailyInterface";

        #region properties

        public int id { get { return m_id; } }
        public string name { get { return m_name; } }
        public string txt { get { return m_txt; } }
        public int sort { get { return m_sort; } }
        public int stars { get { return m_stars; } }
        public int ispvp { get { return m_ispvp; } }
        public int level { get { return m_level; } }
        public int num { get { return m_num; } }
        public int openconditions { get { return m_openconditions; } }
        public int parameter { get { return m_parameter; } }
        public int npcid { get { return m_npcid; } }
        public int lookup_mapid { get { return m_lookup_mapid; } }
        /// <summary>
        /// Null when the row has no table under "mapid"; callers must check before reading it.
        /// </summary>
        public Common.DataTable mapid { get { return m_mapid; } }
        public Common.DataTable coordinate { get { return m_coordinate; } }

        private int m_id = 0;
        private string m_name = string.Empty;
        private string m_txt = string.Empty;
        private int m_sort = 0;
        private int m_stars = 0;
        private int m_ispvp = 0;
        private int m_level = 0;
        private int m_num = 0;
        private int m_openconditions = 0;
        private int m_parameter = 0;
        private int m_npcid = 0;
        private int m_lookup_mapid = 0;
        /// <summary>
        /// Both array columns stay null unless LoadArray finds a table in the row.
        /// </summary>
        private Common.DataTable m_mapid = null;
        private Common.DataTable m_coordinate = null;

        #endregion

        public static string DbName
        {
            get
            {
                return DBName;
            }
        }

        static List<int> m_ids;
        static Common.Collections.Generic.Lit.Dictionary<int, DailyInterface> m_idCache;
        public static Common.Collections.Generic.Lit.Dictionary<int, DailyInterface> idCacheData
        {
            get { return m_idCache; }
        }

#region Load

        /// <summary>
        /// Calling this empty method is enough to run the static constructor and load the dataset.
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
        /// The cache is cleared after the reload, so the next Get reads the new data instead of
        /// returning rows built from the old state.
        /// </summary>
        public static bool Reload()
        {
            bool ret = UniLuax.LuaDatabase.sharedInstance.Reload(DBName);
            ClearCache();
            return ret;
        }

        static DailyInterface()
        {
            m_ids = null;
            m_idCache = new Common.Collections.Generic.Lit.Dictionary<int, DailyInterface>();

            if (UniLuax.LuaDatabase.sharedInstance.Load(DBName))
                DBLoadedItems.MarkAutoLoaded(DBName, typeof(DailyInterface));
        }

        public static int CacheAll()
        {
            // Clearing first also resets the key list, so GetKeys fetches fresh keys after a full
            // cache pass.
            ClearCache();

            var db = UniLuax.LuaDatabase.sharedInstance;
            var L = db.GetLuaState();
            // The saved top lets finally drop the dataset pushed below, whether or not a row
            // throws.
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
            // Always 0, since cached rows are kept until ClearCache and none are evicted.
            return 0;
        }

        public static List<int> GetKeys(bool sort = false, System.Comparison<int> pred = null)
        {
            if (m_ids == null)
                m_ids = UniLuax.LuaDatabase.sharedInstance.GetDatasetIKeys(DBName, sort, pred);

            var keys = m_ids;
            if (sort)
            {
                // The copy is sorted so the shared cached list is not reordered. For example, a
                // cached [5, 2, 9] gives [2, 5, 9] here and stays [5, 2, 9].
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

        private static DailyInterface ReadOne(UniLuax.LuaDatabase.Query q, int id)
        {
            if (!q.IsTable())
                return null;

            var item = new DailyInterface();
            item.m_id = id;
            // Both text columns go through DecodeFromUtf8, which decodes byte-per-char UTF-8 and
            // returns ASCII or already decoded text unchanged.
            item.m_name = Database.Dataset.DecodeFromUtf8(q.RawGetString("name"));
            item.m_txt = Database.Dataset.DecodeFromUtf8(q.RawGetString("txt"));
            item.m_sort = q.RawGetInt("sort");
            item.m_stars = q.RawGetInt("stars");
            item.m_ispvp = q.RawGetInt("ispvp");
            item.m_level = q.RawGetInt("level");
            item.m_num = q.RawGetInt("num");
            item.m_openconditions = q.RawGetInt("openconditions");
            item.m_parameter = q.RawGetInt("parameter");
            item.m_npcid = q.RawGetInt("npcid");
            item.m_lookup_mapid = q.RawGetInt("lookup_mapid");
            // LoadArray turns Lua's 1-based positions into 0-based indexes, so a column {10, 0,
            // 25} becomes indexes 0, 1 and 2. Dataset.ToFloatArray then gives [10, 0, 25].
            item.m_mapid = Database.Dataset.LoadArray("mapid", q);
            item.m_coordinate = Database.Dataset.LoadArray("coordinate", q);

            return item;
        }

        public static DailyInterface Get(int id)
        {
            // Id 0 is treated as no row and is never looked up.
            if (id == 0)
                return null;

            DailyInterface item = null;
            if (m_idCache.TryGetValue(id, out item))
                return item;

            var db = UniLuax.LuaDatabase.sharedInstance;
            int idx = db.PushDatasetValue(DBName, id);

            var L = db.GetLuaState();
            // A missing row is removed from the stack and not cached, so each later call for the
            // same id asks Lua again.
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
                    // From here on, Get returns this same object for id, and CacheAll or
                    // ClearCache replaces it.
                    m_idCache.Add(id, item);
                    return item;
                }
            }

            return null;
        }

#endregion

    }
}
