/*
 * Exposes the knightedPackage rows of the shared Lua database as KnightedPackage objects by id.
 * Get reads a row the first time it is asked for and caches it in a static dictionary, and
 * CacheAll refills that dictionary from every row. GetKeys keeps its own static id list, and
 * ClearCache and Reload empty both. ReadOne converts one row, including its model transform arrays
 * and its item list.
 */
using System.Collections.Generic;

namespace Database
{
    public class KnightedPackage
    {
        const string DBName = "knightedPackage";

        #region properties

        public int id { get { return m_id; } }
        public string name { get { return m_name; } }
        public string Explain { get { return m_Explain; } }
        public string Model_name { get { return m_Model_name; } }
        public string Model_path { get { return m_Model_path; } }
        public int level { get { return m_level; } }
        public int Diamonds { get { return m_Diamonds; } }
        public int Integral { get { return m_Integral; } }
        public float Size { get { return m_Size; } }
        public float[] ModelPosition { get { return m_ModelPosition; } }
        public float[] ModelRotation { get { return m_ModelRotation; } }

        private int m_id = 0;
        private string m_name = string.Empty;
        private string m_Explain = string.Empty;
        private string m_Model_name = string.Empty;
        private string m_Model_path = string.Empty;
        private int m_level = 0;
        private int m_Diamonds = 0;
        private int m_Integral = 0;
        private float m_Size = 0f;
        private float[] m_ModelPosition = null;
        private float[] m_ModelRotation = null;

        #endregion

        public static string DbName
        {
            get
            {
                return DBName;
            }
        }

        /// <summary>
        /// Filled on the first GetKeys call and reset to null by ClearCache.
        /// </summary>
        static List<int> m_ids;
        /// <summary>
        /// Holds only rows that were read successfully. An absent id is looked up in Lua again on
        /// every Get.
        /// </summary>
        static Common.Collections.Generic.Lit.Dictionary<int, KnightedPackage> m_idCache;
        public static Common.Collections.Generic.Lit.Dictionary<int, KnightedPackage> idCacheData
        {
            get { return m_idCache; }
        }

#region Load

        /// <summary>
        /// Calling this empty method runs the static constructor on first use, which loads the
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
        /// <summary>
        /// Clears the caches even when the reload reports failure. Instances handed out earlier are
        /// not updated.
        /// </summary>
        public static bool Reload()
        {
            bool ret = UniLuax.LuaDatabase.sharedInstance.Reload(DBName);
            ClearCache();
            return ret;
        }

        /// <summary>
        /// Creates the cache before any lookup can use it. The type is marked auto-loaded only if
        /// Load succeeds.
        /// </summary>
        static KnightedPackage()
        {
            m_ids = null;
            m_idCache = new Common.Collections.Generic.Lit.Dictionary<int, KnightedPackage>();

            if (UniLuax.LuaDatabase.sharedInstance.Load(DBName))
                DBLoadedItems.MarkAutoLoaded(DBName, typeof(KnightedPackage));
        }

        public static int CacheAll()
        {
            ClearCache();

            var db = UniLuax.LuaDatabase.sharedInstance;
            var L = db.GetLuaState();
            // Saving the stack top lets the finally block restore the stack whether or not a row
            // read throws.
            int saveTop = db.GetLuaTop();
            try
            {
                db.PushDataset(DBName);
                UniLuax.LuaDatabase.LuaTable_iForEach(L, (_L, id) =>
                {
                    // The current row is read from the top of the Lua stack (index -1).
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
        /// The unsorted result is the shared cached list itself. A sorted request gets a sorted
        /// copy, so the cached order never changes.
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
        /// name, Explain and Model_name are decoded from UTF-8, while Model_path is kept as read.
        /// Returns null when the value is not a table.
        /// </summary>
        private static KnightedPackage ReadOne(UniLuax.LuaDatabase.Query q, int id)
        {
            if (!q.IsTable())
                return null;

            var item = new KnightedPackage();
            item.m_id = id;
            item.m_name = Database.Dataset.DecodeFromUtf8(q.RawGetString("name"));
            item.m_Explain = Database.Dataset.DecodeFromUtf8(q.RawGetString("Explain"));
            item.m_Model_name = Database.Dataset.DecodeFromUtf8(q.RawGetString("Model_name"));
            item.m_Model_path = q.RawGetString("Model_path");
            item.m_level = q.RawGetInt("level");
            item.m_Diamonds = q.RawGetInt("Diamonds");
            item.m_Integral = q.RawGetInt("Integral");
            item.m_Size = q.RawGetFloat("Size");
            item.m_ModelPosition = Database.Dataset.ToFloatArray(Database.Dataset.LoadArray("ModelPosition", q));
            item.m_ModelRotation = Database.Dataset.ToFloatArray(Database.Dataset.LoadArray("ModelRotation", q));
            // ReadItemData returns an empty array rather than null, so GetItemData is never null
            // for a row read here.
            item.m_itemData = ReadItemData(Database.Dataset.LoadArray("item", q));
            return item;
        }

        /// <summary>
        /// Returns null for id 0 or for a value that is not a table. Otherwise it reads the row
        /// once and returns the cached instance on later calls.
        /// </summary>
        public static KnightedPackage Get(int id)
        {
            if (id == 0)
                return null;

            KnightedPackage item = null;
            if (m_idCache.TryGetValue(id, out item))
                return item;

            var db = UniLuax.LuaDatabase.sharedInstance;
            // The pushed row stays on the stack at idx, and the non-table branch removes it.
            int idx = db.PushDatasetValue(DBName, id);

            var L = db.GetLuaState();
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
        /// One item of the package: item = { {itemid, num}, ... }.
        /// </summary>
        public class ItemData
        {
            public int m_itemid;
            public int m_num;
        }

        /// <summary>
        /// Starts as an empty array, so a package not built by ReadOne still has a non-null item
        /// list.
        /// </summary>
        private ItemData[] m_itemData = new ItemData[0];
        public ItemData[] GetItemData { get { return m_itemData; } }

        /// <summary>
        /// A missing array gives a count of 0 and an empty result. Entries that are not tables give
        /// ItemData{0, 0}. For example, {{1001, 5}} gives one entry with m_itemid 1001 and m_num 5.
        /// </summary>
        static ItemData[] ReadItemData(Common.DataTable t)
        {
            int count = t == null ? 0 : t.GetArrayCount();
            ItemData[] items = new ItemData[count];
            for (int i = 0; i < count; i++)
            {
                Common.DataTable pair = t.GetTable(i);
                items[i] = new ItemData();
                if (pair != null)
                {
                    items[i].m_itemid = pair.GetInteger(0);
                    items[i].m_num = pair.GetInteger(1);
                }
            }
            return items;
        }

    }
}
