/*
 * Gives typed, cached access to rows of the "globalsetup" Lua dataset held by
 * LuaDatabase.sharedInstance, keyed by string. The static constructor loads the dataset. Get and
 * CacheAll read rows off the Lua stack through ReadOne, which copies the numeric id and passes the
 * query to the delegate exposed by GlobalSetupEx so that it fills the setpara table. Built rows
 * stay in m_idCache, and the key list stays in m_ids, until ClearCache or Reload empties them.
 * Three static properties lazily read the first setpara entry of named rows, using float.MaxValue
 * as the not-yet-read marker.
 */
using Common;
using Common.Collections.Generic.Lit;
using System;
using System.Collections.Generic;
using UniLua;
using UniLuax;

namespace Database
{
    public class GlobalSetup
    {
        private float m_id;
        private const string DBName = "globalsetup";
        private DataTable m_setpara;
        private static List<string> m_ids;
        private static Common.Collections.Generic.Lit.Dictionary<string, GlobalSetup> m_idCache;
        public GlobalSetup()
        {
        }

        /// <summary>
        /// Runs once before the type is first used. The three lazy floats start at float.MaxValue
        /// so that their getters know they still have to look the value up. MarkAutoLoaded is
        /// called only when the load reports success.
        /// </summary>
        static GlobalSetup()
        {
            m_fMaxLoadDis = float.MaxValue;
            m_fMaxPlayDis = float.MaxValue;
            m_fPlayNPCSoundCD = float.MaxValue;
            m_ids = null;
            m_idCache = new Common.Collections.Generic.Lit.Dictionary<string, GlobalSetup>();
            if (LuaDatabase.sharedInstance.Load(DBName))
            {
                DBLoadedItems.MarkAutoLoaded(DBName, typeof(GlobalSetup));
            }
        }

        public float id
        {
            get
            {
                return this.m_id;
            }
        }

        public static string DbName
        {
            get
            {
                return DBName;
            }
        }

        public static Common.Collections.Generic.Lit.Dictionary<string, GlobalSetup> idCacheData
        {
            get
            {
                return m_idCache;
            }
        }

        /// <summary>
        /// Has no body. Calling any static member, this one included, first runs the static
        /// constructor, which loads the dataset and registers it with DBLoadedItems.
        /// </summary>
        public static void Touch()
        {
        }

        /// <summary>
        /// Makes the same call as Load, and both return the loader's result for this dataset name.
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

        /// <summary>
        /// The cache is cleared after the reload so that later Get calls read fresh rows instead of
        /// returning objects built from the old data. The three lazy floats are not reset here, so
        /// a value already read keeps it.
        /// </summary>
        public static bool Reload()
        {
            bool reloaded = LuaDatabase.sharedInstance.Reload(DBName);
            ClearCache();
            return reloaded;
        }

        /// <summary>
        /// Rebuilds m_idCache from every row in one pass and returns how many rows produced an
        /// object. The stack top is saved before the dataset is pushed and restored in finally, so
        /// the Lua stack ends where it started even when a row read throws. Each callback sees the
        /// current row value at index -1, together with its string key.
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
                LuaDatabase.LuaTable_sForEach(luaState, delegate(ILuaState _L, string id)
                {
                    using (LuaDatabase.Query query = sharedInstance.CreateQuery(-1))
                    {
                        GlobalSetup item = ReadOne(query, id);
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
        /// The first call fetches the keys from the loader, passing sort and pred through, and
        /// keeps that list in m_ids. When sort is false the cached list itself is returned, so any
        /// change the caller makes to it alters m_ids. When sort is true a copy is sorted with
        /// pred, or with the default ordering when pred is null, and m_ids stays as it was fetched.
        /// </summary>
        public static List<string> GetKeys(bool sort = false, Comparison<string> pred = null)
        {
            if (m_ids == null)
            {
                m_ids = LuaDatabase.sharedInstance.GetDatasetSKeys(DBName, sort, pred, true);
            }

            List<string> result = m_ids;
            if (sort)
            {
                int count = m_ids.Count;
                result = new List<string>(count);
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
        /// Returns null when the query does not point at a table. m_id is taken from the row's own
        /// "id" field as a float, not from the string key passed in.
        /// </summary>
        private static GlobalSetup ReadOne(LuaDatabase.Query q, string id)
        {
            if (q.IsTable())
            {
                GlobalSetup globalSetup = new GlobalSetup();
                globalSetup.m_id = q.RawGetFloat("id");
                if (GlobalSetupEx.onLoadComplexField_setpara != null)
                {
                    GlobalSetupEx.onLoadComplexField_setpara(globalSetup, q);
                }
                return globalSetup;
            }
            return null;
        }

        /// <summary>
        /// A cache hit returns at once. Otherwise the row value is pushed onto the Lua stack, and a
        /// non-table value is removed again so the stack stays balanced before null is returned. A
        /// built object is added to m_idCache, so the next Get with the same key skips Lua.
        /// </summary>
        public static GlobalSetup Get(string id)
        {
            GlobalSetup result;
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
                GlobalSetup globalSetup = ReadOne(query, id);
                if (globalSetup != null)
                {
                    m_idCache.Add(id, globalSetup);
                    return globalSetup;
                }
            }
            return null;
        }

        public DataTable setpara
        {
            get
            {
                return this.m_setpara;
            }
        }

        /// <summary>
        /// Called through GlobalSetupEx while ReadOne runs. It saves the stack top, pushes the
        /// "setpara" field and, only if that field is a table, reads its array into a new
        /// DataTable; otherwise m_setpara stays null. The finally restores the top so the pushed
        /// field is popped on every path.
        /// </summary>
        internal static void LoadComplexField_setpara(GlobalSetup data, LuaDatabase.Query q)
        {
            ILuaState luaState = q.LuaState;
            int top = luaState.GetTop();
            try
            {
                q.GetField("setpara");
                if (luaState.IsTable(-1))
                {
                    data.m_setpara = new DataTable();
                    Dataset.ReadLuaArray(luaState, data.m_setpara);
                }
            }
            finally
            {
                luaState.SetTop(top);
            }
        }

        private static float m_fMaxLoadDis;

        /// <summary>
        /// On first use reads element 0 of setpara from row "npc_soundrange_load". If the row is
        /// missing the field stays float.MaxValue, and the lookup is tried again on each later
        /// read.
        /// </summary>
        public static float maxLoadDis
        {
            get
            {
                if (m_fMaxLoadDis == float.MaxValue)
                {
                    GlobalSetup globalSetup = GlobalSetup.Get("npc_soundrange_load");
                    if (globalSetup != null)
                    {
                        m_fMaxLoadDis = globalSetup.setpara.Get<float>(0);
                    }
                }
                return m_fMaxLoadDis;
            }
        }

        private static float m_fMaxPlayDis;

        /// <summary>
        /// Uses the same lazy scheme as maxLoadDis, reading row "npc_soundrange_play".
        /// </summary>
        public static float maxPlayDis
        {
            get
            {
                if (m_fMaxPlayDis == float.MaxValue)
                {
                    GlobalSetup globalSetup = GlobalSetup.Get("npc_soundrange_play");
                    if (globalSetup != null)
                    {
                        m_fMaxPlayDis = globalSetup.setpara.Get<float>(0);
                    }
                }
                return m_fMaxPlayDis;
            }
        }

        private static float m_fPlayNPCSoundCD;

        /// <summary>
        /// Uses the same lazy scheme, reading row "npc_soundplay_time". Until that row is found it
        /// returns float.MaxValue.
        /// </summary>
        public static float playNPCSoundCD
        {
            get
            {
                if (m_fPlayNPCSoundCD == float.MaxValue)
                {
                    GlobalSetup globalSetup = GlobalSetup.Get("npc_soundplay_time");
                    if (globalSetup != null)
                    {
                        m_fPlayNPCSoundCD = globalSetup.setpara.Get<float>(0);
                    }
                }
                return m_fPlayNPCSoundCD;
            }
        }
    }
}
