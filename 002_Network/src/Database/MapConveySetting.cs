/*
 * Turns rows of the Lua-backed "mapConvey" dataset into read-only records with four integer
 * fields, keyed by integer id. The static constructor loads the dataset the first time the class
 * is used. Get checks an in-memory cache first; on a miss it pushes that row onto the Lua stack,
 * builds a record with ReadOne and caches it. CacheAll clears the cache and refills it by walking
 * the whole dataset. Reload and ClearCache drop cached records and the cached key list, so later
 * reads go back to Lua.
 */
using System;
using Common.Collections.Generic.Lit;
using System.Collections.Generic;
using UniLua;
using UniLuax;
namespace Database
{
    //Target Database: 'mapConvey'
    public class MapConveySetting
    {
        const string DBName= "mapConvey";

        int    m_id;
        int    m_IsConvey;
        int    m_MapId;
        int    m_Opencondition;
		int    m_Sparameter;
		
        public MapConveySetting()
        {
        }
        
        /// <summary>
        /// Runs once, before the type is first used; the dataset is registered with DBLoadedItems
        /// only if loading succeeds.
        /// </summary>
        static MapConveySetting ()
        {
            if (LuaDatabase.sharedInstance.Load (DBName)) {
                DBLoadedItems.MarkAutoLoaded( DBName, typeof(MapConveySetting) );
            }
        }
        
		public int id
		{
			get{ return m_id; }
		}
		public int IsConvey
		{
			get{ return m_IsConvey; }
		}
		public int MapId
		{
			get{ return m_MapId; }
		}
		public int Opencondition
		{
			get{ return m_Opencondition; }
		}
		public int Sparameter
		{
			get{ return m_Sparameter; }
		}
		
        public static string DbName {
            get{ return DBName; }
        }
        
        /// <summary>
        /// Filled on demand by GetKeys and reset to null by ClearCache, so the key list is fetched
        /// again after a reload.
        /// </summary>
        static List<int> m_ids = null;    
        
        //-------------------------------------------------//decl idCache
        static Common.Collections.Generic.Lit.Dictionary<int, MapConveySetting>	m_idCache = new Common.Collections.Generic.Lit.Dictionary<int, MapConveySetting> ();
        
        /// <summary>
        /// Returns the dictionary itself, not a copy, so callers see later additions and clears.
        /// </summary>
        public static Common.Collections.Generic.Lit.Dictionary<int, MapConveySetting> idCacheData {
            get{ return m_idCache; }
        }
        //-------------------------------------------------//end idCache
        
        public static void Touch ()
        {
        }
        
        public static bool EnsureLoaded ()
        {
			return LuaDatabase.sharedInstance.Load (DBName);
        }

        public static bool Load ()
        {
			return LuaDatabase.sharedInstance.Load (DBName);
        }
        
        public static bool IsLoaded ()
        {
			return LuaDatabase.sharedInstance.IsLoaded (DBName);
        }

        public static bool Unload ()
        {
			return LuaDatabase.sharedInstance.Unload (DBName);
        }

        /// <summary>
        /// The cache is cleared after reloading so that Get does not return records built from the
        /// previous data.
        /// </summary>
        public static bool Reload ()
        {
			bool r = LuaDatabase.sharedInstance.Reload (DBName);
            ClearCache ();
            return r;
        }
        
		/// <summary>
		/// Pushes the dataset table and visits each integer key, reading the value at the top of
		/// the Lua stack (index -1) with ReadOne; values that are not tables are skipped. Returns
		/// how many records ended up cached.
		/// </summary>
		public static int CacheAll ()
		{
            ClearCache ();
            
            LuaDatabase db = LuaDatabase.sharedInstance;
            ILuaState DL = db.GetLuaState ();
            int initialTop = db.GetLuaTop ();
            
            try {
                db.PushDataset (DBName);
                LuaDatabase.LuaTable_iForEach (DL, (L,id) => {
                        using (LuaDatabase.Query q = db.CreateQuery (-1)) {
                            MapConveySetting data = ReadOne (q, id);
                            if (data != null) {
                                m_idCache.Add (id, data);
                            }
                        }
                   } );
            } finally {
                // Restores the stack top even if reading throws, so the pushed dataset and any
                // leftovers do not pile up on the Lua stack.
                db.SetLuaTop (initialTop);
            }
            
            return m_idCache.Count;
        }
       
        public static void ClearCache ()
        {
            m_idCache.Clear ();
            
            m_ids = null;
        }

		public static int Sweep (bool force = false) 
		{
			return 0;
		}

		/// <summary>
		/// With sort false, this returns the cached list itself, so any change a caller makes shows
		/// up in later calls. With sort true, it sorts a copy instead: cached keys [5,2,9] give a
		/// new [2,5,9] and leave m_ids in fetched order.
		/// </summary>
		public static List<int> GetKeys(bool sort = false, Comparison<int> pred = null) {
            if (m_ids == null) {
			    m_ids = LuaDatabase.sharedInstance.GetDatasetIKeys(DBName, sort, pred);
            }
            List<int> result = m_ids;
            if (sort) {
                int numkeys = m_ids.Count;
                result = new List<int>(numkeys);
                for (int i = 0; i < numkeys; i++) {
                    result.Add(m_ids[i]);
                }
                if (pred == null) {
                    result.Sort();
                }
                else {
                    result.Sort(pred);
                }
            }
            return result;
        }
        
        /// <summary>
        /// Returns null when the value is not a table; the id comes from the dataset key, not from
        /// a field in the row.
        /// </summary>
        static MapConveySetting ReadOne (LuaDatabase.Query q, int id)
        {
            if (q.IsTable ()) {
                MapConveySetting data = new MapConveySetting ();
                data.m_id = id;
				data.m_IsConvey = q.RawGetInt("IsConvey");				
				data.m_MapId = q.RawGetInt("MapId");				
				data.m_Opencondition = q.RawGetInt("Opencondition");				
				data.m_Sparameter = q.RawGetInt("Sparameter");

                return data;
            }
            return null;
        }
            
        //----------------------------------------------//gen get MapConveySetting
        public static MapConveySetting Get (int id)
		{
            // Id 0 counts as "no record" and returns null without touching Lua.
            if (id == 0) {
                return null;
            }
			MapConveySetting data = null;
			if (m_idCache.TryGetValue (id, out data)) {
				return data;
			}
            
            LuaDatabase db = LuaDatabase.sharedInstance;
            // Returns the stack index of the pushed value; the same index is used for the table
            // check, the removal and the query.
            int initialTop = db.PushDatasetValue (DBName, id);
            ILuaState DL = db.GetLuaState ();
            
            if (!DL.IsTable (initialTop)) {
                // Pops the non-table value so that failed lookups do not grow the Lua stack.
                DL.Remove (initialTop); 
                return null;
            }
        
			using (LuaDatabase.Query q = db.CreateQuery (initialTop))
			{
				data = ReadOne (q, id);
				if( data != null ){
	                m_idCache.Add (id, data);
	                return data;
				}
			}

			return null;
		}
	}
}
