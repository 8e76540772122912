/*
 * Maps integer ids of the chaos Lua dataset to Chaos objects whose one column is a monster list
 * kept as a Common.DataTable. ReadOne builds each object, either one at a time through Get or for
 * all entries through CacheAll, and both store results in the static m_idCache they share. GetKeys
 * keeps its own key list in m_ids, which ClearCache and Reload drop together with the cache.
 * GetFirstMonster reads element 0 of a row's list.
 */
using System.Collections.Generic;

namespace Database
{
    public class Chaos
    {
        const string DBName = "chaos";

        #region properties

        public int id { get { return m_id; } }
        /// <summary>
        /// The same DataTable object ReadOne loaded is handed out, not a copy.
        /// </summary>
        public Common.DataTable monster { get { return m_monster; } }

        private int m_id = 0;
        private Common.DataTable m_monster = null;

        #endregion

        public static string DbName
        {
            get
            {
                return DBName;
            }
        }

        static List<int> m_ids;
        static Common.Collections.Generic.Lit.Dictionary<int, Chaos> m_idCache;
        public static Common.Collections.Generic.Lit.Dictionary<int, Chaos> idCacheData
        {
            get { return m_idCache; }
        }

#region Load

        /// <summary>
        /// Empty body; its use is that touching the class runs the static constructor, which loads
        /// the dataset.
        /// </summary>
        public static void Touch() { }

        public static bool EnsureLoaded()
        {
            return UniLuax.LuaDatabase.sharedInstance.Load(DBName);
        }

        public static bool Load()       { return UniLuax.LuaDatabase.sharedInstance.Load(DBName); }
        public static bool IsLoaded()   { return UniLuax.LuaDatabase.sharedInstance.IsLoaded(DBName); }
        public static bool Unload()     { return UniLuax.LuaDatabase.sharedInstance.Unload(DBName); }
        public static bool Reload()
        {
            bool ret = UniLuax.LuaDatabase.sharedInstance.Reload(DBName);
            // Cleared after reloading so no row built from the old data is returned by Get.
            ClearCache();
            return ret;
        }

        static Chaos()
        {
            m_ids = null;
            // The cache exists even if Load fails; auto-loaded marking happens only on a
            // successful Load.
            m_idCache = new Common.Collections.Generic.Lit.Dictionary<int, Chaos>();

            if (UniLuax.LuaDatabase.sharedInstance.Load(DBName))
                DBLoadedItems.MarkAutoLoaded(DBName, typeof(Chaos));
        }

        public static int CacheAll()
        {
            ClearCache();

            var db = UniLuax.LuaDatabase.sharedInstance;
            var L = db.GetLuaState();
            // Restored in finally so the dataset pushed below is popped even when an entry fails
            // to read.
            int saveTop = db.GetLuaTop();
            try
            {
                db.PushDataset(DBName);
                UniLuax.LuaDatabase.LuaTable_iForEach(L, (_L, id) =>
                {
                    // -1 names the top of the Lua stack, the value of the entry being visited.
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
        /// m_ids is filled on the first call only, so sort and pred affect GetDatasetIKeys just
        /// once. Unsorted calls return that cached list itself; sorted calls sort a copy, e.g.
        /// cached [7, 1, 4] returns [1, 4, 7] and stays [7, 1, 4].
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

        private static Chaos ReadOne(UniLuax.LuaDatabase.Query q, int id)
        {
            if (!q.IsTable())
                return null;

            var item = new Chaos();
            item.m_id = id;
            // The monster column goes through Dataset.LoadArray, so m_monster is a DataTable
            // rather than a plain int array.
            item.m_monster = Database.Dataset.LoadArray("monster", q);

            return item;
        }

        public static Chaos Get(int id)
        {
            // 0 is rejected before any cache or database lookup.
            if (id == 0)
                return null;

            Chaos item = null;
            if (m_idCache.TryGetValue(id, out item))
                return item;

            var db = UniLuax.LuaDatabase.sharedInstance;
            int idx = db.PushDatasetValue(DBName, id);

            var L = db.GetLuaState();
            if (!L.IsTable(idx))
            {
                // Drops the non-table value so the stack stays balanced; nothing is cached for a
                // miss, so the next Get of that id looks again.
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
        /// The first monster the row lists; 0 for no row or an empty list.
        /// </summary>
        public static int GetFirstMonster(Chaos chaos)
        {
            // Example: a row whose list is [3001, 3002] gives 3001; a null row, a null list or an
            // empty list gives 0 before GetInteger is reached.
            if (chaos == null || chaos.m_monster == null || chaos.m_monster.GetArrayCount() == 0)
                return 0;
            return chaos.m_monster.GetInteger(0);
        }

    }
}
