/*
 * Maps the "RechargeFirst" Lua dataset into objects with an id, a diamond amount and an array of
 * nested Reward entries built from the item_1 table. The static constructor loads the dataset. Get
 * and CacheAll build rows with ReadOne into the shared id cache, which ClearCache, Unload and
 * Reload empty. ReadOne sets diamond itself and then calls the hook exposed by RechargeFirstEx.
 * That hook is bound to OnLoadComplexField_item_1 here, so reward is filled whenever a row is
 * read.
 */
using System;
using UniLua;
using Common.Collections.Generic.Lit;

namespace Database
{
    public class RechargeFirst
    {
        private int m_id;
        private int m_diamond;

        public RechargeFirst()
        {
        }

        private const string DBName = "RechargeFirst";
        private static System.Collections.Generic.List<int> m_ids = null;
        /// <summary>
        /// Shared id cache; filled only by Get and CacheAll, reset only by ClearCache.
        /// </summary>
        private static readonly Common.Collections.Generic.Lit.Dictionary<int, Database.RechargeFirst> m_idCache = new Common.Collections.Generic.Lit.Dictionary<int, Database.RechargeFirst>();

        /// <summary>
        /// Loads the dataset on first use of the type and marks it auto-loaded only if that load
        /// returns true.
        /// </summary>
        static RechargeFirst()
        {
            if (UniLuax.LuaDatabase.sharedInstance.Load(DBName))
            {
                DBLoadedItems.MarkAutoLoaded(DBName, typeof(Database.RechargeFirst));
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

        public int diamond
        {
            get
            {
                return m_diamond;
            }
        }

        public static string DbName
        {
            get
            {
                return DBName;
            }
        }

        public static Dictionary<int, Database.RechargeFirst> idCacheData
        {
            get
            {
                return m_idCache;
            }
        }

        #endregion

        #region  公共接口

        /// <summary>
        /// Calling this forces the static constructor to run, without doing anything else.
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

        public static bool Reload()
        {
            var result = UniLuax.LuaDatabase.sharedInstance.Reload(DBName);
            ClearCache();
            return result;
        }

        /// <summary>
        /// Rebuilds the whole cache from the dataset table. Each value is read at the stack top,
        /// non-tables are skipped, and the saved Lua top is restored in finally. Returns the number
        /// of cached rows.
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
                            Database.RechargeFirst data = ReadOne(query, id);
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
        /// The id list is built once and shared. With sort false that shared list is returned as
        /// is; with sort true a sorted copy is returned, ascending or ordered by pred.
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
        /// Non-table values give null. Otherwise diamond is read and the item_1 hook is called when
        /// non-null to fill reward.
        /// </summary>
        private static Database.RechargeFirst ReadOne(UniLuax.LuaDatabase.Query q, int id)
        {
            if (q.IsTable())
            {
                var data = new Database.RechargeFirst();
                data.m_id = id;
                data.m_diamond = q.RawGetInt("diamond");

                if (RechargeFirstEx.onLoadComplexField_item_1 != null)
                {
                    RechargeFirstEx.onLoadComplexField_item_1(data, q);
                }
                return data;
            }
            return null;
        }

        /// <summary>
        /// Returns null for id 0 and for ids whose dataset value is not a table, removing that
        /// value from the stack first. Found rows are cached, and later calls return the same
        /// object.
        /// </summary>
        public static Database.RechargeFirst Get(int id)
        {
            if (id == 0) return null;

            Database.RechargeFirst result = null;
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
                Database.RechargeFirst data = ReadOne(query, id);
                if (data != null)
                {
                    m_idCache.Add(id, data);
                    return data;
                }
            }
            return null;
        }
        /// <summary>
        /// Returns the stored array itself; null when item_1 was missing or not a table.
        /// </summary>
        public Database.RechargeFirst.Reward[] reward
        {
            get
            {
                return m_reward;
            }
        }

        /// <summary>
        /// One item_1 entry, filled by position: id, param and carrer as integers and effect as a
        /// boolean.
        /// </summary>
        public class Reward
        {
            public int id;
            public int param;
            public int carrer;
            public bool effect;
        }

        private Database.RechargeFirst.Reward[] m_reward;

        /// <summary>
        /// Pushes item_1 and, when it is a table, reads it with ReadLuaArray and makes one Reward
        /// per array row from columns 0 to 3. A row {2001, 10, 0, true} gives id 2001, param 10,
        /// carrer 0, effect true. The stack top saved at entry is restored in finally, whatever
        /// happens inside.
        /// </summary>
        internal static void OnLoadComplexField_item_1(Database.RechargeFirst data, UniLuax.LuaDatabase.Query q)
        {
            var L = q.LuaState;

            int top = L.GetTop();
            try
            {
                q.GetField("item_1");
                if (L.IsTable(-1))
                {
                    var rewardRows = new Common.DataTable();
                    Database.Dataset.ReadLuaArray(L, rewardRows);

                    data.m_reward = new Database.RechargeFirst.Reward[rewardRows.GetArrayCount()];
                    for (int jdx = 0; jdx < rewardRows.GetArrayCount(); ++jdx)
                    {
                        data.m_reward[jdx] = new Database.RechargeFirst.Reward();
                        var rewardRow = rewardRows.GetTable(jdx);
                        data.m_reward[jdx].id = rewardRow.GetValue(0).ToInteger();
                        data.m_reward[jdx].param = rewardRow.GetValue(1).ToInteger();
                        data.m_reward[jdx].carrer = rewardRow.GetValue(2).ToInteger();
                        data.m_reward[jdx].effect = rewardRow.GetValue(3).ToBoolean();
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
