/*
 * Maps rows of the achievement dataset in the shared Lua database to Achievement objects and
 * caches them by id, either one row at a time through Get or all at once through CacheAll. ReadOne
 * copies the plain columns, then the three loaders exposed by AchievementEx keep the goal_kill,
 * titleid and reward arrays as data tables on the object. The per-step helpers read those tables
 * by step index. CalculateTotalPointAndDiamend fills static totals and a type-to-ids map that
 * GetAchievementByType reads. ClearCacheEx, not ClearCache, resets that state.
 */
using System;
using System.Collections.Generic;
using Lit = Common.Collections.Generic.Lit;

namespace Database
{

    /// <summary>\~chinese
    /// 成就
    /// </summary>
    /// <remarks>
    ///  - \pi_field{integer,primary} \pf_orm{JSON} &lt;id&gt;
    ///  - \pf_field{string,enc_utf16to8} &lt;describe&gt; 描述
    ///  - \pf_field{string,enc_utf16to8} &lt;name&gt; 成就名
    ///  - \pf_field{integer} &lt;open&gt; 是否开启1--测试未开
    ///  - \pf_field{string,enc_utf16to8} &lt;show&gt; 展示
    ///  - \pf_field{integer} &lt;subtype&gt; 成就小类
    ///  - \pf_field{integer} &lt;type&gt; 成就大类
    ///  - \pf_field{array,integer} &lt;titleid&gt; 奖励称号id
    ///  - \pf_field{array,array1} &lt;reward&gt;
    ///  - \pf_field{array,array2} &lt;goal_kill&gt;
    /// </remarks>
    /// \~ \ingroup Database
    public class Achievement
    {
        private const string DBName = "achievement";
        private int m_id;
        private int m_open;
        private int m_subtype;
        private int m_type;
        /// <summary>
        /// Key list from the first GetKeys call, reused until ClearCache nulls it.
        /// </summary>
        private static List<int> m_ids = null;
        /// <summary>
        /// Rows read so far, by id. Get and CacheAll both add here, and repeated lookups return the
        /// same instance.
        /// </summary>
        private static Lit.Dictionary<int,Achievement> m_idCache = new Lit.Dictionary<int,Achievement> ();
        private string m_describe = string.Empty;
        private string m_name = string.Empty;
        private string m_show = string.Empty;

        /// <summary>
        /// Runs once before the type is first used; only a successful Load marks the type as
        /// auto-loaded.
        /// </summary>
        static Achievement()
        {
            if (UniLuax.LuaDatabase.sharedInstance.Load (DBName))
            {
                DBLoadedItems.MarkAutoLoaded (DBName, typeof(Achievement));
            }
        }

        /// <summary>\~chinese id </summary>
        /// \~ 
        public int id { get { return m_id; } }

        /// <summary>\~chinese 描述 </summary>
        /// \~ 
        public string describe { get { return m_describe; } }

        /// <summary>\~chinese 成就名 </summary>
        /// \~ 
        public string name { get { return m_name; } }

        /// <summary>\~chinese 是否开启1-测试未开 </summary>
        /// \~ 
        public int open { get { return m_open; } }

        /// <summary>\~chinese 展示 </summary>
        /// \~ 
        public string show { get { return m_show; } }

        /// <summary>\~chinese 成就小类 </summary>
        /// \~ 
        public int subtype { get { return m_subtype; } }

        /// <summary>\~chinese 成就大类 </summary>
        /// \~ 
        public int type { get { return m_type; } }

        #region SLK compatible interface


        #region Meta data (业务数据)
        public static string DbName { get { return DBName; } }

        public static Lit.Dictionary<int,Achievement> idCacheData { get { return m_idCache; } }
        #endregion


        #region Factory utilities
        /// <summary>
        /// A call has no effect beyond touching the type, which makes the runtime run the static
        /// constructor and so open the dataset.
        /// </summary>
        public static void Touch() { /* do not remove this stub */ }


        /// \~ \sa Load
        public static bool EnsureLoaded() { return UniLuax.LuaDatabase.sharedInstance.Load (DBName); }

        /// <summary>\~chinese
        /// 打开数据集
        /// </summary>
        /// \~ 
        public static bool Load() { return UniLuax.LuaDatabase.sharedInstance.Load (DBName); }

        /// <summary>\~chinese
        /// 查询数据集是否已打开
        /// </summary>
        /// \~ 
        public static bool IsLoaded() { return UniLuax.LuaDatabase.sharedInstance.IsLoaded (DBName); }

        /// <summary>\~chinese
        /// 关闭并释放所有为该数据集的IO操作分配的资源(缓存中的逻辑实例对象不受任何影响)
        /// </summary>
        /// \~
        public static bool Unload() { return UniLuax.LuaDatabase.sharedInstance.Unload (DBName); }

        /// <summary>\~chinese
        /// 重加载数据集
        /// </summary>
        /// <remarks>重加载会丢失可能存在的未保存更新到持久说性存储的修改</remarks>
        /// \~
        /// \sa Unload
        public static bool Reload() { bool r = UniLuax.LuaDatabase.sharedInstance.Reload(DBName); ClearCache(); return r; }

        /// <summary>\~chinese
        /// 缓存全部数据
        /// </summary>
        /// <remarks>缓存全部数据应该在打开并读入数据集后调用</remarks>
        /// <returns>返回当前实例缓存中数据行总数</returns>
        /// \~
        public static int CacheAll()
        {
            // Starting from an empty cache and key list means rows dropped from the dataset since
            // the last fill do not survive.
            ClearCache();
            var db = UniLuax.LuaDatabase.sharedInstance;
            var L = db.GetLuaState();
            // Saved stack height, put back in finally so the pushed dataset is popped even if
            // reading a row throws.
            int top = db.GetLuaTop();
            try
            {
                db.PushDataset(DBName);
                // The callback receives each id of the pushed dataset, wraps the current value in
                // a query and caches the row only when ReadOne builds one.
                UniLuax.LuaDatabase.LuaTable_iForEach(L, (_L, id) =>
                {
                    using (var q = db.CreateQuery())
                    {
                        Achievement data = ReadOne(q, id);
                        if (data != null) { m_idCache.Add(id, data); }
                    }
                }
                );
            }
            finally
            {
                db.SetLuaTop(top);
            }
            return m_idCache.Count;
        }


        /// <summary>\~chinese
        /// 清空缓存
        /// </summary>
        /// \~ 
        public static void ClearCache()
        {
            m_idCache.Clear();
            // ClearCache leaves the totals and the type map alone; ClearCacheEx resets those.
            m_ids = null;
        }

        /// <summary>\~chinese
        /// 清理缓存表, 释放LRU缓存中的不再引用的实例 
        /// </summary>
        /// <param name="force">[default = false] \c true - 强制执行清理(有扫描代价)</param>
        /// <remarks> 非线程安全, 调用者须保证不与缓存索引刷新操作并发</remarks>
        /// \~ 
        public static int Sweep(bool force = false) { return 0; }

        /// <summary>\~chinese
        /// 取得按键key从小到大排序的键(如果有)数组
        /// </summary>
        /// <param name="sort">[default = false] \c true - 按Key的升序重排</param>
        /// <param name="pred">\~ :sort 自定义排序谓词</param>
        /// <remarks>该函数会缓存排序前的Keys, 所以如果有数据被删除或增加则必须调用<see cref="ClearCache"/>刷新 </remarks>
        /// \~
        /// \sa ClearCache
        public static List<int> GetKeys (bool sort = false, Comparison<int> pred = null)
        {
            if (m_ids == null)
            {
                // Whatever sort and pred the first call passes go to GetDatasetIKeys; later calls
                // get that same list back.
                m_ids = UniLuax.LuaDatabase.sharedInstance.GetDatasetIKeys (DBName, sort, pred);
            }

            List<int> keys = m_ids;

            // Sorting works on a copy, so m_ids keeps its order: for m_ids [5, 2, 9],
            // GetKeys(true) returns a new [2, 5, 9], while GetKeys() returns m_ids itself.
            if (sort)
            {
                int count = m_ids.Count;
                keys = new List<int> (count);
                for (int i = 0; i < count; i++)
                {
                    keys.Add (m_ids[i]);
                }
                if (pred == null)
                {
                    keys.Sort ();
                }
                else
                {
                    keys.Sort (pred);
                }
            }
            return keys;
        }

        
        #endregion


#region Each row accessor
        /// <summary>
        /// Gives null for a non-table query value. Otherwise it reads the plain columns, decoding
        /// describe, name and show with DecodeFromUtf8, then runs the goal_kill, titleid and reward
        /// loaders in that order.
        /// </summary>
        static Achievement ReadOne (UniLuax.LuaDatabase.Query q, int id)
        {
            // 假定执行查询返回的记录行在查询栈顶
            if (q.IsTable ())
            {
                Achievement values = new Achievement ();
                values.m_id = id;
                values.m_describe = Dataset.DecodeFromUtf8(q.RawGetString ("describe"));
                values.m_name = Dataset.DecodeFromUtf8(q.RawGetString ("name"));
                values.m_open = q.RawGetInt ("open");
                values.m_show = Dataset.DecodeFromUtf8(q.RawGetString ("show"));
                values.m_subtype = q.RawGetInt ("subtype");
                values.m_type = q.RawGetInt ("type");
                if (AchievementEx.onLoadComplexField_goal_kill != null)
                {
                    AchievementEx.onLoadComplexField_goal_kill (values, q);
                }
                if (AchievementEx.onLoadComplexField_titleid != null)
                {
                    AchievementEx.onLoadComplexField_titleid (values, q);
                }
                if (AchievementEx.onLoadComplexField_reward != null)
                {
                    AchievementEx.onLoadComplexField_reward (values, q);
                }

                return values;
            }
            return null;
        }

        /// <summary>\~chinese
        /// 查询并返回指定主键(索引)的数据行
        /// </summary>
        /// <param name="id">索引值</param>
        /// <returns>返回Achievement类型的对象, 如果不存在返回 <c>null</c> </returns>
        /// <remarks>当使用CacheAll缓存了所有数据前提下, 仅以主键为参数的查询性能比懒加载要好</remarks>
        /// <example>使用示例
        /// <code language="csharp">Achievement data = Achievement.Get(key);</code>
        /// </example>
        /// \~
        /// \sa GetKeys CacheAll
        public static Achievement Get (int id)
        {
            // Id 0 returns null before the cache or database is consulted.
            if (id == 0)
            {
                return null;
            }

            Achievement data = null;
            if(m_idCache.TryGetValue (id, out data))
            {
                return data;
            }

            var db = UniLuax.LuaDatabase.sharedInstance;
            // On a cache miss, the row is pushed and top is its stack index; a non-table value
            // there is removed from the stack and null is returned.
            int top = db.PushDatasetValue (DBName, id);
            var L = db.GetLuaState();
            if(! L.IsTable(top))
            {
                L.Remove (top);
                return null; 
            }

            // A row that ReadOne builds is cached before returning, so the next Get with this id
            // is a cache hit.
            using (var q = db.CreateQuery (top))
            {
                Achievement values = ReadOne (q, id);
                if (values != null)
                {
                    m_idCache.Add (id, values);
                    return values;
                }
            }
            return null;
        }
#endregion

        #endregion


#region models apis

        /// <summary>
        /// Resets the state that CalculateTotalPointAndDiamend builds; run it before recalculating,
        /// since that method does not empty the type map.
        /// </summary>
        public static void ClearCacheEx()
        {
            dicTypeToDetails.Clear ();
            totalPoints = 0;
            totalDiamend = 0;
        }
        #endregion

        #region models data
        /// <summary>
        /// Sum of reward entry 1 over every step of each achievement whose open is 0, set by
        /// CalculateTotalPointAndDiamend.
        /// </summary>
        private static int totalPoints = 0;
        /// <summary>
        /// The same sum over reward entry 2, also set by CalculateTotalPointAndDiamend.
        /// </summary>
        private static int totalDiamend = 0;
        /// <summary>
        /// Maps each achievement type to the ids of achievements with open 0, in the order
        /// AddAchiToType saw them.
        /// </summary>
        private static Dictionary<int, List<int>> dicTypeToDetails = new Dictionary<int, List<int>> ();
        /// <summary>
        /// One row per step, filled by LoadComplexField_reward; GetReward copies a row and
        /// GetStepCount counts rows.
        /// </summary>
        public Common.DataTable m_rewardTable;
        /// <summary>
        /// One goal_kill row per step, filled by LoadComplexField_goal_kill and read by GetGoalKill
        /// and GetGoalParameter.
        /// </summary>
        public Common.DataTable m_goalKill;
        public int m_stepCount = 0;

        /// <summary>\~chinese
        /// 累计成就点总数
        /// </summary>
        /// \~
        public static int TotalPoints
        {
            get { return Achievement.totalPoints; }
        }

        /// <summary>\~chinese
        /// 累计钻石总数
        /// </summary>
        /// \~
        public static int TotalDiamend
        {
            get { return Achievement.totalDiamend; }
        }

        /// <summary>
        /// The titleid array, filled by LoadComplexField_titleid; the title helpers scan it for the
        /// first nonzero id.
        /// </summary>
        public Common.DataTable m_titleTable;

        /// <summary>\~chinese
        /// 成就类型成就集合
        /// </summary>
        /// \~
        public static Dictionary<int, List<int>> DicTypeToDetails
        {
            get { return Achievement.dicTypeToDetails; }
            // The setter swaps the whole map, so AddAchiToType and GetAchievementByType work on
            // whatever map was set last.
            set { Achievement.dicTypeToDetails = value; }
        }

        /// <summary>\~chinese
        /// complex field loader 
        /// </summary>
        /// \~
        internal static void LoadComplexField_titleid (Achievement data, UniLuax.LuaDatabase.Query q)
        {
            data.m_titleTable = Dataset.LoadArray ("titleid", q);
        }

        /// <summary>\~chinese
        /// complex field loader 
        /// </summary>
        /// \~
        internal static void LoadComplexField_reward (Achievement data, UniLuax.LuaDatabase.Query q)
        {
            data.m_rewardTable = Dataset.LoadArray ("reward", q);
        }

        /// <summary>\~chinese
        /// complex field loader 
        /// </summary>
        /// \~
        internal static void LoadComplexField_goal_kill (Achievement data, UniLuax.LuaDatabase.Query q)
        {
            data.m_goalKill = Dataset.LoadArray ("goal_kill", q);
        }

        public int GetGoalKill(int stepIndex)
        {
            // Returns the last integer of the step's goal_kill row, or -1 when that row is
            // missing. With rows [1, -2, 1], [-2, 2, 1] and [-2, 300, 1], step 2 has three entries
            // and gives the entry at index 2, which is 1.
            var kills = m_goalKill.GetTable (stepIndex);
            if (kills != null)
            {
                return kills.GetInteger (kills.GetArrayCount () - 1);
            }
            else
            {
                return -1;
            }
        }

        /// <summary>\~chinese
        /// 解析最后一个参数
        /// </summary>
        /// <code> "stepIndexLp": 1,   // atkEgg
        ///          "stepIndexRp": 300,
        ///          "goal_kill": [
        ///            [
        ///              1,
        ///              -2,
        ///              1
        ///            ],
        ///            [
        ///              -2,
        ///              2,
        ///              1
        ///            ],
        ///           [
        ///              -2,
        ///              300,
        ///              1
        ///           ]
        ///          ],
        ///</code>
        /// \~
        /// 
        public int GetGoalParameter(int stepIndex, int paraIndex)
        {
            // Reads one entry of the step's goal_kill row by zero-based index, or -1 if the row is
            // missing. With the rows shown above, step 2 and index 1 give 300.
            var kills = m_goalKill.GetTable (stepIndex);
            if (kills != null)
            {
                return kills.GetInteger(paraIndex);
            }
            else
            {
                return -1;
            }
        }

        public List<int> GetReward(int stepIndex)
        {
            // Copies the step's reward row into a new list, so callers can change it without
            // touching the table. Null comes back when there is no reward table or no row at that
            // step.
            List<int> params_ = null;
            if (m_rewardTable != null)
            {
                var rewards = m_rewardTable.GetTable (stepIndex);
                if (rewards != null)
                {
                    params_ = new List<int> ();
                    for (int i = 0; i < rewards.GetArrayCount (); i++)
                    {
                        params_.Add (rewards.GetInteger (i));
                    }
                }

                return params_;
            }

            return null;
        }

        /// <summary>\~chinese
        /// 将该成就统计到某一类型成就集合中
        /// </summary>
        /// \~
        private static void AddAchiToType (Achievement achi)
        {
            List<int> achis = null;
            // Looks up the type's id list and starts one on first use, so each type key holds at
            // least one id.
            dicTypeToDetails.TryGetValue (achi.type, out achis);
            if (achis == null)
            {
                achis = new List<int> ();
                achis.Add (achi.id);
                dicTypeToDetails.Add (achi.type, achis);
            }
            else
            {
                achis.Add (achi.id);
            }
        }

        /// <summary>\~chinese
        /// 整理有效的成就集合包括整理成就类型集合
        /// </summary>
        /// \~
        public static void CalculateTotalPointAndDiamend()
        {
            // The totals restart at zero, but ids are appended to dicTypeToDetails on every call,
            // so a second call without ClearCacheEx lists each id twice.
            totalPoints = 0;
            totalDiamend = 0;
            var keys = GetKeys (true);
            int count = 0;
            for (int i = 0; i < keys.Count; i++)
            {
                Achievement achi = Achievement.Get (keys [i]);
                // Only achievements with open 0 count. For each of them, every reward step adds
                // entry 1 to totalPoints and entry 2 to totalDiamend, so steps [10, 5, 20] and
                // [20, 10, 30] add 15 and 50.
                if (achi.open == 0)
                {
                    AddAchiToType (achi);
                    count = achi.m_rewardTable.GetArrayCount ();
                    for (int j = 0; j < count; j++)
                    {
                        List<int> rewards = achi.GetReward (j);
                        totalPoints += rewards[1];
                        totalDiamend += rewards[2];
                    }
                }
            }
        }

        public int GetStepCount()
        {
            // The number of steps is the number of reward rows.
            return m_rewardTable.GetArrayCount ();
        }

        /// <summary>\~chinese
        /// 通过类型取得成就list
        /// </summary>
        /// \~
        public static List<Achievement> GetAchievementByType(int type)
        {
            List<int> achis = null;
            List<Achievement> achiDetails = null;
            // Builds Achievement objects through Get, in the order the ids were added, which is
            // ascending key order when the map came from CalculateTotalPointAndDiamend.
            dicTypeToDetails.TryGetValue (type, out achis);
            // A type with no achievements gives null.
            if (achis != null && achis.Count > 0)
            {
                achiDetails = new List<Achievement> ();
                for (int i = 0; i < achis.Count; i++)
                {
                    achiDetails.Add (Achievement.Get (achis [i]));
                }
            }

            return achiDetails;
        }

        /// <summary>\~chinese
        /// 获取成就所有需求
        /// </summary>
        /// \~
        public int GetTargetNum(int stepIndex)
        {
            // Needs a reward row with at least two entries, else the result is -1. A show text
            // without ']' gives 1. Otherwise reward entry 0 is the result, unless it is -1, in
            // which case the goal_kill row's last entry is used. For reward [50, 5, 10] and a show
            // containing ']', the result is 50.
            var reward = GetReward(stepIndex);
            if (reward != null && reward.Count > 1)
            {
                if (this.show.IndexOf(']') == -1)
                {
                    return 1;
                }
                else
                {
                    if (reward[0] != -1)
                    {
                        return reward[0];
                    }
                    else
                    {
                        return GetGoalKill(stepIndex);
                    }
                }
            }

            return -1;
        }


        /// <summary>\~chinese
        /// 获取成就之前已领取的钻石总和
        /// </summary>
        /// \~
        public int GetTotalDiamendUntilCurrentStep(int stepIndex)
        {
            // Adds entry 2 of each reward row for the steps before stepIndex, so step 0 gives 0;
            // with entries 20, 30 and 40, stepIndex 2 gives 50.
            int diamonds = 0;
            for (int i = 0; i < stepIndex; i++)
            {
                List<int> rewards = GetReward (i);
                diamonds += rewards[2];
            }

            return diamonds;
        }

        /// <summary>\~chinese
        /// 取得当前step的钻石
        /// </summary>
        /// <returns>The diamend current step.</returns>
        /// <param name="stepIndex">Step index.</param>
        /// \~
        public int GetDiamendCurrentStep(int stepIndex)
        {
            var rewards = GetReward (stepIndex);
            // Entry 2 of the step's reward row, or 0 when the row is missing.
            return (rewards != null) ? rewards [2] : 0;
        }

        /// <summary>\~chinese
        /// 获取已激活的成就Ids
        /// </summary>
        /// \~
        public static List<int> GetOpenedAchievements()
        {
            // Ids of achievements whose open is 0, in ascending key order; ids for which Get
            // returns null are left out.
            var keys = GetKeys (true);
            var result = new List<int> ();
            for (int i = 0; i < keys.Count; i++)
            {
                var achi = Achievement.Get(keys[i]);
                if(achi != null)
                {
                    if(achi.m_open == 0)
                    {
                        result.Add (achi.id);
                    }
                }
            }

            return result;
        }

        /// <summary>\~chinese
        /// 获取当前成就step的index
        /// </summary>
        /// \~
        public int GetTitleStepIndex()
        {
            // Returns the index of the first nonzero title id, or -1 for an empty or all-zero
            // array; for [0, 0, 7] the result is 2.
            int count = this.m_titleTable.GetArrayCount ();
            if(count == 0)
            {
                return -1;
            }

            int titleid = 0;
            for (int i = 0; i < count; i++)
            {
                titleid = this.m_titleTable.GetInteger (i);
                if(titleid != 0)
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>\~chinese
        /// 获取对应完成step的称号Index(0或其他)
        /// </summary>
        /// \~
        public int GetTitleIndex()
        {
            // Returns the first nonzero title id, which is 7 for [0, 0, 7], or 0 when
            // GetTitleStepIndex finds none.
            int titleStepIndex = GetTitleStepIndex ();
            if(titleStepIndex != -1)
            {
                return this.m_titleTable.GetInteger (titleStepIndex);
            }
            else
            {
                // need to show empty title.
                return 0;
            }
        }

        /// <summary>\~chinese
        /// 获取成就描述，填充其中的占位符
        /// </summary>
        /// <returns>The description.</returns>
        public string Getdescription(int rewardId)
        {
            // rewardId is used as the step index for both the reward row and the goal_kill row.
            var reward = GetReward(rewardId);
            // Square brackets in show become braces so the text can serve as a string.Format
            // pattern; text without a closing brace is returned as converted, with no formatting.
            var result = this.show.Replace('[', '{').Replace(']', '}');
            if(reward != null)
            {
                if(result.Contains("}"))
                {
                    // Entry 0 of the reward row picks how placeholders are filled: -2 fills each
                    // one from the goal_kill row by position, -1 fills with the goal_kill row's
                    // last entry, and any other value is itself the argument.
                    switch(reward[0])
                    {
                    case -2:
                        // There is one argument per '{' in the text: '[0] of [1]' has two, taken
                        // from goal_kill entries 0 and 1.
                        int indexCount = Common.StringUtils.CountOf(result, '{');
                        var strArray = new string[indexCount];
                        for(int i = 0; i < strArray.Length; i++)
                        {
                            strArray[i] = GetGoalParameter(rewardId, i).ToString();
                        }
                        return string.Format(result, strArray);
                    case -1:
                        return string.Format(result, GetGoalKill(rewardId).ToString());
                    default:
                        return string.Format(result, reward[0]);
                    }
                }
                else
                {
                    return result;
                }
            }
            else
            {
                return null;
            }
        }
        #endregion
    }
}
