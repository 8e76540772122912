/*
 * Reads rows of the "tasknew" quest dataset into TaskNew objects and answers chain, group, map and
 * epic queries over them. The static constructor loads the dataset, Get reads one row and keeps it
 * in m_idCache, CacheAll reads every row, and GetKeys keeps the key list. On top of these,
 * GroupIds walks the sorted keys through Get to build id lists keyed by group or by map, which are
 * stored in m_idsByGroup and m_idsByMap on first use. GetEpicByEpicGroup instead scans every quest
 * on each call. GetShowType and SplitEpicInfo turn single columns into a hand-in display choice
 * and an epic group and quest id.
 */
using System.Collections.Generic;

namespace Database
{
    public class TaskNew
    {
        const string DBName = "tasknew";

        #region properties

        public int id { get { return m_id; } }
        public string task_name { get { return m_task_name; } }
        public string task_content { get { return m_task_content; } }
        public string task_epic_content { get { return m_task_epic_content; } }
        public int tasktype { get { return m_tasktype; } }
        public int task_before { get { return m_task_before; } }
        public int task_after { get { return m_task_after; } }
        public int groupid { get { return m_groupid; } }
        public int maps { get { return m_maps; } }
        public int target_type { get { return m_target_type; } }
        public int is_pathfinding { get { return m_is_pathfinding; } }
        public int branch_is_pathfinding { get { return m_branch_is_pathfinding; } }
        public int epic_task_groupid { get { return m_epic_task_groupid; } }
        public string open_epic_group { get { return m_open_epic_group; } }
        public int show_type1 { get { return m_show_type1; } }
        public int show_type2 { get { return m_show_type2; } }
        public string cutscene { get { return m_cutscene; } }
        public string runscript { get { return m_runscript; } }

        private int m_id = 0;
        private string m_task_name = string.Empty;
        private string m_task_content = string.Empty;
        private string m_task_epic_content = string.Empty;
        /// <summary>
        /// This public field is read from its own column, task_type. It is separate from
        /// m_tasktype, which is read from tasktype.
        /// </summary>
        public int m_task_type = 0;
        private int m_tasktype = 0;
        private int m_task_before = 0;
        private int m_task_after = 0;
        private int m_groupid = 0;
        private int m_maps = 0;
        private int m_target_type = 0;
        private int m_is_pathfinding = 0;
        private int m_branch_is_pathfinding = 0;
        private int m_epic_task_groupid = 0;
        private string m_open_epic_group = string.Empty;
        private int m_show_type1 = 0;
        private int m_show_type2 = 0;
        private string m_cutscene = string.Empty;
        private string m_runscript = string.Empty;

        #endregion

        public static string DbName
        {
            get
            {
                return DBName;
            }
        }

        static List<int> m_ids;
        static Common.Collections.Generic.Lit.Dictionary<int, TaskNew> m_idCache;
        public static Common.Collections.Generic.Lit.Dictionary<int, TaskNew> idCacheData
        {
            get { return m_idCache; }
        }

#region Load

        /// <summary>
        /// Calling it runs the static constructor first, as C# does on the first static access, so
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
            // Only the object cache and the key list are cleared here; m_idsByGroup and m_idsByMap
            // keep what they held before the reload.
            ClearCache();
            return ret;
        }

        static TaskNew()
        {
            m_ids = null;
            m_idCache = new Common.Collections.Generic.Lit.Dictionary<int, TaskNew>();

            if (UniLuax.LuaDatabase.sharedInstance.Load(DBName))
                DBLoadedItems.MarkAutoLoaded(DBName, typeof(TaskNew));
        }

        public static int CacheAll()
        {
            ClearCache();

            var db = UniLuax.LuaDatabase.sharedInstance;
            var L = db.GetLuaState();
            // The stack height is saved and restored in finally, so the dataset push and the
            // per-row queries leave the Lua stack as it was, even on an exception.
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
            // Does nothing and always reports 0 released.
            return 0;
        }

        public static List<int> GetKeys(bool sort = false, System.Comparison<int> pred = null)
        {
            if (m_ids == null)
                m_ids = UniLuax.LuaDatabase.sharedInstance.GetDatasetIKeys(DBName, sort, pred);

            // Without sort, this is the cached list itself; only sorted calls get a copy of their
            // own.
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

        private static TaskNew ReadOne(UniLuax.LuaDatabase.Query q, int id)
        {
            // A row that is not a table gives null, and Get and CacheAll treat such a row as
            // absent.
            if (!q.IsTable())
                return null;

            var item = new TaskNew();
            item.m_id = id;
            // The three text columns are UTF-8 decoded. open_epic_group, cutscene and runscript
            // further down are stored exactly as RawGetString returns them.
            item.m_task_name = Database.Dataset.DecodeFromUtf8(q.RawGetString("task_name"));
            item.m_task_content = Database.Dataset.DecodeFromUtf8(q.RawGetString("task_content"));
            item.m_task_epic_content = Database.Dataset.DecodeFromUtf8(q.RawGetString("task_epic_content"));
            item.m_task_type = q.RawGetInt("task_type");
            item.m_tasktype = q.RawGetInt("tasktype");
            item.m_task_before = q.RawGetInt("task_before");
            item.m_task_after = q.RawGetInt("task_after");
            item.m_groupid = q.RawGetInt("groupid");
            item.m_maps = q.RawGetInt("maps");
            item.m_target_type = q.RawGetInt("target_type");
            item.m_is_pathfinding = q.RawGetInt("is_pathfinding");
            item.m_branch_is_pathfinding = q.RawGetInt("branch_is_pathfinding");
            item.m_epic_task_groupid = q.RawGetInt("epic_task_groupid");
            item.m_open_epic_group = q.RawGetString("open_epic_group");
            item.m_show_type1 = q.RawGetInt("show_type1");
            item.m_show_type2 = q.RawGetInt("show_type2");
            item.m_cutscene = q.RawGetString("cutscene");
            item.m_runscript = q.RawGetString("runscript");
            // Each target_para element is turned into text with ToString, in array order. A
            // missing column gives null and leaves the list empty.
            Common.DataTable para = Database.Dataset.LoadArray("target_para", q);
            for (int i = 0; para != null && i < para.GetArrayCount(); i++)
                item.m_lstTargetPara.Add(para.GetValue(i).ToString());
            // The reward_num elements are read as integers by position, so element i of the column
            // becomes element i of m_lstRewardNum.
            Common.DataTable nums = Database.Dataset.LoadArray("reward_num", q);
            for (int i = 0; nums != null && i < nums.GetArrayCount(); i++)
                item.m_lstRewardNum.Add(nums.GetInteger(i));
            Common.DataTable items = Database.Dataset.LoadArray("reward_item", q);
            // Each reward_item entry is an array read as {index, num}; for example, {2001, 5}
            // gives index 2001 and num 5. Entries that are not tables are skipped.
            for (int i = 0; items != null && i < items.GetArrayCount(); i++)
            {
                Common.DataTable pair = items.GetTable(i);
                if (pair == null)
                    continue;
                RewardItem reward = new RewardItem();
                reward.m_index = pair.GetInteger(0);
                reward.m_num = pair.GetInteger(1);
                item.m_lstRewardItem.Add(reward);
            }
            Common.DataTable equips = Database.Dataset.LoadArray("reward_equip", q);
            // reward_equip follows the same layout, but the second element of each pair is the
            // career.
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

        public static TaskNew Get(int id)
        {
            // Id 0 never names a quest, which is also what ends GetNextMainNewTask's chain.
            if (id == 0)
                return null;

            TaskNew item = null;
            if (m_idCache.TryGetValue(id, out item))
                return item;

            var db = UniLuax.LuaDatabase.sharedInstance;
            int idx = db.PushDatasetValue(DBName, id);

            var L = db.GetLuaState();
            if (!L.IsTable(idx))
            {
                // A value that is not a table is removed from the stack again before null is
                // returned.
                L.Remove(idx);
                return null;
            }

            using (var q = db.CreateQuery(idx))
            {
                item = ReadOne(q, id);
                if (item != null)
                {
                    // Add runs only after TryGetValue has missed, so this id is new to the cache.
                    m_idCache.Add(id, item);
                    return item;
                }
            }

            return null;
        }

#endregion

        /// <summary>
        /// The first quest a new character is given.
        /// </summary>
        public const int beginMissId = 10001;

        /// <summary>
        /// The target parameters of the quest (target_para), in column order, as written.
        /// </summary>
        public List<string> m_lstTargetPara = new List<string>();

        /// <summary>
        /// The amounts of the fixed rewards (reward_num), in column order.
        /// </summary>
        public List<int> m_lstRewardNum = new List<int>();

        /// <summary>
        /// Both lists are created with the object, so quests without rewards expose empty lists
        /// rather than null.
        /// </summary>
        private List<RewardItem> m_lstRewardItem = new List<RewardItem>();
        private List<RewardEquip> m_lstRewardEquip = new List<RewardEquip>();
        public List<RewardItem> LstRewardItem { get { return m_lstRewardItem; } }
        public List<RewardEquip> LstRewardEquip { get { return m_lstRewardEquip; } }

        /// <summary>
        /// How a quest is shown on hand-in: a one-line NPC box (show_type1 names the ShowOne
        /// group), an NPC dialog (show_type2 names the ShowTwo group), a scripted scene
        /// (runscript), or nothing. The second names are the ones the copy schedules use.
        /// </summary>
        public enum ShowType
        {
            NoneShow = 0,
            ShowOne = 1,
            ShowTwo = 2,
            CGPanel = 3,
            /// <summary>
            /// These aliases share the numbers 1 and 2 with ShowOne and ShowTwo, so comparisons
            /// treat them as equal and a switch can label each number only once.
            /// </summary>
            showone = ShowOne,
            ShowType1 = ShowOne,
            ShowType2 = ShowTwo,
            NPCBoxPanel = ShowOne,
            NPCDialogPanel = ShowTwo,
        }

        /// <summary>
        /// Pairs a display kind with the group id taken from its column. The id is 0 for CGPanel
        /// and NoneShow.
        /// </summary>
        public class ShowTypeAndShowGroup
        {
            public ShowType m_showType;
            public int m_showGroupId;

            public ShowTypeAndShowGroup(ShowType showType, int showGroupId)
            {
                m_showType = showType;
                m_showGroupId = showGroupId;
            }
        }

        public ShowTypeAndShowGroup GetShowType()
        {
            // The order of the checks decides the result: show_type1 wins over show_type2, which
            // wins over runscript. For example, show_type1 0 and show_type2 5 give ShowTwo with
            // group 5, and a row with both columns set gives ShowOne.
            if (m_show_type1 != 0)
                return new ShowTypeAndShowGroup(ShowType.ShowOne, m_show_type1);
            if (m_show_type2 != 0)
                return new ShowTypeAndShowGroup(ShowType.ShowTwo, m_show_type2);
            // Only a non-empty runscript gives CGPanel, with group id 0.
            if (!string.IsNullOrEmpty(m_runscript))
                return new ShowTypeAndShowGroup(ShowType.CGPanel, 0);
            return new ShowTypeAndShowGroup(ShowType.NoneShow, 0);
        }

        /// <summary>
        /// The main quest that follows missId (its task_after); null at the end of the chain.
        /// </summary>
        public static TaskNew GetNextMainNewTask(int missId)
        {
            TaskNew task = Get(missId);
            // A task_after of 0 ends the chain because Get(0) returns null. An unknown missId also
            // gives null.
            return task == null ? null : Get(task.task_after);
        }

        /// <summary>
        /// open_epic_group is "groupId,missId": the epic group a quest opens and its first quest.
        /// A part that is missing or not a number leaves its value as it was.
        /// </summary>
        public static void SplitEpicInfo(string info, ref int groupId, ref int missId)
        {
            // Null or empty text leaves both ref values unchanged.
            if (string.IsNullOrEmpty(info))
                return;
            // For example, "12, 10005" gives groupId 12 and missId 10005 after Trim. "7" sets only
            // groupId, and "x,9" keeps groupId and sets missId to 9.
            string[] parts = info.Split(',');
            int value;
            if (parts.Length > 0 && int.TryParse(parts[0].Trim(), out value))
                groupId = value;
            if (parts.Length > 1 && int.TryParse(parts[1].Trim(), out value))
                missId = value;
        }

        /// <summary>
        /// These are built on first use by the lookups below and kept until CacheAllIdByGroupId or
        /// CacheAllIdByMapId runs again. ClearCache and Reload leave them as they are.
        /// </summary>
        static Dictionary<int, List<int>> m_idsByGroup;
        static Dictionary<int, List<int>> m_idsByMap;

        static Dictionary<int, List<int>> GroupIds(System.Func<TaskNew, int> keyOf)
        {
            var groups = new Dictionary<int, List<int>>();
            // Walking the sorted keys puts each list in ascending id order; for example, quests
            // 103, 101 and 102 that are all in group 5 give {101, 102, 103}.
            List<int> keys = GetKeys(true);
            for (int i = 0; i < keys.Count; i++)
            {
                TaskNew task = Get(keys[i]);
                if (task == null)
                    continue;
                List<int> ids;
                // keyOf runs twice when the key is new. Every quest that Get returns lands in
                // exactly one list, and a quest whose column is 0 goes under key 0.
                if (!groups.TryGetValue(keyOf(task), out ids))
                {
                    ids = new List<int>();
                    groups.Add(keyOf(task), ids);
                }
                ids.Add(task.id);
            }
            return groups;
        }

        public static void CacheAllIdByGroupId()
        {
            m_idsByGroup = GroupIds(t => t.groupid);
        }

        public static void CacheAllIdByMapId()
        {
            m_idsByMap = GroupIds(t => t.maps);
        }

        /// <summary>
        /// The ids of the quests on mapId in id order; null when the map has none.
        /// </summary>
        public static List<int> GetTasksByMapId(int mapId)
        {
            // The map index is built on the first call and reused after that.
            if (m_idsByMap == null)
                CacheAllIdByMapId();
            List<int> ids;
            // The cached list itself is returned, so a caller that changes it changes later
            // answers.
            return m_idsByMap.TryGetValue(mapId, out ids) ? ids : null;
        }

        /// <summary>
        /// The quests of a quest group in id order; null when the group has none.
        /// </summary>
        public static List<TaskNew> GetOrderedNewTaskByGroupId(int groupId)
        {
            if (m_idsByGroup == null)
                CacheAllIdByGroupId();
            List<int> ids;
            if (!m_idsByGroup.TryGetValue(groupId, out ids))
                return null;
            // Each id is resolved through Get again, so objects come from m_idCache when they are
            // still there.
            List<TaskNew> tasks = new List<TaskNew>(ids.Count);
            for (int i = 0; i < ids.Count; i++)
                tasks.Add(Get(ids[i]));
            return tasks;
        }

        /// <summary>
        /// The quests of an epic group in id order; null when the group has none.
        /// </summary>
        public static List<TaskNew> GetEpicByEpicGroup(int epicGroupId)
        {
            List<TaskNew> tasks = null;
            // Scans every quest on each call, with no index. The list is only created at the first
            // match, so no match gives null. An epicGroupId of 0 matches every quest whose
            // epic_task_groupid is 0.
            List<int> keys = GetKeys(true);
            for (int i = 0; i < keys.Count; i++)
            {
                TaskNew task = Get(keys[i]);
                if (task == null || task.epic_task_groupid != epicGroupId)
                    continue;
                if (tasks == null)
                    tasks = new List<TaskNew>();
                tasks.Add(task);
            }
            return tasks;
        }

    }
}
