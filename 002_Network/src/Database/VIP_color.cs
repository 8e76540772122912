/*
 * Exposes rows of the "VIP_color" Lua dataset as cached C# objects, each holding a colour code, a
 * colour name and a VIP level. The static constructor loads the dataset. Get reads single rows on
 * demand and CacheAll reads all of them, both through ReadOne into a dictionary keyed by id.
 * ClearCache and Reload drop the cache, and every read puts the shared Lua stack back where it
 * began.
 */
using System.IO.Compression;
using System.Collections.Generic;

using UniLua;
using UniLuax;

namespace Database
{
    public class VIP_color
    {
        private const string DBName = "VIP_color";
        private int m_id;
        private int m_vip_level;
        /// <summary>
        /// Key list that GetKeys fills on first use and ClearCache resets to null.
        /// </summary>
        private static List<int> m_ids;
        /// <summary>
        /// Built rows by id. Get and CacheAll fill it, and ClearCache empties it.
        /// </summary>
        private static Common.Collections.Generic.Lit.Dictionary<int, VIP_color> m_idCache;
        private string m_colour_code = string.Empty;
        private string m_colour_name = string.Empty;

        public VIP_color()
        {
        }

        /// <summary>
        /// Creates the caches and loads the dataset. The type is recorded with DBLoadedItems only
        /// when the load succeeds.
        /// </summary>
        static VIP_color()
        {
            m_ids = null;
            m_idCache = new Common.Collections.Generic.Lit.Dictionary<int, VIP_color>();

            if (LuaDatabase.sharedInstance.Load(DBName))
            {
            DBLoadedItems.MarkAutoLoaded(DBName, typeof(VIP_color));
            }
        }

        public int id
        {
            get { return m_id; }
        }

        public string colour_code
        {
            get { return m_colour_code; }
        }

        public string colour_name
        {
            get { return m_colour_name; }
        }

        public int vip_level
        {
            get { return m_vip_level; }
        }

        public static string DbName
        {
            get { return DBName; }
        }

        public static Common.Collections.Generic.Lit.Dictionary<int, VIP_color> idCacheData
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
        /// Clears the cache after the reload so that Get reads fresh rows from Lua.
        /// </summary>
        public static bool Reload()
        {
            bool result = LuaDatabase.sharedInstance.Reload(DBName);
            ClearCache();
            return result;
        }

        /// <summary>
        /// Empties the cache, pushes the dataset and reads the value on the stack top for each
        /// integer key, keeping only table rows. The finally block restores the stack top even if a
        /// read throws. Returns how many rows were cached.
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
        /// Always returns zero and leaves the dictionary cache as it is.
        /// </summary>
        public static int Sweep(bool force = false)
        {
            return 0;
        }

        /// <summary>
        /// The key list is fetched once and kept. With sort set, a sorted copy is returned, e.g.
        /// kept [3,1,2] gives a new [1,2,3]. Otherwise the kept list itself is handed out.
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
        /// colour_code is stored exactly as read, while colour_name goes through
        /// Dataset.DecodeFromUtf8. A non-table value gives null.
        /// </summary>
        private static VIP_color ReadOne(LuaDatabase.Query q, int id)
        {
            if (q.IsTable())
            {
                var o = new VIP_color();
                o.m_id = id;
                o.m_colour_code = q.RawGetString("colour_code");
                o.m_colour_name = Dataset.DecodeFromUtf8(q.RawGetString("colour_name"));
                o.m_vip_level = q.RawGetInt("vip_level");
                return o;
            }
            return null;
        }

        /// <summary>
        /// Id 0 gives null. For example, the first Get(5) pushes row 5, reads it and caches it, and
        /// a second Get(5) returns that same object. If row 5 is not a table, it is removed from
        /// the stack and null is returned without caching.
        /// </summary>
        public static VIP_color Get(int id)
        {
            if(id == 0)
            {
                return null;
            }

            VIP_color data = null;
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
