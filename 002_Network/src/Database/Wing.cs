/*
 * Gives typed, cached access to the rows of the Lua "wing" dataset in
 * UniLuax.LuaDatabase.sharedInstance, one Wing object per level id. The static constructor loads
 * the dataset when the class is first used. Get fills m_idCache one row at a time on demand,
 * CacheAll fills it with every row, and both build their objects through ReadOne. GetKeys caches
 * the key list in m_ids, and ClearCache drops both caches. Each Wing keeps its skill, item and
 * property lists as the DataTables the dataset returns, and ContainUseItem searches the item list.
 */
using System.Collections.Generic;

namespace Database
{
    public class Wing
    {
        const string DBName = "wing";

        #region properties

        public int id { get { return m_id; } }
        public int exp { get { return m_exp; } }
        public int cast_money { get { return m_cast_money; } }
        public int model { get { return m_model; } }
        public int shownumber { get { return m_shownumber; } }
        public Common.DataTable skillIds { get { return m_skillIds; } }
        public Common.DataTable useItem { get { return m_useItem; } }
        public Common.DataTable addProperty { get { return m_addProperty; } }

        /// <summary>
        /// These fields are set only in ReadOne, so a Wing read from the dataset keeps its values
        /// afterwards.
        /// </summary>
        private int m_id = 0;
        private int m_exp = 0;
        private int m_cast_money = 0;
        private int m_model = 0;
        private int m_shownumber = 0;
        /// <summary>
        /// These three stay null until ReadOne assigns whatever Dataset.LoadArray returns for the
        /// matching row field.
        /// </summary>
        private Common.DataTable m_skillIds = null;
        private Common.DataTable m_useItem = null;
        private Common.DataTable m_addProperty = null;

        #endregion

        public static string DbName
        {
            get
            {
                return DBName;
            }
        }

        /// <summary>
        /// Null until GetKeys first fetches the keys, and null again after ClearCache.
        /// </summary>
        static List<int> m_ids;
        /// <summary>
        /// Shared by Get and CacheAll and keyed by level id; it stays valid until ClearCache or
        /// Reload empties it.
        /// </summary>
        static Common.Collections.Generic.Lit.Dictionary<int, Wing> m_idCache;
        public static Common.Collections.Generic.Lit.Dictionary<int, Wing> idCacheData
        {
            get { return m_idCache; }
        }

#region Load

        /// <summary>
        /// Calling this empty method runs the static constructor if it has not yet run, which loads
        /// the dataset and creates the cache.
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
            // The cache is emptied after the reload so that objects built from the old data are
            // not returned. Unload leaves the cache untouched.
            ClearCache();
            return ret;
        }

        /// <summary>
        /// Runs once, before any static member is first used. Get relies on the cache created here
        /// being non-null.
        /// </summary>
        static Wing()
        {
            m_ids = null;
            m_idCache = new Common.Collections.Generic.Lit.Dictionary<int, Wing>();

            // Only a successful load is reported to DBLoadedItems.
            if (UniLuax.LuaDatabase.sharedInstance.Load(DBName))
                DBLoadedItems.MarkAutoLoaded(DBName, typeof(Wing));
        }

        public static int CacheAll()
        {
            ClearCache();

            var db = UniLuax.LuaDatabase.sharedInstance;
            var L = db.GetLuaState();
            // The saved stack top is restored in the finally block, which drops the pushed dataset
            // and any values the iteration left, even when ReadOne throws.
            int saveTop = db.GetLuaTop();
            try
            {
                db.PushDataset(DBName);
                UniLuax.LuaDatabase.LuaTable_iForEach(L, (_L, id) =>
                {
                    // Each id the iteration visits is read from the top of the Lua stack (-1); a
                    // non-table entry is skipped.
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

            // Counts only the rows that ReadOne built, not every entry the dataset holds.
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

        public static List<int> GetKeys(bool sort = false, System.Comparison<int> pred = null)
        {
            // The key list is fetched once, with the sort and pred of that first call, and reused
            // until ClearCache.
            if (m_ids == null)
                m_ids = UniLuax.LuaDatabase.sharedInstance.GetDatasetIKeys(DBName, sort, pred);

            // Unsorted calls get the shared cached list itself, so any change a caller makes to it
            // persists.
            var keys = m_ids;
            if (sort)
            {
                // Sorted calls copy the cached list and sort the copy, with pred when one is
                // given: a cache of [3, 1, 2] yields [1, 2, 3] and keeps the original order.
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

        private static Wing ReadOne(UniLuax.LuaDatabase.Query q, int id)
        {
            if (!q.IsTable())
                return null;

            var item = new Wing();
            // The id is the dataset key the row was found under.
            item.m_id = id;
            item.m_exp = q.RawGetInt("exp");
            item.m_cast_money = q.RawGetInt("cast_money");
            item.m_model = q.RawGetInt("model");
            item.m_shownumber = q.RawGetInt("shownumber");
            // Kept as the DataTables LoadArray returns, with no conversion; ContainUseItem reads
            // useItem through TryGet.
            item.m_skillIds = Database.Dataset.LoadArray("skillIds", q);
            item.m_useItem = Database.Dataset.LoadArray("useItem", q);
            item.m_addProperty = Database.Dataset.LoadArray("addProperty", q);

            return item;
        }

        public static Wing Get(int id)
        {
            // Id 0 gives null without a lookup.
            if (id == 0)
                return null;

            Wing item = null;
            // On a hit, callers get the instance that is already cached.
            if (m_idCache.TryGetValue(id, out item))
                return item;

            var db = UniLuax.LuaDatabase.sharedInstance;
            int idx = db.PushDatasetValue(DBName, id);

            var L = db.GetLuaState();
            if (!L.IsTable(idx))
            {
                // The pushed value is removed before returning so the Lua stack stays balanced;
                // because nothing is cached on a miss, each retry looks the row up again.
                L.Remove(idx);
                return null;
            }

            using (var q = db.CreateQuery(idx))
            {
                item = ReadOne(q, id);
                if (item != null)
                {
                    // Only a row that reads as a table is cached.
                    m_idCache.Add(id, item);
                    return item;
                }
            }

            return null;
        }

#endregion

        /// <summary>
        /// Whether itemId is one of the items that feed this wing level.
        /// </summary>
        public bool ContainUseItem(int itemId)
        {
            // m_useItem is rechecked in the loop condition, so a null table gives false without a
            // pass. Example: with useItem {1001, 1002}, itemId 1002 returns true at i = 1, and
            // itemId 7 returns false after both entries are checked.
            for (int i = 0; m_useItem != null && i < m_useItem.GetArrayCount(); i++)
            {
                int id;
                // An entry that TryGet cannot read as an int is skipped and the search goes on.
                if (m_useItem.TryGet<int>(i, out id) && id == itemId)
                    return true;
            }
            return false;
        }

    }
}
