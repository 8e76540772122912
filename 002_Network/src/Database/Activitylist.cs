/*
 * Maps rows of the activitylist dataset in the shared Lua database to Activitylist objects whose
 * fields are plain integers plus a decoded name. Get reads a single row on demand and CacheAll
 * reads the whole dataset. Both store the objects in a DataCacheLit keyed by id, to which Sweep is
 * passed on. GetKeys caches the dataset's keys separately, and ClearCache and Reload reset both
 * the object cache and that key list.
 */
using System;
using System.Collections.Generic;
using Common;

namespace Database
{
    /// <summary>\~chinese
    /// 活动配置表
    /// </summary>
    /// <remarks>
    ///  - \pi_field{integer,primary} \pf_orm{JSON} &lt;id&gt;
    ///  - \pf_field{integer} &lt;diamond&gt; 钻石奖励数量
    ///  - \pf_field{integer} &lt;exp&gt; 经验奖励数量
    ///  - \pf_field{integer} &lt;gem&gt; 技能石奖励数量
    ///  - \pf_field{integer} &lt;goddess&gt; 女神奖励数量
    ///  - \pf_field{integer} &lt;gold&gt; 金币奖励数量
    ///  - \pf_field{integer} &lt;honour&gt; 荣誉奖励数量
    ///  - \pf_field{string,enc_utf16to8} &lt;name&gt; 活动名称
    ///  - \pf_field{integer} &lt;pet&gt; 宝宝奖励数量
    ///  - \pf_field{integer} &lt;strengthen&gt; 强化宝石奖励数量
    /// </remarks>
    /// \~ \ingroup Database
    public class Activitylist
    {
        /// <summary>
        /// Dataset name passed to every LuaDatabase call in this class.
        /// </summary>
        private const string DBName = "activitylist";
        private int m_id;
        private int m_diamond;
        private int m_exp;
        private int m_gem;
        private int m_goddess;
        private int m_gold;
        private int m_honour;
        private int m_pet;
        private int m_strengthen;
        /// <summary>
        /// Keys from the first GetKeys call, reused until ClearCache resets it.
        /// </summary>
        private static List<int> m_ids = null;
        /// <summary>
        /// Row objects by id; Sweep delegates to this cache.
        /// </summary>
        private static DataCacheLit<int,Activitylist> m_idCache = new DataCacheLit<int,Activitylist> ();
        private string m_name = string.Empty;

        /// <summary>
        /// Runs before the first use of the type; DBLoadedItems is told about the type only if Load
        /// succeeds.
        /// </summary>
        static Activitylist()
        {
            if (UniLuax.LuaDatabase.sharedInstance.Load (DBName))
            {
                DBLoadedItems.MarkAutoLoaded (DBName, typeof(Activitylist));
            }
        }

        /// <summary>\~chinese id </summary>
        /// \~ 
        public int id { get { return m_id; } }

        /// <summary>\~chinese 钻石奖励数量 </summary>
        /// \~ 
        public int diamond { get { return m_diamond; } }

        /// <summary>\~chinese 经验奖励数量 </summary>
        /// \~ 
        public int exp { get { return m_exp; } }

        /// <summary>\~chinese 技能石奖励数量 </summary>
        /// \~ 
        public int gem { get { return m_gem; } }

        /// <summary>\~chinese 女神奖励数量 </summary>
        /// \~ 
        public int goddess { get { return m_goddess; } }

        /// <summary>\~chinese 金币奖励数量 </summary>
        /// \~ 
        public int gold { get { return m_gold; } }

        /// <summary>\~chinese 荣誉奖励数量 </summary>
        /// \~ 
        public int honour { get { return m_honour; } }

        /// <summary>\~chinese 活动名称 </summary>
        /// \~ 
        public string name { get { return m_name; } }

        /// <summary>\~chinese 宝宝奖励数量 </summary>
        /// \~ 
        public int pet { get { return m_pet; } }

        /// <summary>\~chinese 强化宝石奖励数量 </summary>
        /// \~ 
        public int strengthen { get { return m_strengthen; } }

        #region SLK compatible interface


        #region Meta data (业务数据)
        public static string DbName { get { return DBName; } }

        public static DataCacheLit<int,Activitylist> idCacheData { get { return m_idCache; } }
        #endregion


        #region Factory utilities
        /// <summary>
        /// Its only effect is to touch the type, which triggers the static constructor and thus the
        /// dataset load.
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
            // Emptying the cache and key list first keeps rows that have left the dataset out of
            // the new fill.
            ClearCache();
            var db = UniLuax.LuaDatabase.sharedInstance;
            var L = db.GetLuaState();
            // The stack height is restored in finally, dropping the pushed dataset even when a
            // read throws.
            int top = db.GetLuaTop();
            try
            {
                db.PushDataset(DBName);
                // Each dataset entry reaches the callback with its id; a query over the current
                // value is read, and the row is kept only when ReadOne returns an object.
                UniLuax.LuaDatabase.LuaTable_iForEach(L, (_L, id) =>
                {
                    using (var q = db.CreateQuery())
                    {
                        Activitylist data = ReadOne(q, id);
                        if (data != null) { m_idCache.Add(id, data); }
                    }
                }
                );
            }
            finally
            {
                db.SetLuaTop(top);
            }
            // Counts cached rows, so entries that are not tables are not included.
            return m_idCache.Count;
        }


        /// <summary>\~chinese
        /// 清空缓存
        /// </summary>
        /// \~ 
        public static void ClearCache()
        {
            m_idCache.Clear();
            // Dropping the key list makes the next GetKeys fetch keys again.
            m_ids = null;
        }

        /// <summary>\~chinese
        /// 清理缓存表, 释放LRU缓存中的不再引用的实例 
        /// </summary>
        /// <param name="force">[default = false] \c true - 强制执行清理(有扫描代价)</param>
        /// <remarks> 非线程安全, 调用者须保证不与缓存索引刷新操作并发</remarks>
        /// \~ 
        public static int Sweep(bool force = false) { return m_idCache.Sweep (force); }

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
                // The first call's sort and pred go to GetDatasetIKeys; every later call gets that
                // list back regardless of its own arguments.
                m_ids = UniLuax.LuaDatabase.sharedInstance.GetDatasetIKeys (DBName, sort, pred);
            }

            List<int> keys = m_ids;

            // With sort, a sorted copy is returned and m_ids is untouched, so [5, 2, 9] comes back
            // as a new [2, 5, 9]. Without sort, the shared cached list itself is handed out.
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
        /// Null when the query value is not a table. Otherwise the eight integer columns are read
        /// by name, and only name goes through DecodeFromUtf8. There is no complex field, so no
        /// loader runs.
        /// </summary>
        static Activitylist ReadOne (UniLuax.LuaDatabase.Query q, int id)
        {
            // 假定执行查询返回的记录行在查询栈顶
            if (q.IsTable ())
            {
                Activitylist values = new Activitylist ();
                values.m_id = id;
                values.m_diamond = q.RawGetInt ("diamond");
                values.m_exp = q.RawGetInt ("exp");
                values.m_gem = q.RawGetInt ("gem");
                values.m_goddess = q.RawGetInt ("goddess");
                values.m_gold = q.RawGetInt ("gold");
                values.m_honour = q.RawGetInt ("honour");
                values.m_name = Dataset.DecodeFromUtf8(q.RawGetString ("name"));
                values.m_pet = q.RawGetInt ("pet");
                values.m_strengthen = q.RawGetInt ("strengthen");

                return values;
            }
            return null;
        }

        /// <summary>\~chinese
        /// 查询并返回指定主键(索引)的数据行
        /// </summary>
        /// <param name="id">索引值</param>
        /// <returns>返回Activitylist类型的对象, 如果不存在返回 <c>null</c> </returns>
        /// <remarks>当使用CacheAll缓存了所有数据前提下, 仅以主键为参数的查询性能比懒加载要好</remarks>
        /// <example>使用示例
        /// <code language="csharp">Activitylist data = Activitylist.Get(key);</code>
        /// </example>
        /// \~
        /// \sa GetKeys CacheAll
        public static Activitylist Get (int id)
        {
            // Id 0 returns null before any cache or database access.
            if (id == 0)
            {
                return null;
            }

            Activitylist data = null;
            // A hit returns the cached instance, so callers share one object per id.
            if(m_idCache.TryGetValue (id, out data, true))
            {
                return data;
            }

            var db = UniLuax.LuaDatabase.sharedInstance;
            // On a miss, the row is pushed and top is its stack index; a non-table value is
            // removed from the stack before null is returned.
            int top = db.PushDatasetValue (DBName, id);
            var L = db.GetLuaState();
            if(! L.IsTable(top))
            {
                L.Remove (top);
                return null; 
            }

            // A row that ReadOne builds is added to the cache, so the next Get for this id is
            // served from it.
            using (var q = db.CreateQuery (top))
            {
                Activitylist values = ReadOne (q, id);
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

    }

}
