/*
 * Reads rows of the "showOne" Lua dataset into ShowOne objects, caches them by id and indexes
 * their ids by groupid. Get reads a single row from the shared LuaDatabase on a cache miss, and
 * CacheAll fills the cache in one pass over the dataset table. GetKeys memoizes the dataset's keys
 * in m_ids. The group index is built from GetKeys and Get, so building it also caches each row it
 * finds.
 */
using System.Collections.Generic;

namespace Database
{
    public class ShowOne
    {
        const string DBName = "showOne";

        #region properties

        public int id { get { return m_id; } }
        public int groupid { get { return m_groupid; } }
        public int head { get { return m_head; } }
        public int emotion { get { return m_emotion; } }
        public string showname_1 { get { return m_showname_1; } }
        public string content { get { return m_content; } }
        public int show_wait { get { return m_show_wait; } }
        public string show_talk { get { return m_show_talk; } }

        private int m_id = 0;
        private int m_groupid = 0;
        private int m_head = 0;
        private int m_emotion = 0;
        private string m_showname_1 = string.Empty;
        private string m_content = string.Empty;
        private int m_show_wait = 0;
        private string m_show_talk = string.Empty;

        #endregion

        public static string DbName
        {
            get
            {
                return DBName;
            }
        }

        /// <summary>
        /// Key list fetched once by GetKeys and then shared; it is null until then and again after
        /// ClearCache.
        /// </summary>
        static List<int> m_ids;
        /// <summary>
        /// Holds only rows that were found, so a missing id goes back to Lua on every Get.
        /// </summary>
        static Common.Collections.Generic.Lit.Dictionary<int, ShowOne> m_idCache;
        public static Common.Collections.Generic.Lit.Dictionary<int, ShowOne> idCacheData
        {
            get { return m_idCache; }
        }

#region Load

        public static void Touch() { }

        public static bool EnsureLoaded()
        {
            return UniLuax.LuaDatabase.sharedInstance.Load(DBName);
        }

        public static bool Load()       { return UniLuax.LuaDatabase.sharedInstance.Load(DBName); }
        public static bool IsLoaded()   { return UniLuax.LuaDatabase.sharedInstance.IsLoaded(DBName); }
        public static bool Unload()     { return UniLuax.LuaDatabase.sharedInstance.Unload(DBName); }
        /// <summary>
        /// Clearing after the reload makes later Get calls read the new data instead of returning
        /// rows from the old load.
        /// </summary>
        public static bool Reload()
        {
            bool ret = UniLuax.LuaDatabase.sharedInstance.Reload(DBName);
            ClearCache();
            return ret;
        }

        /// <summary>
        /// Creates the cache before any Get can run and loads the dataset eagerly; the dataset is
        /// marked as auto-loaded only when Load reports success.
        /// </summary>
        static ShowOne()
        {
            m_ids = null;
            m_idCache = new Common.Collections.Generic.Lit.Dictionary<int, ShowOne>();

            if (UniLuax.LuaDatabase.sharedInstance.Load(DBName))
                DBLoadedItems.MarkAutoLoaded(DBName, typeof(ShowOne));
        }

        /// <summary>
        /// Pushes the dataset table and, for each entry, reads the value at the stack top (index
        /// -1) under its id, then returns the number of rows held. Values that are not tables are
        /// skipped. The top is saved first and restored in finally, so the Lua stack is left as
        /// found even if reading throws.
        /// </summary>
        public static int CacheAll()
        {
            ClearCache();

            var db = UniLuax.LuaDatabase.sharedInstance;
            var L = db.GetLuaState();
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

        /// <summary>
        /// Leaves the cache as it is and returns 0 whatever force is.
        /// </summary>
        public static int Sweep(bool force = false)
        {
            return 0;
        }

        /// <summary>
        /// Keys are fetched on the first call only, with that call's sort and pred. With sort false
        /// the shared list itself is returned, so changing it changes m_ids. With sort true a
        /// sorted copy is returned, ascending unless pred is given, e.g. stored keys {5, 2, 9} give
        /// {2, 5, 9}.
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
        /// Returns null when the query does not point at a table. show_talk is kept as read, while
        /// showname_1 and content pass through DecodeFromUtf8.
        /// </summary>
        private static ShowOne ReadOne(UniLuax.LuaDatabase.Query q, int id)
        {
            if (!q.IsTable())
                return null;

            var item = new ShowOne();
            item.m_id = id;
            item.m_groupid = q.RawGetInt("groupid");
            item.m_head = q.RawGetInt("head");
            item.m_emotion = q.RawGetInt("emotion");
            item.m_showname_1 = Database.Dataset.DecodeFromUtf8(q.RawGetString("showname_1"));
            item.m_content = Database.Dataset.DecodeFromUtf8(q.RawGetString("content"));
            item.m_show_wait = q.RawGetInt("show_wait");
            item.m_show_talk = q.RawGetString("show_talk");

            return item;
        }

        public static ShowOne Get(int id)
        {
            // Id 0 counts as no row and is never looked up.
            if (id == 0)
                return null;

            ShowOne item = null;
            if (m_idCache.TryGetValue(id, out item))
                return item;

            var db = UniLuax.LuaDatabase.sharedInstance;
            int idx = db.PushDatasetValue(DBName, id);

            var L = db.GetLuaState();
            // A non-table value is removed from the stack before returning, so the push does not
            // leave it behind.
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

        static Dictionary<int, List<int>> m_idsByGroup;

        /// <summary>
        /// Groups the row ids by groupid, each group in id order.
        /// </summary>
        public static void CacheContentIdByGroup()
        {
            // Replaces any earlier index. For example, ids 1 (group 7), 2 (group 3) and 3 (group
            // 7) give 7: [1, 3] and 3: [2].
            m_idsByGroup = new Dictionary<int, List<int>>();
            List<int> keys = GetKeys(true);
            for (int i = 0; i < keys.Count; i++)
            {
                // Get caches each row it reads, so after this loop every row found is in
                // m_idCache.
                ShowOne row = Get(keys[i]);
                if (row == null)
                    continue;
                List<int> ids;
                if (!m_idsByGroup.TryGetValue(row.m_groupid, out ids))
                {
                    ids = new List<int>();
                    m_idsByGroup.Add(row.m_groupid, ids);
                }
                ids.Add(row.id);
            }
        }

        /// <summary>
        /// The one-line NPC box lines of a group in id order; null when the group has none.
        /// </summary>
        public static List<ShowOne> GetShowOneByGroupId(int groupId)
        {
            // The index is built on the first call only, and later calls reuse it until
            // CacheContentIdByGroup runs again.
            if (m_idsByGroup == null)
                CacheContentIdByGroup();
            List<int> ids;
            if (!m_idsByGroup.TryGetValue(groupId, out ids))
                return null;
            // A fresh list is made on each call, so a caller may change it without touching the
            // index.
            List<ShowOne> rows = new List<ShowOne>(ids.Count);
            for (int i = 0; i < ids.Count; i++)
                rows.Add(Get(ids[i]));
            return rows;
        }

    }
}
