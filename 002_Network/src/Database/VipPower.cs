/*
 * Exposes the "vip_power" Lua dataset as a two-level lookup, in which each id holds a table of
 * levels and each level row becomes a VipPower. Get(id) reads every level of an id at once and
 * caches the resulting level-to-object dictionary. Get(id, level) picks one entry from that
 * dictionary. Rows are addressed with path strings built by string.Format, and Reload and
 * ClearCache drop the cache.
 */
using System.IO.Compression;
using System.Collections.Generic;

using UniLua;
using UniLuax;

namespace Database
{
    public class VipPower
    {
        private const string DBName = "vip_power";
        private int m_id;
        private int m_level;
        private int m_param1;
        private int m_param2;
        private int m_param3;
        /// <summary>
        /// The outer key is the id and the inner key is the level. Each inner dictionary holds
        /// every table-valued level found for that id.
        /// </summary>
        private static Dictionary<int, Dictionary<int, VipPower>> m_idCache;
        private string m_txt = string.Empty;
        private string m_name = string.Empty;
        private string m_khd = string.Empty;
        private string m_icon = string.Empty;

        public VipPower()
        {
        }

        /// <summary>
        /// Creates the cache and loads the dataset. The type is recorded with DBLoadedItems only
        /// when the load succeeds.
        /// </summary>
        static VipPower()
        {
            m_idCache = new Dictionary<int, Dictionary<int, VipPower>>();
            if (LuaDatabase.sharedInstance.Load(DBName))
            {
            DBLoadedItems.MarkAutoLoaded(DBName, typeof(VipPower));
            }
        }

        public int id
        {
            get { return m_id; }
        }

        public int level
        {
            get { return m_level; }
        }

        public string txt
        {
            get { return m_txt; }
        }

        public string name
        {
            get { return m_name; }
        }

        public int param1
        {
            get { return m_param1; }
        }

        public int param2
        {
            get { return m_param2; }
        }

        public int param3
        {
            get { return m_param3; }
        }

        public string khd
        {
            get { return m_khd; }
        }

        public string icon
        {
            get { return m_icon; }
        }

        public static string DbName
        {
            get { return DBName; }
        }

        public static Dictionary<int, Dictionary<int, VipPower>> idCacheData
        {
            get { return m_idCache; }
        }

        // 强制触发静态构造函数
        public static void Touch()
        {
        }

        public static bool Unload()
        {
            return LuaDatabase.sharedInstance.Unload(DBName);
        }

        /// <summary>
        /// The cache is cleared after the reload so that Get rebuilds each id's levels from the new
        /// data.
        /// </summary>
        public static bool Reload()
        {
            bool result = LuaDatabase.sharedInstance.Reload(DBName);
            ClearCache();
            return result;
        }

        public static void ClearCache()
        {
            m_idCache.Clear();
        }

        /// <summary>
        /// Not cached, so each call asks the database for the dataset's integer keys again.
        /// </summary>
        public static List<int> GetKeys(bool sort = false, System.Comparison<int> pred = null)
        {

            return LuaDatabase.sharedInstance.GetDatasetIKeys(DBName, sort, pred);
        }
      
        /// <summary>
        /// The level comes from the key the row was stored under, not from a field inside it.
        /// Returns null for non-table values.
        /// </summary>
        private static VipPower ReadOne(LuaDatabase.Query q, int id, int level)
        {
            if (q.IsTable())
            {
                var o = new VipPower();
                o.m_id = id;
                o.m_level = level;
                o.m_txt = Dataset.DecodeFromUtf8(q.RawGetString("txt"));
                o.m_name = Dataset.DecodeFromUtf8(q.RawGetString("name"));
                o.m_param1 = q.RawGetInt("param1");
                o.m_param2 = q.RawGetInt("param2");
                o.m_param3 = q.RawGetInt("param3");
                o.m_khd = Dataset.DecodeFromUtf8(q.RawGetString("khd"));
                o.m_icon = Dataset.DecodeFromUtf8(q.RawGetString("icon"));
                return o;
            }
            return null;
        }

        /// <summary>
        /// Returns null when the id is 0 or gives no levels, or when that id has no row for the
        /// level.
        /// </summary>
        public static VipPower Get(int id, int level)
		{
            VipPower o = null;
            var levels = Get(id);
            if (levels != null)
                levels.TryGetValue(level, out o);
			return o;
		}

        /// <summary>
        /// On a cache miss, the integer keys of DBName[id] are fetched and sorted, e.g. id 3 with
        /// keys {2,1} reads vip_power[3][1] and then vip_power[3][2]. Each table row is added under
        /// its key and other values are skipped. The dictionary is cached even if it ends up empty.
        /// When GetTableIKeys returns null, null is returned and nothing is cached.
        /// </summary>
        public static Dictionary<int, VipPower> Get(int id)
        {
            if(id == 0)
            {
                return null;
            }

            Dictionary<int, VipPower> o = null;
            if(m_idCache.TryGetValue(id, out o))
            {
                return o;
            }

            var db = LuaDatabase.sharedInstance;
            var keys = db.GetTableIKeys(string.Format("{0}[{1}]", DBName, id), false);
            if(keys != null)
            {
                keys.Sort();
                var dict = new Dictionary<int, VipPower>();
                for(int i=0; i<keys.Count; i++)
                {
                    using(var q = db.CreateQuery(string.Format("{0}[{1}][{2}]", DBName, id, keys[i])))
                    {
                        var data = ReadOne(q, id, keys[i]);
                        if(data != null)
                        {
                            dict.Add(keys[i], data);
                        }
                    }
                }

                m_idCache.Add(id, dict);
                o = dict;
            }
            return o;
        }
    }
}
