/*
 * Reads rows of the "talentProp" Lua dataset into TalentProp objects, caching them by id, and
 * gives each row per-career arrays of bonuses. Get reads a single row from the shared LuaDatabase
 * on a cache miss, and CacheAll reads every row in one pass over the dataset table. ReadOne fills
 * the plain fields and then decodes five career columns through ReadProps. GetCurProp maps a
 * career number to one of those arrays. Cached rows and their arrays are shared by all callers.
 */
using System.Collections.Generic;

namespace Database
{
    public class TalentProp
    {
        const string DBName = "talentProp";

        #region properties

        public int id { get { return m_id; } }
        public string Name { get { return m_Name; } }
        public string txt { get { return m_txt; } }
        public int Icon { get { return m_Icon; } }
        public int Target { get { return m_Target; } }

        private int m_id = 0;
        private string m_Name = string.Empty;
        private string m_txt = string.Empty;
        private int m_Icon = 0;
        private int m_Target = 0;

        #endregion

        public static string DbName
        {
            get
            {
                return DBName;
            }
        }

        /// <summary>
        /// Set by the first GetKeys call and reset to null by ClearCache.
        /// </summary>
        static List<int> m_ids;
        /// <summary>
        /// Holds only rows that exist, so an unknown id is looked up in Lua on each Get.
        /// </summary>
        static Common.Collections.Generic.Lit.Dictionary<int, TalentProp> m_idCache;
        public static Common.Collections.Generic.Lit.Dictionary<int, TalentProp> idCacheData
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
        /// The cache is cleared after the reload so Get reads the reloaded rows.
        /// </summary>
        public static bool Reload()
        {
            bool ret = UniLuax.LuaDatabase.sharedInstance.Reload(DBName);
            ClearCache();
            return ret;
        }

        /// <summary>
        /// Creates the cache before any Get and loads the dataset at first use of the class; it is
        /// marked as auto-loaded only when Load succeeds.
        /// </summary>
        static TalentProp()
        {
            m_ids = null;
            m_idCache = new Common.Collections.Generic.Lit.Dictionary<int, TalentProp>();

            if (UniLuax.LuaDatabase.sharedInstance.Load(DBName))
                DBLoadedItems.MarkAutoLoaded(DBName, typeof(TalentProp));
        }

        /// <summary>
        /// Pushes the dataset table, reads each entry's value at the stack top (-1) under its id,
        /// skips values that are not tables, and returns how many rows are cached. The stack top
        /// saved beforehand is restored in finally, even if a read throws.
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
        /// Makes no change and returns 0 for any force.
        /// </summary>
        public static int Sweep(bool force = false)
        {
            return 0;
        }

        /// <summary>
        /// Keys come from Lua on the first call only, shaped by that call's sort and pred. sort
        /// false returns the cached list itself. sort true returns a sorted copy, ascending by
        /// default, e.g. {30, 10, 20} gives {10, 20, 30}.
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
        /// Returns null for a non-table value. Name and txt are decoded with DecodeFromUtf8, and
        /// each career column becomes a Prop array, or null when LoadArray returns null for it.
        /// </summary>
        private static TalentProp ReadOne(UniLuax.LuaDatabase.Query q, int id)
        {
            if (!q.IsTable())
                return null;

            var item = new TalentProp();
            item.m_id = id;
            item.m_Name = Database.Dataset.DecodeFromUtf8(q.RawGetString("Name"));
            item.m_txt = Database.Dataset.DecodeFromUtf8(q.RawGetString("txt"));
            item.m_Icon = q.RawGetInt("Icon");
            item.m_Target = q.RawGetInt("Target");
            item.m_paladin = ReadProps(Database.Dataset.LoadArray("Paladin", q));
            item.m_wizard = ReadProps(Database.Dataset.LoadArray("Wizard", q));
            item.m_assassin = ReadProps(Database.Dataset.LoadArray("Assassin", q));
            item.m_soulReaper = ReadProps(Database.Dataset.LoadArray("SoulReaper", q));
            item.m_mechanic = ReadProps(Database.Dataset.LoadArray("Mechanic", q));
            return item;
        }

        public static TalentProp Get(int id)
        {
            // Id 0 stands for no talent and returns null without a lookup.
            if (id == 0)
                return null;

            TalentProp item = null;
            if (m_idCache.TryGetValue(id, out item))
                return item;

            var db = UniLuax.LuaDatabase.sharedInstance;
            int idx = db.PushDatasetValue(DBName, id);

            var L = db.GetLuaState();
            // Takes the non-table value back off the Lua stack before returning null.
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
        /// One bonus of the talent per level: {battlePropID, val, opt}; opt 0 adds, otherwise
        /// multiplies.
        /// </summary>
        public class Prop
        {
            public int m_battlePropID;
            public float m_val;
            public int m_opt;
        }

        /// <summary>
        /// Set only by ReadOne. The getters return these arrays themselves, so changing an element
        /// changes the cached row for every caller.
        /// </summary>
        private Prop[] m_paladin;
        public Prop[] paladin { get { return m_paladin; } }
        private Prop[] m_wizard;
        public Prop[] wizard { get { return m_wizard; } }
        private Prop[] m_assassin;
        public Prop[] assassin { get { return m_assassin; } }
        private Prop[] m_soulReaper;
        public Prop[] soulReaper { get { return m_soulReaper; } }
        private Prop[] m_mechanic;
        public Prop[] mechanic { get { return m_mechanic; } }

        /// <summary>
        /// Makes one Prop per array slot, reading slots from index 0. A slot that is not a table
        /// still gets a Prop, with id 0, value 0 and opt 0. For example, {{3, 1.5, 1}} gives one
        /// Prop with m_battlePropID 3, m_val 1.5f and m_opt 1.
        /// </summary>
        static Prop[] ReadProps(Common.DataTable t)
        {
            if (t == null)
                return null;
            Prop[] list = new Prop[t.GetArrayCount()];
            for (int i = 0; i < list.Length; i++)
            {
                Common.DataTable triple = t.GetTable(i);
                list[i] = new Prop();
                if (triple != null)
                {
                    list[i].m_battlePropID = triple.GetInteger(0);
                    // GetNumber's result is narrowed to float here.
                    list[i].m_val = (float)triple.GetNumber(1);
                    list[i].m_opt = triple.GetInteger(2);
                }
            }
            return list;
        }

        /// <summary>
        /// The bonuses for the given career; null for a career the row has none for.
        /// </summary>
        public Prop[] GetCurProp(int career)
        {
            // Casting an int to Career does not check it, so any number outside these five cases
            // reaches the null return. A matching career also returns null when its column was
            // missing.
            switch ((Career)career)
            {
                case Career.Knight:
                    return m_paladin;
                case Career.Magician:
                    return m_wizard;
                case Career.Bravo:
                    return m_assassin;
                case Career.SoulReaper:
                    return m_soulReaper;
                case Career.Mechanic:
                    return m_mechanic;
            }
            return null;
        }

    }
}
