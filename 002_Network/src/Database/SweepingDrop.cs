/*
 * Reads rows of the "sweeping_drop" Lua dataset into read-only SweepingDrop objects with a name, a
 * money cost, a drop value and an exp value. The static constructor loads the dataset on first
 * use. Get builds rows on demand and CacheAll caches every row, both through ReadOne and
 * m_idCache. ReadOne also passes each row to up to three optional hooks from SweepingDropEx, which
 * receive the new object and the row's query.
 */
using System;
using System.Collections.Generic;
using Common;
using UniLua;
using UniLuax;
using Lit = Common.Collections.Generic.Lit;

namespace Database
{
    public class SweepingDrop
    {
        /////////////  DATABASE META INFO  ////////////////
        private const string DBName = "sweeping_drop";
        /// <summary>
        /// Key list from the first GetKeys call after a clear; null forces a new fetch.
        /// </summary>
        static private List<int> m_ids = null;
        /// <summary>
        /// Built rows by id; filled by Get and CacheAll and emptied by ClearCache.
        /// </summary>
        static private Lit.Dictionary<int, SweepingDrop> m_idCache = new Lit.Dictionary<int, SweepingDrop>();
        /////////////  ////////////////  ////////////////


        /////////////  DATABASE FIELDS  ////////////////
        private int m_id;
        /// <summary>
        /// Starts as an empty string; ReadOne replaces it with the decoded name column.
        /// </summary>
        private string m_name = string.Empty;
        private int m_cost_money;
        private int m_drop;
        private int m_exp;

        /////////////  ////////////////  ////////////////

        static SweepingDrop()
        {
            // Runs once, on first use of the type; the dataset is marked auto-loaded only if Load
            // succeeds.
            if (UniLuax.LuaDatabase.sharedInstance.Load(DBName))
            {
                DBLoadedItems.MarkAutoLoaded(DBName, typeof(SweepingDrop));
            }
        }


        /////////////  FIELDS GET  ////////////////
        public int id
        {
            get { return m_id; }
        }
        public int cost_money
		{
            get { return m_cost_money; }
		}
        public int drop
        {
            get { return m_drop; }
        }
        public int exp
        {
            get { return m_exp; }
        }
        public string name
        {
            get { return m_name; }
        }


        public static string DbName
        {
            get { return DBName; }
        }
        /////////////  ////////////////  ////////////////


        // 访问缓存的数据
        static public Lit.Dictionary<int, SweepingDrop> idCacheData
        {
            get { return m_idCache; } 
        }

        // 仅用于激活类静态构造函数
        static public void Touch() { }

        // 确保数据集被载入
        static public bool EnsureLoaded()
        {
            return UniLuax.LuaDatabase.sharedInstance.Load(DBName);
        }

        // 载入数据集
        static public bool Load()
        {
            return UniLuax.LuaDatabase.sharedInstance.Load(DBName);
        }

        // 数据集是否已载入
        static public bool IsLoaded()
        {
            return UniLuax.LuaDatabase.sharedInstance.IsLoaded(DBName);
        }

        // 卸载数据集
        static public bool Unload()
        {
            return UniLuax.LuaDatabase.sharedInstance.Unload(DBName);
        }

        // 重新载入数据集（始终清除缓存以便读取最高版本数据）
        static public bool Reload()
        {
            bool r = UniLuax.LuaDatabase.sharedInstance.Reload(DBName);
            // Clearing happens whatever Reload returns, so stale rows are not handed out
            // afterwards.
            ClearCache();
            return r;
        }

        // 预先缓存数据表里的所有记录（如果之前已缓存过的数据将会被重载）
        static public int CacheAll()
        {
            ClearCache();
            LuaDatabase db = LuaDatabase.sharedInstance;
            ILuaState l = db.GetLuaState();
            // The saved top lets the finally block pop the dataset and any leftovers of the
            // iteration, even on an exception.
            int oldTop = db.GetLuaTop();
            try
            {
                db.PushDataset(DBName);
                LuaDatabase.LuaTable_iForEach(l, (_L, id) =>
                    {
                        // Index -1 is the current entry's value; non-table values come back null
                        // and are skipped.
                        using (LuaDatabase.Query q = db.CreateQuery(-1))
                        {
                            SweepingDrop data = ReadOne(q, id);
                            if (data != null)
                            {
                                m_idCache.Add(id, data);
                            }
                        }
                    }
                );
            }
            finally
            {
                db.SetLuaTop(oldTop);
            }
            return m_idCache.Count;
        }

        // 清除数据缓存
        public static void ClearCache()
        {
            m_idCache.Clear();
            m_ids = null;
        }

        public static int Sweep(bool force = false)
        {
            // No eviction takes place; zero is always returned.
            return 0;
        }

        // 取得数据表的主键值
        // sort: 是否排序后才返回结果(引起GC)
        // pred: 自定义比较器
        public static List<int> GetKeys(bool sort = false, Comparison<int> pred = null)
        {
            if (m_ids == null)
            {
                // Built with the first caller's sort and pred; later calls reuse it whatever they
                // pass.
                m_ids = LuaDatabase.sharedInstance.GetDatasetIKeys(DBName, sort, pred);
            }
            List<int> ret = m_ids;
            // Unsorted calls get the cached list itself. Sorted calls get a sorted copy: a cached
            // [6, 2, 4] gives a new [2, 4, 6] and the cache keeps [6, 2, 4].
            if (sort)
            {
                int n = m_ids.Count;
                ret = new List<int>(n);
                for (int i = 0; i < n; ++i)
                {
                    ret.Add(m_ids[i]);
                }
                if (pred == null)
                {
                    ret.Sort();
                }
                else
                {
                    ret.Sort(pred);
                }
            }
            return ret;
        }


        /////////////  ONE RECORD LOAD  ////////////////
        static private SweepingDrop ReadOne(LuaDatabase.Query q, int id)
        {
            if (q.IsTable())
            {
                SweepingDrop data = new SweepingDrop();
                data.m_id = id;
                data.m_cost_money = q.RawGetInt("cost_money");
                data.m_drop = q.RawGetInt("drop");
                data.m_exp = q.RawGetInt("exp");
                // The name string is passed through UTF-8 decoding before it is stored.
                data.m_name = Dataset.DecodeFromUtf8(q.RawGetString("name"));

                // Hooks run only when set, after the plain columns are filled and before the
                // object is returned or cached, in the order golden, purple, gold. Each one gets
                // the same query on the row's table.
                if (SweepingDropEx.onLoadComplexField_golden != null) {
                    SweepingDropEx.onLoadComplexField_golden(data, q);
                }
                if (SweepingDropEx.onLoadComplexField_purple != null) {
                    SweepingDropEx.onLoadComplexField_purple(data, q);
                }
                if (SweepingDropEx.onLoadComplexField_gold != null) {
                    SweepingDropEx.onLoadComplexField_gold(data, q);
                }
                return data;
            }
            return null;
        }
        /////////////  ////////////////  ////////////////

        /////////////  PUBLIC API GEN1  ////////////////
        // 行读取接口(使用整数ID)
        public static SweepingDrop Get(int id)
        {
            // Id 0 counts as absent and is never looked up or cached.
            if(id == 0)
            {
                return null;
            }
            SweepingDrop data = null;
            if (m_idCache.TryGetValue(id, out data))
            {
                return data;
            }

            LuaDatabase db = LuaDatabase.sharedInstance;

            int index = db.PushDatasetValue(DBName, id);
            ILuaState l = db.GetLuaState();
            if (!l.IsTable(index))
            {
                // On the non-table path the pushed value is removed before returning null, which
                // keeps the stack balanced.
                l.Remove(index);
                return null;
            }
            using (LuaDatabase.Query q = LuaDatabase.sharedInstance.CreateQuery(index))
            {
                data = ReadOne(q, id);
                if (data != null)
                {
                    // Only table rows are cached, so a missing id is looked up again on every
                    // call.
                    m_idCache.Add(id, data);
                    return data;
                }
            }
            return null;
        }
        /////////////  ////////////////  ////////////////
    }
}
