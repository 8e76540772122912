/*
 * Wraps the "eq_charge" dataset of the shared LuaDatabase as read-only EquipBasePrice records
 * keyed by integer id, each holding the eq_charge, source1 and source2 columns. Records are built
 * by ReadOne and kept in a DataCacheLit, which Get fills one row at a time and CacheAll fills in
 * full. Reload and ClearCache empty the cache along with the cached key list, and Sweep passes its
 * force flag to the cache.
 */
using System;
using System.Collections.Generic;
using UniLuax;
using UniLua;
using Common;

namespace Database
{
	public class EquipBasePrice
	{
		/// <summary>
		/// The dataset name differs from the class name; every LuaDatabase call here uses this
		/// string.
		/// </summary>
		private const string DBName = "eq_charge";

		private int m_id;
		private int m_eq_charge;
		private int m_source1;
		private int m_source2;

		static private List<int> m_ids = null;
		static private DataCacheLit<int, EquipBasePrice> m_idCache = new DataCacheLit<int, EquipBasePrice>();

		// <wrap class{eq_charge}
		static EquipBasePrice()
		{
			// Runs once before the type is first used; the dataset is marked auto-loaded only when
			// Load reports success.
			if (LuaDatabase.sharedInstance.Load(DBName))
			{
				DBLoadedItems.MarkAutoLoaded(DBName, typeof(EquipBasePrice));
			}
		}

		public int id
		{
			get
			{
				return m_id;
			}
		}

		public int eq_charge
		{
			get
			{
				return m_eq_charge;
			}
		}

		public int source1
		{
			get
			{
				return m_source1;
			}
		}

		public int source2
		{
			get
			{
				return m_source2;
			}
		}

		static public string DbName
		{
			get
			{
				return EquipBasePrice.DBName;
			}
		}

		static public DataCacheLit<int, EquipBasePrice> idCacheData
		{
			get
			{
				return EquipBasePrice.m_idCache;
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
			// Clearing after the reload stops Get from returning records built from the old data.
			ClearCache();
			return result;
		}

		static public int CacheAll()
		{
			ClearCache();

			LuaDatabase db = LuaDatabase.sharedInstance;
			ILuaState state = db.GetLuaState();
			// Restored in finally, so the pushed dataset is popped even if a row throws.
			int top = db.GetLuaTop();
			try
			{
				db.PushDataset(DBName);
				LuaDatabase.LuaTable_iForEach(state, delegate(ILuaState _L, int id)
				{
					// Index -1, the Lua stack top, is read as this id's row; non-table rows give
					// null and are skipped.
					using (LuaDatabase.Query q = db.CreateQuery(-1))
					{
						EquipBasePrice item = ReadOne(q, id);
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

			return EquipBasePrice.m_idCache.Count;
		}

		static public void ClearCache()
		{
			EquipBasePrice.m_idCache.Clear();
			EquipBasePrice.m_ids = null;
		}

		static public int Sweep(bool force = false)
		{
			return m_idCache.Sweep(force);
		}

		static public List<int> GetKeys(bool sort = false, Comparison<int> pred = null)
		{
			if (EquipBasePrice.m_ids == null)
			{
				// Fetched once with the first call's sort and pred; later calls reuse the list
				// until ClearCache.
				EquipBasePrice.m_ids = LuaDatabase.sharedInstance.GetDatasetIKeys(DBName, sort, pred);
			}

			// Unsorted calls hand back the cached list itself; sorted calls sort a copy, so the
			// cache keeps its order.
			List<int> results = EquipBasePrice.m_ids;
			if (sort)
			{
				int count = EquipBasePrice.m_ids.Count;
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

		static private EquipBasePrice ReadOne(LuaDatabase.Query q, int id)
		{
			if (q.IsTable())
			{
				EquipBasePrice item = new EquipBasePrice();

				// The id comes from the row key, and the three values come from named columns.
				item.m_id = id;
				item.m_eq_charge = q.RawGetInt("eq_charge");
				item.m_source1 = q.RawGetInt("source1");
				item.m_source2 = q.RawGetInt("source2");

				return item;
			}
			return null;
		}

		static public EquipBasePrice Get(int id)
		{
			// Zero returns null without touching the cache or Lua.
			if (id == 0)
			{
				return null;
			}

			EquipBasePrice item = null;
			if (EquipBasePrice.m_idCache.TryGetValue(id,out item, true) == true)
			{
				return item;
			}

			LuaDatabase db = LuaDatabase.sharedInstance;
			int top = db.PushDatasetValue(DBName,id);

			ILuaState state = db.GetLuaState();
			if (state.IsTable(top) == false)
			{
				// Popping the non-table value leaves the Lua stack as it was before
				// PushDatasetValue.
				state.Remove(top);
				return null;
			}

			using (LuaDatabase.Query q = db.CreateQuery(top))
			{
				item = ReadOne(q, id);
				if (item != null)
				{
					EquipBasePrice.m_idCache.Add(id,item);
					return item;
				}
			}

			return null;
		}
		// >
	}
}
