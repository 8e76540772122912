/*
 * Builds Honor objects from the "honor" Lua dataset and caches them by id, using the same load,
 * Get, CacheAll, GetKeys and Reload flow as the other dataset classes here. ReadOne fills the
 * plain columns itself. It then hands the item and its query to five optional hooks on HonorEx,
 * one per career column. The LoadComplexField methods at the end take those same two arguments.
 * They store the Paladin, Wizard, Assassin, SoulReaper and Mechanic arrays in the fields behind
 * the career properties.
 */
using System.Collections.Generic;

namespace Database
{
    public class Honor
    {
        const string DBName = "honor";

        #region properties

        public int id { get { return m_id; } }
        public string name { get { return m_name; } }
        public string icon { get { return m_icon; } }
        public string model { get { return m_model; } }
        public int level { get { return m_level; } }
        public int money { get { return m_money; } }
        public int Consumption { get { return m_Consumption; } }

        private int m_id = 0;
        private string m_name = string.Empty;
        private string m_icon = string.Empty;
        private string m_model = string.Empty;
        private int m_level = 0;
        private int m_money = 0;
        private int m_Consumption = 0;

        #endregion

        public static string DbName
        {
            get
            {
                return DBName;
            }
        }

        static List<int> m_ids;
        static Common.Collections.Generic.Lit.Dictionary<int, Honor> m_idCache;
        public static Common.Collections.Generic.Lit.Dictionary<int, Honor> idCacheData
        {
            get { return m_idCache; }
        }

#region Load

        /// <summary>
        /// Calling it only forces the static constructor, and so the dataset load, to run if it has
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
        /// <summary>
        /// Reload clears the cache afterwards so objects built from the old data are no longer
        /// returned.
        /// </summary>
        public static bool Reload()
        {
            bool ret = UniLuax.LuaDatabase.sharedInstance.Reload(DBName);
            ClearCache();
            return ret;
        }

        static Honor()
        {
            m_ids = null;
            m_idCache = new Common.Collections.Generic.Lit.Dictionary<int, Honor>();

            if (UniLuax.LuaDatabase.sharedInstance.Load(DBName))
                DBLoadedItems.MarkAutoLoaded(DBName, typeof(Honor));
        }

        public static int CacheAll()
        {
            ClearCache();

            var db = UniLuax.LuaDatabase.sharedInstance;
            var L = db.GetLuaState();
            // Saving the top lets the finally block pop the dataset and the iteration's leftovers,
            // even on an exception.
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
                            // Only table rows are added, and CacheAll returns their count.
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
        /// The first call fetches the keys once, passing sort and pred along. Without sort, the
        /// cached list itself is returned and shared. With sort, a copy is sorted: [9, 4, 6] yields
        /// [4, 6, 9] while the cached list keeps its order.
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

        private static Honor ReadOne(UniLuax.LuaDatabase.Query q, int id)
        {
            if (!q.IsTable())
                return null;

            var item = new Honor();
            item.m_id = id;
            item.m_name = Database.Dataset.DecodeFromUtf8(q.RawGetString("name"));
            // icon and model are stored as read, without the DecodeFromUtf8 step applied to name.
            item.m_icon = q.RawGetString("icon");
            item.m_model = q.RawGetString("model");
            item.m_level = q.RawGetInt("level");
            item.m_money = q.RawGetInt("money");
            item.m_Consumption = q.RawGetInt("Consumption");
            // Each hook runs only when assigned, so an unassigned hook leaves its career column
            // null. The hooks run in this fixed order, after the plain columns are set.
            if (HonorEx.onLoadComplexField_Paladin != null)
                HonorEx.onLoadComplexField_Paladin(item, q);
            if (HonorEx.onLoadComplexField_Wizard != null)
                HonorEx.onLoadComplexField_Wizard(item, q);
            if (HonorEx.onLoadComplexField_Assassin != null)
                HonorEx.onLoadComplexField_Assassin(item, q);
            if (HonorEx.onLoadComplexField_SoulReaper != null)
                HonorEx.onLoadComplexField_SoulReaper(item, q);
            if (HonorEx.onLoadComplexField_Mechanic != null)
                HonorEx.onLoadComplexField_Mechanic(item, q);
            return item;
        }

        public static Honor Get(int id)
        {
            // Id 0 is not looked up and gives null.
            if (id == 0)
                return null;

            Honor item = null;
            if (m_idCache.TryGetValue(id, out item))
                return item;

            var db = UniLuax.LuaDatabase.sharedInstance;
            // The row for id is pushed onto the Lua stack, and idx is its position there.
            int idx = db.PushDatasetValue(DBName, id);

            var L = db.GetLuaState();
            if (!L.IsTable(idx))
            {
                // A missing or non-table row is popped here and null is returned. The miss is not
                // cached, so a later call reads Lua again.
                L.Remove(idx);
                return null;
            }

            using (var q = db.CreateQuery(idx))
            {
                item = ReadOne(q, id);
                if (item != null)
                {
                    // Once cached, the object is returned for every later Get of this id,
                    // including whatever the hooks stored in it.
                    m_idCache.Add(id, item);
                    return item;
                }
            }

            return null;
        }

#endregion

        /// <summary>
        /// These fields stay null until the matching LoadComplexField method runs for this object.
        /// </summary>
        private Common.DataTable m_paladin;
        public Common.DataTable paladin { get { return m_paladin; } }
        private Common.DataTable m_wizard;
        public Common.DataTable wizard { get { return m_wizard; } }
        private Common.DataTable m_assassin;
        public Common.DataTable assassin { get { return m_assassin; } }
        private Common.DataTable m_soulReaper;
        public Common.DataTable soulReaper { get { return m_soulReaper; } }
        private Common.DataTable m_mechanic;
        public Common.DataTable mechanic { get { return m_mechanic; } }

        /// <summary>
        /// The per-career bonus columns: { {battlePropID, value, calcType}, ... }.
        /// </summary>
        internal static void LoadComplexField_Paladin(Honor data, UniLuax.LuaDatabase.Query q)
        {
            data.m_paladin = Database.Dataset.LoadArray("Paladin", q);
        }

        /// <summary>
        /// Same shape as the Paladin loader, reading the Wizard array into wizard.
        /// </summary>
        internal static void LoadComplexField_Wizard(Honor data, UniLuax.LuaDatabase.Query q)
        {
            data.m_wizard = Database.Dataset.LoadArray("Wizard", q);
        }

        /// <summary>
        /// Reads the Assassin array. Like the other loaders, it overwrites the field on each call.
        /// </summary>
        internal static void LoadComplexField_Assassin(Honor data, UniLuax.LuaDatabase.Query q)
        {
            data.m_assassin = Database.Dataset.LoadArray("Assassin", q);
        }

        internal static void LoadComplexField_SoulReaper(Honor data, UniLuax.LuaDatabase.Query q)
        {
            data.m_soulReaper = Database.Dataset.LoadArray("SoulReaper", q);
        }

        internal static void LoadComplexField_Mechanic(Honor data, UniLuax.LuaDatabase.Query q)
        {
            data.m_mechanic = Database.Dataset.LoadArray("Mechanic", q);
        }

    }
}
