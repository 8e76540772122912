/*
 * Reads the Lua-table dataset "gemproperty" in two ways. Get and CacheAll treat each top-level int
 * key as a row, but ReadOne records only its id. GetEx treats each top-level key as a slot whose
 * subtable maps level numbers to rows, and builds records holding Target and five flattened
 * per-class property arrays. Get caches in a DataCacheLit, which also backs Sweep, while GetEx
 * caches whole slots in m_idCacheEx. Reload clears both caches through ClearCacheEx, but
 * ClearCache and CacheAll touch only the id cache.
 */
using System;
using System.Collections.Generic;
using UniLua;
using UniLuax;
using Common;

namespace Database
{
	public class Gemproperty
	{
		private const string DBName = "gemproperty";
		
		// Share between dataset of the same DB.
		private int m_id;
		private static List<int> m_ids = null;
		/// <summary>
		/// Holds the records from Get and CacheAll. Sweep delegates to it, and idCacheData exposes
		/// this same object.
		/// </summary>
		private static DataCacheLit<int, Gemproperty> m_idCache = new DataCacheLit<int, Gemproperty>();
		
		public int id
		{
			get { return m_id; }
		}
		
		public static string DbName
		{
			get { return DBName; }
		}
		
		public static DataCacheLit<int, Gemproperty> idCacheData
		{
			get { return m_idCache; }
		}

		static Gemproperty()
		{
			// Runs once, before the first static access. DBLoadedItems records the type only when
			// Load succeeds.
			if (LuaDatabase.sharedInstance.Load(DBName))
			{
				DBLoadedItems.MarkAutoLoaded(DBName, typeof(Gemproperty));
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
		/// 卸载数据。注意卸载后，任何针对 Gemproperty 数据的访问结果都是不确定的。 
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
			// ClearCacheEx is used here so that the per-slot records from GetEx are also dropped
			// after a reload.
			ClearCacheEx();
			return ret;
		}
		
		/// <summary> 
		/// 缓存所有记录，并覆盖以前已缓存的记录。 
		/// </summary> 
		public static int CacheAll()
		{
			// Only the id cache and key list are reset here. Slots already cached by GetEx are
			// kept.
			ClearCache();
			
			LuaDatabase db = LuaDatabase.sharedInstance;
			ILuaState lua = db.GetLuaState();
			// The restore in finally drops the pushed dataset even if a reader throws.
			int saveTop = db.GetLuaTop();
			try
			{
				db.PushDataset(DBName);
				LuaDatabase.LuaTable_iForEach(lua, delegate(ILuaState _L, int id)
				{
					using (LuaDatabase.Query query = db.CreateQuery(-1))
					{
						Gemproperty obj = ReadOne(query, id);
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

		/// <summary> 
		/// 扫描并清除引用计数不正确的对象。
		/// </summary> 
		public static int Sweep(bool force = false)
		{
			// Delegates to the DataCacheLit cache. Its return value is passed through unchanged.
			return m_idCache.Sweep(force);
		}

		/// <summary> 
		/// 枚举数据库主键。 
		/// </summary> 
		/// <returns> 
		/// 主键的 List 。 
		/// </returns> 
		public static List<int> GetKeys(bool sort = false, Comparison<int> pred = null)
		{
			// The first call after a clear fetches and keeps the keys. Unsorted calls return that
			// shared list, and sorted calls get a sorted copy.
			if (m_ids == null) m_ids = LuaDatabase.sharedInstance.GetDatasetIKeys(DBName, sort, pred);
			List<int> lst = m_ids;
			if (sort)
			{
				int len = m_ids.Count;
				lst = new List<int>(len);
				for (int i = 0; i < len; i++) lst.Add(m_ids[i]);
				if (pred == null) lst.Sort();
				else lst.Sort(pred);
			}
			return lst;
		}
		
		private static Gemproperty ReadOne(LuaDatabase.Query q, int id)
		{
			if (q.IsTable())
			{
				Gemproperty data = new Gemproperty();
				data.m_id = id;
				// Only the id is set, so records from Get and CacheAll carry the default Slot,
				// Level and Target and an empty Property.
				return data;
			}
			return null;
		}
		
		/// <summary> 
		/// 按 Key 获取数据。 
		/// </summary> 
		/// <returns>数据库中的记录，若记录存在。若记录不存在，或数据尚未加载，则返回null。</returns> 
		public static Gemproperty Get(int id)
		{
			// return default
			if (id == 0) return null;

			// Get from index
			Gemproperty data = null;
			if (m_idCache.TryGetValue(id, out data, true))
				return data;
			
			LuaDatabase db = LuaDatabase.sharedInstance;
			int luaTop = db.PushDatasetValue(DBName, id);
			ILuaState lua = db.GetLuaState();
			// A missing or non-table row is removed from the stack before null is returned.
			if (!lua.IsTable(luaTop)) { lua.Remove(luaTop); return null; }
			using (LuaDatabase.Query q = db.CreateQuery(luaTop))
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

		private int m_Slot;
		private int m_Level;
		private int m_Target;
		/// <summary>
		/// Filled only by ReadOneEx, with keys 1 Paladin, 2 Wizard, 3 Assassin, 4 SoulReaper and 5
		/// Mechanic. Each value is a flat float array or null.
		/// </summary>
		private Dictionary<int, float[]> m_property = new Dictionary<int, float[]>();
		public int Slot { get { return m_Slot; } }
		public int Level { get { return m_Level; } }
		public int Target { get { return m_Target; } }
		public Dictionary<int, float[]> Property { get { return m_property; } }

		/// <summary>
		/// Maps each slot to the records for all its levels, in the order GetTableIKeys returned
		/// them. Only ClearCacheEx empties it.
		/// </summary>
		static Dictionary<int, Gemproperty[]> m_idCacheEx = new Dictionary<int, Gemproperty[]>();

		/// <summary> 
		/// 清除所有缓存，包括复杂对象（DataTable等）的缓存。 
		/// </summary> 
		public static void ClearCacheEx()
		{
			ClearCache();
			m_idCacheEx.Clear();
		}

		/// <summary>
		/// Flattens a list of three-number entries into one array. For example, {{1, 0.5, 0}, {3,
		/// 10, 1}} gives [1, 0.5, 0, 3, 10, 1], with entry i at indices 3i to 3i+2.
		/// </summary>
		static float[] onLoadComplexFieldEx(DataTable data)
		{
			if (data != null)
			{
				int count = data.GetArrayCount();
				float[] ret = new float[count*3];
				for (int i=0; i<count; ++i)
				{
					DataTable tb = data.GetTable(i);
					// If any entry is missing or does not hold exactly three values, the whole
					// result is null, not a partial array.
					if (tb != null && tb.GetArrayCount() == 3)
					{
						ret[3 * i] = tb.Get<float>(0);
						ret[3 * i + 1] = tb.Get<float>(1);
						ret[3 * i + 2] = tb.Get<float>(2);
					}
					else
					{
						return null;
					}
				}
				return ret;
			}
			return null;
		}
		
		private static Gemproperty ReadOneEx(LuaDatabase.Query q, int slot, int level)
		{
			// Returns null for a null query or a non-table value, so a level without a row yields
			// no record.
			if (q != null && q.IsTable())
			{
				Gemproperty data = new Gemproperty();
				data.m_Slot = slot;
				data.m_Level = level;
				data.m_Target = q.GetInt("Target");
				// Each class array is loaded and flattened separately. An absent field gives null
				// under its key, while the other classes still load.
				data.m_property[1] = onLoadComplexFieldEx(Dataset.LoadArray("Paladin", q));
				data.m_property[2] = onLoadComplexFieldEx(Dataset.LoadArray("Wizard", q));
				data.m_property[3] = onLoadComplexFieldEx(Dataset.LoadArray("Assassin", q));
				data.m_property[4] = onLoadComplexFieldEx(Dataset.LoadArray("SoulReaper", q));
				data.m_property[5] = onLoadComplexFieldEx(Dataset.LoadArray("Mechanic", q));
				return data;
			}
			return null;
		}
		
		public static Gemproperty GetEx(int slot, int level)
		{
			// A slot or level of 0 is treated as "no record".
			if (slot == 0 || level == 0) return null;

			Gemproperty[] properties = null;
			// A cached slot is searched level by level. If the level is not found there, the whole
			// slot is reloaded from Lua below and replaces the cached array.
			if (m_idCacheEx.TryGetValue(slot, out properties))
			{
				for (int i = 0; i < properties.Length; ++i)
				{
					Gemproperty pro = properties[i];
					if (pro.Level == level) return pro;
				}
			}

			LuaDatabase db = LuaDatabase.sharedInstance;
			// Level keys come from the slot's subtable. For slot 3, the path is "gemproperty[3]".
			List<int> lvs = db.GetTableIKeys(string.Format("{0}[{1}]", DBName, slot));
			if (lvs != null)
			{
				Gemproperty[] pros = new Gemproperty[lvs.Count];
				for (int i=0; i<lvs.Count; ++i)
				{
					// Each level row is queried by path. Slot 3, level 2 gives
					// "gemproperty[3][2]". The query is disposed right after reading.
					using(LuaDatabase.Query query = db.CreateQuery(string.Format("{0}[{1}][{2}]", DBName, slot, lvs[i])))
					{
						pros[i] = ReadOneEx(query, slot, lvs[i]);
					}
				}

				// The slot array is cached before the requested level is searched, so a later call
				// for another level of this slot is served from cache.
				m_idCacheEx[slot] = pros;

				for (int i = 0; i < pros.Length; ++i) {
					Gemproperty pro = pros[i];
					if (pro.Level == level) return pro;
				}
			}

			// Reached when the slot has no subtable, or when no level in it matches.
			return null;
		}
	}
}
