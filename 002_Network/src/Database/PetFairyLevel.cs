/*
 * Reads the "petfairy_level" Lua dataset into read-only C# rows holding one float field, three int
 * fields and three arrays. ReadOne copies the scalars, then calls the skill1, Bouns and skill
 * loaders in that order through PetFairyLevelEx, which points back at the LoadComplexField methods
 * here. Get and CacheAll share a static id cache with ClearCache and Reload. GetKeys keeps its own
 * cached key list, which ClearCache resets.
 */
using System.Collections.Generic;
using UnityEngine;
using UniLua;
using Common;
using Common.Collections.Generic;
using UniLuax;

namespace Database
{
    public class PetFairyLevel
    {
        /// <summary>
        /// Dataset name used in every LuaDatabase call and in the auto-load record.
        /// </summary>
        private const string DBName = "petfairy_level";

        private int m_id;
        private float m_effects_G;
        private int m_Model_G;
        private int m_modelY;
        private int m_point;

        static PetFairyLevel()
        {
            if (LuaDatabase.sharedInstance.Load(DBName))
            {
                DBLoadedItems.MarkAutoLoaded(DBName, typeof(PetFairyLevel));
            }
        }

        public int id { get { return m_id; } }
        public float effects_G { get { return m_effects_G; } }
        public int Model_G { get { return m_Model_G; } }
        public int modelY { get { return m_modelY; } }
        public int point { get { return m_point; } }

        /// <summary>
        /// Key list fetched on the first GetKeys call and set back to null by ClearCache, so the
        /// next call fetches it again.
        /// </summary>
        private static List<int> m_ids = null;
        private static Common.Collections.Generic.Lit.Dictionary<int, PetFairyLevel> m_idCache = new Common.Collections.Generic.Lit.Dictionary<int, PetFairyLevel>();

        public static string DbName { get { return DBName; } }
        public static Common.Collections.Generic.Lit.Dictionary<int, PetFairyLevel> idCacheData { get { return m_idCache; } }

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
        /// Reload, then clear: the cached rows were read from the old table, so Get has to rebuild
        /// them from the new one.
        /// </summary>
        public static bool Reload()
        {
            bool result;

            result = LuaDatabase.sharedInstance.Reload(DBName);

            ClearCache();

            return result;
        }

        /// <summary>
        /// Clears first, so after it returns the cache holds only rows visited by this iteration.
        /// If the iteration reaches four entries and one is not a table, 3 is returned.
        /// </summary>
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
                // Restores the stack height saved before PushDataset, on success or exception
                // alike.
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
                m_ids = LuaDatabase.sharedInstance.GetDatasetIKeys(DBName, sort, pred);
            }

            List<int> result = m_ids;

            // Sorting works on a new list and leaves m_ids in its order: keys [4, 8, 6] with a
            // pred that orders descending give [8, 6, 4].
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

        private static PetFairyLevel ReadOne(LuaDatabase.Query q, int id)
        {
            PetFairyLevel result = null;

            if (q.IsTable())
            {
                result = new PetFairyLevel();

                result.m_id = id;
                // effects_G is the only float field and is read with RawGetFloat.
                result.m_effects_G = q.RawGetFloat("effects_G");
                result.m_Model_G = q.RawGetInt("Model_G");
                result.m_modelY = q.RawGetInt("modelY");
                result.m_point = q.RawGetInt("point");

                if (PetFairyLevelEx.onLoadComplexField_skill1 != null)
                {
                    PetFairyLevelEx.onLoadComplexField_skill1(result, q);
                }

                if (PetFairyLevelEx.onLoadComplexField_Bouns != null)
                {
                    PetFairyLevelEx.onLoadComplexField_Bouns(result, q);
                }

                if (PetFairyLevelEx.onLoadComplexField_skill != null)
                {
                    PetFairyLevelEx.onLoadComplexField_skill(result, q);
                }
            }

            return result;
        }

        /// <summary>
        /// Any id, 0 included, goes to the cache and then to Lua. A cached row comes back as the
        /// same instance each time, and a non-table value yields null without being cached.
        /// </summary>
        public static PetFairyLevel Get(int id)
        {
            PetFairyLevel result = null;

            if (m_idCache.TryGetValue(id, out result))
            {
                return result;
            }

            var luaDb = LuaDatabase.sharedInstance;

            int index = luaDb.PushDatasetValue(DBName, id);
            ILuaState _L = luaDb.GetLuaState();

            // The pushed non-table value is removed, so the caller's Lua stack is left as it was.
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

        private DataTable m_Bouns = null;
        private DataTable m_skill = null;
        private DataTable m_skill1 = null;

        public DataTable Bouns { get { return m_Bouns; } }
        public DataTable skill { get { return m_skill; } }
        public DataTable skill1 { get { return m_skill1; } }
        /// <summary>
        /// Loader targets bound by PetFairyLevelEx. Each reads one named array from the current row
        /// into a DataTable.
        /// </summary>
        public static void LoadComplexField_Bouns(PetFairyLevel data, LuaDatabase.Query q)
        {
            data.m_Bouns = Dataset.LoadArray("Bouns", q);
        }
        public static void LoadComplexField_skill(PetFairyLevel data, LuaDatabase.Query q)
        {
            data.m_skill = Dataset.LoadArray("skill", q);
        }
        public static void LoadComplexField_skill1(PetFairyLevel data, LuaDatabase.Query q)
        {
            data.m_skill1 = Dataset.LoadArray("skill1", q);
        }

    }
}
