/*
 * Maps the "rank" Lua dataset into Rank objects that hold integer and string settings plus reward
 * bands read from the rank_reward table. The static constructor loads the dataset, Get and
 * CacheAll fill a shared id cache through ReadOne, and ClearCache resets that cache and the key
 * list. ReadOne decodes the two string fields from UTF-8. It then calls an optional fresh_time
 * hook from RankEx and always runs the rank_reward loader. GetReward later searches the loaded
 * bands by rank.
 */
using System;
using UniLua;
using Common.Collections.Generic.Lit;

namespace Database
{
    public class Rank
    {
        private int m_id;
        private int m_fresh_cycle;
        // 查看人数
        private int m_player_number;
        private int m_rank_reward;
        // 0－名字 1-等级 2-战力 3－vip等级 4- 副本层数
        private int m_show_client;
        private int m_show_id;

        public Rank()
        {
        }

        private const string DBName = "rank";
        private static System.Collections.Generic.List<int> m_ids = null;
        /// <summary>
        /// Shared id cache; Get only adds after a failed TryGetValue, and CacheAll clears it before
        /// filling, so Add does not meet a duplicate key.
        /// </summary>
        private static readonly Common.Collections.Generic.Lit.Dictionary<int, Database.Rank> m_idCache = new Common.Collections.Generic.Lit.Dictionary<int, Database.Rank>();

        /// <summary>
        /// Loads the dataset once, before the type is first used, and marks it auto-loaded only on
        /// success.
        /// </summary>
        static Rank()
        {
            if (UniLuax.LuaDatabase.sharedInstance.Load(DBName))
            {
                DBLoadedItems.MarkAutoLoaded(DBName, typeof(Database.Rank));
            }
        }

        #region 基本属性

        public int id
        {
            get
            {
                return m_id;
            }
        }

        private string m_dec = string.Empty;
        public string dec
        {
            get
            {
                return m_dec;
            }
        }

        public int fresh_cycle
        {
            get
            {
                return m_fresh_cycle;
            }
        }

        public int player_number
        {
            get
            {
                return m_player_number;
            }
        }

        public int rank_reward
        {
            get
            {
                return m_rank_reward;
            }
        }

        public int show_client
        {
            get
            {
                return m_show_client;
            }
        }

        public int show_id
        {
            get
            {
                return m_show_id;
            }
        }

        private string m_show_name = string.Empty;
        public string show_name
        {
            get
            {
                return m_show_name;
            }
        }

        public static string DbName
        {
            get
            {
                return DBName;
            }
        }

        /// <summary>
        /// Returns the live cache itself, so callers see and can change the shared entries.
        /// </summary>
        public static Dictionary<int, Database.Rank> idCacheData
        {
            get
            {
                return m_idCache;
            }
        }

        #endregion

        #region  公共接口

        /// <summary>
        /// Calling this empty method is enough to trigger the static constructor and its dataset
        /// load.
        /// </summary>
        public static void Touch()
        {
        }

        /// <summary>
        /// 判断数据库是否已初始化，未初始化的话尝试立即初始化
        /// </summary>
        /// <returns>数据库缓存是否有效</returns>
        public static bool EnsureLoaded()
        {
            return UniLuax.LuaDatabase.sharedInstance.Load(DBName);
        }

        /// <summary>
        /// 初始化数据库，未初始化的话尝试立即初始化，若已初始化则不会重复初始化
        /// </summary>
        /// <returns>数据库缓存是否有效</returns>
        public static bool Load()
        {
            return UniLuax.LuaDatabase.sharedInstance.Load(DBName);
        }

        /// <summary>
        /// 判断数据库是否已初始化
        /// </summary>
        public static bool IsLoaded()
        {
            return UniLuax.LuaDatabase.sharedInstance.IsLoaded(DBName);
        }

        /// <summary>
        /// 清空数据库缓存及id缓存
        /// </summary>
        /// <returns>是否已加载</returns>
        public static bool Unload()
        {
            ClearCache();
            return UniLuax.LuaDatabase.sharedInstance.Unload(DBName);
        }

        /// <summary>
        /// The cache is cleared after the Lua reload so no Rank built from old data survives.
        /// </summary>
        public static bool Reload()
        {
            var result = UniLuax.LuaDatabase.sharedInstance.Reload(DBName);
            ClearCache();
            return result;
        }

        /// <summary>
        /// Walks the whole dataset table, building each row from the value at the stack top and
        /// caching it. The Lua top saved beforehand is restored in finally. The return is the
        /// resulting cache size.
        /// </summary>
        public static int CacheAll()
        {
            ClearCache();

            var db = UniLuax.LuaDatabase.sharedInstance;
            var L = db.GetLuaState();

            int top = db.GetLuaTop();
            try
            {
                db.PushDataset(DBName);
                UniLuax.LuaDatabase.LuaTable_iForEach(L, (_L, id) =>
                {
                        using (var query = db.CreateQuery(-1))
                        {
                            Database.Rank data = ReadOne(query, id);
                            if (data != null)
                            {
                                m_idCache.Add(id, data);
                            }
                        }
                    });
            }
            finally
            {
                db.SetLuaTop(top);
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
            // do nothing for i-value buffer
            return 0;
        }

        /// <summary>
        /// Without sort, callers get the shared cached list itself. With sort, they get a sorted
        /// copy, so the cached order is never changed here.
        /// </summary>
        public static System.Collections.Generic.List<int> GetKeys(bool sort = false, System.Comparison<int> pred = null)
        {
            if (m_ids == null)
            {
                m_ids = UniLuax.LuaDatabase.sharedInstance.GetDatasetIKeys(DBName, sort, pred);
            }

            var result = m_ids;
            if (sort)
            {
                int count = m_ids.Count;
                result = new System.Collections.Generic.List<int>(count);
                for (int i = 0; i < count; i++)
                {
                    result.Add(m_ids[i]);
                }

                if (pred == null)
                {
                    result.Sort();
                }
                else
                {
                    result.Sort(pred);
                }
            }
            return result;
        }
        #endregion

        /// <summary>
        /// Non-table values give null. dec and show_name pass through Dataset.DecodeFromUtf8 before
        /// storing. Both loaders receive the same query after the plain fields are set: the
        /// fresh_time hook only when RankEx's delegate is non-null, and the rank_reward loader for
        /// every row.
        /// </summary>
        private static Database.Rank ReadOne(UniLuax.LuaDatabase.Query q, int id)
        {
            if (q.IsTable())
            {
                var data = new Database.Rank();
                data.m_id = id;
                data.m_dec = Dataset.DecodeFromUtf8(q.RawGetString("dec"));
                data.m_fresh_cycle = q.RawGetInt("fresh_cycle");
                data.m_player_number = q.RawGetInt("player_number");
                data.m_rank_reward = q.RawGetInt("rank_reward");
                data.m_show_client = q.RawGetInt("show_client");
                data.m_show_id = q.RawGetInt("show_id");
                data.m_show_name = Dataset.DecodeFromUtf8(q.RawGetString("show_name"));

                if (RankEx.onLoadComplexField_fresh_time != null)
                {
                    RankEx.onLoadComplexField_fresh_time(data, q);
                }
                onLoadComplexField_rank_reward(data, q);
                return data;
            }
            return null;
        }

        /// <summary>
        /// Returns null for id 0 and for ids whose dataset value is not a table; the non-table
        /// value is popped with Remove before returning. Successful reads are cached, so later
        /// calls return the same object.
        /// </summary>
        public static Database.Rank Get(int id)
        {
            if (id == 0) return null;

            Database.Rank result = null;
            if (m_idCache.TryGetValue(id, out result))
            {
                return result;
            }

            var db = UniLuax.LuaDatabase.sharedInstance;

            int top = db.PushDatasetValue(DBName, id);
            var L = db.GetLuaState();
            if (!L.IsTable(top))
            {
                L.Remove(top);
                return null;
            }

            using (var query = db.CreateQuery(top))
            {
                Database.Rank data = ReadOne(query, id);
                if (data != null)
                {
                    m_idCache.Add(id, data);
                    return data;
                }
            }
            return null;
        }
        /// <summary>
        /// Reward bands in dataset order; stays null when the row has no rank_reward table.
        /// </summary>
        private Reward[] m_reward;

        /// <summary>
        /// One band: an inclusive rank range from..to with the itemID and num read beside it.
        /// </summary>
        public class Reward
        {
            public int from;
            public int to;
            public int itemID;
            public int num;
        }

        /// <summary>
        /// Scans in order and returns the first band whose inclusive range holds rank, so with
        /// overlapping bands the earlier one wins. With bands {1,3} and {4,10}, rank 3 gets the
        /// first, rank 4 the second, and rank 11 gets null. A row with no bands also gives null.
        /// </summary>
        public Reward GetReward(int rank)
        {
            if (m_reward != null)
            {
                for (int i = 0; i < m_reward.Length; i++)
                {
                    if (rank >= m_reward[i].from && rank <= m_reward[i].to)
                        return m_reward[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Saves the Lua top, pushes rank_reward and, only when it is a table, copies it through
        /// ReadLuaArray into a DataTable. Each array row is read by position as from, to, itemID
        /// and num, so {1, 3, 1001, 5} gives ranks 1 to 3, item 1001, count 5. The finally block
        /// resets the top even on error. A non-table field leaves m_reward null.
        /// </summary>
        internal static void onLoadComplexField_rank_reward(Rank data, UniLuax.LuaDatabase.Query q)
        {
            var L = q.LuaState;

            int top = L.GetTop();
            try
            {
                q.GetField("rank_reward");
                if (L.IsTable(-1))
                {
                    var rewardRows = new Common.DataTable();
                    Database.Dataset.ReadLuaArray(L, rewardRows);

                    data.m_reward = new Reward[rewardRows.GetArrayCount()];
                    for (int jdx = 0; jdx < rewardRows.GetArrayCount(); ++jdx)
                    {
                        data.m_reward[jdx] = new Reward();
                        var rewardRow = rewardRows.GetTable(jdx);

                        data.m_reward[jdx].from = rewardRow.GetValue(0).ToInteger();
                        data.m_reward[jdx].to = rewardRow.GetValue(1).ToInteger();
                        data.m_reward[jdx].itemID = rewardRow.GetValue(2).ToInteger();
                        data.m_reward[jdx].num = rewardRow.GetValue(3).ToInteger();
                    }
                }
            }
            finally
            {
                L.SetTop(top);
            }
        }
    }
}
