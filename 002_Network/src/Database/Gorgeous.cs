/*
 * Gives typed, cached access to the "Gorgeous" Lua dataset, keyed by int. The static constructor
 * loads the dataset. Get reads one row on demand and CacheAll walks every integer key. Both build
 * objects through ReadOne, which copies four scalar fields and then calls the GorgeousEx delegate
 * to fill the Skill array. Objects and the key list stay in static caches until ClearCache or
 * Reload empties them.
 */
using Common;
using Common.Collections.Generic.Lit;
using System;
using System.Collections.Generic;
using UniLua;
using UniLuax;

namespace Database
{
    public class Gorgeous
    {
        private int m_id;
        private const string DBName = "Gorgeous";
        private float m_effects_G;
        private int m_Model_G;
        private int m_modelY;
        private int m_unmber_G;
        private static List<int> m_ids;
        private static Common.Collections.Generic.Lit.Dictionary<int, Gorgeous> m_idCache;
        private DataTable m_Skill;
        public Gorgeous()
        {
        }

        /// <summary>
        /// Loads the dataset once, before the type is first used. It is marked as auto-loaded only
        /// when the load succeeds.
        /// </summary>
        static Gorgeous()
        {
            m_ids = null;
            m_idCache = new Common.Collections.Generic.Lit.Dictionary<int, Gorgeous>();
            if (LuaDatabase.sharedInstance.Load(DBName))
            {
                DBLoadedItems.MarkAutoLoaded(DBName, typeof(Gorgeous));
            }
        }

        public int id
        {
            get
            {
                return this.m_id;
            }
        }

        public float effects_G
        {
            get
            {
                return this.m_effects_G;
            }
        }

        public int Model_G
        {
            get
            {
                return this.m_Model_G;
            }
        }

        public int modelY
        {
            get
            {
                return this.m_modelY;
            }
        }

        public int unmber_G
        {
            get
            {
                return this.m_unmber_G;
            }
        }

        public static string DbName
        {
            get
            {
                return DBName;
            }
        }

        public static Common.Collections.Generic.Lit.Dictionary<int, Gorgeous> idCacheData
        {
            get
            {
                return m_idCache;
            }
        }

        /// <summary>
        /// Has no body. Calling it forces the static constructor to run, which loads the dataset.
        /// </summary>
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
        /// Clears the cache after reloading so that Get does not go on returning objects built from
        /// the previous data.
        /// </summary>
        public static bool Reload()
        {
            bool reloaded = LuaDatabase.sharedInstance.Reload(DBName);
            ClearCache();
            return reloaded;
        }

        /// <summary>
        /// Walks the dataset's integer keys with LuaTable_iForEach, building one object per table
        /// row, and returns the number cached. The cache is cleared first so that the count
        /// reflects only this pass. The saved stack top is restored in finally, even when a row
        /// read throws.
        /// </summary>
        public static int CacheAll()
        {
            ClearCache();
            LuaDatabase sharedInstance = LuaDatabase.sharedInstance;
            ILuaState luaState = sharedInstance.GetLuaState();
            int luaTop = sharedInstance.GetLuaTop();
            try
            {
                sharedInstance.PushDataset(DBName);
                LuaDatabase.LuaTable_iForEach(luaState, delegate(ILuaState _L, int id)
                {
                    using (LuaDatabase.Query query = sharedInstance.CreateQuery(-1))
                    {
                        Gorgeous item = ReadOne(query, id);
                        if (item != null)
                        {
                            m_idCache.Add(id, item);
                        }
                    }
                });
            }
            finally
            {
                sharedInstance.SetLuaTop(luaTop);
            }
            return m_idCache.Count;
        }

        public static void ClearCache()
        {
            m_idCache.Clear();
            m_ids = null;
        }

        /// <summary>
        /// Always returns 0 and leaves the cache untouched.
        /// </summary>
        public static int Sweep(bool force = false)
        {
            return 0;
        }

        /// <summary>
        /// The first call fetches the keys from the loader and caches them in m_ids. When sort is
        /// false that shared list is returned as it is. When sort is true a sorted copy is
        /// returned, ordered by pred when pred is given.
        /// </summary>
        public static List<int> GetKeys(bool sort = false, Comparison<int> pred = null)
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
        /// Returns null for a non-table value. The id comes from the key passed in, not from the
        /// row. Skill is filled only when the GorgeousEx delegate is non-null, which it is once
        /// GorgeousEx is initialized.
        /// </summary>
        private static Gorgeous ReadOne(LuaDatabase.Query q, int id)
        {
            if (q.IsTable())
            {
                Gorgeous gorgeous = new Gorgeous();
                gorgeous.m_id = id;
                gorgeous.m_effects_G = q.RawGetFloat("effects_G");
                gorgeous.m_Model_G = q.RawGetInt("Model_G");
                gorgeous.m_modelY = q.RawGetInt("modelY");
                gorgeous.m_unmber_G = q.RawGetInt("unmber_G");
                if (GorgeousEx.onLoadComplexField_Skill != null)
                {
                    GorgeousEx.onLoadComplexField_Skill(gorgeous, q);
                }
                return gorgeous;
            }
            return null;
        }

        /// <summary>
        /// No id is rejected up front, so 0 goes through the cache and the Lua lookup like any
        /// other key. A non-table value is removed from the stack and null is returned. A built row
        /// is cached before it is returned.
        /// </summary>
        public static Gorgeous Get(int id)
        {
            Gorgeous result;
            if (m_idCache.TryGetValue(id, out result))
            {
                return result;
            }
            LuaDatabase sharedInstance = LuaDatabase.sharedInstance;
            int index = sharedInstance.PushDatasetValue(DBName, id);
            ILuaState luaState = sharedInstance.GetLuaState();
            if (!luaState.IsTable(index))
            {
                luaState.Remove(index);
                return null;
            }
            using (LuaDatabase.Query query = sharedInstance.CreateQuery(index))
            {
                Gorgeous gorgeous = ReadOne(query, id);
                if (gorgeous != null)
                {
                    m_idCache.Add(id, gorgeous);
                    return gorgeous;
                }
            }
            return null;
        }

        public DataTable Skill
        {
            get
            {
                return this.m_Skill;
            }
        }

        /// <summary>
        /// This is the target that GorgeousEx binds its delegate to. It stores the "Skill" array
        /// that Dataset.LoadArray reads from the current row query.
        /// </summary>
        public static void onLoadComplexField_Skill(Gorgeous data, LuaDatabase.Query q)
        {
            data.m_Skill = Dataset.LoadArray("Skill", q);
        }
    }
}
