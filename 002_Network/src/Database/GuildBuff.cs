/*
 * Gives typed, cached access to the "guildbuff" Lua dataset, keyed by int. The static constructor
 * loads the dataset. Get reads rows on demand and CacheAll reads them all in one pass. Both build
 * objects through ReadOne, which copies the scalar and string fields and then calls the
 * GuildBuffEx delegate to fill the cost array. Built rows and the key list stay cached until
 * ClearCache or Reload empties them.
 */
using Common;
using Common.Collections.Generic.Lit;
using System;
using System.Collections.Generic;
using UniLua;
using UniLuax;

namespace Database
{
    public class GuildBuff
    {
        private int m_id;
        private const string DBName = "guildbuff";
        private int m_buff;
        private string m_description = string.Empty;
        private int m_guildlevel;
        private string m_showname = string.Empty;
        private static List<int> m_ids;
        private static Common.Collections.Generic.Lit.Dictionary<int, GuildBuff> m_idCache;
        private DataTable m_cost;
        public GuildBuff()
        {
        }

        /// <summary>
        /// Runs once before the type is first used. It loads the dataset and marks it auto-loaded
        /// only when the load succeeds.
        /// </summary>
        static GuildBuff()
        {
            m_ids = null;
            m_idCache = new Common.Collections.Generic.Lit.Dictionary<int, GuildBuff>();
            if (LuaDatabase.sharedInstance.Load(DBName))
            {
                DBLoadedItems.MarkAutoLoaded(DBName, typeof(GuildBuff));
            }
        }

        public int id
        {
            get
            {
                return this.m_id;
            }
        }

        public int buff
        {
            get
            {
                return this.m_buff;
            }
        }

        public string description
        {
            get
            {
                return this.m_description;
            }
        }

        public int guildlevel
        {
            get
            {
                return this.m_guildlevel;
            }
        }

        public string showname
        {
            get
            {
                return this.m_showname;
            }
        }

        public static string DbName
        {
            get
            {
                return DBName;
            }
        }

        public static Common.Collections.Generic.Lit.Dictionary<int, GuildBuff> idCacheData
        {
            get
            {
                return m_idCache;
            }
        }

        /// <summary>
        /// Has no body. Calling it triggers the static constructor, and with it the dataset load.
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
        /// The cache is cleared after the reload so that Get does not return rows built from the
        /// earlier data.
        /// </summary>
        public static bool Reload()
        {
            bool reloaded = LuaDatabase.sharedInstance.Reload(DBName);
            ClearCache();
            return reloaded;
        }

        /// <summary>
        /// Iterates the integer keys of the pushed dataset and caches one GuildBuff per table row.
        /// The Lua stack top is saved first and restored in finally, so an exception inside a row
        /// read leaves the stack as it found it. Returns the cache size after the pass.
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
                        GuildBuff item = ReadOne(query, id);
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
        /// Caches the loader's key list on first use. An unsorted request returns that shared list.
        /// A sorted request returns a sorted copy, using pred when it is supplied.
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
        /// Returns null unless the query points at a table. The id comes from the key argument.
        /// description and showname are passed through Dataset.DecodeFromUtf8. cost is set only
        /// when the GuildBuffEx delegate is non-null.
        /// </summary>
        private static GuildBuff ReadOne(LuaDatabase.Query q, int id)
        {
            if (q.IsTable())
            {
                GuildBuff guildBuff = new GuildBuff();
                guildBuff.m_id = id;
                guildBuff.m_buff = q.RawGetInt("buff");
                guildBuff.m_description = Dataset.DecodeFromUtf8(q.RawGetString("description"));
                guildBuff.m_guildlevel = q.RawGetInt("guildlevel");
                guildBuff.m_showname = Dataset.DecodeFromUtf8(q.RawGetString("showname"));
                if (GuildBuffEx.onLoadComplexField_cost != null)
                {
                    GuildBuffEx.onLoadComplexField_cost(guildBuff, q);
                }
                return guildBuff;
            }
            return null;
        }

        /// <summary>
        /// An id of 0 yields null before any lookup. Other ids check m_idCache first, then Lua. A
        /// non-table value is removed from the stack before null is returned, and a built row is
        /// added to the cache.
        /// </summary>
        public static GuildBuff Get(int id)
        {
            if (id == 0)
            {
                return null;
            }
            GuildBuff result;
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
                GuildBuff guildBuff = ReadOne(query, id);
                if (guildBuff != null)
                {
                    m_idCache.Add(id, guildBuff);
                    return guildBuff;
                }
            }
            return null;
        }

        public DataTable cost
        {
            get
            {
                return this.m_cost;
            }
        }

        /// <summary>
        /// This is the target of the GuildBuffEx delegate. It stores the "cost" array that
        /// Dataset.LoadArray reads from the current row query.
        /// </summary>
        public static void onLoadComplexField_cost(GuildBuff data, LuaDatabase.Query q)
        {
            data.m_cost = Dataset.LoadArray("cost", q);
        }
    }
}
