/*
 * Maps the "petEquipmentLevel" Lua dataset to read-only C# rows with an id and a Level, plus item
 * and PropertyIndex arrays filled through the hooks PetEquipmentLevelEx exposes. Rows are built by
 * ReadOne and kept in a static id cache, which Get fills one row at a time and CacheAll fills in
 * full. maxLevel derives the highest id from the key list that GetKeys caches, so it depends on
 * that list and on ClearCache resetting it.
 */
using System.Collections.Generic;
using UnityEngine;
using UniLua;
using Common;
using Common.Collections.Generic;
using UniLuax;

namespace Database
{
    public class PetEquipmentLevel
    {
        private const string DBName = "petEquipmentLevel";

        private int m_id;
        private int m_Level;

        /// <summary>
        /// Runs once before the type's first use, so any static access loads the dataset.
        /// DBLoadedItems records the type only when that load succeeds.
        /// </summary>
        static PetEquipmentLevel()
        {
            if (LuaDatabase.sharedInstance.Load(DBName))
            {
                DBLoadedItems.MarkAutoLoaded(DBName, typeof(PetEquipmentLevel));
            }
        }

        public int id { get { return m_id; } }
        public int Level { get { return m_Level; } }

        private static List<int> m_ids = null;
        private static Common.Collections.Generic.Lit.Dictionary<int, PetEquipmentLevel> m_idCache = new Common.Collections.Generic.Lit.Dictionary<int, PetEquipmentLevel>();

        public static string DbName { get { return DBName; } }
        public static Common.Collections.Generic.Lit.Dictionary<int, PetEquipmentLevel> idCacheData { get { return m_idCache; } }

        /// <summary>
        /// Calling this empty method is enough to run the static constructor and so load the
        /// dataset.
        /// </summary>
        public static void Touch()
        {
        }

        /// <summary>
        /// Makes the same call as Load.
        /// </summary>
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

        public static bool Reload()
        {
            bool result;

            result = LuaDatabase.sharedInstance.Reload(DBName);

            ClearCache();

            return result;
        }

        public static int CacheAll()
        {
            ClearCache();

            var luaDb = LuaDatabase.sharedInstance;
            var _L = luaDb.GetLuaState();
            int top = luaDb.GetLuaTop();
            try
            {
                luaDb.PushDataset(DBName);
                LuaDatabase.LuaTable_iForEach(_L, (ILuaState _L2, int id) => 
                {
                    // At each step of the iteration the query reads from index -1, the top of the
                    // Lua stack.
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
        public static List<int> GetKeys(bool sort = false, System.Comparison<int> pred = null)
        {
            if (m_ids == null)
            {
                // Only the first call after ClearCache reaches Lua. The sort and pred given on
                // that call are passed to GetDatasetIKeys, and the list they produce is the one
                // later calls reuse.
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

        private static PetEquipmentLevel ReadOne(LuaDatabase.Query q, int id)
        {
            PetEquipmentLevel result = null;

            if (q.IsTable())
            {
                result = new PetEquipmentLevel();

                result.m_id = id;
                result.m_Level = q.RawGetInt("Level");

                // The item hook runs before the PropertyIndex hook. Each is skipped when
                // PetEquipmentLevelEx yields null for it.
                if (PetEquipmentLevelEx.onLoadComplexField_item != null)
                {
                    PetEquipmentLevelEx.onLoadComplexField_item(result, q);
                }

                if (PetEquipmentLevelEx.onLoadComplexField_PropertyIndex != null)
                {
                    PetEquipmentLevelEx.onLoadComplexField_PropertyIndex(result, q);
                }
            }

            return result;
        }

        public static PetEquipmentLevel Get(int id)
        {
            if (id == 0)
            {
                return null;
            }

            PetEquipmentLevel result = null;

            if (m_idCache.TryGetValue(id, out result))
            {
                return result;
            }

            var luaDb = LuaDatabase.sharedInstance;

            int index = luaDb.PushDatasetValue(DBName, id);
            ILuaState _L = luaDb.GetLuaState();

            // A non-table value is popped before returning, so the stack is back at its height
            // from before PushDatasetValue. Such ids are not cached.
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

        private DataTable m_item = null;
        private DataTable m_propertyIndex = null;

        public DataTable item { get { return m_item; } }
        public DataTable propertyIndex { get { return m_propertyIndex; } }
        public static void onLoadComplexField_item(PetEquipmentLevel data, LuaDatabase.Query q)
        {
            data.m_item = Dataset.LoadArray("item", q);
        }
        public static void onLoadComplexField_PropertyIndex(PetEquipmentLevel data, LuaDatabase.Query q)
        {
            data.m_propertyIndex = Dataset.LoadArray("PropertyIndex", q);
        }

        private static int m_maxLevel = 0;

        /// <summary>
        /// Largest key in the dataset, not the largest Level value. The unsorted GetKeys result is
        /// the cached list itself, so the Sort below reorders that shared list in place: keys [3,
        /// 1, 5] become [1, 3, 5] and the result is 5. When GetKeys gives null or an empty list,
        /// the previous value is returned, which is 0 before any keys were seen.
        /// </summary>
        public static int maxLevel
        {
            get
            {
                List<int> keys = GetKeys(false, null);

                if (keys != null && keys.Count > 0)
                {
                    keys.Sort();

                    m_maxLevel = keys[keys.Count - 1];
                }
                return m_maxLevel;
            }
        }
    }
}
