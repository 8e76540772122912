/*
 * Loads "shenqi" records from a Lua-backed dataset into read-only objects and keeps static caches
 * of them. There are two lookup paths. Get and CacheAll map an id to a bare object that holds only
 * that id. GetById reads the nested table shenqi[id], turning each inner key into a level-specific
 * entry with name, skill, model path, costs and per-class attributes. GetByIdAndLevel searches
 * that array for one level. Reload, ClearCache and ClearCacheEx empty the caches, and the static
 * constructor builds m_idCache before the first load attempt.
 */
namespace Database
{
    using Common;
    using System;
    using System.Collections.Generic;
    using UniLua;
    using UniLuax;

    public class ShenQi
    {
        /// <summary>
        /// Key list cached by the first GetKeys call; null means it has not been fetched yet, and
        /// ClearCache resets it to null.
        /// </summary>
        private static List<int> m_ids = null;
        /// <summary>
        /// One array per id, holding one entry per inner key of shenqi[id] in the order
        /// GetTableIKeys returned them. A lookup that finds no table is not stored, so a missing id
        /// is queried again on every call.
        /// </summary>
        private static Dictionary<int, ShenQi[]> m_idCacheEx = new Dictionary<int, ShenQi[]>();
        /// <summary>
        /// Filled by Get and CacheAll; its objects carry only m_id.
        /// </summary>
        private static Common.Collections.Generic.Lit.Dictionary<int, ShenQi> m_idCache;
        /// <summary>
        /// Prefix for m_modelPath: a Resources value of 3 gives "Prefab/role/duang/weapon_3".
        /// </summary>
        private static readonly string modelBasePath = "Prefab/role/duang/weapon_";
        private int m_id;
        private string m_name = string.Empty;
        private int m_level;
        private int m_skillId;
        private Materialcost[] m_needMoney;
        private Materialcost[] m_needItem;
        private string m_baseDesc = string.Empty;
        private string m_modelPath = string.Empty;
        private TProperty[] m_paladinAttribute;
        private TProperty[] m_wizardAttribute;
        private TProperty[] m_assassinAttribute;
        private TProperty[] m_soulReaperAttribute;
        private TProperty[] m_mechanicAttribute;

        public static bool EnsureLoaded() => 
            LuaDatabase.sharedInstance.Load("shenqi");

        public static bool Load() => 
            LuaDatabase.sharedInstance.Load("shenqi");

        public static bool IsLoaded() => 
            LuaDatabase.sharedInstance.IsLoaded("shenqi");

        /// <summary>
        /// Only the Lua dataset is released; neither cache is cleared here, so objects already
        /// cached are still returned afterwards.
        /// </summary>
        public static bool Unload() => 
            LuaDatabase.sharedInstance.Unload("shenqi");

        public static bool Reload()
        {
            // Both the id cache and the entries from GetById are cleared.
            bool reloaded = LuaDatabase.sharedInstance.Reload("shenqi");
            ClearCacheEx();
            return reloaded;
        }

        public static int CacheAll()
        {
            // Emptying first means that after the call m_idCache holds exactly the rows that read
            // as tables in this pass.
            ClearCache();
            LuaDatabase database = LuaDatabase.sharedInstance;
            ILuaState luaState = database.GetLuaState();
            // The stack top is saved so the finally block can drop the dataset and anything the
            // iteration left on the stack, even if a read throws.
            int top = database.GetLuaTop();
            try
            {
                database.PushDataset("shenqi");
                LuaDatabase.LuaTable_iForEach(luaState, delegate (ILuaState _L, int id) {
                    // Index -1 points the query at the value just pushed for the current key.
                    using (LuaDatabase.Query query = database.CreateQuery(-1))
                    {
                        ShenQi data = ReadOne(query, id);
                        if (data != null)
                        {
                            m_idCache.Add(id, data);
                        }
                    }
                });
            }
            finally
            {
                database.SetLuaTop(top);
            }
            return m_idCache.Count;
        }

        public static void ClearCache()
        {
            m_idCache.Clear();
            m_ids = null;
        }

        public static void ClearCacheEx()
        {
            ClearCache();
            m_idCacheEx.Clear();
        }

        public static int Sweep(bool force = false) => 
            0;

        public static List<int> GetKeys(bool sort = false, Comparison<int> pred = null)
        {
            if (m_ids == null)
            {
                m_ids = LuaDatabase.sharedInstance.GetDatasetIKeys("shenqi", sort, pred);
            }
            // With sort false the caller gets the cached list itself, so changing it changes what
            // later calls return.
            List<int> list = m_ids;
            if (sort)
            {
                // Sorting works on a copy, so the cached list keeps the order from the first
                // fetch. Note that the first call's sort and pred are also passed to
                // GetDatasetIKeys.
                int count = m_ids.Count;
                list = new List<int>(count);
                for (int i = 0; i < count; i++)
                {
                    list.Add(m_ids[i]);
                }
                if (pred == null)
                {
                    list.Sort();
                }
                else
                {
                    list.Sort(pred);
                }
            }
            return list;
        }

        private static ShenQi ReadOne(LuaDatabase.Query q, int id)
        {
            // A non-table row yields null, and callers then skip caching it.
            if (!q.IsTable())
            {
                return null;
            }
            return new ShenQi { m_id = id };
        }

        public static ShenQi Get(int id)
        {
            ShenQi cached = null;
            if (m_idCache.TryGetValue(id, out cached))
            {
                return cached;
            }
            LuaDatabase database = LuaDatabase.sharedInstance;
            int index = database.PushDatasetValue("shenqi", id);
            ILuaState luaState = database.GetLuaState();
            // When the value is not a table it is removed from the stack before returning, so a
            // failed lookup leaves the stack as it found it.
            if (!luaState.IsTable(index))
            {
                luaState.Remove(index);
                return null;
            }
            using (LuaDatabase.Query query = database.CreateQuery(index))
            {
                ShenQi data = ReadOne(query, id);
                if (data != null)
                {
                    m_idCache.Add(id, data);
                    return data;
                }
            }
            return null;
        }

        public static ShenQi[] GetById(int id)
        {
            // Zero is treated as "no id" and never looked up or cached.
            if (id == 0)
            {
                return null;
            }
            ShenQi[] dataArray = null;
            if (m_idCacheEx.TryGetValue(id, out dataArray))
            {
                return dataArray;
            }
            LuaDatabase sharedInstance = LuaDatabase.sharedInstance;
            // The path string is built as shenqi[id]; for id 7 that is "shenqi[7]", and each level
            // query then becomes "shenqi[7][k]".
            List<int> tableIKeys = sharedInstance.GetTableIKeys($"{"shenqi"}[{id}]", false, null);
            if (tableIKeys != null)
            {
                ShenQi[] entries = new ShenQi[tableIKeys.Count];
                for (int i = 0; i < tableIKeys.Count; i++)
                {
                    using (LuaDatabase.Query query = sharedInstance.CreateQuery($"{"shenqi"}[{id}][{tableIKeys[i]}]"))
                    {
                        // An inner value that is not a table leaves a null slot in the array,
                        // which GetByIdAndLevel then skips.
                        entries[i] = ReadOneEx(query, id, tableIKeys[i]);
                    }
                }
                m_idCacheEx[id] = entries;
                dataArray = entries;
            }
            return dataArray;
        }

        public static ShenQi GetByIdAndLevel(int id, int level)
        {
            if (id == 0)
            {
                return null;
            }
            ShenQi[] entries = GetById(id);
            if (entries != null)
            {
                // The scan is linear and returns the first match, so if two entries share a level
                // the earlier key wins.
                for (int i = 0; i < entries.Length; i++)
                {
                    if ((entries[i] != null) && (entries[i].Level == level))
                    {
                        return entries[i];
                    }
                }
            }
            return null;
        }

        private static ShenQi ReadOneEx(LuaDatabase.Query q, int id, int level)
        {
            if (!q.IsTable())
            {
                return null;
            }
            // The level comes from the inner table key, not from a field. Name and description
            // strings pass through Dataset.DecodeFromUtf8.
            ShenQi data = new ShenQi { m_id = id, m_level = level, 
                                m_skillId = q.RawGetInt("skill"), 
                                m_name = Dataset.DecodeFromUtf8(q.RawGetString("name")), 
                                m_baseDesc = Dataset.DecodeFromUtf8(q.RawGetString("txt")), 
                                m_modelPath = modelBasePath+q.RawGetInt("Resources") };
            onLoadComplexField_NeedMoney(data, q);
            onLoadComplexField_NeedItem(data, q);
            // A class whose field LoadArray returns as null keeps a null attribute array rather
            // than an empty one.
            data.m_paladinAttribute = onLoadComplexField_AddAttribute(Dataset.LoadArray("Paladin", q));
            data.m_wizardAttribute = onLoadComplexField_AddAttribute(Dataset.LoadArray("Wizard", q));
            data.m_assassinAttribute = onLoadComplexField_AddAttribute(Dataset.LoadArray("Assassin", q));
            data.m_soulReaperAttribute = onLoadComplexField_AddAttribute(Dataset.LoadArray("SoulReaper", q));
            data.m_mechanicAttribute = onLoadComplexField_AddAttribute(Dataset.LoadArray("Mechanic", q));
            return data;
        }

        private static void onLoadComplexField_NeedMoney(ShenQi data, LuaDatabase.Query q)
        {
            ILuaState L = q.LuaState;
            // The top is restored in finally because GetField and ReadLuaArray push values that
            // must not be left on the shared stack.
            int top = L.GetTop();
            try
            {
                q.GetField("upgrade");
                // If "upgrade" is missing or is not a table, m_needMoney stays null.
                if (L.IsTable(-1))
                {
                    DataTable dt = new DataTable();
                    Dataset.ReadLuaArray(L, dt);
                    data.m_needMoney = new Materialcost[dt.GetArrayCount()];
                    for (int i = 0; i < dt.GetArrayCount(); i++)
                    {
                        data.m_needMoney[i] = new Materialcost();
                        // Each element is an [id, count] pair, so {{1, 500}} gives one
                        // Materialcost with id 1 and needNum 500.
                        DataTable pair = dt.GetValue(i).ToTable();
                        data.m_needMoney[i].id = pair.GetValue(0).ToInteger();
                        data.m_needMoney[i].needNum = pair.GetValue(1).ToInteger();
                    }
                }
            }
            finally
            {
                L.SetTop(top);
            }
        }

        private static void onLoadComplexField_NeedItem(ShenQi data, LuaDatabase.Query q)
        {
            ILuaState L = q.LuaState;
            int top = L.GetTop();
            try
            {
                q.GetField("upitem");
                // Same layout as "upgrade": an array of [id, count] pairs. m_needItem stays null
                // when the field is not a table.
                if (L.IsTable(-1))
                {
                    DataTable dt = new DataTable();
                    Dataset.ReadLuaArray(L, dt);
                    data.m_needItem = new Materialcost[dt.GetArrayCount()];
                    for (int i = 0; i < dt.GetArrayCount(); i++)
                    {
                        data.m_needItem[i] = new Materialcost();
                        DataTable pair = dt.GetValue(i).ToTable();
                        data.m_needItem[i].id = pair.GetValue(0).ToInteger();
                        data.m_needItem[i].needNum = pair.GetValue(1).ToInteger();
                    }
                }
            }
            finally
            {
                L.SetTop(top);
            }
        }

        private static TProperty[] onLoadComplexField_AddAttribute(DataTable dt)
        {
            if (dt == null)
            {
                return null;
            }
            // Each element is a triple [id, value, flag]. For example, {5, 1.5, 1} yields id 5,
            // value 1.5f and calcType true.
            int arrayCount = dt.GetArrayCount();
            TProperty[] properties = new TProperty[arrayCount];
            for (int i = 0; i < arrayCount; i++)
            {
                properties[i] = new TProperty();
                DataTable entry = dt.GetValue(i).ToTable();
                properties[i].id = entry.GetValue(0).ToInteger();
                properties[i].value = (float) entry.GetValue(1).ToNumber();
                // Any nonzero number in the third slot counts as true; only 0 gives false.
                properties[i].calcType = entry.GetValue(2).ToInteger() != 0;
            }
            return properties;
        }

        public int Level =>
            this.m_level;

        public int SkillId =>
            this.m_skillId;

        public string Name =>
            this.m_name;

        public string BaseDesc =>
            this.m_baseDesc;

        public string ModelPath =>
            this.m_modelPath;

        public Materialcost[] NeedMoney =>
            this.m_needMoney;

        public Materialcost[] NeedItem =>
            this.m_needItem;

        public TProperty[] PaladinAttribute =>
            this.m_paladinAttribute;

        public TProperty[] WizardAttribute =>
            this.m_wizardAttribute;

        public TProperty[] AssassinAttribute =>
            this.m_assassinAttribute;

        public TProperty[] SoulReaperAttribute =>
            this.m_soulReaperAttribute;

        public TProperty[] MechanicAttribute =>
            this.m_mechanicAttribute;

        /// <summary>
        /// Exposes the live dictionary, not a copy, so changes made through it affect Get.
        /// </summary>
        public static Common.Collections.Generic.Lit.Dictionary<int, ShenQi> idCacheData =>
            m_idCache;

        public static string DbName =>
            "shenqi";

        public int id =>
            this.m_id;

        static ShenQi()
        {
            // m_idCache is created before the load attempt, so Get, CacheAll and ClearCache can
            // use it even when loading fails.
            m_idCache = new Common.Collections.Generic.Lit.Dictionary<int, ShenQi>();
            if (LuaDatabase.sharedInstance.Load("shenqi"))
            {
                // Marking happens only when Load reports success.
                DBLoadedItems.MarkAutoLoaded("shenqi", typeof(ShenQi));
            }
        }

        /// <summary>
        /// Calling this static method makes the runtime run the static constructor, which triggers
        /// the initial load.
        /// </summary>
        public static void Touch()
        {
        }
    }
}
