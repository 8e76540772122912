/*
 * Turns rows of the "guildhomeTask" Lua dataset into GuildhomeTask objects and holds them in a
 * static cache keyed by id. Loading happens in the static constructor. Rows then enter the cache
 * either one at a time through Get or all together through CacheAll, each built by ReadOne from a
 * query on the Lua stack. Reload and ClearCache discard the cached objects and the cached key
 * list, so later reads come from Lua again. Callers share the cached objects and the unsorted key
 * list.
 */
using System.Collections.Generic;

namespace Database
{
    public class GuildhomeTask
    {
        const string DBName = "guildhomeTask";

        #region properties

        public int id { get { return m_id; } }
        public string taskname { get { return m_taskname; } }
        public int task_type { get { return m_task_type; } }
        public int task_subType { get { return m_task_subType; } }
        public int param1 { get { return m_param1; } }
        public int param2 { get { return m_param2; } }
        public int point_x { get { return m_point_x; } }
        public int point_y { get { return m_point_y; } }
        /// <summary>
        /// These five columns are kept as the DataTable that Dataset.LoadArray returns, without
        /// further conversion.
        /// </summary>
        public Common.DataTable level { get { return m_level; } }
        public Common.DataTable normal_exp { get { return m_normal_exp; } }
        public Common.DataTable normal_drop { get { return m_normal_drop; } }
        public Common.DataTable waive_exp { get { return m_waive_exp; } }
        public Common.DataTable waive_drop { get { return m_waive_drop; } }

        private int m_id = 0;
        private string m_taskname = string.Empty;
        private int m_task_type = 0;
        private int m_task_subType = 0;
        private int m_param1 = 0;
        private int m_param2 = 0;
        private int m_point_x = 0;
        private int m_point_y = 0;
        private Common.DataTable m_level = null;
        private Common.DataTable m_normal_exp = null;
        private Common.DataTable m_normal_drop = null;
        private Common.DataTable m_waive_exp = null;
        private Common.DataTable m_waive_drop = null;

        #endregion

        public static string DbName
        {
            get
            {
                return DBName;
            }
        }

        static List<int> m_ids;
        static Common.Collections.Generic.Lit.Dictionary<int, GuildhomeTask> m_idCache;
        public static Common.Collections.Generic.Lit.Dictionary<int, GuildhomeTask> idCacheData
        {
            get { return m_idCache; }
        }

#region Load

        /// <summary>
        /// The body is empty; the call only makes sure the static constructor, and with it the
        /// dataset load, has run.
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
        /// Clearing after the reload drops objects built from the previous data. The result of the
        /// reload itself is returned unchanged.
        /// </summary>
        public static bool Reload()
        {
            bool ret = UniLuax.LuaDatabase.sharedInstance.Reload(DBName);
            ClearCache();
            return ret;
        }

        static GuildhomeTask()
        {
            m_ids = null;
            m_idCache = new Common.Collections.Generic.Lit.Dictionary<int, GuildhomeTask>();

            if (UniLuax.LuaDatabase.sharedInstance.Load(DBName))
                DBLoadedItems.MarkAutoLoaded(DBName, typeof(GuildhomeTask));
        }

        /// <summary>
        /// Returns how many rows ended up in the cache: e.g. 12 entries with one non-table value
        /// give 11.
        /// </summary>
        public static int CacheAll()
        {
            ClearCache();

            var db = UniLuax.LuaDatabase.sharedInstance;
            var L = db.GetLuaState();
            // The stack top recorded here is restored in finally, which removes the dataset pushed
            // below even if an exception ends the loop early.
            int saveTop = db.GetLuaTop();
            try
            {
                db.PushDataset(DBName);
                UniLuax.LuaDatabase.LuaTable_iForEach(L, (_L, id) =>
                {
                    // -1 addresses the top of the Lua stack, which holds the value the iteration
                    // provides for this id.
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
        /// Keys are fetched once and cached. An unsorted call hands back that cached list. A sorted
        /// call sorts a fresh copy, using pred or, when pred is null, ascending order.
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

        private static GuildhomeTask ReadOne(UniLuax.LuaDatabase.Query q, int id)
        {
            // Anything other than a table yields null, which both Get and CacheAll treat as no
            // row.
            if (!q.IsTable())
                return null;

            var item = new GuildhomeTask();
            item.m_id = id;
            // taskname is the only text column and the only one run through DecodeFromUtf8.
            item.m_taskname = Database.Dataset.DecodeFromUtf8(q.RawGetString("taskname"));
            item.m_task_type = q.RawGetInt("task_type");
            item.m_task_subType = q.RawGetInt("task_subType");
            item.m_param1 = q.RawGetInt("param1");
            item.m_param2 = q.RawGetInt("param2");
            item.m_point_x = q.RawGetInt("point_x");
            item.m_point_y = q.RawGetInt("point_y");
            item.m_level = Database.Dataset.LoadArray("level", q);
            item.m_normal_exp = Database.Dataset.LoadArray("normal_exp", q);
            item.m_normal_drop = Database.Dataset.LoadArray("normal_drop", q);
            item.m_waive_exp = Database.Dataset.LoadArray("waive_exp", q);
            item.m_waive_drop = Database.Dataset.LoadArray("waive_drop", q);

            return item;
        }

        public static GuildhomeTask Get(int id)
        {
            // Id 0 returns null at once, before the cache or Lua is consulted.
            if (id == 0)
                return null;

            GuildhomeTask item = null;
            if (m_idCache.TryGetValue(id, out item))
                return item;

            var db = UniLuax.LuaDatabase.sharedInstance;
            int idx = db.PushDatasetValue(DBName, id);

            var L = db.GetLuaState();
            // When the id has no table row, its pushed value is removed so the stack ends where it
            // began. Null is then returned without caching.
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
                    // Only built rows are cached, so later calls for this id skip Lua and return
                    // this same object.
                    m_idCache.Add(id, item);
                    return item;
                }
            }

            return null;
        }

#endregion

    }
}
