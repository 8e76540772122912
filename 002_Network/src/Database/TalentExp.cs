/*
 * Reads rows of the "talentExp" Lua dataset into read-only TalentExp objects keyed by integer id,
 * each holding integer Exp and Level columns. The static constructor loads the dataset on first
 * use. Get builds rows on demand and CacheAll fills the cache in one pass, both through ReadOne
 * into m_idCache. GetKeys keeps the key list in m_ids, and ClearCache or Reload empty both caches
 * so later reads rebuild from the dataset.
 */
using System;
using System.Collections.Generic;
using Common;
using UniLua;
using UniLuax;
using Lit = Common.Collections.Generic.Lit;

namespace Database
{
    public class TalentExp
    {
        /////////////  DATABASE META INFO  ////////////////
        private const string DBName = "talentExp";
        /// <summary>
        /// Key list from the first GetKeys call after a clear; null means it is fetched again.
        /// </summary>
        static private List<int> m_ids = null;
        /// <summary>
        /// Built rows by id; filled by Get and CacheAll and emptied by ClearCache.
        /// </summary>
        static private Lit.Dictionary<int, TalentExp> m_idCache = new Lit.Dictionary<int, TalentExp>();
        /////////////  ////////////////  ////////////////


/////////////  DATABASE FIELDS  ////////////////
        private int m_id;
		private int m_Exp;
		private int m_Level;
/////////////  ////////////////  ////////////////



        static TalentExp()
        {
            // Runs once, before the first static member access; the dataset is marked auto-loaded
            // only when Load succeeds.
            if (UniLuax.LuaDatabase.sharedInstance.Load(DBName))
            {
                DBLoadedItems.MarkAutoLoaded(DBName, typeof(TalentExp));
            }
        }


        /////////////  FIELDS GET  ////////////////
        public int id
        {
            get { return m_id; }
        }
		public int Exp
        {
            get { return m_Exp; }
        }
		public int Level
        {
            get { return m_Level; }
        }

        public static string DbName
        {
            get { return DBName; }
        }
        /////////////  ////////////////  ////////////////


        // 访问缓存的数据
        static public Lit.Dictionary<int, TalentExp> idCacheData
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
		// Clearing happens whatever Reload returns, so old rows are not returned afterwards.
		ClearCache();
		return r;
	}

        // 预先缓存数据表里的所有记录（如果之前已缓存过的数据将会被重载）
        static public int CacheAll()
        {
            ClearCache();
            LuaDatabase db = LuaDatabase.sharedInstance;
            ILuaState l = db.GetLuaState();
            // The saved top lets the finally block pop the dataset and any leftovers, even if a
            // row read throws.
            int oldTop = db.GetLuaTop();
            try
            {
                db.PushDataset(DBName);
                LuaDatabase.LuaTable_iForEach(l, (_L, id) =>
                    {
                        // Index -1 is the value of the entry being iterated; a non-table value
                        // yields null and is skipped.
                        using (LuaDatabase.Query q = db.CreateQuery(-1))
                        {
                            TalentExp data = ReadOne(q, id);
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
                // Built with the first caller's sort and pred; later calls reuse it regardless of
                // their arguments.
                m_ids = LuaDatabase.sharedInstance.GetDatasetIKeys(DBName, sort, pred);
            }
            List<int> ret = m_ids;
            // Unsorted calls share the cached list itself. Sorted calls get a sorted copy: a
            // cached [30, 10, 20] gives a new [10, 20, 30] and the cache keeps [30, 10, 20].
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
        static private TalentExp ReadOne(LuaDatabase.Query q, int id)
        {
            if (q.IsTable())
            {
                TalentExp data = new TalentExp();
                data.m_id = id;
                        data.m_Exp = q.RawGetInt("Exp");
                        // Level is read from the row's own column and is independent of the id
                        // key.
                        data.m_Level = q.RawGetInt("Level");
                return data;
            }
            return null;
        }
/////////////  ////////////////  ////////////////

/////////////  PUBLIC API GEN1  ////////////////
        // 行读取接口(使用整数ID)
        public static TalentExp Get(int id)
        {
            // Id 0 counts as absent and is never looked up or cached.
            if(id == 0)
            {
                return null;
            }
            TalentExp data = null;
            if (m_idCache.TryGetValue(id, out data))
            {
                return data;
            }

            LuaDatabase db = LuaDatabase.sharedInstance;

            int index = db.PushDatasetValue(DBName, id);
            ILuaState l = db.GetLuaState();
            if (!l.IsTable(index))
            {
                // On the non-table path the pushed value is removed before returning, which keeps
                // the stack balanced.
                l.Remove(index);
                return null;
            }
            using (LuaDatabase.Query q = LuaDatabase.sharedInstance.CreateQuery(index))
            {
                data = ReadOne(q, id);
                if (data != null)
                {
                    // Only table rows are cached; a missing id is looked up again on each call.
                    m_idCache.Add(id, data);
                    return data;
                }
            }
            return null;
        }
/////////////  ////////////////  ////////////////
    }
}
