/*
 * Wraps the "drop_package" dataset of the shared LuaDatabase as read-only DropPackage records
 * keyed by integer id. The static constructor loads the data on first use. Get and CacheAll build
 * records through ReadOne and store them in a DataCacheLit. Reload and ClearCache empty that cache
 * and the cached key list, and Sweep hands its force flag straight to the cache.
 */
using System;
using System.Collections.Generic;
using UniLuax;
using UniLua;	
using Common;

namespace Database
{
	public class DropPackage
	{
		private const string DBName = "drop_package";

		private int m_id;
		private int m_itemId;
		private int m_max;
		private int m_min;
		private int m_packageId;
		private int m_weight;

		static private List<int> m_ids = null;
		/// <summary>
		/// Record cache shared by Get and CacheAll; Sweep and ClearCache act on it, and Get passes
		/// an extra true flag to its TryGetValue.
		/// </summary>
		static private DataCacheLit<int, DropPackage> m_idCache = new DataCacheLit<int, DropPackage>();

		// <wrap class{drop_package}
		static DropPackage()
		{
			if (LuaDatabase.sharedInstance.Load(DBName))
			{
				DBLoadedItems.MarkAutoLoaded(DBName, typeof(DropPackage));
			}
		}

		public int id
		{
			get
			{
				return m_id;
			}
		}

		public int itemId
		{
			get
			{
				return m_itemId;
			}
		}

		public int max
		{
			get
			{
				return m_max;
			}
		}

		public int min
		{
			get
			{
				return m_min;
			}
		}

		public int packageId
		{
			get
			{
				return m_packageId;
			}
		}

		public int weight
		{
			get
			{
				return m_weight;
			}
		}

		static public string DbName
		{
			get
			{
				return DropPackage.DBName;
			}
		}

		static public DataCacheLit<int, DropPackage> idCacheData
		{
			get
			{
				return DropPackage.m_idCache;
			}
		}

		static public void Touch(){}

		static public bool EnsureLoaded()
		{
			return LuaDatabase.sharedInstance.Load(DBName);
		}

		static public bool Load()
		{
			return LuaDatabase.sharedInstance.Load(DBName);
		}

		static public bool IsLoaded()
		{
			return LuaDatabase.sharedInstance.IsLoaded(DBName);
		}

		static public bool Unload()
		{
			return LuaDatabase.sharedInstance.Unload(DBName);
		}

		static public bool Reload()
		{
			bool result = LuaDatabase.sharedInstance.Reload(DBName);
			// Clearing after the reload keeps Get from returning records built from the old rows.
			ClearCache();
			return result;
		}

		static public int CacheAll()
		{
			ClearCache();

			LuaDatabase db = LuaDatabase.sharedInstance;
			ILuaState state = db.GetLuaState();
			// The saved stack height is restored in finally, which pops the pushed dataset even
			// when reading a row throws.
			int top = db.GetLuaTop();
			try
			{
				db.PushDataset(DBName);
				LuaDatabase.LuaTable_iForEach(state, delegate(ILuaState _L, int id)
				{
					// Index -1, the Lua stack top, is read as this id's row; non-table rows
					// produce null and are not cached.
					using (LuaDatabase.Query q = db.CreateQuery(-1))
					{
						DropPackage item = ReadOne(q, id);
						if (item != null)
						{
							m_idCache.Add(id,item);
						}
					}
				});
			}
			finally
			{
				db.SetLuaTop(top);
			}

			return DropPackage.m_idCache.Count;
		}

		static public void ClearCache()
		{
			DropPackage.m_idCache.Clear();
			DropPackage.m_ids = null;
		}

		static public int Sweep(bool force = false)
		{
			// Returns whatever count the cache's Sweep reports for the given force flag.
			return m_idCache.Sweep(force);
		}

		static public List<int> GetKeys(bool sort = false, Comparison<int> pred = null)
		{
			// Keys are fetched once per ClearCache, using the sort and pred of the first call.
			if (DropPackage.m_ids == null)
			{
				DropPackage.m_ids = LuaDatabase.sharedInstance.GetDatasetIKeys(DBName, sort, pred);
			}

			// Without sort, the shared cached list is returned. With sort, a copy is sorted, so
			// the cached order is never changed here.
			List<int> results = DropPackage.m_ids;
			if (sort)
			{
				int count = DropPackage.m_ids.Count;
				results = new List<int>(count);
				for (int i = 0; i < count; ++i)
				{
					results.Add(m_ids[i]);
				}
				if (pred == null)
				{
					results.Sort();
				}
				else
				{
					results.Sort(pred);
				}
			}

			return results;
		}

		static private DropPackage ReadOne(LuaDatabase.Query q, int id)
		{
			// The id comes from the row key and the five other fields come from named columns; a
			// non-table value gives null.
			if (q.IsTable())
			{
				DropPackage item = new DropPackage();

				item.m_id = id;
				item.m_itemId = q.RawGetInt("itemId");
				item.m_max = q.RawGetInt("max");
				item.m_min = q.RawGetInt("min");
				item.m_packageId = q.RawGetInt("packageId");
				item.m_weight = q.RawGetInt("weight");

				return item;
			}
			return null;
		}

		static public DropPackage Get(int id)
		{
			// Zero returns null without touching the cache or Lua.
			if (id == 0)
			{
				return null;
			}

			DropPackage item = null;
			if (DropPackage.m_idCache.TryGetValue(id,out item, true) == true)
			{
				return item;
			}

			LuaDatabase db = LuaDatabase.sharedInstance;
			int top = db.PushDatasetValue(DBName,id);

			ILuaState state = db.GetLuaState();
			// A non-table value is popped again before null is returned, leaving the stack as it
			// was.
			if (state.IsTable(top) == false)
			{
				state.Remove(top);
				return null;
			}

			using (LuaDatabase.Query q = db.CreateQuery(top))
			{
				item = ReadOne(q, id);
				if (item != null)
				{
					DropPackage.m_idCache.Add(id,item);
					return item;
				}
			}

			return null;
		}
		// >
	}
}
