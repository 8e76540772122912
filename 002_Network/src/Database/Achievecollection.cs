/*
 * Maps each row of the achievecollection dataset in the shared Lua database to an
 * Achievecollection object and keeps those objects in a static id cache. Get reads one row on
 * demand and CacheAll reads the whole dataset. Both build rows with ReadOne and store the
 * instances that later calls return. ReadOne copies the scalar columns itself and hands the items
 * array to the loader exposed by AchievecollectionEx, which keeps it for GetItems. The cache and
 * the key list are shared static state that ClearCache and Reload reset together.
 */
using System;
using System.Collections.Generic;
using Lit = Common.Collections.Generic.Lit;

namespace Database
{
    /// <summary>\~chinese
    /// 成就收集
    /// </summary>
    /// <remarks>
    ///  - \pi_field{integer,primary} \pf_orm{JSON} &lt;id&gt;
    ///  - \pf_field{integer} &lt;achieveid&gt; 称号id
    ///  - \pf_field{string,enc_utf16to8} &lt;describe&gt; 描述
    ///  - \pf_field{integer} &lt;drop&gt; 获得方式
    ///  - \pf_field{integer} &lt;newflag&gt; 是否有新获得的物品
    ///  - \pf_field{string} &lt;pic&gt; 图标
    ///  - \pf_field{integer} &lt;rank&gt; 稀有度
    ///  - \pf_field{string,enc_utf16to8} &lt;title&gt; 名称
    ///  - \pf_field{array,integer} &lt;items&gt; 物品(无索引)
    /// </remarks>
    /// \~ \ingroup Database
    public class Achievecollection
    {
        private const string DBName = "achievecollection";
        private int m_id;
        private int m_achieveid;
        private int m_drop;
        private int m_newflag;
        private int m_rank;
        /// <summary>
        /// Key list fetched on the first GetKeys call and reused until ClearCache sets it back to
        /// null; it is not refreshed when rows change.
        /// </summary>
        private static List<int> m_ids = null;
        /// <summary>
        /// Holds every row returned so far, keyed by id. Get and CacheAll add to it and only
        /// ClearCache empties it, so repeated lookups hand back the same instance.
        /// </summary>
        private static Lit.Dictionary<int,Achievecollection> m_idCache = new Lit.Dictionary<int,Achievecollection> ();
        private Common.DataTable m_itemsTable;
        private string m_describe = string.Empty;
        private string m_pic = string.Empty;
        private string m_title = string.Empty;

        /// <summary>
        /// Runs once, before the type is first used; the type is reported to DBLoadedItems only
        /// when Load returns true.
        /// </summary>
        static Achievecollection()
        {
            if (UniLuax.LuaDatabase.sharedInstance.Load (DBName))
            {
                DBLoadedItems.MarkAutoLoaded (DBName, typeof(Achievecollection));
            }
        }

        /// <summary>\~chinese id </summary>
        /// \~ 
        public int id { get { return m_id; } }

        /// <summary>\~chinese 称号id </summary>
        /// \~ 
        public int achieveid { get { return m_achieveid; } }

        /// <summary>\~chinese 描述 </summary>
        /// \~ 
        public string describe { get { return m_describe; } }

        /// <summary>\~chinese 获得方式 </summary>
        /// \~ 
        public int drop { get { return m_drop; } }

        /// <summary>\~chinese 是否有新获得的物品 </summary>
        /// \~ 
        public int newflag { get { return m_newflag; } }

        /// <summary>\~chinese 图标 </summary>
        /// \~ 
        public string pic { get { return m_pic; } }

        /// <summary>\~chinese 稀有度 </summary>
        /// \~ 
        public int rank { get { return m_rank; } }

        /// <summary>\~chinese 名称 </summary>
        /// \~ 
        public string title { get { return m_title; } }

        #region SLK compatible interface


        #region Meta data (业务数据)
        public static string DbName { get { return DBName; } }

        public static Lit.Dictionary<int,Achievecollection> idCacheData { get { return m_idCache; } }
        #endregion


        #region Factory utilities
        /// <summary>
        /// With no body, a call only touches the type, which makes the runtime run the static
        /// constructor and so load the dataset first.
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
            // The cache is emptied first, so rows removed from the dataset since the last fill do
            // not linger, and m_ids is reset as well.
            ClearCache();
            var db = UniLuax.LuaDatabase.sharedInstance;
            var L = db.GetLuaState();
            // The stack height is saved here and restored in finally, so the pushed dataset is
            // dropped even if a row read throws.
            int top = db.GetLuaTop();
            try
            {
                db.PushDataset(DBName);
                // For each entry of the pushed dataset, the callback gets its id, builds a query
                // over the current value and keeps the row only if ReadOne returned an object.
                UniLuax.LuaDatabase.LuaTable_iForEach(L, (_L, id) =>
                {
                    using (var q = db.CreateQuery())
                    {
                        Achievecollection data = ReadOne(q, id);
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
            // The sort and pred given on the very first call reach GetDatasetIKeys; later calls
            // reuse that list whatever arguments they pass.
            if (m_ids == null)
            {
                m_ids = UniLuax.LuaDatabase.sharedInstance.GetDatasetIKeys (DBName, sort, pred);
            }

            List<int> keys = m_ids;

            // With sort, the cached list is copied and the copy is sorted: for m_ids [5, 2, 9] the
            // caller gets a new [2, 5, 9]. Without sort, the cached list itself is returned, and
            // changes a caller makes to it alter what later calls see.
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
        /// Returns null when the query value is not a table. Otherwise it reads each scalar column
        /// by name; describe and title pass through DecodeFromUtf8, pic is kept as read, and the
        /// items loader runs last if one is set.
        /// </summary>
        static Achievecollection ReadOne (UniLuax.LuaDatabase.Query q, int id)
        {
            // 假定执行查询返回的记录行在查询栈顶
            if (q.IsTable ())
            {
                Achievecollection values = new Achievecollection ();
                values.m_id = id;
                values.m_achieveid = q.RawGetInt ("achieveid");
                values.m_describe = Dataset.DecodeFromUtf8(q.RawGetString ("describe"));
                values.m_drop = q.RawGetInt ("drop");
                values.m_newflag = q.RawGetInt ("newflag");
                values.m_pic = q.RawGetString ("pic");
                values.m_rank = q.RawGetInt ("rank");
                values.m_title = Dataset.DecodeFromUtf8(q.RawGetString ("title"));
                if (AchievecollectionEx.onLoadComplexField_items != null)
                {
                    AchievecollectionEx.onLoadComplexField_items (values, q);
                }

                return values;
            }
            return null;
        }

        /// <summary>\~chinese
        /// 查询并返回指定主键(索引)的数据行
        /// </summary>
        /// <param name="id">索引值</param>
        /// <returns>返回Achievecollection类型的对象, 如果不存在返回 <c>null</c> </returns>
        /// <remarks>当使用CacheAll缓存了所有数据前提下, 仅以主键为参数的查询性能比懒加载要好</remarks>
        /// <example>使用示例
        /// <code language="csharp">Achievecollection data = Achievecollection.Get(key);</code>
        /// </example>
        /// \~
        /// \sa GetKeys CacheAll
        public static Achievecollection Get (int id)
        {
            // Id 0 returns null without a cache or database lookup.
            if (id == 0)
            {
                return null;
            }

            Achievecollection data = null;
            // A cache hit returns the stored instance, the same object every earlier caller
            // received.
            if(m_idCache.TryGetValue (id, out data))
            {
                return data;
            }

            var db = UniLuax.LuaDatabase.sharedInstance;
            // On a miss, the row is pushed onto the Lua stack and top is its index; a value that
            // is not a table is removed there before null is returned.
            int top = db.PushDatasetValue (DBName, id);
            var L = db.GetLuaState();
            if(! L.IsTable(top))
            {
                L.Remove (top);
                return null; 
            }

            // Only a row that ReadOne turns into an object is cached, so a later Get for the same
            // id skips the database.
            using (var q = db.CreateQuery (top))
            {
                Achievecollection values = ReadOne (q, id);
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


        #region models data

        /// <summary>\~chinese
        /// complex field loader 
        /// </summary>
        /// \~
        internal static void LoadComplexField_items (Achievecollection data, UniLuax.LuaDatabase.Query q)
        {
            // Stores the items array column as a data table for GetItems to read by index.
            data.m_itemsTable = Dataset.LoadArray ("items", q);
        }

        /// \~ 
        public List<int> GetItems()
        {
            // Copies the stored items in index order; with zero items it returns null rather than
            // an empty list, so callers must check for null.
            int count = m_itemsTable.GetArrayCount ();
            List<int> items = null;
            if (count > 0)
            {
                items = new List<int> ();
                for (int i = 0; i < count; i++)
                {
                    items.Add (m_itemsTable.GetInteger (i));
                }
            }
            return items;
        }

        /// <summary>\~chinese
        /// 获得物品总数
        /// </summary>
        /// \~
        public static int GetTotalItemsCount()
        {
            // Walks every key in ascending order and adds up each row's item count; rows with no
            // items add nothing, so rows with 3, 0 and 2 items total 5.
            var keys = GetKeys (true);
            int total = 0;
            for (int i = 0; i < keys.Count; i++)
            {
                var items = Achievecollection.Get (keys [i]).GetItems ();
                if (items != null)
                {
                    total += items.Count;
                }
            }

            return total;
        }
        #endregion
    }
}
