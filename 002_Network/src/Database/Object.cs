/*
 * Provides typed access to the Lua "object" dataset, one Object per integer id. The static
 * constructor loads the dataset through the shared LuaDatabase and notes an automatic load with
 * DBLoadedItems. Get reads a single row on demand and keeps it in the static id cache, while
 * CacheAll walks the dataset table to build and cache every row. GetKeys returns the dataset's
 * ids, fetched once and reused until ClearCache, which Reload calls after reloading the data.
 */
using System.Collections.Generic;

namespace Database
{
    /// <summary>
    /// Shares its name with System.Object, so inside namespace Database the plain name Object
    /// refers to this class.
    /// </summary>
    public class Object
    {
        const string DBName = "object";

        #region properties

        public int id               { get { return m_id; } }
        public string animation     { get { return m_animation; } }
        public string animation2    { get { return m_animation2; } }
        public int collect_sfx      { get { return m_collect_sfx; } }
        public string collect_string { get { return m_collect_string; } }
        public int collect_time     { get { return m_collect_time; } }
        public int dropid           { get { return m_dropid; } }
        public int freshCD          { get { return m_freshCD; } }
        public int gather_Times     { get { return m_gather_Times; } }
        public int hold_time        { get { return m_hold_time; } }
        public int icon             { get { return m_icon; } }
        public string name          { get { return m_name; } }
        public int param1           { get { return m_param1; } }
        public int refresh_time     { get { return m_refresh_time; } }
        public int type             { get { return m_type; } }

        private int m_id = 0;
        private string m_animation = string.Empty;
        private string m_animation2 = string.Empty;
        private int m_collect_sfx = 0;
        private string m_collect_string = string.Empty;
        private int m_collect_time = 0;
        private int m_dropid = 0;
        private int m_freshCD = 0;
        private int m_gather_Times = 0;
        private int m_hold_time = 0;
        private int m_icon = 0;
        private string m_name = string.Empty;
        private int m_param1 = 0;
        private int m_refresh_time = 0;
        private int m_type = 0;

        #endregion

        public static string DbName 
        { 
            get 
            { 
                return DBName; 
            } 
        }

        /// <summary>
        /// Lazily filled list of dataset ids. Null until the first GetKeys call and again after
        /// ClearCache.
        /// </summary>
        static List<int> m_ids;
        /// <summary>
        /// Cache of built rows by id, exposed through idCacheData. CacheAll and Get add to it;
        /// ClearCache empties it.
        /// </summary>
        static Common.Collections.Generic.Lit.Dictionary<int, Object> m_idCache;
        public static Common.Collections.Generic.Lit.Dictionary<int, Object> idCacheData
        {
            get { return m_idCache; }
        }

#region Load

        /// <summary>
        /// Has no body. A call only triggers the static constructor, which loads the dataset.
        /// </summary>
        public static void Touch() { }

        /// <summary>
        /// Loads the dataset through the shared LuaDatabase, exactly as Load does.
        /// </summary>
        public static bool EnsureLoaded() 
        { 
            return UniLuax.LuaDatabase.sharedInstance.Load(DBName); 
        }

        public static bool Load()       { return UniLuax.LuaDatabase.sharedInstance.Load(DBName); }
        public static bool IsLoaded()   { return UniLuax.LuaDatabase.sharedInstance.IsLoaded(DBName); }
        public static bool Unload()     { return UniLuax.LuaDatabase.sharedInstance.Unload(DBName); }
        public static bool Reload()     
        {
			bool ret = UniLuax.LuaDatabase.sharedInstance.Reload(DBName);
			// Clearing after the reload keeps Get from returning objects built from the data as it
			// was before.
			ClearCache();
			return ret;
		}

        static Object()
        {
            m_ids = null;
            m_idCache = new Common.Collections.Generic.Lit.Dictionary<int, Object>();

            if (UniLuax.LuaDatabase.sharedInstance.Load(DBName))
			    DBLoadedItems.MarkAutoLoaded(DBName, typeof(Object));
        }

        public static int CacheAll()
        {
            ClearCache();

            var db = UniLuax.LuaDatabase.sharedInstance;
            var L = db.GetLuaState();
            // Saves the Lua stack height so the finally block removes the pushed dataset table,
            // whether or not the walk finishes.
            int saveTop = db.GetLuaTop();
            try
            {
                db.PushDataset(DBName);
                UniLuax.LuaDatabase.LuaTable_iForEach(L, (_L, id) =>
                {
                    // CreateQuery(-1) reads the value on top of the Lua stack, the entry the walk
                    // is visiting. The query is disposed after each entry.
                    using (var q = db.CreateQuery(-1))
                    {
                        var item = ReadOne(q, id);
                        // Entries that are not tables yield null and are skipped, so they are
                        // absent from the cache and from the count.
                        if (item != null)
                        {
                            m_idCache.Add(id, item);
                        }
                    }
                });
            }
            finally
            {
                db.SetLuaTop(saveTop);
            }
            
            return m_idCache.Count;
        }

        public static void ClearCache()
        {
            m_idCache.Clear();
            m_ids = null;
        }

        /// <summary>
        /// Returns 0 without touching the cache, whatever force is.
        /// </summary>
        public static int Sweep(bool force = false)
        {
            return 0;
        }

        public static List<int> GetKeys(bool sort = false, System.Comparison<int> pred = null)
        {
            // Keys are fetched from the database only when m_ids is null; sort and pred are passed
            // along on that first fetch.
            if (m_ids == null)
                m_ids = UniLuax.LuaDatabase.sharedInstance.GetDatasetIKeys(DBName, sort, pred);
            
            var keys = m_ids;
            // When sort is true, the kept ids are copied and the copy is sorted, ascending or by
            // pred. When it is false, m_ids itself goes back to the caller.
            if (sort)
            {
                int m = m_ids.Count;
                keys = new List<int>(m);
                for (int i = 0; i < m; i++)
                {
                    keys.Add(m_ids[i]);
                }
                
                if (pred == null)
                    keys.Sort();
                else
                    keys.Sort(pred);
            }

            return keys;
        }

        /// <summary>
        /// Returns null unless the query sits on a table. collect_string and name are decoded with
        /// DecodeFromUtf8, animation and animation2 are kept as read, and every other field is read
        /// as an integer.
        /// </summary>
        private static Object ReadOne(UniLuax.LuaDatabase.Query q, int id)
        {
            if (!q.IsTable())
                return null;

            var item = new Object();
            item.m_id = id;
            item.m_animation = q.RawGetString("animation");
            item.m_animation2 = q.RawGetString("animation2");
            item.m_collect_sfx = q.RawGetInt("collect_sfx");
            item.m_collect_string = Database.Dataset.DecodeFromUtf8(q.RawGetString("collect_string"));
            item.m_collect_time = q.RawGetInt("collect_time");
            item.m_dropid = q.RawGetInt("dropid");
            item.m_freshCD = q.RawGetInt("freshCD");
            item.m_gather_Times = q.RawGetInt("gather_Times");
            item.m_hold_time = q.RawGetInt("hold_time");
            item.m_icon = q.RawGetInt("icon");
            item.m_name = Database.Dataset.DecodeFromUtf8(q.RawGetString("name"));
            item.m_param1 = q.RawGetInt("param1");
            item.m_refresh_time = q.RawGetInt("refresh_time");
            item.m_type = q.RawGetInt("type");

            return item;
        }

        public static Object Get(int id)
        {
			// An id of 0 returns null at once.
			if (id == 0)
                return null;
            
            Object item = null;
            if (m_idCache.TryGetValue(id, out item))
                return item;

			var db = UniLuax.LuaDatabase.sharedInstance;
            int idx = db.PushDatasetValue(DBName, id);
            
            var L = db.GetLuaState();
            // A value that is not a table is removed from the Lua stack and null is returned.
            // Nothing is cached, so the next Get for that id reads Lua again.
            if (!L.IsTable(idx))
            {
                L.Remove(idx);
                return null;
            }

            using (var q = db.CreateQuery(idx))
            {
                item = ReadOne(q, id);
                if (item != null)
                {
                    // Caching the built row means later lookups of this id return the same
                    // instance without reading Lua.
                    m_idCache.Add(id, item);
                    return item;
                }
            }
            
			return null;
		}


#endregion
    }
}
