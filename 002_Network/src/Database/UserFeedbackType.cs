/*
 * Exposes rows of the "UserFeedbackType" Lua dataset as cached C# objects, each holding an id and
 * a decoded Desc string. The static constructor loads the dataset. Get reads one row on demand and
 * CacheAll reads them all, both through ReadOne and both into a Common.DataCacheLit keyed by id.
 * ClearCache, Reload and Sweep act on that cache, and each Lua read leaves the stack at the top it
 * started from.
 */
using System.IO.Compression;
using System.Collections.Generic;

using UniLua;
using UniLuax;

namespace Database
{
    public class UserFeedbackType
    {
        private const string DBName = "UserFeedbackType";
        private int m_id;
        /// <summary>
        /// Key list that GetKeys fills on first use and ClearCache resets to null.
        /// </summary>
        private static List<int> m_ids;
        private static Common.DataCacheLit<int, UserFeedbackType> m_idCache;
        private string m_Desc = string.Empty;

        public UserFeedbackType()
        {
        }

        /// <summary>
        /// Creates the caches and loads the dataset. The type is recorded with DBLoadedItems only
        /// when the load succeeds.
        /// </summary>
        static UserFeedbackType()
        {
            m_ids = null;
            m_idCache = new Common.DataCacheLit<int, UserFeedbackType>();

            if (LuaDatabase.sharedInstance.Load(DBName))
            {
            DBLoadedItems.MarkAutoLoaded(DBName, typeof(UserFeedbackType));
            }
        }

        public int id
        {
            get { return m_id; }
        }

        public string Desc
        {
            get { return m_Desc; }
        }

        public static string DbName
        {
            get { return DBName; }
        }

        public static Common.DataCacheLit<int, UserFeedbackType> idCacheData
        {
            get { return m_idCache; }
        }

        // 强制触发静态构造函数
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
        /// The cache is cleared after the reload so no object built from the old data is returned
        /// afterwards.
        /// </summary>
        public static bool Reload()
        {
            bool result = LuaDatabase.sharedInstance.Reload(DBName);
            ClearCache();
            return result;
        }

        /// <summary>
        /// Empties the cache, pushes the dataset and builds an object for each integer key whose
        /// value is a table. The stack top is restored in finally even if a read throws. Returns
        /// the cache count afterwards.
        /// </summary>
        public static int CacheAll()
        {
            ClearCache();
            var db = LuaDatabase.sharedInstance;
            var L = db.GetLuaState();
            int oldTop = db.GetLuaTop();
            try
            {
                db.PushDataset(DBName);
                LuaDatabase.LuaTable_iForEach(L, delegate (ILuaState _L, int id) {
                    using (var q = db.CreateQuery(-1))
                    {
                        var data = ReadOne(q, id);
                        if (data != null)
                        {
                            m_idCache.Add(id, data);
                        }
                    }
                });
            }
            finally
            {
                db.SetLuaTop(oldTop);
            }
            return m_idCache.Count;
        }

        public static void ClearCache()
        {
            m_idCache.Clear();
            m_ids = null;
        }

        /// <summary>
        /// Passes force straight to the cache's own Sweep and returns its result.
        /// </summary>
        public static int Sweep(bool force = false)
        {
            return m_idCache.Sweep(force);
        }

        /// <summary>
        /// The first call fetches and keeps the key list. With sort set, a sorted copy is returned
        /// and the kept list stays unchanged. Otherwise the kept list itself is returned and shared
        /// with later callers.
        /// </summary>
        public static List<int> GetKeys(bool sort = false, System.Comparison<int> pred = null)
        {

            if (m_ids == null)
            {
                m_ids = LuaDatabase.sharedInstance.GetDatasetIKeys(DBName, sort, pred);
            }

            List<int> result = m_ids;
            if(sort)
            {
                var t = m_ids.Count;
                result = new List<int>(t);
                for(int i=0; i<t; i++)
                {
                    result.Add(m_ids[i]);
                }

                if (pred == null)
                    result.Sort();
                else
                    result.Sort(pred);
            }

            return result;
        }
      
        /// <summary>
        /// Returns null for a non-table value. Desc is decoded with Dataset.DecodeFromUtf8.
        /// </summary>
        private static UserFeedbackType ReadOne(LuaDatabase.Query q, int id)
        {
            if (q.IsTable())
            {
                var o = new UserFeedbackType();
                o.m_id = id;
                o.m_Desc = Dataset.DecodeFromUtf8(q.RawGetString("Desc"));
                return o;
            }
            return null;
        }

        /// <summary>
        /// Id 0 gives null. On a cache miss the row is pushed. A non-table value is removed from
        /// the stack and null is returned without caching, while a table row is read, added to the
        /// cache and returned.
        /// </summary>
        public static UserFeedbackType Get(int id)
        {
            if(id == 0)
            {
                return null;
            }

            UserFeedbackType data = null;
            if(m_idCache.TryGetValue(id, out data, true))
            {
                return data;
            }

            var db = LuaDatabase.sharedInstance;

            int oldTop = db.PushDatasetValue(DBName, id);
            var _L = db.GetLuaState();
            if (!_L.IsTable(oldTop))
            {
                _L.Remove(oldTop);
                return null;
            }

            using (var q = db.CreateQuery(oldTop))
            {
                data = ReadOne(q, id);
                if(data != null)
                {
                    m_idCache.Add(id, data);
                    return data;
                }
            }
            return null;
        }
    }
}
