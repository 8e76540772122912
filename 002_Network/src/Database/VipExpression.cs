/*
 * Exposes rows of the "VIP_expression" Lua dataset as cached C# objects, each holding an
 * expression string and a VIP level. The static constructor loads the dataset. Get reads single
 * rows on demand and CacheAll reads all of them, both through ReadOne into a dictionary keyed by
 * id. ClearCache and Reload drop that cache, and each Lua read restores the stack top it started
 * from.
 */
using System.IO.Compression;
using System.Collections.Generic;

using UniLua;
using UniLuax;

namespace Database
{
    public class VipExpression
    {
        /// <summary>
        /// The dataset name differs from the class name, and all lookups use this string.
        /// </summary>
        private const string DBName = "VIP_expression";
        private int m_id;
        private int m_VIP_LEVEL;
        /// <summary>
        /// Key list that GetKeys fills on first use and ClearCache resets to null.
        /// </summary>
        private static List<int> m_ids;
        private static Common.Collections.Generic.Lit.Dictionary<int, VipExpression> m_idCache;
        private string m_expression = string.Empty;

        public VipExpression()
        {
        }

        /// <summary>
        /// Creates the caches and loads the dataset. The type is recorded with DBLoadedItems only
        /// when the load succeeds.
        /// </summary>
        static VipExpression()
        {
            m_ids = null;
            m_idCache = new Common.Collections.Generic.Lit.Dictionary<int, VipExpression>();

            if (LuaDatabase.sharedInstance.Load(DBName))
            {
            DBLoadedItems.MarkAutoLoaded(DBName, typeof(VipExpression));
            }
        }

        public int id
        {
            get { return m_id; }
        }

        public string expression
        {
            get { return m_expression; }
        }

        public int VIP_LEVEL
        {
            get { return m_VIP_LEVEL; }
        }

        public static string DbName
        {
            get { return DBName; }
        }

        public static Common.Collections.Generic.Lit.Dictionary<int, VipExpression> idCacheData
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
        /// The cache is cleared after the reload so that objects built from the old data are no
        /// longer returned.
        /// </summary>
        public static bool Reload()
        {
            bool result = LuaDatabase.sharedInstance.Reload(DBName);
            ClearCache();
            return result;
        }

        /// <summary>
        /// Empties the cache, pushes the dataset and reads the value on the stack top for each
        /// integer key, keeping only table rows. The stack top is restored in finally even if a
        /// read throws. Returns the number of cached rows.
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
        /// Always returns zero without touching the cache.
        /// </summary>
        public static int Sweep(bool force = false)
        {
            return 0;
        }

        /// <summary>
        /// The key list is fetched once and kept. With sort set, a sorted copy is returned and the
        /// kept list is unchanged. Without it, the kept list itself is returned, so callers share
        /// it.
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
        /// The expression is stored as read, without Dataset.DecodeFromUtf8. A non-table value
        /// gives null.
        /// </summary>
        private static VipExpression ReadOne(LuaDatabase.Query q, int id)
        {
            if (q.IsTable())
            {
                var o = new VipExpression();
                o.m_id = id;
                o.m_expression = q.RawGetString("expression");
                o.m_VIP_LEVEL = q.RawGetInt("VIP_LEVEL");
                return o;
            }
            return null;
        }

        /// <summary>
        /// Id 0 gives null, and a cache hit returns the stored object. Otherwise the row is pushed.
        /// A non-table value is removed and null is returned uncached, so a later call tries Lua
        /// again. A table row is read, cached and returned.
        /// </summary>
        public static VipExpression Get(int id)
        {
            if(id == 0)
            {
                return null;
            }

            VipExpression data = null;
            if(m_idCache.TryGetValue(id, out data))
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
