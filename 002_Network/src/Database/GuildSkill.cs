/*
 * Maps each row of the "guildSkill" Lua dataset to a GuildSkill object and caches the objects by
 * row id. The static constructor loads the dataset and registers it with DBLoadedItems when the
 * load succeeds. Get reads a single row on its first request, and CacheAll reads every row at
 * once. Both go through ReadOne, so the two routes build identical objects. ClearCache drops the
 * cached objects and the key list; it is also run by Reload and at the start of CacheAll.
 */
using System.Collections.Generic;

namespace Database
{
    public class GuildSkill
    {
        const string DBName = "guildSkill";

        #region properties

        public int id { get { return m_id; } }
        public int skillid { get { return m_skillid; } }
        public int skilllevel { get { return m_skilllevel; } }
        public string skillname { get { return m_skillname; } }
        public string skilldes { get { return m_skilldes; } }
        public int skillicon { get { return m_skillicon; } }
        public int guildlevel { get { return m_guildlevel; } }
        public int skillresearch { get { return m_skillresearch; } }
        public Common.DataTable skilllearn { get { return m_skilllearn; } }

        private int m_id = 0;
        private int m_skillid = 0;
        private int m_skilllevel = 0;
        private string m_skillname = string.Empty;
        private string m_skilldes = string.Empty;
        private int m_skillicon = 0;
        private int m_guildlevel = 0;
        private int m_skillresearch = 0;
        private Common.DataTable m_skilllearn = null;

        #endregion

        public static string DbName
        {
            get
            {
                return DBName;
            }
        }

        static List<int> m_ids;
        static Common.Collections.Generic.Lit.Dictionary<int, GuildSkill> m_idCache;
        public static Common.Collections.Generic.Lit.Dictionary<int, GuildSkill> idCacheData
        {
            get { return m_idCache; }
        }

#region Load

        /// <summary>
        /// Calling this empty method forces the static constructor to run first, if it has not yet,
        /// and so loads the dataset.
        /// </summary>
        public static void Touch() { }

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
            ClearCache();
            return ret;
        }

        static GuildSkill()
        {
            m_ids = null;
            m_idCache = new Common.Collections.Generic.Lit.Dictionary<int, GuildSkill>();

            if (UniLuax.LuaDatabase.sharedInstance.Load(DBName))
                DBLoadedItems.MarkAutoLoaded(DBName, typeof(GuildSkill));
        }

        /// <summary>
        /// Starts from an empty cache, iterates the pushed dataset and stores every table row.
        /// Restoring the saved stack top in finally keeps the Lua stack balanced even if a row
        /// fails to read.
        /// </summary>
        public static int CacheAll()
        {
            ClearCache();

            var db = UniLuax.LuaDatabase.sharedInstance;
            var L = db.GetLuaState();
            int saveTop = db.GetLuaTop();
            try
            {
                db.PushDataset(DBName);
                UniLuax.LuaDatabase.LuaTable_iForEach(L, (_L, id) =>
                {
                    using (var q = db.CreateQuery(-1))
                    {
                        var item = ReadOne(q, id);
                        // A non-table entry returns null and is left out of both the cache and the
                        // returned count.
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

        public static int Sweep(bool force = false)
        {
            return 0;
        }

        /// <summary>
        /// Without sort, the shared cached list is returned, so callers must not change it. With
        /// sort, a copy is sorted instead: e.g. [7, 2, 4] becomes [2, 4, 7] in the copy only.
        /// </summary>
        public static List<int> GetKeys(bool sort = false, System.Comparison<int> pred = null)
        {
            // The first call's sort and pred are also handed to the fetch. The result is reused
            // until ClearCache sets it back to null.
            if (m_ids == null)
                m_ids = UniLuax.LuaDatabase.sharedInstance.GetDatasetIKeys(DBName, sort, pred);

            var keys = m_ids;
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

        private static GuildSkill ReadOne(UniLuax.LuaDatabase.Query q, int id)
        {
            if (!q.IsTable())
                return null;

            var item = new GuildSkill();
            item.m_id = id;
            item.m_skillid = q.RawGetInt("skillid");
            item.m_skilllevel = q.RawGetInt("skilllevel");
            // The two text columns are decoded with DecodeFromUtf8, while skilllearn stays the raw
            // DataTable read from the Lua array.
            item.m_skillname = Database.Dataset.DecodeFromUtf8(q.RawGetString("skillname"));
            item.m_skilldes = Database.Dataset.DecodeFromUtf8(q.RawGetString("skilldes"));
            item.m_skillicon = q.RawGetInt("skillicon");
            item.m_guildlevel = q.RawGetInt("guildlevel");
            item.m_skillresearch = q.RawGetInt("skillresearch");
            item.m_skilllearn = Database.Dataset.LoadArray("skilllearn", q);

            return item;
        }

        public static GuildSkill Get(int id)
        {
            // Id 0 returns null without touching the cache or Lua.
            if (id == 0)
                return null;

            GuildSkill item = null;
            // A hit returns the instance cached earlier, so all callers share one object per id.
            if (m_idCache.TryGetValue(id, out item))
                return item;

            var db = UniLuax.LuaDatabase.sharedInstance;
            int idx = db.PushDatasetValue(DBName, id);

            var L = db.GetLuaState();
            // A value that is not a table is popped here, leaving the stack as before. Nothing is
            // cached for it, so the next Get for that id tries Lua again.
            if (!L.IsTable(idx))
            {
                L.Remove(idx);
                return null;
            }

            // ReadOne reads from the row at idx, and the query is disposed when the block ends.
            using (var q = db.CreateQuery(idx))
            {
                item = ReadOne(q, id);
                if (item != null)
                {
                    m_idCache.Add(id, item);
                    return item;
                }
            }

            return null;
        }

#endregion

    }
}
