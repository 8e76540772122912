/*
 * Maps rows of the Lua dataset di_mixcost, each holding one integer besides its id, to cached
 * objects. Rows are kept in a DataCacheLit, so Sweep passes its force flag to that cache and
 * returns its count. Get checks the cache, else reads the row from the Lua stack through ReadOne
 * and adds it. CacheAll fills the cache in one pass, and Reload clears it after reloading.
 */
using System;
using System.Collections.Generic;
using UniLua;
using UniLuax;
using Common;
using Common.Collections.Generic.Lit;

namespace Database
{
	public class DiMixcost
	{
		const string DBName = "di_mixcost";
		
		private int m_id;
		private int m_di_mixcost;
		
		private static List<int> m_ids;
		
		private static DataCacheLit<int, DiMixcost> m_idCache;
		
		static DiMixcost()
		{
			m_ids = null;
			m_idCache = new DataCacheLit<int, DiMixcost>();
			if (LuaDatabase.sharedInstance.Load(DBName))
			{
				DBLoadedItems.MarkAutoLoaded(DBName, typeof(DiMixcost));
			}
		}

		public int id
		{
			get { return m_id; }
		}
		
		public int di_mixcost
		{
			get { return m_di_mixcost; }
		}
		
		//
		// Static Methods
		//
		public static string DbName
		{
			get { return DBName; }
		}
		
		public static DataCacheLit<int, DiMixcost> idCacheData
		{
			get { return m_idCache; }
		}
		
		public static void Touch() { }
		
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
			bool success = LuaDatabase.sharedInstance.Reload(DBName);
			ClearCache();
			return success;
		}
		
		/// <summary>
		/// Clears first, then reads each row from the top of the Lua stack at index -1. The saved
		/// top is restored in finally whatever happens.
		/// </summary>
		public static int CacheAll()
		{
			ClearCache();
			
			LuaDatabase db = LuaDatabase.sharedInstance;
			ILuaState L = db.GetLuaState();
			int oldtop = db.GetLuaTop();
			try
			{
				db.PushDataset(DBName);
				LuaDatabase.LuaTable_iForEach(L, delegate(ILuaState _L, int id)
				{
					using (LuaDatabase.Query q = db.CreateQuery(-1))
					{
						DiMixcost data = ReadOne(q, id);
						if (data != null)
							m_idCache.Add(id, data);
					}
				});
			}
			finally
			{
				db.SetLuaTop(oldtop);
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
			return m_idCache.Sweep(force);
		}
		
		/// <summary>
		/// The first call's result is kept in m_ids until ClearCache. With sort true a sorted copy
		/// is returned and the cached order is left alone. With sort false the cached list itself
		/// is returned.
		/// </summary>
		public static List<int> GetKeys(bool sort = false, Comparison<int> pred = null)
		{
			if (m_ids == null)
			{
				m_ids = LuaDatabase.sharedInstance.GetDatasetIKeys(DBName, sort, pred);
			}
			List<int> list = m_ids;
			if (sort)
			{
				int count = m_ids.Count;
				list = new List<int>(count);
				for (int i = 0; i < count; ++i)
				{
					list.Add(m_ids[i]);
				}
				if (pred == null)
					list.Sort();
				else
					list.Sort(pred);
			}
			return list;
		}
		
		/// <summary>
		/// Any value that is not a table yields null, which Get and CacheAll treat as no row.
		/// </summary>
		private static DiMixcost ReadOne(LuaDatabase.Query q, int id)
		{
			if (q.IsTable())
			{
				DiMixcost data = new DiMixcost();
				data.m_id = id;
				data.m_di_mixcost = q.RawGetInt("di_mixcost");
				return data;
			}
			else
			{
				return null;
			}
		}
		
		/// <summary>
		/// Id 0 returns null before any lookup. A pushed value that is not a table is removed from
		/// the Lua stack before null is returned.
		/// </summary>
		public static DiMixcost Get(int id)
		{
			if (id == 0) return null;
			
			DiMixcost data = null;
			if (m_idCache.TryGetValue(id, out data, true))
				return data;
			
			LuaDatabase db = LuaDatabase.sharedInstance;
			int ixVal = db.PushDatasetValue(DBName, id);
			ILuaState L = db.GetLuaState();
			if (!L.IsTable(ixVal))
			{
				L.Remove(ixVal);
				return null;
			}
			using (LuaDatabase.Query q = db.CreateQuery(ixVal))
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
