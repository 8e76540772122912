/*
 * Reads rows of the "skillCDGroup" Lua dataset into read-only SkillCDGroup objects keyed by
 * integer id, each holding one integer time value. The static constructor loads the dataset the
 * first time the type is used. Get builds single rows on demand and CacheAll fills the cache in
 * one pass; both go through ReadOne and share m_idCache. GetKeys keeps the key list in m_ids, and
 * ClearCache or Reload empty both caches so later reads rebuild from the dataset as it is then.
 */
using System;
using System.Collections.Generic;
using Common;
using UniLua;
using UniLuax;
using Lit = Common.Collections.Generic.Lit;

namespace Database
{
    public class SkillCDGroup
    {
        /////////////  DATABASE META INFO  ////////////////
        private const string DBName = "skillCDGroup";
        /// <summary>
        /// Key list kept from the first GetKeys call after a clear; null means the next call
        /// fetches it again.
        /// </summary>
        static private List<int> m_ids = null;
        /// <summary>
        /// Rows built so far, by id; Get and CacheAll add to it and ClearCache empties it.
        /// </summary>
        static private Lit.Dictionary<int, SkillCDGroup> m_idCache = new Lit.Dictionary<int, SkillCDGroup>();
        /////////////  ////////////////  ////////////////


        /////////////  DATABASE FIELDS  ////////////////
        private int m_id;
        private int m_time;
        /////////////  ////////////////  ////////////////



        static SkillCDGroup()
        {
            // Runs once, before the first access to any static member; the dataset is marked
            // auto-loaded only when Load reports success.
            if (UniLuax.LuaDatabase.sharedInstance.Load(DBName))
            {
                DBLoadedItems.MarkAutoLoaded(DBName, typeof(SkillCDGroup));
            }
        }


        /////////////  FIELDS GET  ////////////////
        public int id
        {
            get { return m_id; }
        }
        public int time
        {
            get { return m_time; }
        }

        public static string DbName
        {
            get { return DBName; }
        }
        /////////////  ////////////////  ////////////////


        // 访问缓存的数据
        static public Lit.Dictionary<int, SkillCDGroup> idCacheData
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
            // The cache is cleared even when Reload returns false, so no object built from the old
            // data is handed out afterwards.
            bool r = UniLuax.LuaDatabase.sharedInstance.Reload(DBName);
            ClearCache();
            return r;
        }

        // 预先缓存数据表里的所有记录（如果之前已缓存过的数据将会被重载）
        static public int CacheAll()
        {
            ClearCache();
            LuaDatabase db = LuaDatabase.sharedInstance;
            ILuaState l = db.GetLuaState();
            // The Lua stack top is saved so the finally block drops the pushed dataset and
            // anything the iteration leaves behind, even if a row read throws.
            int oldTop = db.GetLuaTop();
            try
            {
                db.PushDataset(DBName);
                LuaDatabase.LuaTable_iForEach(l, (_L, id) =>
                    {
                        // Index -1 is the value of the entry being iterated; if it is not a table,
                        // ReadOne returns null and that id is skipped.
                        using (LuaDatabase.Query q = db.CreateQuery(-1))
                        {
                            SkillCDGroup data = ReadOne(q, id);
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
            // Nothing is evicted; the result is always zero.
            return 0;
        }

        // 取得数据表的主键值
        // sort: 是否排序后才返回结果(引起GC)
        // pred: 自定义比较器
        public static List<int> GetKeys(bool sort = false, Comparison<int> pred = null)
        {
            // The sort and pred of the first call after a clear are passed to the key fetch; later
            // calls reuse that list whatever they pass.
            if (m_ids == null)
            {
                m_ids = LuaDatabase.sharedInstance.GetDatasetIKeys(DBName, sort, pred);
            }
            List<int> ret = m_ids;
            // With sort false the cached list itself is returned, so changing it changes the
            // cache. With sort true a copy is sorted: a cached [5, 2, 9] gives a new [2, 5, 9]
            // while m_ids stays [5, 2, 9].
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
        static private SkillCDGroup ReadOne(LuaDatabase.Query q, int id)
        {
            if (q.IsTable())
            {
                SkillCDGroup data = new SkillCDGroup();
                data.m_id = id;
                // The "time" column is read as an integer; no other column of the row is read.
                data.m_time = q.RawGetInt("time");
                return data;
            }
            return null;
        }
        /////////////  ////////////////  ////////////////

        /////////////  PUBLIC API GEN1  ////////////////
        // 行读取接口(使用整数ID)
        public static SkillCDGroup Get(int id)
        {
          // Id 0 counts as absent and is never looked up or cached.
          if(id == 0)
          {
            return null;
          }
            SkillCDGroup data = null;
            if (m_idCache.TryGetValue(id, out data))
            {
                return data;
            }

            LuaDatabase db = LuaDatabase.sharedInstance;
            int index = db.PushDatasetValue(DBName, id);
            ILuaState l = db.GetLuaState();
            if (!l.IsTable(index))
            {
                // On the non-table path the pushed value is taken off the stack before returning,
                // which keeps the stack balanced.
                l.Remove(index);
                return null;
            }
            using (LuaDatabase.Query q = LuaDatabase.sharedInstance.CreateQuery(index))
            {
                data = ReadOne(q, id);
                if (data != null)
                {
                    // Only table rows are cached, so a missing id is looked up in the dataset
                    // again on every call.
                    m_idCache.Add(id, data);
                    return data;
                }
            }
            return null;
        }
        /////////////  ////////////////  ////////////////
    }
}
