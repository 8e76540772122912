/*
 * Maps the "question" Lua dataset into read-only Question objects with an id, a type, question
 * text and four answer strings. The static constructor loads the dataset the first time the type
 * is used. Get reads one row on demand and CacheAll reads every row; both go through ReadOne and
 * store results in the shared static id cache. GetKeys keeps its own lazily built id list, and
 * ClearCache, which Unload and Reload call, resets both caches.
 */
using System;
using UniLua;
using Common.Collections.Generic.Lit;

namespace Database
{
    public class Question
    {
        private int m_id;
        // 0:单选 1:多选
        private int m_type;

        public Question()
        {
        }

        private const string DBName = "question";
        /// <summary>
        /// Key list built on the first GetKeys call and set back to null by ClearCache.
        /// </summary>
        private static System.Collections.Generic.List<int> m_ids = null;
        /// <summary>
        /// Id-to-object cache shared by Get and CacheAll; entries are only added there and only
        /// ClearCache empties it.
        /// </summary>
        private static readonly Common.Collections.Generic.Lit.Dictionary<int, Database.Question> m_idCache = new Common.Collections.Generic.Lit.Dictionary<int, Database.Question>();

        /// <summary>
        /// Runs once, before the type is first used: it loads the dataset and registers it as
        /// auto-loaded only when Load reports success. EnsureLoaded and Load can call the same Load
        /// again later.
        /// </summary>
        static Question()
        {
            if (UniLuax.LuaDatabase.sharedInstance.Load(DBName))
            {
                DBLoadedItems.MarkAutoLoaded(DBName, typeof(Database.Question));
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

        private string m_answer1 = string.Empty;
        public string answer1
        {
            get
            {
                return m_answer1;
            }
        }

        private string m_answer2 = string.Empty;
        public string answer2
        {
            get
            {
                return m_answer2;
            }
        }

        private string m_answer3 = string.Empty;
        public string answer3
        {
            get
            {
                return m_answer3;
            }
        }

        private string m_answer4 = string.Empty;
        public string answer4
        {
            get
            {
                return m_answer4;
            }
        }

        private string m_question = string.Empty;
        public string question
        {
            get
            {
                return m_question;
            }
        }

        public int type
        {
            get
            {
                return m_type;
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
        /// Hands out the live dictionary, not a copy, so entries a caller adds or removes change
        /// what Get returns.
        /// </summary>
        public static Dictionary<int, Database.Question> idCacheData
        {
            get
            {
                return m_idCache;
            }
        }

        #endregion

        #region  公共接口

        /// <summary>
        /// Has no body, but calling it still makes the runtime run the static constructor first,
        /// which loads the dataset.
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
        /// Reloads the Lua data first and then clears the cache, so objects built from the old data
        /// are not served; the return is Reload's flag, and the cache is cleared either way.
        /// </summary>
        public static bool Reload()
        {
            var result = UniLuax.LuaDatabase.sharedInstance.Reload(DBName);
            ClearCache();
            return result;
        }

        /// <summary>
        /// Clears first so Add never meets a key left from an earlier fill, then pushes the dataset
        /// table and walks it, reading each value at stack index -1 with ReadOne. Non-table values
        /// are skipped: 12 rows with one non-table value give 11. The saved Lua top is restored in
        /// finally even if ReadOne throws.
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
                            Database.Question data = ReadOne(query, id);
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
        /// The list is fetched once, using the sort and pred of that first call, and reused
        /// afterwards. With sort false the shared list itself is returned, so a caller's edits show
        /// in later calls. With sort true a copy is sorted, ascending by default or by pred.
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
        /// Returns null when the current query value is not a table. The question text comes from
        /// the field named by DBName, "question".
        /// </summary>
        private static Database.Question ReadOne(UniLuax.LuaDatabase.Query q, int id)
        {
            if (q.IsTable())
            {
                var data = new Database.Question();
                data.m_id = id;
                data.m_answer1 = q.RawGetString("answer1");
                data.m_answer2 = q.RawGetString("answer2");
                data.m_answer3 = q.RawGetString("answer3");
                data.m_answer4 = q.RawGetString("answer4");
                data.m_question = q.RawGetString(DBName);
                data.m_type = q.RawGetInt("type");

                return data;
            }
            return null;
        }

        /// <summary>
        /// Id 0 yields null without any lookup. On a cache miss the row is pushed onto the Lua
        /// stack; a non-table value is removed again so the stack is left as found. Misses are not
        /// cached, so asking again for a missing id repeats the Lua lookup.
        /// </summary>
        public static Database.Question Get(int id)
        {
            if (id == 0) return null;

            Database.Question result = null;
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
                Database.Question data = ReadOne(query, id);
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
