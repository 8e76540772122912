/*
 * Maps rows of the angel_investment dataset in the shared Lua database to Angel_investment objects
 * holding four integer columns, and caches them by id in a static dictionary. Get reads one row
 * when it is not cached yet, and CacheAll reads every row in one pass. Both keep the instances
 * they create, so later calls return the same objects. The key list from GetKeys is cached
 * separately; ClearCache and Reload discard both.
 */
using System;
using System.Collections.Generic;
using Lit = Common.Collections.Generic.Lit;

namespace Database
{
    /// <summary>\~chinese
    /// 天使投资
    /// </summary>
    /// <remarks>
    ///  - \pi_field{integer,primary} \pf_orm{JSON} &lt;id&gt;
    ///  - \pf_field{integer} &lt;buy&gt; 购买额
    ///  - \pf_field{integer} &lt;item&gt; 投资的物品ID
    ///  - \pf_field{integer} &lt;num1&gt; 投资数量
    ///  - \pf_field{integer} &lt;sale&gt; 折让价钱
    /// </remarks>
    /// \~ \ingroup Database
    public class Angel_investment
    {
        /// <summary>
        /// Dataset name used in every LuaDatabase call here.
        /// </summary>
        private const string DBName = "angel_investment";
        private int m_id;
        private int m_buy;
        private int m_item;
        private int m_num1;
        private int m_sale;
        /// <summary>
        /// Filled by the first GetKeys call and reused until ClearCache sets it to null.
        /// </summary>
        private static List<int> m_ids = null;
        /// <summary>
        /// Every row read so far, by id; only ClearCache empties it.
        /// </summary>
        private static Lit.Dictionary<int,Angel_investment> m_idCache = new Lit.Dictionary<int,Angel_investment> ();

        /// <summary>
        /// Runs once before the type is first used, and marks the type auto-loaded only when Load
        /// returns true.
        /// </summary>
        static Angel_investment()
        {
            if (UniLuax.LuaDatabase.sharedInstance.Load (DBName))
            {
                DBLoadedItems.MarkAutoLoaded (DBName, typeof(Angel_investment));
            }
        }

        /// <summary>\~chinese id </summary>
        /// \~ 
        public int id { get { return m_id; } }

        /// <summary>\~chinese 购买额 </summary>
        /// \~ 
        public int buy { get { return m_buy; } }

        /// <summary>\~chinese 投资的物品ID </summary>
        /// \~ 
        public int item { get { return m_item; } }

        /// <summary>\~chinese 投资数量 </summary>
        /// \~ 
        public int num1 { get { return m_num1; } }

        /// <summary>\~chinese 折让价钱 </summary>
        /// \~ 
        public int sale { get { return m_sale; } }

        #region SLK compatible interface


        #region Meta data (业务数据)
        public static string DbName { get { return DBName; } }

        public static Lit.Dictionary<int,Angel_investment> idCacheData { get { return m_idCache; } }
        #endregion


        #region Factory utilities
        /// <summary>
        /// Calling it touches the type and so makes the static constructor run, opening the
        /// dataset.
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
            // Clears the cache and key list first, so the result matches the dataset as it is now.
            ClearCache();
            var db = UniLuax.LuaDatabase.sharedInstance;
            var L = db.GetLuaState();
            // The stack height is saved before the push and put back in finally, so the stack is
            // left as found even if a read fails.
            int top = db.GetLuaTop();
            try
            {
                db.PushDataset(DBName);
                // For each entry, the callback gets its id, reads the current value through a
                // fresh query and caches the row when ReadOne returns one.
                UniLuax.LuaDatabase.LuaTable_iForEach(L, (_L, id) =>
                {
                    using (var q = db.CreateQuery())
                    {
                        Angel_investment data = ReadOne(q, id);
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
                // Only the first call's sort and pred reach GetDatasetIKeys; later calls reuse the
                // result.
                m_ids = UniLuax.LuaDatabase.sharedInstance.GetDatasetIKeys (DBName, sort, pred);
            }

            List<int> keys = m_ids;

            // Sorting copies first, so m_ids keeps its order: for m_ids [5, 2, 9] the caller
            // receives a new [2, 5, 9]. Without sort, the cached list itself comes back.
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
        /// A non-table query value yields null. Otherwise buy, item, num1 and sale are read as
        /// integers, and the id comes from the caller, not the row.
        /// </summary>
        static Angel_investment ReadOne (UniLuax.LuaDatabase.Query q, int id)
        {
            // 假定执行查询返回的记录行在查询栈顶
            if (q.IsTable ())
            {
                Angel_investment values = new Angel_investment ();
                values.m_id = id;
                values.m_buy = q.RawGetInt ("buy");
                values.m_item = q.RawGetInt ("item");
                values.m_num1 = q.RawGetInt ("num1");
                values.m_sale = q.RawGetInt ("sale");

                return values;
            }
            return null;
        }

        /// <summary>\~chinese
        /// 查询并返回指定主键(索引)的数据行
        /// </summary>
        /// <param name="id">索引值</param>
        /// <returns>返回Angel_investment类型的对象, 如果不存在返回 <c>null</c> </returns>
        /// <remarks>当使用CacheAll缓存了所有数据前提下, 仅以主键为参数的查询性能比懒加载要好</remarks>
        /// <example>使用示例
        /// <code language="csharp">Angel_investment data = Angel_investment.Get(key);</code>
        /// </example>
        /// \~
        /// \sa GetKeys CacheAll
        public static Angel_investment Get (int id)
        {
            // Id 0 gives null without touching the cache or database.
            if (id == 0)
            {
                return null;
            }

            Angel_investment data = null;
            // A cached row is returned as the very instance stored, with no new read.
            if(m_idCache.TryGetValue (id, out data))
            {
                return data;
            }

            var db = UniLuax.LuaDatabase.sharedInstance;
            // A miss pushes the row and gets its stack index; a value that is not a table is
            // removed there and null is returned.
            int top = db.PushDatasetValue (DBName, id);
            var L = db.GetLuaState();
            if(! L.IsTable(top))
            {
                L.Remove (top);
                return null; 
            }

            // The new object is cached before it is returned, so the next Get for this id skips
            // the database.
            using (var q = db.CreateQuery (top))
            {
                Angel_investment values = ReadOne (q, id);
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
