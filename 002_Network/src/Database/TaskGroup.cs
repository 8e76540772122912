/*
 * Reads rows of the "taskgroup" Lua dataset into TaskGroup objects. Each group has three decoded
 * text columns and two reward lists built from nested arrays. The static constructor loads the
 * dataset, Get reads one row and keeps it in m_idCache, and CacheAll reads every row. ClearCache
 * and Reload drop both the object cache and the key list. GetOrderedTaskGroupById walks the sorted
 * keys through Get to return the groups in ascending id order.
 */
using System.Collections.Generic;

namespace Database
{
    public class TaskGroup
    {
        const string DBName = "taskgroup";

        #region properties

        public int id { get { return m_id; } }
        public string groupname { get { return m_groupname; } }
        public string groupmap { get { return m_groupmap; } }
        public string groupcontent { get { return m_groupcontent; } }

        private int m_id = 0;
        private string m_groupname = string.Empty;
        private string m_groupmap = string.Empty;
        private string m_groupcontent = string.Empty;

        #endregion

        public static string DbName
        {
            get
            {
                return DBName;
            }
        }

        /// <summary>
        /// Key list. It stays null until the first GetKeys call and becomes null again after
        /// ClearCache.
        /// </summary>
        static List<int> m_ids;
        static Common.Collections.Generic.Lit.Dictionary<int, TaskGroup> m_idCache;
        public static Common.Collections.Generic.Lit.Dictionary<int, TaskGroup> idCacheData
        {
            get { return m_idCache; }
        }

#region Load

        /// <summary>
        /// Calling it runs the static constructor, as C# does before the first static access, so
        /// the dataset gets loaded.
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

        static TaskGroup()
        {
            m_ids = null;
            m_idCache = new Common.Collections.Generic.Lit.Dictionary<int, TaskGroup>();

            // Only a successful load is recorded with DBLoadedItems as automatic; a failed load
            // marks nothing.
            if (UniLuax.LuaDatabase.sharedInstance.Load(DBName))
                DBLoadedItems.MarkAutoLoaded(DBName, typeof(TaskGroup));
        }

        public static int CacheAll()
        {
            ClearCache();

            var db = UniLuax.LuaDatabase.sharedInstance;
            var L = db.GetLuaState();
            // The stack height is saved so the finally block restores it after the dataset push
            // and the per-row queries, even when ReadOne throws.
            int saveTop = db.GetLuaTop();
            try
            {
                db.PushDataset(DBName);
                UniLuax.LuaDatabase.LuaTable_iForEach(L, (_L, id) =>
                {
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
            // Does nothing: no entry is released and the result is 0 whatever force says.
            return 0;
        }

        public static List<int> GetKeys(bool sort = false, System.Comparison<int> pred = null)
        {
            if (m_ids == null)
                m_ids = UniLuax.LuaDatabase.sharedInstance.GetDatasetIKeys(DBName, sort, pred);

            // Without sort, this is the cached list itself, so a caller that edits it also edits
            // what later GetKeys calls return.
            var keys = m_ids;
            if (sort)
            {
                // Sorting works on a copy, so m_ids keeps its original order for unsorted callers.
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

        private static TaskGroup ReadOne(UniLuax.LuaDatabase.Query q, int id)
        {
            if (!q.IsTable())
                return null;

            var item = new TaskGroup();
            item.m_id = id;
            item.m_groupname = Database.Dataset.DecodeFromUtf8(q.RawGetString("groupname"));
            item.m_groupmap = Database.Dataset.DecodeFromUtf8(q.RawGetString("groupmap"));
            item.m_groupcontent = Database.Dataset.DecodeFromUtf8(q.RawGetString("groupcontent"));
            // A missing reward_item column gives null and the loop runs zero times. Each entry is
            // itself an array read as {index, num}, and entries that are not tables are skipped.
            Common.DataTable items = Database.Dataset.LoadArray("reward_item", q);
            for (int i = 0; items != null && i < items.GetArrayCount(); i++)
            {
                Common.DataTable pair = items.GetTable(i);
                if (pair == null)
                    continue;
                RewardItem reward = new RewardItem();
                // Element 0 goes to m_index and element 1 to m_num; for example, {2001, 5} gives
                // index 2001 and num 5.
                reward.m_index = pair.GetInteger(0);
                reward.m_num = pair.GetInteger(1);
                item.m_lstRewardItem.Add(reward);
            }
            // Follows the same pattern as reward_item, except that the second element of each pair
            // is read as the career rather than a count.
            Common.DataTable equips = Database.Dataset.LoadArray("reward_equip", q);
            for (int i = 0; equips != null && i < equips.GetArrayCount(); i++)
            {
                Common.DataTable pair = equips.GetTable(i);
                if (pair == null)
                    continue;
                RewardEquip reward = new RewardEquip();
                reward.m_index = pair.GetInteger(0);
                reward.m_career = pair.GetInteger(1);
                item.m_lstRewardEquip.Add(reward);
            }
            return item;
        }

        public static TaskGroup Get(int id)
        {
            // Zero is never looked up and always gives null.
            if (id == 0)
                return null;

            TaskGroup item = null;
            if (m_idCache.TryGetValue(id, out item))
                return item;

            var db = UniLuax.LuaDatabase.sharedInstance;
            int idx = db.PushDatasetValue(DBName, id);

            var L = db.GetLuaState();
            // A value that is not a table is taken off the stack again before null is returned.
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
                    m_idCache.Add(id, item);
                    return item;
                }
            }

            return null;
        }

#endregion

        /// <summary>
        /// Both lists are created with the object, so ReadOne can add to them directly and a group
        /// without rewards exposes empty lists rather than null.
        /// </summary>
        private List<RewardItem> m_lstRewardItem = new List<RewardItem>();
        private List<RewardEquip> m_lstRewardEquip = new List<RewardEquip>();

        /// <summary>
        /// What finishing every quest of the group gives: reward_item = { {id, num}, ... },
        /// reward_equip = { {id, career}, ... }.
        /// </summary>
        public List<RewardItem> LstRewardItem { get { return m_lstRewardItem; } }
        public List<RewardEquip> LstRewardEquip { get { return m_lstRewardEquip; } }

        /// <summary>
        /// Every group in id order (the quest log lists group n at position n - 1).
        /// </summary>
        public static List<TaskGroup> GetOrderedTaskGroupById()
        {
            // Uses a sorted copy of the keys; for example, {3, 1, 2} becomes {1, 2, 3}. Ids whose
            // Get returns null are left out, which makes the result shorter than the key list.
            List<int> keys = GetKeys(true);
            List<TaskGroup> groups = new List<TaskGroup>(keys.Count);
            for (int i = 0; i < keys.Count; i++)
            {
                TaskGroup group = Get(keys[i]);
                if (group != null)
                    groups.Add(group);
            }
            return groups;
        }

    }
}
