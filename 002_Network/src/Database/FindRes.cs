/*
 * Turns the Lua-table dataset "find_res" into typed records keyed by int id. ReadOne copies ten
 * columns straight from the row and then calls the hook that FindResEx wires to
 * LoadComplextype_number to fill the type_number table. The static constructor loads the dataset.
 * Get reads a single row on demand and caches it, and CacheAll reads every row into the same
 * static cache. Reload and ClearCache drop both the record cache and the key list, so later reads
 * go back to the Lua data.
 */
using System;
using UniLua;
using UniLuax;
using Common;
using Common.Collections.Generic.Lit;

namespace Database
{
	public class FindRes
	{
		private const string DBName = "find_res";
		
		// Share between dataset of the same DB.
		private int m_id;
		private static System.Collections.Generic.List<int> m_ids = null;
		/// <summary>
		/// Holds every record built by Get or CacheAll, keyed by id. idCacheData exposes this same
		/// object, so changes made through it affect Get.
		/// </summary>
		private static Dictionary<int, FindRes> m_idCache = new Dictionary<int, FindRes>();
		
		public int id
		{
			get { return m_id; }
		}
		
		public static string DbName
		{
			get { return DBName; }
		}
		
		public static Dictionary<int, FindRes> idCacheData
		{
			get { return m_idCache; }
		}

		/// <summary>
		/// Runs once, before the first use of any static member. Touch exists only to trigger it,
		/// and DBLoadedItems is told only when Load succeeds.
		/// </summary>
		static FindRes()
		{
			if (LuaDatabase.sharedInstance.Load(DBName))
			{
				DBLoadedItems.MarkAutoLoaded(DBName, typeof(FindRes));
			}
		}
		
		/// <summary> 
		/// 触发静态构造器的执行，对于LuaTable数据库，预载默认设置。 
		/// </summary> 
		public static void Touch() {}
		
		/// <summary>
		/// 确保载入，若已载入，则什么也不做；否则载入。
		/// </summary>
		/// <returns>true表示载入成功，false表示载入失败。</returns>
        public static bool EnsureLoaded()
		{
			return LuaDatabase.sharedInstance.Load(DBName);
		}
		
		/// <summary> 
		/// 载入数据。
		/// </summary> 
		/// <returns>true表示载入成功，false表示载入失败。</returns>
		public static bool Load()
		{
			return LuaDatabase.sharedInstance.Load(DBName);
		}
		
		/// <summary> 
		/// 是否已载入数据。 
		/// </summary> 
		/// <returns>true表示数据已载入，false表示数据尚未载入。</returns> 
		public static bool IsLoaded()
		{
			return LuaDatabase.sharedInstance.IsLoaded(DBName);
		}
		
		/// <summary> 
		/// 卸载数据。注意卸载后，任何针对 FindRes 数据的访问结果都是不确定的。 
		/// </summary> 
		/// <returns>true表示数据已载入并成功卸载，false表示数据尚未载入。</returns> 
		public static bool Unload()
		{
			return LuaDatabase.sharedInstance.Unload(DBName);
		}
		
		/// <summary> 
		/// 从硬盘重新载入数据。 
		/// </summary> 
		/// <returns>true表示载入成功，false表示载入失败。数据未载入、文件不存在都会返回失败</returns> 
		public static bool Reload()
		{
			// The caches are cleared even when Reload fails, so no record built from the old data
			// survives.
			bool ret = LuaDatabase.sharedInstance.Reload(DBName);
			ClearCache();
			return ret;
		}
		
		/// <summary> 
		/// 缓存所有记录，并覆盖以前已缓存的记录。 
		/// </summary> 
		public static int CacheAll()
		{
			ClearCache();
			
			LuaDatabase db = LuaDatabase.sharedInstance;
			ILuaState lua = db.GetLuaState();
			// The saved top is restored in finally, which pops the dataset pushed below along with
			// anything a reader left on the stack.
			int saveTop = db.GetLuaTop();
			try
			{
				db.PushDataset(DBName);
				LuaDatabase.LuaTable_iForEach(lua, delegate(ILuaState _L, int id)
				{
					using (LuaDatabase.Query query = db.CreateQuery(-1))
					{
						FindRes obj = ReadOne(query, id);
						// Values that are not tables are skipped, so the count returned below can
						// be lower than the number of keys.
						if (obj != null)
							m_idCache.Add(id, obj);
					}
				});
			}
			finally
			{
				db.SetLuaTop(saveTop);
			}
			
			return m_idCache.Count;
		}

		/// <summary> 
		/// 清除所有缓存，但不清除复杂对象（DataTable等）的缓存。 
		/// </summary> 
		public static void ClearCache()
		{
			// The records and the key list are reset together, so both are rebuilt from the
			// current data.
			m_idCache.Clear();
			m_ids = null;
		}

		public static int Sweep(bool force = false)
		{
			// Reports zero swept entries and leaves the cache untouched.
			return 0;
		}

		/// <summary> 
		/// 枚举数据库主键。 
		/// </summary> 
		/// <returns> 
		/// 主键的 List 。 
		/// </returns> 
		public static System.Collections.Generic.List<int> GetKeys(bool sort = false, Comparison<int> pred = null)
		{
			// Keys are fetched once per clear, using the first caller's sort and pred. Unsorted
			// calls receive the shared cached list itself.
			if (m_ids == null) m_ids = LuaDatabase.sharedInstance.GetDatasetIKeys(DBName, sort, pred);
			System.Collections.Generic.List<int> lst = m_ids;
			// A sorted request copies the list before sorting, so the cached order is never
			// changed. For example, cached [7, 3] returns a new [3, 7].
			if (sort)
			{
				int len = m_ids.Count;
				lst = new System.Collections.Generic.List<int>(len);
				for (int i = 0; i < len; i++) lst.Add(m_ids[i]);
				if (pred == null) lst.Sort();
				else lst.Sort(pred);
			}
			return lst;
		}
		
		private static FindRes ReadOne(LuaDatabase.Query q, int id)
		{
			if (q.IsTable())
			{
				FindRes data = new FindRes();
				data.m_id = id;
				data.m_ac_id = q.RawGetInt("ac_id");
				data.m_Diamonds_find = q.RawGetInt("Diamonds_find");
				data.m_ext_item = q.RawGetInt("ext_item");
				data.m_lvl_e = q.RawGetInt("lvl_e");
				data.m_lvl_s = q.RawGetInt("lvl_s");
				data.m_max_times = q.RawGetInt("max_times");
				// name is the only column passed through DecodeFromUtf8. The int columns are
				// stored exactly as RawGetInt returns them.
				data.m_name = Database.Dataset.DecodeFromUtf8(q.RawGetString("name"));
				data.m_open_level = q.RawGetInt("open_level");
				data.m_reward_exp = q.RawGetInt("reward_exp");
				data.m_use_diamond = q.RawGetInt("use_diamond");
				// type_number is filled last, and only when the hook is set. Otherwise it stays
				// null.
				if (FindResEx.onLoadComplexField_type_number != null) FindResEx.onLoadComplexField_type_number(data, q);
				return data;
			}
			return null;
		}
		
		/// <summary> 
		/// 按 Key 获取数据。 
		/// </summary> 
		/// <returns>数据库中的记录，若记录存在。若记录不存在，或数据尚未加载，则返回null。</returns> 
		public static FindRes Get(int id)
		{
			// return default
			if (id == 0) return null;

			// Get from index
			FindRes data = null;
			// A cache hit returns the instance already handed out, so callers share records.
			if (m_idCache.TryGetValue(id, out data))
				return data;
			
			LuaDatabase db = LuaDatabase.sharedInstance;
			int luaTop = db.PushDatasetValue(DBName, id);
			ILuaState lua = db.GetLuaState();
			// When the id has no table row, the pushed value is removed before returning null,
			// which keeps the shared Lua stack balanced.
			if (!lua.IsTable(luaTop)) { lua.Remove(luaTop); return null; }
			using (LuaDatabase.Query q = db.CreateQuery(luaTop))
			{
				data = ReadOne(q, id);
				if (data != null)
				{
					// Only rows that ReadOne turned into records are cached, so a failed lookup is
					// retried against Lua every time.
					m_idCache.Add(id, data);
					return data;
				}
			}
			return null;
		}

		private string m_name = string.Empty;
		private int m_ac_id;
		private int m_Diamonds_find;
		private int m_ext_item;
		private int m_lvl_e;
		private int m_lvl_s;
		private int m_max_times;
		private int m_open_level;
		private int m_reward_exp;
		private int m_use_diamond;

		private DataTable m_type_number;
		public int ac_id { get { return m_ac_id; } }
		public int Diamonds_find { get { return m_Diamonds_find; } }
		public int ext_item { get { return m_ext_item; } }
		public int lvl_e { get { return m_lvl_e; } }
		public int lvl_s { get { return m_lvl_s; } }
		public int max_times { get { return m_max_times; } }
		public string name { get { return m_name; } }
		public int open_level { get { return m_open_level; } }
		public int reward_exp { get { return m_reward_exp; } }
		public int use_diamond { get { return m_use_diamond; } }
		public DataTable type_number { get { return m_type_number; } }
		
		/// <summary>
		/// Target of FindResEx's hook. It stores the "type_number" array as a DataTable through
		/// Dataset.LoadArray and does not interpret its contents.
		/// </summary>
		public static void LoadComplextype_number(FindRes data, LuaDatabase.Query q)
		{
			data.m_type_number = Dataset.LoadArray("type_number", q);
		}
	}
	public class FindResEx
	{
		public delegate void LoadComplexField(FindRes data, LuaDatabase.Query q);
		static LoadComplexField OnLoadComplexField_type_number;
		
		public static LoadComplexField onLoadComplexField_type_number { get { return OnLoadComplexField_type_number; } }
		
		/// <summary>
		/// Wires the hook on first access, before ReadOne can call it.
		/// </summary>
		static FindResEx()
		{
			OnLoadComplexField_type_number = FindRes.LoadComplextype_number;
		}
	}
}
