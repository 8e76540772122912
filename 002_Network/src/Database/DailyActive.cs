/*
 * Reads the rows of the Lua dataset "dailyActive" into immutable objects with a name, sort order,
 * limit, reward, shown item and two jump ids. Each row is read either on demand by Get or all at
 * once by CacheAll, and lands in one static id cache that ClearCache and Reload empty. The static
 * constructor loads the dataset on first use of the class and, on success, registers the class
 * with DBLoadedItems. DBLoadedItems can then sweep or clear this cache through reflection,
 * together with the other tables, and load the dataset again.
 */
using System.Collections.Generic;

namespace Database
{
    public class DailyActive
    {
        const string DBName = "dailyActive";

        #region properties

        public int id { get { return m_id; } }
        public string name { get { return m_name; } }
        public int sort { get { return m_sort; } }
        public int Limit { get { return m_Limit; } }
        public int ActiveReward { get { return m_ActiveReward; } }
        public int Itemshow { get { return m_Itemshow; } }
        public int JumpId { get { return m_JumpId; } }
        public int JumpSonId { get { return m_JumpSonId; } }

        private int m_id = 0;
        private string m_name = string.Empty;
        private int m_sort = 0;
        private int m_Limit = 0;
        private int m_ActiveReward = 0;
        private int m_Itemshow = 0;
        private int m_JumpId = 0;
        private int m_JumpSonId = 0;

        #endregion

        public static string DbName
        {
            get
            {
                return DBName;
            }
        }

        static List<int> m_ids;
        static Common.Collections.Generic.Lit.Dictionary<int, DailyActive> m_idCache;
        /// <summary>
        /// Exposes the live cache, not a copy, so rows added through it are returned by Get.
        /// </summary>
        public static Common.Collections.Generic.Lit.Dictionary<int, DailyActive> idCacheData
        {
            get { return m_idCache; }
        }

#region Load

        /// <summary>
        /// Has no body, but calling it still runs the static constructor once, which loads the
        /// dataset.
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
            ClearCache();
            return ret;
        }

        static DailyActive()
        {
            m_ids = null;
            m_idCache = new Common.Collections.Generic.Lit.Dictionary<int, DailyActive>();

            if (UniLuax.LuaDatabase.sharedInstance.Load(DBName))
                DBLoadedItems.MarkAutoLoaded(DBName, typeof(DailyActive));
        }

        public static int CacheAll()
        {
            // Starting from an empty cache means the returned count covers only this pass and Add
            // never meets an id that is already cached.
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
                // Restoring the saved top removes the pushed dataset and leaves the Lua stack
                // balanced for the next caller, even when an exception escapes the loop.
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
            // There is nothing to evict because cached rows stay until ClearCache, so this always
            // reports 0.
            return 0;
        }

        public static List<int> GetKeys(bool sort = false, System.Comparison<int> pred = null)
        {
            // The key list is fetched once, with the sort and pred of that first call, and is kept
            // until ClearCache sets it back to null.
            if (m_ids == null)
                m_ids = UniLuax.LuaDatabase.sharedInstance.GetDatasetIKeys(DBName, sort, pred);

            var keys = m_ids;
            // If the cached list is [3, 1, 2], GetKeys(true) returns a new list [1, 2, 3] and the
            // cache keeps [3, 1, 2]. Passing (a, b) => b - a as pred gives [3, 2, 1].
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

        private static DailyActive ReadOne(UniLuax.LuaDatabase.Query q, int id)
        {
            if (!q.IsTable())
                return null;

            var item = new DailyActive();
            item.m_id = id;
            // DecodeFromUtf8 turns a string that holds UTF-8 bytes one per char into text, and
            // leaves ASCII-only or already decoded strings as they are.
            item.m_name = Database.Dataset.DecodeFromUtf8(q.RawGetString("name"));
            item.m_sort = q.RawGetInt("sort");
            item.m_Limit = q.RawGetInt("Limit");
            item.m_ActiveReward = q.RawGetInt("ActiveReward");
            item.m_Itemshow = q.RawGetInt("Itemshow");
            item.m_JumpId = q.RawGetInt("JumpId");
            item.m_JumpSonId = q.RawGetInt("JumpSonId");

            return item;
        }

        public static DailyActive Get(int id)
        {
            // Id 0 means no row and is answered without touching Lua.
            if (id == 0)
                return null;

            DailyActive item = null;
            if (m_idCache.TryGetValue(id, out item))
                return item;

            var db = UniLuax.LuaDatabase.sharedInstance;
            int idx = db.PushDatasetValue(DBName, id);

            var L = db.GetLuaState();
            // When the value at idx is not a table, it is removed from the stack before returning
            // null, and the miss is not cached.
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
