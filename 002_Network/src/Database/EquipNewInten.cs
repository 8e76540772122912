/*
 * Reads the equipNewInten dataset from the shared Lua database into EquipNewInten rows, each with
 * a career, a type and a list of ImproInfo triples. Get converts one row on demand and CacheAll
 * converts every row. Both go through ReadOne into one static id-keyed dictionary, which
 * ClearCache and Reload empty along with the cached key list. GetEquipImproInfoByCareerType walks
 * GetKeys and Get to find the row for a career and type, so calling it fills the row cache as a
 * side effect.
 */
using System.Collections.Generic;

namespace Database
{
    public class EquipNewInten
    {
        const string DBName = "equipNewInten";

        #region properties

        public int id { get { return m_id; } }
        public int career { get { return m_career; } }
        public int type { get { return m_type; } }

        private int m_id = 0;
        private int m_career = 0;
        private int m_type = 0;

        #endregion

        public static string DbName
        {
            get
            {
                return DBName;
            }
        }

        static List<int> m_ids;
        static Common.Collections.Generic.Lit.Dictionary<int, EquipNewInten> m_idCache;
        public static Common.Collections.Generic.Lit.Dictionary<int, EquipNewInten> idCacheData
        {
            get { return m_idCache; }
        }

#region Load

        /// <summary>
        /// Does nothing itself, but touching a static member makes the static constructor run and
        /// load the dataset.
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
            // Rows cached from the old data would outlive the reload, so the cache and key list
            // are emptied once it returns.
            ClearCache();
            return ret;
        }

        static EquipNewInten()
        {
            m_ids = null;
            m_idCache = new Common.Collections.Generic.Lit.Dictionary<int, EquipNewInten>();

            // Only a successful load is recorded with DBLoadedItems; a failure is not retried
            // here.
            if (UniLuax.LuaDatabase.sharedInstance.Load(DBName))
                DBLoadedItems.MarkAutoLoaded(DBName, typeof(EquipNewInten));
        }

        public static int CacheAll()
        {
            ClearCache();

            var db = UniLuax.LuaDatabase.sharedInstance;
            var L = db.GetLuaState();
            // The stack top is restored in finally, so the pushed dataset is popped even when a
            // row read throws.
            int saveTop = db.GetLuaTop();
            try
            {
                db.PushDataset(DBName);
                UniLuax.LuaDatabase.LuaTable_iForEach(L, (_L, id) =>
                {
                    // Each iterated id's value is read from the stack top (index -1); non-table
                    // values give null and are left out of the cache.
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
            // The first call fixes the cached key list, fetched with that call's sort and pred;
            // later calls do not fetch again until ClearCache.
            if (m_ids == null)
                m_ids = UniLuax.LuaDatabase.sharedInstance.GetDatasetIKeys(DBName, sort, pred);

            // When sort is false the shared cached list is handed out directly. When sort is true
            // a copy is sorted, so m_ids keeps its order: {4, 1, 9} becomes a new {1, 4, 9} when
            // pred is null.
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

        private static EquipNewInten ReadOne(UniLuax.LuaDatabase.Query q, int id)
        {
            if (!q.IsTable())
                return null;

            var item = new EquipNewInten();
            item.m_id = id;
            item.m_career = q.RawGetInt("career");
            item.m_type = q.RawGetInt("type");
            Common.DataTable info = Database.Dataset.LoadArray("info", q);
            // With no info array, m_info stays null rather than becoming empty.
            if (info != null)
            {
                // Each info entry is a triple {key, valueOne, valueTwo}, with the two numbers read
                // as doubles and narrowed to float. Example: {12, 1.5, 20} gives key 12, valueOne
                // 1.5f and valueTwo 20f. A non-table entry keeps a new ImproInfo with all three
                // fields at 0.
                item.m_info = new ImproInfo[info.GetArrayCount()];
                for (int i = 0; i < item.m_info.Length; i++)
                {
                    Common.DataTable triple = info.GetTable(i);
                    item.m_info[i] = new ImproInfo();
                    if (triple != null)
                    {
                        item.m_info[i].key = triple.GetInteger(0);
                        item.m_info[i].valueOne = (float)triple.GetNumber(1);
                        item.m_info[i].valueTwo = (float)triple.GetNumber(2);
                    }
                }
            }
            return item;
        }

        public static EquipNewInten Get(int id)
        {
            // Id 0 means no row and returns null without a lookup.
            if (id == 0)
                return null;

            EquipNewInten item = null;
            if (m_idCache.TryGetValue(id, out item))
                return item;

            var db = UniLuax.LuaDatabase.sharedInstance;
            int idx = db.PushDatasetValue(DBName, id);

            var L = db.GetLuaState();
            // The pushed non-table value is removed before returning, so the stack is left as it
            // was.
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
                    // Only rows that read successfully are cached, so a missing id costs a fresh
                    // lookup on each call.
                    m_idCache.Add(id, item);
                    return item;
                }
            }

            return null;
        }

#endregion

        /// <summary>
        /// How one refining bonus grows: the bonus (key, a battle property id) is its base value
        /// times valueOne plus valueTwo per refining level.
        /// </summary>
        public class ImproInfo
        {
            public int key;
            public float valueOne;
            public float valueTwo;
        }

        private ImproInfo[] m_info;
        public ImproInfo[] info { get { return m_info; } }

        /// <summary>
        /// The bonuses refining gives a career's equipment slot (type); null when no row has them.
        /// </summary>
        public static ImproInfo[] GetEquipImproInfoByCareerType(int career, int type)
        {
            // Scans keys in the cached list's order, unsorted here, and returns the first row
            // whose career and type both match; later rows with the same pair are never reached.
            // Each Get caches its row, so a full miss converts and caches the whole dataset.
            List<int> keys = GetKeys(false);
            for (int i = 0; i < keys.Count; i++)
            {
                EquipNewInten row = Get(keys[i]);
                if (row != null && row.m_career == career && row.m_type == type)
                    return row.m_info;
            }
            return null;
        }

    }
}
