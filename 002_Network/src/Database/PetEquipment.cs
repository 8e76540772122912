/*
 * Turns rows of the Lua-held "petEquipment" dataset into read-only C# objects keyed by integer id.
 * The static constructor loads the dataset on first use of the type, and the static lifecycle
 * methods pass straight through to the shared LuaDatabase. Get reads one row on demand and
 * CacheAll reads them all. Both build rows through ReadOne and store them in the static id cache,
 * which ClearCache empties along with the key list kept by GetKeys. The BaseProperty array is
 * filled through the hook that PetEquipmentEx exposes, and that hook points back at
 * onLoadComplexField_BaseProperty.
 */
using System.Collections.Generic;
using UnityEngine;
using UniLua;
using Common;
using Common.Collections.Generic;
using UniLuax;

namespace Database
{
    public class PetEquipment
    {
        private const string DBName = "petEquipment";

        private int m_id;
        private int m_Advanced;
        private int m_Icon;
        private string m_info = string.Empty;
        private string m_Name = string.Empty;
        private int m_Parts;
        private int m_quality;

        static PetEquipment()
        {
            if (LuaDatabase.sharedInstance.Load(DBName))
            {
                DBLoadedItems.MarkAutoLoaded(DBName, typeof(PetEquipment));
            }
        }

        public int id { get { return m_id; } }
        public int Advanced { get { return m_Advanced; } }
        public int Icon { get { return m_Icon; } }
        public string info { get { return m_info; } }
        public string Name { get { return m_Name; } }
        public int Parts { get { return m_Parts; } }
        public int quality { get { return m_quality; } }

        private static List<int> m_ids = null;
        /// <summary>
        /// Rows already built, by id. Get and CacheAll add to it, and ClearCache and Reload empty
        /// it.
        /// </summary>
        private static Common.Collections.Generic.Lit.Dictionary<int, PetEquipment> m_idCache = new Common.Collections.Generic.Lit.Dictionary<int, PetEquipment>();

        public static string DbName { get { return DBName; } }
        public static Common.Collections.Generic.Lit.Dictionary<int, PetEquipment> idCacheData { get { return m_idCache; } }

        public static void Touch()
        {
        }

        public static bool EnsureLoaded()
        {
            return LuaDatabase.sharedInstance.Load(DBName);
        }

        public static bool Load()
        {
            return LuaDatabase.sharedInstance.Load(DBName);
        }

        public static bool IsLoaded()
        {
            return LuaDatabase.sharedInstance.IsLoaded(DBName);
        }

        public static bool Unload()
        {
            return LuaDatabase.sharedInstance.Unload(DBName);
        }

        /// <summary>
        /// The cache is cleared after the reload whatever its result, so later Get calls rebuild
        /// rows from the reloaded table instead of returning objects read from the old one.
        /// </summary>
        public static bool Reload()
        {
            bool result;

            result = LuaDatabase.sharedInstance.Reload(DBName);

            ClearCache();

            return result;
        }

        /// <summary>
        /// Empties the cache, then reads each integer-keyed row through ReadOne. The returned count
        /// leaves out entries that ReadOne rejects.
        /// </summary>
        public static int CacheAll()
        {
            ClearCache();

            var luaDb = LuaDatabase.sharedInstance;
            var _L = luaDb.GetLuaState();
            // The saved stack height is restored in the finally block, so the pushed dataset and
            // anything the iteration leaves behind are popped even when reading a row throws.
            int top = luaDb.GetLuaTop();
            try
            {
                luaDb.PushDataset(DBName);
                LuaDatabase.LuaTable_iForEach(_L, (ILuaState _L2, int id) => 
                {
                    using (var query = luaDb.CreateQuery(-1))
                    {
                        var data = ReadOne(query, id);

                        if (data != null)
                        {
                            m_idCache.Add(id, data);
                        }
                    }
                });
            }
            finally
            {
                luaDb.SetLuaTop(top);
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
        /// With sort false the cached list itself is returned, so any change a caller makes to it
        /// reaches later callers. With sort true a sorted copy is returned: cached keys [5, 2, 9]
        /// and no pred give [2, 5, 9], and m_ids keeps its order.
        /// </summary>
        public static List<int> GetKeys(bool sort = false, System.Comparison<int> pred = null)
        {
            if (m_ids == null)
            {
                m_ids = LuaDatabase.sharedInstance.GetDatasetIKeys(DBName, sort, pred);
            }

            List<int> result = m_ids;

            if (sort)
            {
                int count = m_ids.Count;

                result = new List<int>(count);

                for (int i = 0; i < count; i++)
                {
                    result.Add(m_ids[i]);
                }

                if (pred == null)
                {
                    result.Sort();
                }
                else
                {
                    result.Sort(pred);
                }
            }

            return result;
        }

        private static PetEquipment ReadOne(LuaDatabase.Query q, int id)
        {
            PetEquipment result = null;

            if (q.IsTable())
            {
                result = new PetEquipment();

                result.m_id = id;
                result.m_Advanced = q.RawGetInt("Advanced");
                result.m_Icon = q.RawGetInt("Icon");
                // Strings are decoded from UTF-8 before they are stored.
                result.m_info = Dataset.DecodeFromUtf8(q.RawGetString("info"));
                result.m_Name = Dataset.DecodeFromUtf8(q.RawGetString("Name"));
                result.m_Parts = q.RawGetInt("Parts");
                result.m_quality = q.RawGetInt("quality");

                if (PetEquipmentEx.onLoadComplexField_BaseProperty != null)
                {
                    PetEquipmentEx.onLoadComplexField_BaseProperty(result, q);
                }
            }

            return result;
        }

        /// <summary>
        /// Id 0 returns null without touching the cache or Lua. On a miss the row is pushed onto
        /// the Lua stack and built through ReadOne. Values that are not tables return null and are
        /// not cached, so asking for them again goes back to Lua.
        /// </summary>
        public static PetEquipment Get(int id)
        {
            if (id == 0)
            {
                return null;
            }

            PetEquipment result = null;

            if (m_idCache.TryGetValue(id, out result))
            {
                return result;
            }

            var luaDb = LuaDatabase.sharedInstance;

            int index = luaDb.PushDatasetValue(DBName, id);
            ILuaState _L = luaDb.GetLuaState();

            if (_L.IsTable(index) == false)
            {
                _L.Remove(index);

                return null;
            }

            using (var query = luaDb.CreateQuery(index))
            {
                var data = ReadOne(query, id);

                if (data != null)
                {
                    m_idCache.Add(id, data);

                    return data;
                }
            }

            return null;
        }

        private DataTable m_BaseProperty = null;

        public DataTable BaseProperty { get { return m_BaseProperty; } }
        public static void onLoadComplexField_BaseProperty(PetEquipment data, LuaDatabase.Query q)
        {
            data.m_BaseProperty = Dataset.LoadArray("BaseProperty", q);
        }

    }
}
