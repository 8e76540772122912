/*
 * Reads rows of the "skill_effect" Lua dataset into read-only SkillEffect objects keyed by integer
 * id. Each row carries a chance, condition, target and type, six numeric parameters and a
 * UTF-8-decoded skill name. The static constructor loads the dataset on first use. Get builds rows
 * on demand and CacheAll fills the cache in one pass, both through ReadOne into m_idCache. GetKeys
 * keeps the key list in m_ids, and ClearCache or Reload drop both caches so later reads see the
 * current dataset.
 */
using System;
using System.Collections.Generic;
using Common;
using UniLua;
using UniLuax;
using Lit = Common.Collections.Generic.Lit;

namespace Database
{
    public class SkillEffect
    {
        /////////////  DATABASE META INFO  ////////////////
        private const string DBName = "skill_effect";
        /// <summary>
        /// Key list from the first GetKeys call after a clear; null forces a fresh fetch.
        /// </summary>
        static private List<int> m_ids = null;
        /// <summary>
        /// Built rows by id; filled by Get and CacheAll and emptied by ClearCache.
        /// </summary>
        static private Lit.Dictionary<int, SkillEffect> m_idCache = new Lit.Dictionary<int, SkillEffect>();
        /////////////  ////////////////  ////////////////


/////////////  DATABASE FIELDS  ////////////////
        private int m_id;
		private float m_EffectChance;
		private int m_Effectcondition;
		private int m_EffectTarget;
		private int m_EffectType;
		private float m_Param1;
		private float m_Param2;
		private float m_Param3;
		private int m_Param4;
		private int m_Param5;
		private int m_Param6;
	/// <summary>
	/// Starts as an empty string; ReadOne overwrites it with the decoded SkillName column.
	/// </summary>
	private string m_SkillName = string.Empty;
/////////////  ////////////////  ////////////////



        static SkillEffect()
        {
            // Runs once, on first use of the type; the dataset is marked auto-loaded only when
            // Load succeeds.
            if (UniLuax.LuaDatabase.sharedInstance.Load(DBName))
            {
                DBLoadedItems.MarkAutoLoaded(DBName, typeof(SkillEffect));
            }
        }


        /////////////  FIELDS GET  ////////////////
        public int id
        {
            get { return m_id; }
        }
		public float EffectChance
        {
            get { return m_EffectChance; }
        }
		public int Effectcondition
        {
            get { return m_Effectcondition; }
        }
		public int EffectTarget
        {
            get { return m_EffectTarget; }
        }
		public int EffectType
        {
            get { return m_EffectType; }
        }
		public float Param1
        {
            get { return m_Param1; }
        }
		public float Param2
        {
            get { return m_Param2; }
        }
		public float Param3
        {
            get { return m_Param3; }
        }
		public int Param4
        {
            get { return m_Param4; }
        }
		public int Param5
        {
            get { return m_Param5; }
        }
		public int Param6
        {
            get { return m_Param6; }
        }
		public string SkillName
        {
            get { return m_SkillName; }
        }

        public static string DbName
        {
            get { return DBName; }
        }
        /////////////  ////////////////  ////////////////


        // 访问缓存的数据
        static public Lit.Dictionary<int, SkillEffect> idCacheData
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
		// Clearing happens whatever Reload returns, so objects built from the old data are not
		// returned afterwards.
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
            // iteration, even when a read throws.
            int oldTop = db.GetLuaTop();
            try
            {
                db.PushDataset(DBName);
                LuaDatabase.LuaTable_iForEach(l, (_L, id) =>
                    {
                        // Index -1 is the current entry's value; a non-table value gives null from
                        // ReadOne and is not cached.
                        using (LuaDatabase.Query q = db.CreateQuery(-1))
                        {
                            SkillEffect data = ReadOne(q, id);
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
                // Built with the first caller's sort and pred; later calls reuse this list
                // regardless of their arguments.
                m_ids = LuaDatabase.sharedInstance.GetDatasetIKeys(DBName, sort, pred);
            }
            List<int> ret = m_ids;
            // Unsorted calls get the cached list itself, so edits to it change the cache. Sorted
            // calls get a sorted copy: a cached [8, 3, 5] yields a new [3, 5, 8] and the cache
            // keeps [8, 3, 5].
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
        static private SkillEffect ReadOne(LuaDatabase.Query q, int id)
        {
            if (q.IsTable())
            {
                SkillEffect data = new SkillEffect();
                data.m_id = id;
                        // EffectChance and Param1 to Param3 are read as floats; Effectcondition,
                        // EffectTarget, EffectType and Param4 to Param6 are read as integers. Lua
                        // table keys are case-sensitive, so each column name must match its string
                        // exactly.
                        data.m_EffectChance = q.RawGetFloat("EffectChance");
                        data.m_Effectcondition = q.RawGetInt("Effectcondition");
                        data.m_EffectTarget = q.RawGetInt("EffectTarget");
                        data.m_EffectType = q.RawGetInt("EffectType");
                        data.m_Param1 = q.RawGetFloat("Param1");
                        data.m_Param2 = q.RawGetFloat("Param2");
                        data.m_Param3 = q.RawGetFloat("Param3");
                        data.m_Param4 = q.RawGetInt("Param4");
                        data.m_Param5 = q.RawGetInt("Param5");
                        data.m_Param6 = q.RawGetInt("Param6");
                        // The raw string is passed through UTF-8 decoding before it is stored.
                        data.m_SkillName = Dataset.DecodeFromUtf8(q.RawGetString("SkillName"));
                return data;
            }
            return null;
        }
/////////////  ////////////////  ////////////////

/////////////  PUBLIC API GEN1  ////////////////
        // 行读取接口(使用整数ID)
        public static SkillEffect Get(int id)
        {
            // There is no id-0 guard here; id 0 goes through the cache and the dataset lookup like
            // any other key.
            SkillEffect data = null;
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
                    // Only table rows are cached; an id that is missing is looked up again on each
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
