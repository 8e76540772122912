/*
 * Reads rows of the "equipstar" Lua dataset into read-only Equipstar objects and keeps them in a
 * static cache keyed by id. The static constructor loads the dataset. Get fills the cache one row
 * at a time on demand, and CacheAll reads every row in one pass. Both routes build rows through
 * ReadOne, so a column added there reaches both. Reload and ClearCache empty the cache and the key
 * list, so later reads come from Lua again.
 */
using System.Collections.Generic;

namespace Database
{
    public class Equipstar
    {
        const string DBName = "equipstar";

        #region properties

        public int id { get { return m_id; } }
        public string desc { get { return m_desc; } }
        public int progress { get { return m_progress; } }
        public int bless_max { get { return m_bless_max; } }
        public float odd { get { return m_odd; } }
        public float ratio { get { return m_ratio; } }
        public int cost_item { get { return m_cost_item; } }
        public int cost_num { get { return m_cost_num; } }
        public int cost_coin { get { return m_cost_coin; } }
        public TProperty[] improInfo { get { return m_improInfo; } }

        private int m_id = 0;
        private string m_desc = string.Empty;
        private int m_progress = 0;
        private int m_bless_max = 0;
        private float m_odd = 0f;
        private float m_ratio = 0f;
        private int m_cost_item = 0;
        private int m_cost_num = 0;
        private int m_cost_coin = 0;
        private TProperty[] m_improInfo = null;

        #endregion

        public static string DbName
        {
            get
            {
                return DBName;
            }
        }

        static List<int> m_ids;
        static Common.Collections.Generic.Lit.Dictionary<int, Equipstar> m_idCache;
        public static Common.Collections.Generic.Lit.Dictionary<int, Equipstar> idCacheData
        {
            get { return m_idCache; }
        }

#region Load

        /// <summary>
        /// Has no body, but calling it still makes the runtime run the static constructor first if
        /// it has not yet run, which loads the dataset.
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
        /// The cache is cleared after the reload so that Get stops returning objects built from the
        /// old data.
        /// </summary>
        public static bool Reload()
        {
            bool ret = UniLuax.LuaDatabase.sharedInstance.Reload(DBName);
            ClearCache();
            return ret;
        }

        static Equipstar()
        {
            m_ids = null;
            m_idCache = new Common.Collections.Generic.Lit.Dictionary<int, Equipstar>();

            if (UniLuax.LuaDatabase.sharedInstance.Load(DBName))
                DBLoadedItems.MarkAutoLoaded(DBName, typeof(Equipstar));
        }

        public static int CacheAll()
        {
            ClearCache();

            var db = UniLuax.LuaDatabase.sharedInstance;
            var L = db.GetLuaState();
            // The Lua stack top is saved so the finally block can drop the pushed dataset and
            // anything the iteration leaves behind, even if ReadOne throws.
            int saveTop = db.GetLuaTop();
            try
            {
                db.PushDataset(DBName);
                UniLuax.LuaDatabase.LuaTable_iForEach(L, (_L, id) =>
                {
                    using (var q = db.CreateQuery(-1))
                    {
                        var item = ReadOne(q, id);
                        // ReadOne returns null for entries that are not tables, and those are
                        // skipped, so the returned count can be smaller than the number of
                        // entries.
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
        /// Example: with fetched keys [5, 1, 3], GetKeys() returns that shared list itself.
        /// GetKeys(true) returns a new list [1, 3, 5] and leaves the cached one untouched. A caller
        /// that edits the unsorted result edits the cache.
        /// </summary>
        public static List<int> GetKeys(bool sort = false, System.Comparison<int> pred = null)
        {
            // The sort and pred of the first call are passed to the fetch as well, and later calls
            // reuse that list until ClearCache.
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

        private static Equipstar ReadOne(UniLuax.LuaDatabase.Query q, int id)
        {
            // A non-table value, such as an absent row, yields null rather than an object with
            // default fields.
            if (!q.IsTable())
                return null;

            var item = new Equipstar();
            item.m_id = id;
            item.m_desc = Database.Dataset.DecodeFromUtf8(q.RawGetString("desc"));
            item.m_progress = q.RawGetInt("progress");
            item.m_bless_max = q.RawGetInt("bless_max");
            item.m_odd = q.RawGetFloat("odd");
            item.m_ratio = q.RawGetFloat("ratio");
            item.m_cost_item = q.RawGetInt("cost_item");
            item.m_cost_num = q.RawGetInt("cost_num");
            item.m_cost_coin = q.RawGetInt("cost_coin");
            // improInfo is loaded as a Lua array and turned into TProperty entries by
            // Dataset.ToProperties.
            item.m_improInfo = Database.Dataset.ToProperties(Database.Dataset.LoadArray("improInfo", q));

            return item;
        }

        /// <summary>
        /// A cached row returns the same instance every time. Misses are not cached, so an id with
        /// no row is looked up in Lua on every call.
        /// </summary>
        public static Equipstar Get(int id)
        {
            Equipstar item = null;
            if (m_idCache.TryGetValue(id, out item))
                return item;

            var db = UniLuax.LuaDatabase.sharedInstance;
            int idx = db.PushDatasetValue(DBName, id);

            var L = db.GetLuaState();
            // On a miss the pushed value is removed here, so the Lua stack is left as it was.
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

    }
}
