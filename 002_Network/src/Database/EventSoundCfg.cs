/*
 * Maps rows of the EventSoundCfg Lua dataset to read-only objects that carry an id, a desc and a
 * sound string. Loading happens in the static constructor through the shared LuaDatabase. Get
 * builds a row with ReadOne on a cache miss and keeps it in m_idCache, CacheAll builds every row
 * into that cache at once, and GetKeys keeps the id list in m_ids. ClearCache drops both, and
 * Reload calls it so rows read before a reload are not returned afterwards.
 */
namespace Database
{
	using System;
	using System.Collections.Generic;
	using Common;
	using Common.Collections.Generic.Lit;
	using UniLua;
	using UniLuax;


    public class EventSoundCfg
    {
        const string DBName = "EventSoundCfg";
        int m_id;
        string m_desc = string.Empty;
        string m_sound = string.Empty;

        /// <summary>
        /// Null until GetKeys first asks the database; reset to null by ClearCache so the next call
        /// fetches the ids again.
        /// </summary>
        private static List<int> m_ids = null;
        /// <summary>
        /// Filled by both Get and CacheAll; each cached object is handed out as-is to every caller
        /// asking for that id.
        /// </summary>
        private static Common.Collections.Generic.Lit.Dictionary<int, EventSoundCfg> m_idCache = new Common.Collections.Generic.Lit.Dictionary<int, EventSoundCfg>();

        /// <summary>
        /// Runs once, triggered by the first static member access; DBLoadedItems is told about the
        /// table only when the load succeeds.
        /// </summary>
        static EventSoundCfg()
        {
            if (LuaDatabase.sharedInstance.Load(DBName)){
                DBLoadedItems.MarkAutoLoaded(DBName, typeof(EventSoundCfg));
            }
        }

        // for field access
        public int id
        {
            get { return m_id; }
        }
        
        public string desc
        {
            get { return m_desc; }
        }
        
        public string sound
        {
            get { return m_sound; }
        }



        /// <summary>
        /// 获取数据表名称
        /// </summary>
        public static string DbName
        {
            get{ return DBName; }
        }

        /// <summary>
        /// ID缓存
        /// </summary>
        public static Common.Collections.Generic.Lit.Dictionary<int, EventSoundCfg> idCacheData
        {
            get { return m_idCache; }
        }

        /// <summary>
        /// Does nothing itself; calling it just makes sure the static constructor, and with it the
        /// table load, has run.
        /// </summary>
        public static void Touch()
        {
        }
        
        /// <summary>
        /// 确保数据表被载入
        /// </summary>
        public static bool EnsureLoaded()
        {
            return LuaDatabase.sharedInstance.Load(DBName);
        }
        /// <summary>
        /// 载入数据表
        /// </summary>
        public static bool Load()
        {
            return LuaDatabase.sharedInstance.Load(DBName);
        }
        /// <summary>
        /// 数据表是否被载入
        /// </summary>
        public static bool IsLoaded()
        {
            return LuaDatabase.sharedInstance.IsLoaded(DBName);
        }
        /// <summary>
        /// 卸载（清除）数据表
        /// </summary>
        public static bool Unload()
        {
            return LuaDatabase.sharedInstance.Unload(DBName);
        }
        /// <summary>
        /// 重载（先卸载再载入）数据表
        /// </summary>
        public static bool Reload()
        {
            // Clearing after the reload stops Get from returning objects built from data that has
            // just been replaced.
            var ret = LuaDatabase.sharedInstance.Reload(DBName);
            ClearCache();
            return ret;
        }
        
        /// <summary>
        /// 重新载入并缓存所有数据
        /// </summary>
        public static int CacheAll()
        {
            // The cache is emptied first so it ends up holding exactly the rows found in this
            // pass.
            ClearCache();

            var db = LuaDatabase.sharedInstance;
            var _L = db.GetLuaState();

            // Restoring this height in finally pops the dataset table pushed below and any
            // leftovers from the iteration, including on an exception.
            var preTop = db.GetLuaTop();
            try{
                db.PushDataset(DBName);
                // Each callback opens a query on the top stack slot for the current id; entries
                // that are not tables are left out of the cache.
                LuaDatabase.LuaTable_iForEach(_L, (_Ll, id)=>{
                    using( var q = db.CreateQuery(-1) ){
                        var n = ReadOne(q, id);
                        if( n != null ){
                            m_idCache.Add(id, n);
                        }
                    }
                });
            }finally{
                db.SetLuaTop(preTop);
            }

            return m_idCache.Count;
        }

        public static void ClearCache()
        {
            m_idCache.Clear();
            m_ids = null;
        }

        public static int Sweep(bool force = false)
        {
            return 0;
        }



        /// <summary>
        /// The cached list reflects the sort and pred of the first call only. A sorted request
        /// copies the list before sorting, so m_ids is never reordered; an unsorted request returns
        /// the cached list itself.
        /// </summary>
        public static List<int> GetKeys(bool sort = false, System.Comparison<int> pred = null)
        {
            if( m_ids == null){
                m_ids = LuaDatabase.sharedInstance.GetDatasetIKeys(DBName, sort, pred);
            }
            var keys = m_ids;
            if(sort){
                var n = m_ids.Count;
                keys = new List<int>(n);
                for( int i=0; i<n; ++i ){
                    keys.Add(m_ids[i]);
                }
              if( pred == null ){
                keys.Sort();
              } else {
                keys.Sort(pred);
              }
            }
            return keys;
        }




        /// <summary>
        /// Returns null when the queried value is not a table.
        /// </summary>
        static EventSoundCfg ReadOne(LuaDatabase.Query q, int id)
        {
            if( !q.IsTable() ) return null;
            var n = new EventSoundCfg();
            n.m_id = id;
            // desc goes through DecodeFromUtf8; sound on the next line is kept as the raw string
            // the query returns.
            n.m_desc = Dataset.DecodeFromUtf8( q.RawGetString("desc") );
            n.m_sound = q.RawGetString("sound");

            return n;
        }
        /// <summary>
        /// 获取一行的数据
        /// </summary>
        public static EventSoundCfg Get(int id)
        {
            // Id 0 is rejected before the cache or the database is consulted.
            if( id == 0 ) return null;
          
            EventSoundCfg n;
            if( m_idCache.TryGetValue(id, out n) ){
                return n;
            }


            var db = LuaDatabase.sharedInstance;
            // The row is left on the Lua stack at idx; when it is not a table it is removed here
            // so the stack stays balanced.
            var idx = db.PushDatasetValue(DBName, id);
            var _L = db.GetLuaState();
            if( !_L.IsTable(idx) ){
                _L.Remove(idx);
                return null;
            }
            using( var q = db.CreateQuery(idx) ){
                var x = ReadOne(q, id);
                if( x != null ){
                    // Later Get calls for this id are answered from the cache without touching
                    // Lua.
                    m_idCache.Add(id, x);
                    return x;
                }
            }

            return null;
        }

    }
}
