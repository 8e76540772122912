/*
 * Turns rows of the "welfare" Lua dataset into Welfare objects. Each row holds a decoded name and
 * four integer columns: sort, stars, openconditions and parameter. Loading starts in the static
 * constructor. Get reads one row when it is first asked for and keeps it in m_idCache, and
 * CacheAll reads every row into that cache at once. GetKeys fetches the key list lazily, and
 * ClearCache and Reload throw away the objects and keys cached so far.
 */
using System.Collections.Generic;

namespace Database
{
    public class Welfare
    {
        const string DBName = "welfare";

        #region properties

        public int id { get { return m_id; } }
        public string name { get { return m_name; } }
        public int sort { get { return m_sort; } }
        public int stars { get { return m_stars; } }
        public int openconditions { get { return m_openconditions; } }
        public int parameter { get { return m_parameter; } }

        private int m_id = 0;
        private string m_name = string.Empty;
        private int m_sort = 0;
        private int m_stars = 0;
        private int m_openconditions = 0;
        private int m_parameter = 0;

        #endregion

        public static string DbName
        {
            get
            {
                return DBName;
            }
        }

        /// <summary>
        /// Key list, fetched by the first GetKeys call and reset to null by ClearCache.
        /// </summary>
        static List<int> m_ids;
        static Common.Collections.Generic.Lit.Dictionary<int, Welfare> m_idCache;
        public static Common.Collections.Generic.Lit.Dictionary<int, Welfare> idCacheData
        {
            get { return m_idCache; }
        }

#region Load

        /// <summary>
        /// Calling this empty method still triggers the static constructor, as any first static
        /// access does in C#, which loads the dataset.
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
            // The caches are emptied after the reload so that no object read from the old rows is
            // handed out again.
            ClearCache();
            return ret;
        }

        static Welfare()
        {
            m_ids = null;
            m_idCache = new Common.Collections.Generic.Lit.Dictionary<int, Welfare>();

            if (UniLuax.LuaDatabase.sharedInstance.Load(DBName))
                DBLoadedItems.MarkAutoLoaded(DBName, typeof(Welfare));
        }

        public static int CacheAll()
        {
            ClearCache();

            var db = UniLuax.LuaDatabase.sharedInstance;
            var L = db.GetLuaState();
            // The saved stack height is put back in finally, so the dataset push and each row
            // query leave the Lua stack unchanged even if reading fails.
            int saveTop = db.GetLuaTop();
            try
            {
                db.PushDataset(DBName);
                UniLuax.LuaDatabase.LuaTable_iForEach(L, (_L, id) =>
                {
                    // The query reads the value at stack index -1, the top of the stack. ReadOne
                    // returns null for a value that is not a table, and such rows are not cached.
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
            // Always returns 0 and releases nothing, with or without force.
            return 0;
        }

        public static List<int> GetKeys(bool sort = false, System.Comparison<int> pred = null)
        {
            // Only the first call's sort and pred reach the dataset lookup; later calls reuse
            // m_ids whatever they pass.
            if (m_ids == null)
                m_ids = UniLuax.LuaDatabase.sharedInstance.GetDatasetIKeys(DBName, sort, pred);

            // An unsorted call returns the cached list itself, while a sorted call sorts a copy.
            // For example, {30, 10, 20} with no comparer becomes {10, 20, 30}, and m_ids keeps its
            // order.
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

        private static Welfare ReadOne(UniLuax.LuaDatabase.Query q, int id)
        {
            if (!q.IsTable())
                return null;

            var item = new Welfare();
            item.m_id = id;
            // Only name is UTF-8 decoded; the remaining columns are read directly as integers.
            item.m_name = Database.Dataset.DecodeFromUtf8(q.RawGetString("name"));
            item.m_sort = q.RawGetInt("sort");
            item.m_stars = q.RawGetInt("stars");
            item.m_openconditions = q.RawGetInt("openconditions");
            item.m_parameter = q.RawGetInt("parameter");

            return item;
        }

        public static Welfare Get(int id)
        {
            // Id 0 is never a row, so it gives null without touching the cache or Lua.
            if (id == 0)
                return null;

            Welfare item = null;
            if (m_idCache.TryGetValue(id, out item))
                return item;

            var db = UniLuax.LuaDatabase.sharedInstance;
            int idx = db.PushDatasetValue(DBName, id);

            var L = db.GetLuaState();
            // If the value for id is missing or not a table, it is removed from the stack again
            // and null is returned.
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
                    // Reached only after the cache lookup has missed, so Add never meets an id
                    // that is already present.
                    m_idCache.Add(id, item);
                    return item;
                }
            }

            return null;
        }

#endregion

    }
}
