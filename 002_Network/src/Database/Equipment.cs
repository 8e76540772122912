/*
 * Reads the equipment dataset from the shared Lua database into Equipment objects, one per integer
 * id. Each carries names and texts, level and quality numbers, five property type and minimum
 * pairs, two skills and several arrays. Get builds a single row on demand and CacheAll builds them
 * all; both go through ReadOne and share one static dictionary. ClearCache and Reload empty that
 * dictionary together with the key list GetKeys keeps. ReadOne also turns the Relation_UI array
 * into a two-column int table through ReadItemJump.
 */
using System.Collections.Generic;

namespace Database
{
    public class Equipment
    {
        const string DBName = "equipment";

        #region properties

        public int id { get { return m_id; } }
        public string Name { get { return m_Name; } }
        public string Explain { get { return m_Explain; } }
        public string Description { get { return m_Description; } }
        public int Icon { get { return m_Icon; } }
        public string Model { get { return m_Model; } }
        public int Type { get { return m_Type; } }
        public int SubType { get { return m_SubType; } }
        public int Class { get { return m_Class; } }
        public int EquipLevel { get { return m_EquipLevel; } }
        public int ItemLevel { get { return m_ItemLevel; } }
        public int QualityType { get { return m_QualityType; } }
        public int TierBonusID { get { return m_TierBonusID; } }
        public int UniqTierID { get { return m_UniqTierID; } }
        public int PropType1 { get { return m_PropType1; } }
        public int Min1 { get { return m_Min1; } }
        public int PropType2 { get { return m_PropType2; } }
        public int Min2 { get { return m_Min2; } }
        public int PropType3 { get { return m_PropType3; } }
        public int Min3 { get { return m_Min3; } }
        public int PropType4 { get { return m_PropType4; } }
        public int Min4 { get { return m_Min4; } }
        public int PropType5 { get { return m_PropType5; } }
        public int Min5 { get { return m_Min5; } }
        public int Skill1 { get { return m_Skill1; } }
        public int Skill2 { get { return m_Skill2; } }
        public int AtkDelay { get { return m_AtkDelay; } }
        public int baozhu { get { return m_baozhu; } }
        public float battlepower_add { get { return m_battlepower_add; } }
        /// <summary>
        /// Converted from the propsCount array by Dataset.ToIntArray when the row is read.
        /// </summary>
        public int[] propsCount { get { return m_propsCount; } }
        public int usefulLife { get { return m_usefulLife; } }
        public int need_equipit { get { return m_need_equipit; } }
        /// <summary>
        /// Both enchantment fields hold the DataTable that LoadArray returned, unconverted, so
        /// callers index into it themselves.
        /// </summary>
        public Common.DataTable enchantitem1 { get { return m_enchantitem1; } }
        public Common.DataTable enchantitem2 { get { return m_enchantitem2; } }

        private int m_id = 0;
        private string m_Name = string.Empty;
        private string m_Explain = string.Empty;
        private string m_Description = string.Empty;
        private int m_Icon = 0;
        private string m_Model = string.Empty;
        private int m_Type = 0;
        private int m_SubType = 0;
        private int m_Class = 0;
        private int m_EquipLevel = 0;
        private int m_ItemLevel = 0;
        private int m_QualityType = 0;
        private int m_TierBonusID = 0;
        private int m_UniqTierID = 0;
        private int m_PropType1 = 0;
        private int m_Min1 = 0;
        private int m_PropType2 = 0;
        private int m_Min2 = 0;
        private int m_PropType3 = 0;
        private int m_Min3 = 0;
        private int m_PropType4 = 0;
        private int m_Min4 = 0;
        private int m_PropType5 = 0;
        private int m_Min5 = 0;
        private int m_Skill1 = 0;
        private int m_Skill2 = 0;
        private int m_AtkDelay = 0;
        private int m_baozhu = 0;
        private float m_battlepower_add = 0f;
        private int[] m_propsCount = null;
        private int m_usefulLife = 0;
        private int m_need_equipit = 0;
        private Common.DataTable m_enchantitem1 = null;
        private Common.DataTable m_enchantitem2 = null;

        #endregion

        public static string DbName
        {
            get
            {
                return DBName;
            }
        }

        static List<int> m_ids;
        static Common.Collections.Generic.Lit.Dictionary<int, Equipment> m_idCache;
        public static Common.Collections.Generic.Lit.Dictionary<int, Equipment> idCacheData
        {
            get { return m_idCache; }
        }

#region Load

        /// <summary>
        /// Empty, but calling it forces the static constructor to run first, and that constructor
        /// loads the equipment dataset.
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
            // Equipment objects built before the reload hold the old values; clearing after the
            // reload makes Get build them again from the new data.
            ClearCache();
            return ret;
        }

        static Equipment()
        {
            m_ids = null;
            m_idCache = new Common.Collections.Generic.Lit.Dictionary<int, Equipment>();

            // The dataset is loaded as soon as the class is first used; only a successful load is
            // reported to DBLoadedItems as an automatic load.
            if (UniLuax.LuaDatabase.sharedInstance.Load(DBName))
                DBLoadedItems.MarkAutoLoaded(DBName, typeof(Equipment));
        }

        public static int CacheAll()
        {
            // Emptying first means rows that are gone from the dataset do not stay cached from
            // earlier Get calls.
            ClearCache();

            var db = UniLuax.LuaDatabase.sharedInstance;
            var L = db.GetLuaState();
            // The saved top is put back in finally, so the dataset table pushed below is popped
            // even if a row fails to convert.
            int saveTop = db.GetLuaTop();
            try
            {
                db.PushDataset(DBName);
                UniLuax.LuaDatabase.LuaTable_iForEach(L, (_L, id) =>
                {
                    // Each id's value sits at the stack top (index -1) during the iteration;
                    // values that are not tables give null and are not cached.
                    using (var q = db.CreateQuery(-1))
                    {
                        var item = ReadOne(q, id);
                        if (item != null)
                        {
                            // m_idCache was just cleared, so each id from this one pass over the
                            // dataset is added once.
                            m_idCache.Add(id, item);
                        }
                    }
                });
            }
            finally
            {
                db.SetLuaTop(saveTop);
            }

            // Returns how many rows were cached, which can be fewer than the dataset's entries
            // when some are not tables.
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
            // The key list is fetched only while m_ids is null, using the first caller's sort and
            // pred; ClearCache or Reload resets it.
            if (m_ids == null)
                m_ids = UniLuax.LuaDatabase.sharedInstance.GetDatasetIKeys(DBName, sort, pred);

            // Unsorted calls get the cached list itself, so callers must not modify it. Sorted
            // calls get a sorted copy: cached {20, 5, 11} gives {5, 11, 20} with pred null, or the
            // order pred defines otherwise.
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

        private static Equipment ReadOne(UniLuax.LuaDatabase.Query q, int id)
        {
            // A row that is not a Lua table yields null, which Get and CacheAll both treat as no
            // row.
            if (!q.IsTable())
                return null;

            var item = new Equipment();
            item.m_id = id;
            // Name, Explain and Description pass through DecodeFromUtf8, while Model is stored
            // exactly as RawGetString returns it.
            item.m_Name = Database.Dataset.DecodeFromUtf8(q.RawGetString("Name"));
            item.m_Explain = Database.Dataset.DecodeFromUtf8(q.RawGetString("Explain"));
            item.m_Description = Database.Dataset.DecodeFromUtf8(q.RawGetString("Description"));
            item.m_Icon = q.RawGetInt("Icon");
            item.m_Model = q.RawGetString("Model");
            item.m_Type = q.RawGetInt("Type");
            item.m_SubType = q.RawGetInt("SubType");
            item.m_Class = q.RawGetInt("Class");
            item.m_EquipLevel = q.RawGetInt("EquipLevel");
            item.m_ItemLevel = q.RawGetInt("ItemLevel");
            item.m_QualityType = q.RawGetInt("QualityType");
            item.m_TierBonusID = q.RawGetInt("TierBonusID");
            item.m_UniqTierID = q.RawGetInt("UniqTierID");
            // The five property slots are kept as ten separate fields, pair N in PropTypeN and
            // MinN, rather than as an array.
            item.m_PropType1 = q.RawGetInt("PropType1");
            item.m_Min1 = q.RawGetInt("Min1");
            item.m_PropType2 = q.RawGetInt("PropType2");
            item.m_Min2 = q.RawGetInt("Min2");
            item.m_PropType3 = q.RawGetInt("PropType3");
            item.m_Min3 = q.RawGetInt("Min3");
            item.m_PropType4 = q.RawGetInt("PropType4");
            item.m_Min4 = q.RawGetInt("Min4");
            item.m_PropType5 = q.RawGetInt("PropType5");
            item.m_Min5 = q.RawGetInt("Min5");
            item.m_Skill1 = q.RawGetInt("Skill1");
            item.m_Skill2 = q.RawGetInt("Skill2");
            item.m_AtkDelay = q.RawGetInt("AtkDelay");
            item.m_baozhu = q.RawGetInt("baozhu");
            // battlepower_add is the only plain scalar read as a float; all the others are read as
            // ints.
            item.m_battlepower_add = q.RawGetFloat("battlepower_add");
            item.m_propsCount = Database.Dataset.ToIntArray(Database.Dataset.LoadArray("propsCount", q));
            item.m_usefulLife = q.RawGetInt("usefulLife");
            item.m_need_equipit = q.RawGetInt("need_equipit");
            item.m_enchantitem1 = Database.Dataset.LoadArray("enchantitem1", q);
            item.m_enchantitem2 = Database.Dataset.LoadArray("enchantitem2", q);
            // Relation_UI becomes ItemJump through ReadItemJump; a row without it leaves ItemJump
            // null.
            item.m_itemJump = ReadItemJump(Database.Dataset.LoadArray("Relation_UI", q));
            return item;
        }

        public static Equipment Get(int id)
        {
            // Id 0 is never a row here; it returns null without touching the Lua stack.
            if (id == 0)
                return null;

            Equipment item = null;
            // A cache hit returns the same object every time, so all callers share one Equipment
            // per id.
            if (m_idCache.TryGetValue(id, out item))
                return item;

            var db = UniLuax.LuaDatabase.sharedInstance;
            int idx = db.PushDatasetValue(DBName, id);

            var L = db.GetLuaState();
            // Remove pops the value PushDatasetValue pushed, so an unknown id leaves the stack as
            // it was.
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
                    // Only rows that convert are cached; an id that fails is looked up again on
                    // every call.
                    m_idCache.Add(id, item);
                    return item;
                }
            }

            return null;
        }

#endregion

        /// <summary>
        /// Relation_UI = { {ui, param}, ... }: the panels that lead to this equipment. Null when
        /// the row names none.
        /// </summary>
        private int[,] m_itemJump;
        public int[,] ItemJump { get { return m_itemJump; } }

        /// <summary>
        /// Builds a count-by-2 table holding each pair's first integer in column 0 and its second
        /// in column 1. Example: {{3, 10}, {7, 0}} gives rows [3, 10] and [7, 0]. A null table
        /// gives null, but an empty one gives a 0-by-2 array, so callers must handle both.
        /// </summary>
        static int[,] ReadItemJump(Common.DataTable t)
        {
            if (t == null)
                return null;
            int count = t.GetArrayCount();
            int[,] jump = new int[count, 2];
            for (int i = 0; i < count; i++)
            {
                Common.DataTable pair = t.GetTable(i);
                // A non-table entry leaves its row as 0, 0, so the rows after it keep their
                // positions.
                if (pair != null)
                {
                    jump[i, 0] = pair.GetInteger(0);
                    jump[i, 1] = pair.GetInteger(1);
                }
            }
            return jump;
        }

    }
}
