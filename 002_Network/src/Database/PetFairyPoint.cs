/*
 * Reads the "petfairy_point" Lua dataset into read-only C# rows with brkthrough and order values
 * and four array fields. ReadOne copies the two ints, then fills the arrays through the four hooks
 * on PetFairyPointEx in the order enhance_material, reborn_point, reborn_material, enhan_point.
 * Get caches each row it builds in the static id cache, and CacheAll refills that cache from the
 * whole table. ClearCache empties the cache and the key list that GetKeys keeps.
 */
using System.Collections.Generic;
using UnityEngine;
using UniLua;
using Common;
using Common.Collections.Generic;
using UniLuax;

namespace Database
{
    public class PetFairyPoint
    {
        private const string DBName = "petfairy_point";

        private int m_id;
        private int m_brkthrough;
        private int m_order;

        /// <summary>
        /// First use of the type triggers this load. A failed load leaves the dataset unrecorded in
        /// DBLoadedItems, and later Load or EnsureLoaded calls make the same load call again.
        /// </summary>
        static PetFairyPoint()
        {
            if (LuaDatabase.sharedInstance.Load(DBName))
            {
                DBLoadedItems.MarkAutoLoaded(DBName, typeof(PetFairyPoint));
            }
        }

        public int id { get { return m_id; } }
        public int brkthrough { get { return m_brkthrough; } }
        public int order { get { return m_order; } }

        private static List<int> m_ids = null;
        /// <summary>
        /// Shared by all callers through idCacheData, which hands out this dictionary itself rather
        /// than a copy.
        /// </summary>
        private static Common.Collections.Generic.Lit.Dictionary<int, PetFairyPoint> m_idCache = new Common.Collections.Generic.Lit.Dictionary<int, PetFairyPoint>();

        public static string DbName { get { return DBName; } }
        public static Common.Collections.Generic.Lit.Dictionary<int, PetFairyPoint> idCacheData { get { return m_idCache; } }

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
        /// Returns the reload result; the cache is cleared either way.
        /// </summary>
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
                    // Each row visited gets its own query on the stack top, disposed before the
                    // next step. Rows that ReadOne rejects are skipped, not cached as null.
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
        /// Suppose the first call passes sort true and no pred: keys are fetched through
        /// GetDatasetIKeys with those arguments, then copied and sorted. A later call with sort
        /// false returns whatever order that first fetch produced.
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

        /// <summary>
        /// Returns null for a non-table query. Each array hook runs only if its getter is non-null.
        /// </summary>
        private static PetFairyPoint ReadOne(LuaDatabase.Query q, int id)
        {
            PetFairyPoint result = null;

            if (q.IsTable())
            {
                result = new PetFairyPoint();

                result.m_id = id;
                result.m_brkthrough = q.RawGetInt("brkthrough");
                result.m_order = q.RawGetInt("order");

                if (PetFairyPointEx.onLoadComplexField_enhance_material != null)
                {
                    PetFairyPointEx.onLoadComplexField_enhance_material(result, q);
                }

                if (PetFairyPointEx.onLoadComplexField_reborn_point != null)
                {
                    PetFairyPointEx.onLoadComplexField_reborn_point(result, q);
                }

                if (PetFairyPointEx.onLoadComplexField_reborn_material != null)
                {
                    PetFairyPointEx.onLoadComplexField_reborn_material(result, q);
                }

                if (PetFairyPointEx.onLoadComplexField_enhan_point != null)
                {
                    PetFairyPointEx.onLoadComplexField_enhan_point(result, q);
                }
            }

            return result;
        }

        public static PetFairyPoint Get(int id)
        {
            // Id 0 is answered with null before any lookup, so it is never cached or read from
            // Lua.
            if (id == 0)
            {
                return null;
            }

            PetFairyPoint result = null;

            if (m_idCache.TryGetValue(id, out result))
            {
                return result;
            }

            var luaDb = LuaDatabase.sharedInstance;

            int index = luaDb.PushDatasetValue(DBName, id);
            ILuaState _L = luaDb.GetLuaState();

            // Non-table values are popped and give null. Table values are read, cached and
            // returned.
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

        private DataTable m_enhan_point = null;
        private DataTable m_reborn_point = null;
        private DataTable m_enhance_material = null;
        private DataTable m_reborn_material = null;

        public DataTable enhan_point { get { return m_enhan_point; } }
        public DataTable reborn_point { get { return m_reborn_point; } }
        public DataTable enhance_material { get { return m_enhance_material; } }
        public DataTable reborn_material { get { return m_reborn_material; } }
        /// <summary>
        /// LoadComplexField_BaseSkill fills enhan_point, and PetFairyPointEx binds it to the
        /// onLoadComplexField_enhan_point hook, the last one ReadOne calls.
        /// </summary>
        public static void LoadComplexField_BaseSkill(PetFairyPoint data, LuaDatabase.Query q)
        {
            data.m_enhan_point = Dataset.LoadArray("enhan_point", q);
        }
        /// <summary>
        /// LoadComplexField_AddSkill fills reborn_point and is bound to the
        /// onLoadComplexField_reborn_point hook.
        /// </summary>
        public static void LoadComplexField_AddSkill(PetFairyPoint data, LuaDatabase.Query q)
        {
            data.m_reborn_point = Dataset.LoadArray("reborn_point", q);
        }
        /// <summary>
        /// Reads enhance_material, the first array ReadOne fills.
        /// </summary>
        public static void LoadComplexField_enhance_material(PetFairyPoint data, LuaDatabase.Query q)
        {
            data.m_enhance_material = Dataset.LoadArray("enhance_material", q);
        }
        public static void LoadComplexField_reborn_material(PetFairyPoint data, LuaDatabase.Query q)
        {
            data.m_reborn_material = Dataset.LoadArray("reborn_material", q);
        }

    }
}
