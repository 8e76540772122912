/*
 * Maps the Lua dataset "itemCDandCount" to rows that hold only an id and one integer value. It
 * uses the same pattern as Item: Get checks a static per-id cache and otherwise reads the row from
 * LuaDatabase.sharedInstance through ReadOne, while CacheAll fills that cache from the whole
 * dataset. Reload and ClearCache drop both the row cache and the shared key list. Unlike Item,
 * ReadOne runs no extra hook after the value column.
 */
using System;
using Common.Collections.Generic.Lit;
using Common;
using UniLua;
using UniLuax;
using System.Collections.Generic;

namespace Database
{
	public partial class ItemCDandCount
	{
		private const string DBName = "itemCDandCount";
		
		private int m_id;
		
		private int m_value;
		
		/// <summary>
		/// Holds the key list fetched on the first GetKeys call, with that call's sort settings; it
		/// stays until ClearCache resets it.
		/// </summary>
		private static List<int> m_ids = null;
		private static Common.Collections.Generic.Lit.Dictionary<int, ItemCDandCount> m_idCache = new Common.Collections.Generic.Lit.Dictionary<int, ItemCDandCount>();
		
		static ItemCDandCount()
		{
			if (LuaDatabase.sharedInstance.Load(DBName))
			{
				DBLoadedItems.MarkAutoLoaded(DBName, typeof(ItemCDandCount));
			}
		}
		
		public int id { get { return m_id; } }
		public int value { get { return m_value; } }
		public static string DbName { get { return DBName; } }
		public static Common.Collections.Generic.Lit.Dictionary<int, ItemCDandCount> idCacheData { get { return m_idCache; } }
		
		public static void Touch() {}
		
		public static bool EnsureLoaded()
		{
			return LuaDatabase.sharedInstance.Load(DBName);
		}
		
		public static bool Load()
		{
			return LuaDatabase.sharedInstance.Load(DBName);
		}
		
		public static bool IsLoaded()
		{
			return LuaDatabase.sharedInstance.IsLoaded(DBName);
		}
		
		public static bool Unload()
		{
			return LuaDatabase.sharedInstance.Unload(DBName);
		}
		
		public static bool Reload()
		{
			var a = LuaDatabase.sharedInstance.Reload(DBName);
			ClearCache();
			return a;
		}
		
		/// <summary>
		/// Empties the cache, adds every table-valued entry and restores the Lua stack top in the
		/// finally block; it returns how many rows were cached.
		/// </summary>
		public static int CacheAll()
		{
			ClearCache();
			var db = LuaDatabase.sharedInstance;
			var lua = db.GetLuaState();
			int top = db.GetLuaTop();
			try
			{
				db.PushDataset(DBName);
				LuaDatabase.LuaTable_iForEach(lua, (_L, id) => {
					using (var q = db.CreateQuery())
					{
						ItemCDandCount data = ReadOne(q, id);
						if (data != null) m_idCache.Add(id, data);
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
			return 0;
		}
		
		/// <summary>
		/// Without sort it returns the shared cached list; with sort it returns a sorted copy and
		/// leaves the cached list as it is.
		/// </summary>
		public static System.Collections.Generic.List<int> GetKeys(bool sort = false, Comparison<int> pred = null)
		{
			if (m_ids == null)
			{
				m_ids = LuaDatabase.sharedInstance.GetDatasetIKeys(DBName, sort, pred);
			}
			System.Collections.Generic.List<int> ids = m_ids;
			if (sort)
			{
				int cnt = m_ids.Count;
				ids = new System.Collections.Generic.List<int>(cnt);
				for (int i = 0; i < cnt; i++)
				{
					ids.Add(m_ids[i]);
				}
				if (pred == null)
					ids.Sort();
				else
					ids.Sort(pred);
			}

			return ids;
		}
		
		/// <summary>
		/// Returns null unless the query points at a table; otherwise only the "value" column is
		/// read.
		/// </summary>
		static ItemCDandCount ReadOne(LuaDatabase.Query q, int id)
		{
			if (q.IsTable())
			{
				var data = new ItemCDandCount();
				data.m_id = id;
				data.m_value = q.RawGetInt("value");
				return data;
			}
			return null;
		}
		
		public static ItemCDandCount Get(int id)
		{
			// Id 0 means no entry and yields null at once.
			if (id == 0) return null;
			ItemCDandCount data = null;
			if (m_idCache.TryGetValue(id, out data)) return data;
			var db = LuaDatabase.sharedInstance;
			int objIndex = db.PushDatasetValue(DBName, id);
			var lua = db.GetLuaState();
			// The pushed non-table value is removed so the stack is left as it was before the
			// call.
			if (!lua.IsTable(objIndex))
			{
				lua.Remove(objIndex);
				return null;
			}
			using (var q = db.CreateQuery(objIndex))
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
	}
}
