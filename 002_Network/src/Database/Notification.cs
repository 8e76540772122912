/*
 * Gives read-only access to the rows of the Lua-backed "Notification" dataset, one Notification
 * object per integer id. The static constructor asks the shared LuaDatabase to load the dataset.
 * Get looks a row up by id, checking the static id cache before reading the Lua table and storing
 * what it builds. CacheAll fills that cache with every row in one pass. ClearCache, which Reload
 * also calls, empties both the cache and the lazily fetched key list so rows built from old data
 * are not returned.
 */
using System.Collections.Generic;

namespace Database
{
    public class Notification
    {
        const string DBName = "Notification";

        public enum TType
        {
            None = 0,
            Year = 1,
            Month = 2,
            Day = 3,
            Hour = 4,
            /// <summary>
            /// Weekday is 6 rather than 5, so End, which has no value of its own, becomes 7, and
            /// MAX with it. The type property returns a plain int, so it must be cast to TType
            /// before comparing it with these members.
            /// </summary>
            Weekday = 6,
            End,
            /// <summary>
            /// The names LocalNotification uses. At_Once (a single date) takes the free value 5; MIN and
            /// MAX bound the valid types, MAX being End.
            /// </summary>
            At_Once = 5,
            MIN = Year,
            Every_Year = Year,
            Every_Month = Month,
            Every_Day = Day,
            Every_Hour = Hour,
            Every_Week = Weekday,
            MAX = End,
        }

        #region properties

        public int id           { get { return m_id; } }
        public string day_time  { get { return m_day_time; } }
        public string desc      { get { return m_desc; } }
        public string param     { get { return m_param; } }
        public string title     { get { return m_title; } }
        public int type         { get { return m_type; } }

        private int m_id = 0;
        private string m_day_time = string.Empty;
        private string m_desc = string.Empty;
        private string m_param = string.Empty;
        private string m_title = string.Empty;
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
        /// Dataset keys fetched on the first GetKeys call. Null means they have not been fetched
        /// yet, and ClearCache sets the field back to null.
        /// </summary>
        static List<int> m_ids;
        /// <summary>
        /// Rows already built, keyed by id. Get fills it one row at a time and CacheAll fills it
        /// all at once.
        /// </summary>
        static Common.Collections.Generic.Lit.Dictionary<int, Notification> m_idCache;
        public static Common.Collections.Generic.Lit.Dictionary<int, Notification> idCacheData
        {
            get { return m_idCache; }
        }

#region Load

        /// <summary>
        /// The body is empty. Calling it only makes sure the static constructor, and with it the
        /// dataset load, has run.
        /// </summary>
        public static void Touch() { }

        /// <summary>
        /// Makes the same call as Load and returns whatever the shared LuaDatabase reports for
        /// loading this dataset.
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
			// The cache is cleared after the reload, whatever its result, so Get rebuilds rows
			// from the new data instead of returning the old objects.
			ClearCache();
			return ret;
		}

        static Notification()
        {
            m_ids = null;
            m_idCache = new Common.Collections.Generic.Lit.Dictionary<int, Notification>();

            // Only a successful load is recorded with DBLoadedItems. On failure the type stays
            // usable and nothing is thrown here.
            if (UniLuax.LuaDatabase.sharedInstance.Load(DBName))
			    DBLoadedItems.MarkAutoLoaded(DBName, typeof(Notification));
        }

        public static int CacheAll()
        {
            ClearCache();

            var db = UniLuax.LuaDatabase.sharedInstance;
            var L = db.GetLuaState();
            // The Lua stack height is saved so the finally block drops the pushed dataset and
            // anything the iteration leaves behind, even if reading a row throws.
            int saveTop = db.GetLuaTop();
            try
            {
                db.PushDataset(DBName);
                // Visits each entry of the dataset table with its integer id. CreateQuery(-1)
                // wraps whatever is on top of the Lua stack during the visit.
                UniLuax.LuaDatabase.LuaTable_iForEach(L, (_L, id) =>
                {
                    using (var q = db.CreateQuery(-1))
                    {
                        var item = ReadOne(q, id);
                        // An entry that is not a table gives null from ReadOne and is left out, so
                        // the returned count can be lower than the number of keys.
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
        /// Returns 0 and leaves the cache as it is.
        /// </summary>
        public static int Sweep(bool force = false)
        {
            return 0;
        }

        /// <summary>
        /// The first call fetches the keys from the database, passing sort and pred along, and
        /// keeps them in m_ids. Later calls reuse that list until ClearCache runs. Without sort the
        /// shared list itself is returned, so any change a caller makes to it shows up in later
        /// calls.
        /// </summary>
        public static List<int> GetKeys(bool sort = false, System.Comparison<int> pred = null)
        {
            if (m_ids == null)
                m_ids = UniLuax.LuaDatabase.sharedInstance.GetDatasetIKeys(DBName, sort, pred);
            
            var keys = m_ids;
            // With sort, a copy is sorted so m_ids keeps its order. For keys fetched as 30, 10,
            // 20, the default result is 10, 20, 30, while m_ids stays 30, 10, 20.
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
        /// Returns null when the query is not on a table. Otherwise it copies each field, running
        /// desc and title through DecodeFromUtf8 while day_time and param are kept as read.
        /// </summary>
        private static Notification ReadOne(UniLuax.LuaDatabase.Query q, int id)
        {
            if (!q.IsTable())
                return null;

            var item = new Notification();
            item.m_id = id;
            item.m_day_time = q.RawGetString("day_time");
            item.m_desc = Database.Dataset.DecodeFromUtf8(q.RawGetString("desc"));
            item.m_param = q.RawGetString("param");
            item.m_title = Database.Dataset.DecodeFromUtf8(q.RawGetString("title"));
            item.m_type = q.RawGetInt("type");

            return item;
        }

        public static Notification Get(int id)
        {
			// Id 0 is treated as no row and returns null without touching Lua.
			if (id == 0)
                return null;
            
            Notification item = null;
            if (m_idCache.TryGetValue(id, out item))
                return item;

			var db = UniLuax.LuaDatabase.sharedInstance;
            int idx = db.PushDatasetValue(DBName, id);
            
            var L = db.GetLuaState();
            // A row that is missing or not a table is removed from the stack before returning
            // null. Such misses are not cached, so each one reads Lua again.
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
                    // Only rows that were built are cached, so later calls for this id return this
                    // same object.
                    m_idCache.Add(id, item);
                    return item;
                }
            }
            
			return null;
		}


#endregion
    }
}
