/*
 * Maps the "RechargeActivitie" Lua dataset into flat objects holding integer delete and sort
 * values and a decoded name, with no nested tables and no hooks. Rows reach callers through Get,
 * one id at a time, or CacheAll, all at once; both use ReadOne and the shared static id cache.
 * GetKeys lists ids from a separately cached list. Load state lives in the shared LuaDatabase, and
 * Unload and Reload also run ClearCache so stale objects are dropped.
 */
using System;
using UniLua;
using Common.Collections.Generic.Lit;

namespace Database
{
    public class RechargeActivitie
    {
        private int m_id;
        private int m_delete;
        private int m_sort;

        public RechargeActivitie()
        {
        }

        private const string DBName = "RechargeActivitie";
        private static System.Collections.Generic.List<int> m_ids = null;
        /// <summary>
        /// Per-id cache that both Get and CacheAll write into; ClearCache is its only reset.
        /// </summary>
        private static readonly Common.Collections.Generic.Lit.Dictionary<int, Database.RechargeActivitie> m_idCache = new Common.Collections.Generic.Lit.Dictionary<int, Database.RechargeActivitie>();

        /// <summary>
        /// First use of the type loads the dataset; a successful load is recorded with
        /// DBLoadedItems.
        /// </summary>
        static RechargeActivitie()
        {
            if (UniLuax.LuaDatabase.sharedInstance.Load(DBName))
            {
                DBLoadedItems.MarkAutoLoaded(DBName, typeof(Database.RechargeActivitie));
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

        public int delete
        {
            get
            {
                return m_delete;
            }
        }

        // 活动名称
        private string m_name = string.Empty;
        public string name
        {
            get
            {
                return m_name;
            }
        }

        public int sort
        {
            get
            {
                return m_sort;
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
        /// Live cache dictionary; changes made through it affect later Get calls.
        /// </summary>
        public static Dictionary<int, Database.RechargeActivitie> idCacheData
        {
            get
            {
                return m_idCache;
            }
        }

        #endregion

        #region  公共接口

        /// <summary>
        /// Empty, but calling it runs the static constructor if it has not run yet.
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
        /// Reload runs before ClearCache so the next Get builds objects from the new data.
        /// </summary>
        public static bool Reload()
        {
            var result = UniLuax.LuaDatabase.sharedInstance.Reload(DBName);
            ClearCache();
            return result;
        }

        /// <summary>
        /// After clearing, every value of the pushed dataset table is read at stack index -1 and
        /// cached if it is a table. The return counts only cached rows. The finally block resets
        /// the Lua top to its saved value.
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
                            Database.RechargeActivitie data = ReadOne(query, id);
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
        /// Fetches keys from the dataset once and keeps them. A sort request works on a copy,
        /// ascending unless pred is given; an unsorted call returns the kept list itself.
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
        /// Null for a non-table value. name passes through Dataset.DecodeFromUtf8, while delete and
        /// sort are read as integers.
        /// </summary>
        private static Database.RechargeActivitie ReadOne(UniLuax.LuaDatabase.Query q, int id)
        {
            if (q.IsTable())
            {
                var data = new Database.RechargeActivitie();
                data.m_id = id;
                data.m_delete = q.RawGetInt("delete");
                data.m_name = Dataset.DecodeFromUtf8(q.RawGetString("name"));
                data.m_sort = q.RawGetInt("sort");
                return data;
            }
            return null;
        }

        /// <summary>
        /// Id 0 short-circuits to null. Otherwise the cache is checked before the Lua stack is
        /// touched. A non-table dataset value is removed from the stack and gives null without
        /// being cached.
        /// </summary>
        public static Database.RechargeActivitie Get(int id)
        {
            if (id == 0) return null;

            Database.RechargeActivitie result = null;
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
                Database.RechargeActivitie data = ReadOne(query, id);
                if (data != null)
                {
                    m_idCache.Add(id, data);
                    return data;
                }
            }
            return null;
        }
    }
}
