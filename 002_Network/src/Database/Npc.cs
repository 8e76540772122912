/*
 * Wraps the Lua "npc" dataset as Npc objects keyed by integer id, loading the dataset when the
 * class is first used. Get serves a row from the static cache or builds it from the Lua table and
 * caches it. CacheAll rebuilds the whole cache by walking the dataset table with the Lua stack
 * height saved and restored around the walk. GetKeys lists the ids from a lazily fetched key list
 * that ClearCache and Reload reset. Beyond the row fields, each Npc turns its mo_type into a model
 * name and a prefab resource path.
 */
using System.Collections.Generic;

namespace Database
{
    public class Npc
    {
        const string DBName = "npc";

        #region properties

        public int id               { get { return m_id; } }
        public int button_para1     { get { return m_button_para1; } }
        public int button_type      { get { return m_button_type; } }
        public string commonTalk    { get { return m_commonTalk; } }
        public int enter_map        { get { return m_enter_map; } }
        public int mo_type          { get { return m_mo_type; } }
        public int multiple         { get { return m_multiple; } }
        public string name          { get { return m_name; } }
        public int ncp_miniicon     { get { return m_ncp_miniicon; } }
        public int ndirection       { get { return m_ndirection; } }
        public int npc_head         { get { return m_npc_head; } }
        public int npc_level        { get { return m_npc_level; } }
        public int npc_minimap      { get { return m_npc_minimap; } }
        public string npc_talk1     { get { return m_npc_talk1; } }
        public string npc_talk2     { get { return m_npc_talk2; } }
        public int npcface          { get { return m_npcface; } }
        public string param         { get { return m_param; } }
        public string refname       { get { return m_refname; } }
        public string title         { get { return m_title; } }
        public int type             { get { return m_type; } }

        private int m_id = 0;
        private int m_button_para1 = 0;
        private int m_button_type = 0;
        private string m_commonTalk = string.Empty;
        private int m_enter_map = 0;
        private int m_mo_type = 0;
        private int m_multiple = 0;
        private string m_name = string.Empty;
        private int m_ncp_miniicon = 0;
        private int m_ndirection = 0;
        private int m_npc_head = 0;
        private int m_npc_level = 0;
        private int m_npc_minimap = 0;
        private string m_npc_talk1 = string.Empty;
        private string m_npc_talk2 = string.Empty;
        private int m_npcface = 0;
        private string m_param = string.Empty;
        private string m_refname = string.Empty;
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

        static List<int> m_ids;
        /// <summary>
        /// Holds Npc objects by id. It is shared by every caller and emptied only by ClearCache,
        /// which CacheAll and Reload call.
        /// </summary>
        static Common.Collections.Generic.Lit.Dictionary<int, Npc> m_idCache;
        public static Common.Collections.Generic.Lit.Dictionary<int, Npc> idCacheData
        {
            get { return m_idCache; }
        }

#region Load

        /// <summary>
        /// Its empty body exists so that a call forces the static constructor to run, loading the
        /// dataset.
        /// </summary>
        public static void Touch() { }

        public static bool EnsureLoaded() 
        { 
            return UniLuax.LuaDatabase.sharedInstance.Load(DBName); 
        }

        public static bool Load()       { return UniLuax.LuaDatabase.sharedInstance.Load(DBName); }
        public static bool IsLoaded()   { return UniLuax.LuaDatabase.sharedInstance.IsLoaded(DBName); }
        public static bool Unload()     { return UniLuax.LuaDatabase.sharedInstance.Unload(DBName); }
        /// <summary>
        /// Reloads the dataset and then drops the cache and key list, so objects built before the
        /// reload are not handed out again. The reload result is returned unchanged.
        /// </summary>
        public static bool Reload()     
        {
			bool ret = UniLuax.LuaDatabase.sharedInstance.Reload(DBName);
			ClearCache();
			return ret;
		}

        static Npc()
        {
            m_ids = null;
            m_idCache = new Common.Collections.Generic.Lit.Dictionary<int, Npc>();

            // A failed load is not thrown or logged here; only success is recorded through
            // DBLoadedItems.MarkAutoLoaded.
            if (UniLuax.LuaDatabase.sharedInstance.Load(DBName))
			    DBLoadedItems.MarkAutoLoaded(DBName, typeof(Npc));
        }

        public static int CacheAll()
        {
            // Clearing first means the cache holds only the rows read in this pass.
            ClearCache();

            var db = UniLuax.LuaDatabase.sharedInstance;
            var L = db.GetLuaState();
            // The stack top is restored in finally, so the pushed dataset does not stay on the Lua
            // stack even if a row fails to read.
            int saveTop = db.GetLuaTop();
            try
            {
                db.PushDataset(DBName);
                UniLuax.LuaDatabase.LuaTable_iForEach(L, (_L, id) =>
                {
                    using (var q = db.CreateQuery(-1))
                    {
                        // ReadOne gives null for entries that are not tables, and those are
                        // skipped. The count returned below counts only cached rows.
                        var item = ReadOne(q, id);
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
        /// Does nothing and always returns 0, whatever force is.
        /// </summary>
        public static int Sweep(bool force = false)
        {
            return 0;
        }

        /// <summary>
        /// The ids are fetched once from the database and kept in m_ids until ClearCache. When sort
        /// is false, that shared list is returned directly rather than a copy.
        /// </summary>
        public static List<int> GetKeys(bool sort = false, System.Comparison<int> pred = null)
        {
            if (m_ids == null)
                m_ids = UniLuax.LuaDatabase.sharedInstance.GetDatasetIKeys(DBName, sort, pred);
            
            var keys = m_ids;
            // Sorting works on a new list so the kept m_ids order is untouched. pred, when given,
            // replaces the default ascending order.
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
        /// Builds an Npc only from a Lua table. commonTalk, name, refname and title are passed
        /// through DecodeFromUtf8. npc_talk1, npc_talk2 and param are stored as read, and the
        /// remaining fields are read as integers.
        /// </summary>
        private static Npc ReadOne(UniLuax.LuaDatabase.Query q, int id)
        {
            if (!q.IsTable())
                return null;

            var item = new Npc();
            item.m_id = id;
            item.m_button_para1 = q.RawGetInt("button_para1");
            item.m_button_type = q.RawGetInt("button_type");
            item.m_commonTalk = Database.Dataset.DecodeFromUtf8(q.RawGetString("commonTalk"));
            item.m_enter_map = q.RawGetInt("enter_map");
            item.m_mo_type = q.RawGetInt("mo_type");
            item.m_multiple = q.RawGetInt("multiple");
            item.m_name = Database.Dataset.DecodeFromUtf8(q.RawGetString("name"));
            item.m_ncp_miniicon = q.RawGetInt("ncp_miniicon");
            item.m_ndirection = q.RawGetInt("ndirection");
            item.m_npc_head = q.RawGetInt("npc_head");
            item.m_npc_level = q.RawGetInt("npc_level");
            item.m_npc_minimap = q.RawGetInt("npc_minimap");
            item.m_npc_talk1 = q.RawGetString("npc_talk1");
            item.m_npc_talk2 = q.RawGetString("npc_talk2");
            item.m_npcface = q.RawGetInt("npcface");
            item.m_param = q.RawGetString("param");
            item.m_refname = Database.Dataset.DecodeFromUtf8(q.RawGetString("refname"));
            item.m_title = Database.Dataset.DecodeFromUtf8(q.RawGetString("title"));
            item.m_type = q.RawGetInt("type");

            return item;
        }

        public static Npc Get(int id)
        {
			// Id 0 never maps to a row and returns null before the cache or Lua is consulted.
			if (id == 0)
                return null;
            
            Npc item = null;
            if (m_idCache.TryGetValue(id, out item))
                return item;

			var db = UniLuax.LuaDatabase.sharedInstance;
            // Pushes the row for this id and returns its stack index, which the checks and query
            // below use.
            int idx = db.PushDatasetValue(DBName, id);
            
            var L = db.GetLuaState();
            // When the value is not a table, it is removed from the stack and null is returned.
            // Nothing is cached for that id.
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
                    // The built object is cached so repeated Get calls for this id return the same
                    // instance.
                    m_idCache.Add(id, item);
                    return item;
                }
            }
            
			return null;
		}

        /// <summary>
        /// The model name is mo_type written as decimal text; for mo_type 12 it is "12".
        /// </summary>
        public string model
        {
            get
            {
                return mo_type.ToString();
            }
        }

        /// <summary>
        /// Appends mo_type to a fixed prefab folder prefix, so mo_type 12 gives
        /// "Prefab/role/npc/n_12".
        /// </summary>
        public string GetResourcePath()
        {
            return "Prefab/role/npc/n_" + mo_type;
        }

#endregion
    }
}
