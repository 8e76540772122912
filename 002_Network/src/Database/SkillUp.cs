/*
 * Reads the "skill_up" Lua dataset, where each id holds a table of rows keyed by level, into
 * SkillUp objects. It keeps two caches. Get and CacheAll fill m_idCache with objects that carry
 * only the id. GetById builds, per id, an array of per-level objects holding the level and the
 * money and item cost lists, and keeps it in m_idCacheEx; GetByIdAndLevel scans that array. Reload
 * goes through ClearCacheEx so both caches empty, while ClearCache alone and CacheAll leave the
 * per-level arrays in place.
 */
using System;
using System.Collections.Generic;
using Common;
using UniLua;
using UniLuax;
using Lit = Common.Collections.Generic.Lit;

namespace Database
{
    public class SkillUp
    {
        /////////////  DATABASE META INFO  ////////////////
        private const string DBName = "skill_up";
        /// <summary>
        /// Key list from the first GetKeys call after a clear; null means it is fetched again.
        /// </summary>
        static private List<int> m_ids = null;
        /// <summary>
        /// Id-only objects built by Get and CacheAll; emptied by ClearCache.
        /// </summary>
        static private Lit.Dictionary<int, SkillUp> m_idCache = new Lit.Dictionary<int, SkillUp>();
        /////////////  ////////////////  ////////////////


        /////////////  DATABASE FIELDS  ////////////////
        private int m_id;
        /// <summary>
        /// Set only by ReadOneEx from the level key; it stays 0 for objects from Get or CacheAll.
        /// </summary>
        private int m_level;
        /// <summary>
        /// Null unless the row's up_money field is a table; filled by onLoadComplexField_NeedMoney.
        /// </summary>
        private Database.Materialcost[] m_needMoney;
        private Database.Materialcost[] m_needItem;
        /// <summary>
        /// Per-level arrays by id, filled by GetById and emptied only by ClearCacheEx.
        /// </summary>
        private static Dictionary<int, SkillUp[]> m_idCacheEx = new Dictionary<int, SkillUp[]>();
        
        /////////////  ////////////////  ////////////////

        static SkillUp()
        {
            // Runs once, on first use of the type; the dataset is marked auto-loaded only when
            // Load succeeds.
            if (UniLuax.LuaDatabase.sharedInstance.Load(DBName))
            {
                DBLoadedItems.MarkAutoLoaded(DBName, typeof(SkillUp));
            }
        }


        /////////////  FIELDS GET  ////////////////
        public int id
        {
            get { return m_id; }
        }

        public static string DbName
        {
            get { return DBName; }
        }
        /////////////  ////////////////  ////////////////


        // 访问缓存的数据
        static public Lit.Dictionary<int, SkillUp> idCacheData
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
            // This clears both the id-only row cache and the arrays cached by GetById.
            ClearCacheEx();
            return r;
        }

        // 预先缓存数据表里的所有记录（如果之前已缓存过的数据将会被重载）
        static public int CacheAll()
        {
            // ClearCache leaves m_idCacheEx untouched, so arrays built by GetById survive a
            // CacheAll.
            ClearCache();
            LuaDatabase db = LuaDatabase.sharedInstance;
            ILuaState l = db.GetLuaState();
            // The saved top lets the finally block pop the dataset and any leftovers, even if a
            // read throws.
            int oldTop = db.GetLuaTop();
            try
            {
                db.PushDataset(DBName);
                LuaDatabase.LuaTable_iForEach(l, (_L, id) =>
                    {
                        // Index -1 is the current entry's value; non-table values are skipped.
                        using (LuaDatabase.Query q = db.CreateQuery(-1))
                        {
                            SkillUp data = ReadOne(q, id);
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
            // Unsorted calls share the cached list itself. Sorted calls get a sorted copy: a
            // cached [4, 1, 3] gives a new [1, 3, 4] and the cache keeps [4, 1, 3].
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
        static private SkillUp ReadOne(LuaDatabase.Query q, int id)
        {
            // Only the id is set here. Level and the cost arrays keep their defaults, 0 and null,
            // so those values come only from GetById or GetByIdAndLevel.
            if (q.IsTable())
            {
                SkillUp data = new SkillUp();
                data.m_id = id;
                return data;
            }
            return null;
        }
        /////////////  ////////////////  ////////////////

        /////////////  PUBLIC API GEN1  ////////////////
        // 行读取接口(使用整数ID)
        public static SkillUp Get(int id)
        {
            // Id 0 counts as absent and is never looked up or cached.
            if (id == 0)
            {
                return null;
            }
            SkillUp data = null;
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
                    m_idCache.Add(id, data);
                    return data;
                }
            }
            return null;
        }
        /////////////  ////////////////  ////////////////

        /////////////  PUBLIC API GEN2  ////////////////
        public int Level{
            get{ return m_level; }
        }

        public Database.Materialcost[] NeedMoney
        {
            get { return m_needMoney; }
        }
        public Database.Materialcost[] NeedItem
        {
            get { return m_needItem; }
        }
        
        public static SkillUp[] GetById(int id)
        {
            if (id == 0)
            {
                return null;
            }
            SkillUp[] array = null;
            // A cached array is returned as is, and every caller shares it.
            if (m_idCacheEx.TryGetValue(id, out array))
            {
                return array;
            }

            LuaDatabase db = LuaDatabase.sharedInstance;

            // The path string indexes the dataset by id. For id 7 the level keys come from
            // "skill_up[7]", and a level key 3 is then queried as "skill_up[7][3]". Keys are used
            // in the order returned, since sort is false.
            List<int> levels = db.GetTableIKeys(string.Format("{0}[{1}]", DBName, id), false, null);
            // When no key list comes back, nothing is cached and null is returned, so the next
            // call tries the lookup again.
            if (levels != null){
                array = new SkillUp[levels.Count];
                for (int i = 0; i < levels.Count; ++i)
                {
                    using (LuaDatabase.Query q = db.CreateQuery(string.Format("{0}[{1}][{2}]", DBName, id, levels[i])))
                    {
                        // A level entry that is not a table leaves a null slot, so the array
                        // length always equals the key count.
                        array[i] = ReadOneEx(q, id, levels[i]);
                    }
                }
                m_idCacheEx[id] = array;
            }
            return array;
        }

        public static SkillUp GetByIdAndLevel(int id, int level)
        {
            if (id == 0)
            {
                return null;
            }
            SkillUp[] array = GetById(id);
            if (array != null){
                for (int i = 0; i < array.Length; ++i)
                {
                    // Null slots are skipped and the first matching level in key order wins; null
                    // means the level or the whole id is absent.
                    if (array[i] != null && array[i].Level == level)
                        return array[i];
                }
            }
            return null;
        }

        static private SkillUp ReadOneEx(LuaDatabase.Query q, int id, int level)
        {
            if (q.IsTable())
            {
                SkillUp data = new SkillUp();
                data.m_id = id;
                data.m_level = level;
                // Both helpers reset the stack top to its value on entry, so the second field read
                // starts from the same stack state as the first.
                onLoadComplexField_NeedMoney(data, q);
                onLoadComplexField_NeedItem(data, q);
                return data;
            }
            return null;
        }
        
	    
        static public void ClearCacheEx()
        {
            // The id rows and key list are cleared first, then the per-level arrays.
            ClearCache();
            m_idCacheEx.Clear();
        }

		static private void onLoadComplexField_NeedMoney(SkillUp data, LuaDatabase.Query q)
		{
			ILuaState L = q.LuaState;
			
			// The saved top drops the field pushed by GetField, and anything ReadLuaArray leaves,
			// in finally, even if a conversion throws.
			int oldtop  = L.GetTop();
			try
			{
			q.GetField("up_money");
			
			// A missing or non-table up_money leaves m_needMoney null rather than an empty array.
			if (L.IsTable(-1)){
				
				DataTable d = new DataTable();
				Dataset.ReadLuaArray(L, d);
				data.m_needMoney = new Database.Materialcost[d.GetArrayCount()];
				for (int i = 0; i < d.GetArrayCount(); i++){
					data.m_needMoney[i] = new Database.Materialcost();
					// Each element is a two-entry array read by position and converted with
					// ToInteger: {{1, 500}} gives one Materialcost with id 1 and needNum 500.
					DataTable pair = d.GetValue(i).ToTable();
					data.m_needMoney[i].id = pair.GetValue(0).ToInteger();
					data.m_needMoney[i].needNum = pair.GetValue(1).ToInteger();
				}
			}

			}finally{L.SetTop(oldtop);}
		}
		static private void onLoadComplexField_NeedItem(SkillUp data, LuaDatabase.Query q)
		{
			ILuaState L = q.LuaState;
			
			int oldtop  = L.GetTop();
			try
			{
			q.GetField("up_item");
			
			// Same shape and stack handling as the money list, read from up_item; a non-table
			// value leaves m_needItem null.
			if (L.IsTable(-1)){
				
				DataTable d = new DataTable();
				Dataset.ReadLuaArray(L, d);
				data.m_needItem = new Database.Materialcost[d.GetArrayCount()];
				for (int i = 0; i < d.GetArrayCount(); i++){
					data.m_needItem[i] = new Database.Materialcost();
					DataTable pair = d.GetValue(i).ToTable();
					data.m_needItem[i].id = pair.GetValue(0).ToInteger();
					data.m_needItem[i].needNum = pair.GetValue(1).ToInteger();
				}
			}

			}finally{L.SetTop(oldtop);}
		}
        /////////////  ////////////////  ////////////////
    }
}
