/*
 * Turns the Lua-table dataset "gembox_info" into typed records keyed by int id, each holding
 * gem_black, gem_show and gem_type read straight from the row. The static constructor loads the
 * dataset. Get reads one row on demand and caches it, and CacheAll fills the same static cache
 * from every row, both through ReadOne. Reload and ClearCache empty that cache and the key list,
 * so later reads return to the Lua data.
 */
using System;
using UniLua;
using UniLuax;
using Common;
using Common.Collections.Generic.Lit;

namespace Database
{
	public class GemboxInfo
	{
		private const string DBName = "gembox_info";
		
		// Share between dataset of the same DB.
		private int m_id;
		private static System.Collections.Generic.List<int> m_ids = null;
		/// <summary>
		/// Holds every record built by Get or CacheAll, keyed by id. idCacheData exposes this same
		/// object.
		/// </summary>
		private static Dictionary<int, GemboxInfo> m_idCache = new Dictionary<int, GemboxInfo>();
		
		public int id
		{
			get { return m_id; }
		}
		
		public static string DbName
		{
			get { return DBName; }
		}
		
		public static Dictionary<int, GemboxInfo> idCacheData
		{
			get { return m_idCache; }
		}

		static GemboxInfo()
		{
			// Runs once, before the first static access. DBLoadedItems records the type only when
			// Load succeeds.
			if (LuaDatabase.sharedInstance.Load(DBName))
			{
				DBLoadedItems.MarkAutoLoaded(DBName, typeof(GemboxInfo));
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
		/// 卸载数据。注意卸载后，任何针对 GemboxInfo 数据的访问结果都是不确定的。 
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
			bool ret = LuaDatabase.sharedInstance.Reload(DBName);
			// Clearing happens even if Reload fails, so no stale records remain.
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
			// The stack top is restored in finally, dropping the pushed dataset even when a reader
			// throws.
			int saveTop = db.GetLuaTop();
			try
			{
				db.PushDataset(DBName);
				LuaDatabase.LuaTable_iForEach(lua, delegate(ILuaState _L, int id)
				{
					using (LuaDatabase.Query query = db.CreateQuery(-1))
					{
						GemboxInfo obj = ReadOne(query, id);
						// Values that are not tables are skipped, so the count can be lower than
						// the number of keys.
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
			// The first call after a clear fetches and keeps the keys. Unsorted calls return that
			// shared list.
			if (m_ids == null) m_ids = LuaDatabase.sharedInstance.GetDatasetIKeys(DBName, sort, pred);
			System.Collections.Generic.List<int> lst = m_ids;
			// Sorting works on a copy, so the cached list keeps its fetched order.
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
		
		private static GemboxInfo ReadOne(LuaDatabase.Query q, int id)
		{
			if (q.IsTable())
			{
				GemboxInfo data = new GemboxInfo();
				data.m_id = id;
				// gem_black is stored exactly as RawGetString returns it, with no decoding step.
				// The other two columns are plain ints.
				data.m_gem_black = q.RawGetString("gem_black");
				data.m_gem_show = q.RawGetInt("gem_show");
				data.m_gem_type = q.RawGetInt("gem_type");
				return data;
			}
			return null;
		}
		
		/// <summary> 
		/// 按 Key 获取数据。 
		/// </summary> 
		/// <returns>数据库中的记录，若记录存在。若记录不存在，或数据尚未加载，则返回null。</returns> 
		public static GemboxInfo Get(int id)
		{
			// return default
			if (id == 0) return null;

			// Get from index
			GemboxInfo data = null;
			// A cache hit returns the shared instance without touching Lua.
			if (m_idCache.TryGetValue(id, out data))
				return data;
			
			LuaDatabase db = LuaDatabase.sharedInstance;
			int luaTop = db.PushDatasetValue(DBName, id);
			ILuaState lua = db.GetLuaState();
			// A missing or non-table row is popped from the stack before null is returned.
			if (!lua.IsTable(luaTop)) { lua.Remove(luaTop); return null; }
			using (LuaDatabase.Query q = db.CreateQuery(luaTop))
			{
				data = ReadOne(q, id);
				if (data != null)
				{
					// Only rows that ReadOne turned into records are cached. Lookups that fail go
					// back to Lua every time.
					m_idCache.Add(id, data);
					return data;
				}
			}
			return null;
		}

		private string m_gem_black = string.Empty;
		private int m_gem_show;
		private int m_gem_type;
		public string gem_black { get { return m_gem_black; } }
		public int gem_show { get { return m_gem_show; } }
		public int gem_type { get { return m_gem_type; } }
	}
}
