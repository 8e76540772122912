/*
 * Reads the comboSkill Lua dataset into ComboSkill objects, each an id with three skill ids Skill1
 * to Skill3. Get builds one on demand and CacheAll builds them all, and both share the static
 * m_idCache, so an id is read from Lua at most once until ClearCache or Reload empties it. GetKeys
 * keeps the dataset's key list in its own cache, m_ids. GetSkillsBySkillComboGroupId uses Get to
 * turn a group id into its ordered list of nonzero skill ids.
 */
using System.Collections.Generic;

namespace Database
{
    public class ComboSkill
    {
        const string DBName = "comboSkill";

        #region properties

        public int id { get { return m_id; } }
        /// <summary>
        /// Read-only outside the class; only ReadOne assigns the backing fields, so a cached combo
        /// keeps its values until the cache is cleared.
        /// </summary>
        public int Skill1 { get { return m_Skill1; } }
        public int Skill2 { get { return m_Skill2; } }
        public int Skill3 { get { return m_Skill3; } }

        private int m_id = 0;
        private int m_Skill1 = 0;
        private int m_Skill2 = 0;
        private int m_Skill3 = 0;

        #endregion

        public static string DbName
        {
            get
            {
                return DBName;
            }
        }

        static List<int> m_ids;
        static Common.Collections.Generic.Lit.Dictionary<int, ComboSkill> m_idCache;
        /// <summary>
        /// This is the cache instance itself; entries changed through it are what Get and
        /// GetSkillsBySkillComboGroupId read.
        /// </summary>
        public static Common.Collections.Generic.Lit.Dictionary<int, ComboSkill> idCacheData
        {
            get { return m_idCache; }
        }

#region Load

        /// <summary>
        /// An empty call whose effect is that the static constructor runs, and with it the dataset
        /// load.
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
            // Clearing after reloading makes Get rebuild combos from the new data instead of
            // returning old ones.
            ClearCache();
            return ret;
        }

        static ComboSkill()
        {
            m_ids = null;
            // The dictionary is ready before Load is attempted, and the class is marked
            // auto-loaded only when Load returns true.
            m_idCache = new Common.Collections.Generic.Lit.Dictionary<int, ComboSkill>();

            if (UniLuax.LuaDatabase.sharedInstance.Load(DBName))
                DBLoadedItems.MarkAutoLoaded(DBName, typeof(ComboSkill));
        }

        public static int CacheAll()
        {
            // Starts from an empty cache; only entries whose value is a table are added and
            // counted.
            ClearCache();

            var db = UniLuax.LuaDatabase.sharedInstance;
            var L = db.GetLuaState();
            // Restored in finally so the dataset pushed next is removed from the stack even when
            // reading an entry throws.
            int saveTop = db.GetLuaTop();
            try
            {
                db.PushDataset(DBName);
                UniLuax.LuaDatabase.LuaTable_iForEach(L, (_L, id) =>
                {
                    // -1 is the top of the Lua stack, where the current entry's value sits during
                    // the walk.
                    using (var q = db.CreateQuery(-1))
                    {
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

        public static int Sweep(bool force = false)
        {
            return 0;
        }

        /// <summary>
        /// m_ids is filled only on the first call, so sort and pred reach GetDatasetIKeys just
        /// then. Unsorted calls get the cached list itself, which callers must not change; sorted
        /// calls get a sorted copy, e.g. cached [30, 10, 20] returns [10, 20, 30] and stays [30,
        /// 10, 20].
        /// </summary>
        public static List<int> GetKeys(bool sort = false, System.Comparison<int> pred = null)
        {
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

        private static ComboSkill ReadOne(UniLuax.LuaDatabase.Query q, int id)
        {
            if (!q.IsTable())
                return null;

            var item = new ComboSkill();
            item.m_id = id;
            // Each skill column is read by name with RawGetInt.
            item.m_Skill1 = q.RawGetInt("Skill1");
            item.m_Skill2 = q.RawGetInt("Skill2");
            item.m_Skill3 = q.RawGetInt("Skill3");

            return item;
        }

        public static ComboSkill Get(int id)
        {
            // Id 0 never reaches the cache or database, so group 0 also gives null below.
            if (id == 0)
                return null;

            ComboSkill item = null;
            if (m_idCache.TryGetValue(id, out item))
                return item;

            var db = UniLuax.LuaDatabase.sharedInstance;
            int idx = db.PushDatasetValue(DBName, id);

            var L = db.GetLuaState();
            if (!L.IsTable(idx))
            {
                // The non-table value is removed so the stack is left balanced; misses are not
                // cached, so asking again for a missing id reads Lua again.
                L.Remove(idx);
                return null;
            }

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

        /// <summary>
        /// The skills of a combo group in the order they chain (Skill1, Skill2, Skill3), empty slots
        /// left out; null when the group is unknown.
        /// </summary>
        public static List<uint> GetSkillsBySkillComboGroupId(uint groupId)
        {
            // The uint id is cast to int for Get, which is why a groupId of 0 ends here as null.
            ComboSkill combo = Get((int)groupId);
            if (combo == null)
                return null;
            List<uint> skills = new List<uint>(3);
            int[] ids = { combo.m_Skill1, combo.m_Skill2, combo.m_Skill3 };
            for (int i = 0; i < ids.Length; i++)
            {
                // A 0 slot means no skill: a row with Skill1 101, Skill2 0, Skill3 103 gives [101,
                // 103], so the list can be shorter than 3 or even empty.
                if (ids[i] != 0)
                    skills.Add((uint)ids[i]);
            }
            return skills;
        }

    }
}
