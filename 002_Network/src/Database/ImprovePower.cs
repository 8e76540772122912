/*
 * Reads rows of the "improvePower" Lua dataset into ImprovePower objects, cached by id, and
 * answers threshold lookups on each row's allParameter list. ReadOne fills the plain columns, then
 * calls the optional ImprovePowerEx.onLoadComplexField_allParameter hook with the item and query.
 * LoadComplexField_allParameter takes those same arguments and turns the array into a sorted list
 * of integers. GetStartParameter, GetMaxParameter and GetMinParameter search that list and rely on
 * its ascending order.
 */
using System.Collections.Generic;

namespace Database
{
    public class ImprovePower
    {
        const string DBName = "improvePower";

        #region properties

        public int id { get { return m_id; } }
        public string name { get { return m_name; } }
        public string Description { get { return m_Description; } }
        public int icon { get { return m_icon; } }
        public int Type { get { return m_Type; } }
        public int Relation_UI { get { return m_Relation_UI; } }

        private int m_id = 0;
        private string m_name = string.Empty;
        private string m_Description = string.Empty;
        private int m_icon = 0;
        private int m_Type = 0;
        private int m_Relation_UI = 0;

        #endregion

        public static string DbName
        {
            get
            {
                return DBName;
            }
        }

        static List<int> m_ids;
        static Common.Collections.Generic.Lit.Dictionary<int, ImprovePower> m_idCache;
        public static Common.Collections.Generic.Lit.Dictionary<int, ImprovePower> idCacheData
        {
            get { return m_idCache; }
        }

#region Load

        /// <summary>
        /// Calling it makes the static constructor, and thus the dataset load, run first if it has
        /// not already.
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

        static ImprovePower()
        {
            m_ids = null;
            m_idCache = new Common.Collections.Generic.Lit.Dictionary<int, ImprovePower>();

            if (UniLuax.LuaDatabase.sharedInstance.Load(DBName))
                DBLoadedItems.MarkAutoLoaded(DBName, typeof(ImprovePower));
        }

        /// <summary>
        /// Refills the cache from every table row of the dataset and returns how many were stored.
        /// The Lua stack top is restored in finally whatever happens in the loop.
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

        public static int Sweep(bool force = false)
        {
            return 0;
        }

        /// <summary>
        /// Without sort, the one cached key list is returned and shared. With sort, a copy is
        /// sorted by pred or ascending: e.g. [8, 2, 5] gives [2, 5, 8] while the cache stays [8, 2,
        /// 5].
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

        private static ImprovePower ReadOne(UniLuax.LuaDatabase.Query q, int id)
        {
            if (!q.IsTable())
                return null;

            var item = new ImprovePower();
            item.m_id = id;
            item.m_name = Database.Dataset.DecodeFromUtf8(q.RawGetString("name"));
            item.m_Description = Database.Dataset.DecodeFromUtf8(q.RawGetString("Description"));
            item.m_icon = q.RawGetInt("icon");
            item.m_Type = q.RawGetInt("Type");
            item.m_Relation_UI = q.RawGetInt("Relation_UI");
            // If the hook is unassigned, m_allParameter stays empty and all three parameter
            // lookups return 0.
            if (ImprovePowerEx.onLoadComplexField_allParameter != null)
                ImprovePowerEx.onLoadComplexField_allParameter(item, q);
            return item;
        }

        public static ImprovePower Get(int id)
        {
            // Id 0 returns null at once.
            if (id == 0)
                return null;

            ImprovePower item = null;
            if (m_idCache.TryGetValue(id, out item))
                return item;

            var db = UniLuax.LuaDatabase.sharedInstance;
            int idx = db.PushDatasetValue(DBName, id);

            var L = db.GetLuaState();
            // A non-table row is popped off the stack and reported as null; the miss is not
            // cached.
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

        /// <summary>
        /// allParameter = { p1, p2, ... }: the targets of this line in rising order.
        /// </summary>
        private List<int> m_allParameter = new List<int>();

        /// <summary>
        /// Example: allParameter = {300, 100, 200} becomes [100, 200, 300]. When LoadArray returns
        /// null, the list is left empty.
        /// </summary>
        internal static void LoadComplexField_allParameter(ImprovePower data, UniLuax.LuaDatabase.Query q)
        {
            Common.DataTable t = Database.Dataset.LoadArray("allParameter", q);
            // Clearing first means a second call on the same object replaces the targets instead
            // of appending to them.
            data.m_allParameter.Clear();
            for (int i = 0; t != null && i < t.GetArrayCount(); i++)
                data.m_allParameter.Add(t.GetInteger(i));
            // The sort sets up the ascending order the lookup methods below assume, so the order
            // of the Lua array does not matter.
            data.m_allParameter.Sort();
        }

        /// <summary>
        /// The first target of the line; 0 when the row has none.
        /// </summary>
        public int GetStartParameter()
        {
            // With [100, 200, 300] this returns 100.
            return m_allParameter.Count > 0 ? m_allParameter[0] : 0;
        }

        /// <summary>
        /// The largest target not above value; 0 when every target is above it.
        /// </summary>
        public int GetMaxParameter(int value)
        {
            int ret = 0;
            // The loop stops at the first target above value, which works only because the list is
            // sorted. With [100, 200, 300], value 250 gives 200, value 300 gives 300 and value 50
            // gives 0.
            for (int i = 0; i < m_allParameter.Count && m_allParameter[i] <= value; i++)
                ret = m_allParameter[i];
            return ret;
        }

        /// <summary>
        /// The smallest target above value, the next one to reach; 0 when none is left.
        /// </summary>
        public int GetMinParameter(int value)
        {
            for (int i = 0; i < m_allParameter.Count; i++)
            {
                // In ascending order the first larger target is the smallest one. With [100, 200,
                // 300], value 250 gives 300, value 100 gives 200 and value 300 gives 0.
                if (m_allParameter[i] > value)
                    return m_allParameter[i];
            }
            return 0;
        }

    }
}
