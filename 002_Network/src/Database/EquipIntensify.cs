/*
 * Reads rows of the equipIntensify dataset from the shared Lua database into EquipIntensify
 * objects keyed by integer id. Get converts one row on demand and CacheAll converts every row.
 * Both go through ReadOne and store the result in one static dictionary, so a row is built at most
 * once until ClearCache or Reload empties it. The static constructor loads the dataset when the
 * class is first used. GetKeys keeps its own cached key list, which ClearCache drops too.
 */
using System.Collections.Generic;

namespace Database
{
    public class EquipIntensify
    {
        /// <summary>
        /// Dataset name in the shared Lua database; every load, query and key lookup in this class
        /// passes it.
        /// </summary>
        const string DBName = "equipIntensify";

        #region properties

        public int id { get { return m_id; } }
        public int vfxLv { get { return m_vfxLv; } }
        public TProperty[] bonus { get { return m_bonus; } }
        public TProperty[] allbonus { get { return m_allbonus; } }

        private int m_id = 0;
        private int m_vfxLv = 0;
        private TProperty[] m_bonus = null;
        private TProperty[] m_allbonus = null;

        #endregion

        public static string DbName
        {
            get
            {
                return DBName;
            }
        }

        static List<int> m_ids;
        static Common.Collections.Generic.Lit.Dictionary<int, EquipIntensify> m_idCache;
        public static Common.Collections.Generic.Lit.Dictionary<int, EquipIntensify> idCacheData
        {
            get { return m_idCache; }
        }

#region Load

        /// <summary>
        /// Does nothing itself, but like any static member access it makes the static constructor
        /// run, which loads the dataset.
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
            // Cached rows were built from the old data, so they are dropped after reloading and
            // the next Get reads the new rows.
            ClearCache();
            return ret;
        }

        static EquipIntensify()
        {
            m_ids = null;
            m_idCache = new Common.Collections.Generic.Lit.Dictionary<int, EquipIntensify>();

            // A failed load is not recorded here and not retried; EnsureLoaded or Load can be
            // called later.
            if (UniLuax.LuaDatabase.sharedInstance.Load(DBName))
                DBLoadedItems.MarkAutoLoaded(DBName, typeof(EquipIntensify));
        }

        public static int CacheAll()
        {
            ClearCache();

            var db = UniLuax.LuaDatabase.sharedInstance;
            var L = db.GetLuaState();
            // Saving the stack top and restoring it in finally keeps the Lua stack balanced even
            // if ReadOne throws part way through.
            int saveTop = db.GetLuaTop();
            try
            {
                db.PushDataset(DBName);
                UniLuax.LuaDatabase.LuaTable_iForEach(L, (_L, id) =>
                {
                    // Index -1 is the top of the Lua stack; each id the iteration reports is read
                    // from there, and values that are not tables come back null and are skipped.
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

        public static List<int> GetKeys(bool sort = false, System.Comparison<int> pred = null)
        {
            // The key list is fetched once and kept; the sort and pred of that first call go to
            // GetDatasetIKeys, and later calls reuse the list as it came back.
            if (m_ids == null)
                m_ids = UniLuax.LuaDatabase.sharedInstance.GetDatasetIKeys(DBName, sort, pred);

            // Without sort, the cached list itself is returned, so changing it changes what later
            // callers get. With sort, a copy is sorted and m_ids is untouched: cached {7, 3, 5}
            // with pred null gives a new {3, 5, 7}.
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

        private static EquipIntensify ReadOne(UniLuax.LuaDatabase.Query q, int id)
        {
            if (!q.IsTable())
                return null;

            var item = new EquipIntensify();
            item.m_id = id;
            item.m_vfxLv = q.RawGetInt("vfxLv");
            item.m_bonus = Database.Dataset.ToProperties(Database.Dataset.LoadArray("bonus", q));
            item.m_allbonus = Database.Dataset.ToProperties(Database.Dataset.LoadArray("allbonus", q));
            Common.DataTable cost = Database.Dataset.LoadArray("materialcost", q);
            if (cost != null)
            {
                // One Materialcost per materialcost entry. An entry that is not a table stays a
                // fresh Materialcost with nothing assigned, so positions are kept. Example:
                // {{1001, 5}, {1002, 2}} gives id 1001 needing 5 and id 1002 needing 2.
                item.m_materialcost = new Materialcost[cost.GetArrayCount()];
                for (int i = 0; i < item.m_materialcost.Length; i++)
                {
                    Common.DataTable pair = cost.GetTable(i);
                    item.m_materialcost[i] = new Materialcost();
                    if (pair != null)
                    {
                        item.m_materialcost[i].id = pair.GetInteger(0);
                        item.m_materialcost[i].needNum = pair.GetInteger(1);
                    }
                }
            }
            return item;
        }

        public static EquipIntensify Get(int id)
        {
            // Id 0 is treated as no row and is never looked up.
            if (id == 0)
                return null;

            EquipIntensify item = null;
            if (m_idCache.TryGetValue(id, out item))
                return item;

            var db = UniLuax.LuaDatabase.sharedInstance;
            int idx = db.PushDatasetValue(DBName, id);

            var L = db.GetLuaState();
            // A missing or non-table value is removed from the stack before returning null, so a
            // failed lookup leaves no value pushed.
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
                    // Only successful reads are cached; a miss is looked up again on every call.
                    m_idCache.Add(id, item);
                    return item;
                }
            }

            return null;
        }

#endregion

        /// <summary>
        /// The cost of refining to this level: materialcost = { {id, needNum}, ... }; null when none.
        /// </summary>
        private Materialcost[] m_materialcost;
        public Materialcost[] materialcost { get { return m_materialcost; } }

    }
}
