/*
 * Exposes rows of the escort_event Lua dataset as read-only EscortEvent objects keyed by integer
 * id. The static constructor asks the shared LuaDatabase to load the table. Get builds one row on
 * demand through ReadOne and keeps it in m_idCache, while CacheAll fills that same cache from
 * every row in one pass. GetKeys keeps the dataset's id list in m_ids, and ClearCache empties
 * both; Reload calls ClearCache so rows built from the old data are not served afterwards.
 * EscortEventEx offers an optional hook that ReadOne runs after the plain columns are set.
 */
namespace Database
{
	using System;
	using System.Collections.Generic;
	using Common;
	using Common.Collections.Generic.Lit;
	using UniLua;
	using UniLuax;


    public class EscortEvent
    {
        const string DBName = "escort_event";
        int m_id;
        string m_event_name = string.Empty;
        int m_event_num;

        /// <summary>
        /// Id list fetched on the first GetKeys call and kept until ClearCache; null means it has
        /// not been fetched yet.
        /// </summary>
        private static List<int> m_ids = null;
        /// <summary>
        /// Rows already built, by id, shared by Get and CacheAll, so repeated Get calls for one id
        /// return the same object.
        /// </summary>
        private static Common.Collections.Generic.Lit.Dictionary<int, EscortEvent> m_idCache = new Common.Collections.Generic.Lit.Dictionary<int, EscortEvent>();

        /// <summary>
        /// Runs once before the type is first used; the table is recorded with DBLoadedItems only
        /// when Load reports success.
        /// </summary>
        static EscortEvent()
        {
            if (LuaDatabase.sharedInstance.Load(DBName)){
                DBLoadedItems.MarkAutoLoaded(DBName, typeof(EscortEvent));
            }
        }

        // for field access
        public int id
        {
            get { return m_id; }
        }
        
        public string event_name
        {
            get { return m_event_name; }
        }
        
        public int event_num
        {
            get { return m_event_num; }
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
        public static Common.Collections.Generic.Lit.Dictionary<int, EscortEvent> idCacheData
        {
            get { return m_idCache; }
        }

        /// <summary>
        /// The empty body is enough: calling any static member first runs the static constructor,
        /// which loads the table.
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
            // The cache is cleared whatever Reload returns, so the next Get rebuilds rows from the
            // reloaded data.
            var ret = LuaDatabase.sharedInstance.Reload(DBName);
            ClearCache();
            return ret;
        }
        
        /// <summary>
        /// 重新载入并缓存所有数据
        /// </summary>
        public static int CacheAll()
        {
            // Starting from an empty cache means the Add calls below do not meet ids already
            // stored by earlier Get calls.
            ClearCache();

            var db = LuaDatabase.sharedInstance;
            var _L = db.GetLuaState();

            // The stack height is saved so the finally block drops the pushed dataset and anything
            // the loop leaves, even if ReadOne throws.
            var preTop = db.GetLuaTop();
            try{
                db.PushDataset(DBName);
                // CreateQuery(-1) reads whatever the iteration left on top of the stack for this
                // id; rows that are not tables give null from ReadOne and are skipped, so the
                // count returned can be lower than the number of entries.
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
        /// Only the first call's sort and pred reach GetDatasetIKeys, and later calls reuse that
        /// list. With sort true a copy is sorted, so the cached order is kept: cached [3,1,2] with
        /// no pred returns a new [1,2,3] while m_ids stays [3,1,2]. With sort false the cached list
        /// itself is returned, so a caller that edits it changes what later calls see.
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
        /// Returns null unless the query sits on a table; event_name is passed through
        /// DecodeFromUtf8, while event_num is read as a raw int.
        /// </summary>
        static EscortEvent ReadOne(LuaDatabase.Query q, int id)
        {
            if( !q.IsTable() ) return null;
            var n = new EscortEvent();
            n.m_id = id;
            n.m_event_name = Dataset.DecodeFromUtf8( q.RawGetString("event_name") );
            n.m_event_num = q.RawGetInt("event_num");
            if(EscortEventEx.onLoadComplexField_event != null){
                EscortEventEx.onLoadComplexField_event(n, q);
            }

            return n;
        }
        /// <summary>
        /// 获取一行的数据
        /// </summary>
        public static EscortEvent Get(int id)
        {
            // Id 0 means no row, so it is never looked up or cached.
            if( id == 0 ) return null;
          
            EscortEvent n;
            if( m_idCache.TryGetValue(id, out n) ){
                return n;
            }


            var db = LuaDatabase.sharedInstance;
            // PushDatasetValue leaves the row at idx on the Lua stack; a non-table value is
            // removed before returning null so the stack height is restored.
            var idx = db.PushDatasetValue(DBName, id);
            var _L = db.GetLuaState();
            if( !_L.IsTable(idx) ){
                _L.Remove(idx);
                return null;
            }
            using( var q = db.CreateQuery(idx) ){
                var x = ReadOne(q, id);
                if( x != null ){
                    // Only rows that were built are cached, so a missing id is looked up again on
                    // every call.
                    m_idCache.Add(id, x);
                    return x;
                }
            }

            return null;
        }

    }

    /// <summary>
    /// Hook type and slot for extra column loading; ReadOne calls the delegate with the new row and
    /// its open query only when it is non-null.
    /// </summary>
    public class EscortEventEx
    {
        public delegate void LoadComplexField(EscortEvent data, LuaDatabase.Query q);

        static LoadComplexField OnLoadComplexField_event;

 
        public static LoadComplexField onLoadComplexField_event
        {
            get { return OnLoadComplexField_event; }
        }

    }
}
