/*
 * Wraps the "equipdrop" dataset of the shared LuaDatabase as read-only EquipDrop records keyed by
 * integer id. ReadOne copies each row's columns into a record, decoding the DropDes text through
 * Dataset.DecodeFromUtf8, and then calls the optional DropSource hook from EquipDropEx with the
 * record and its query. Get builds records one at a time and CacheAll builds all of them. Both
 * store the records in a DataCacheLit, which Reload and ClearCache empty together with the cached
 * key list.
 */
using System;
using System.Collections.Generic;
using UniLuax;
using UniLua;
using Common;

namespace Database
{
	public class EquipDrop
	{
		private const string DBName = "equipdrop";

		private int m_id;

		static private List<int> m_ids = null;
		/// <summary>
		/// Shared by Get and CacheAll; Sweep passes its flag here, and Get passes an extra true
		/// flag to TryGetValue.
		/// </summary>
		static private DataCacheLit<int, EquipDrop> m_idCache = new DataCacheLit<int, EquipDrop>();

		// <wrap class{equipdrop}
		private string m_DropDes = string.Empty;
		private int m_DropLevel;
		private int m_DropType;
		private int m_EquipdropId;
		private int m_EquipID;
		private int m_EquipQuality;
		private int m_isbind;
		private int m_MapDiffcult;
		private int m_MaxDiffcult;
		private int m_MinDiffcult;
		private float m_NoDrop;
		private int m_quality0;
		private int m_quality1;
		private int m_quality2;
		private int m_quality3;
		private int m_quality4;
		private int m_quality5;
		private int m_times;

		static EquipDrop()
		{
			// The dataset loads on first use of the type; MarkAutoLoaded runs only when Load
			// returns true.
			if (LuaDatabase.sharedInstance.Load(DBName))
			{
				DBLoadedItems.MarkAutoLoaded(DBName, typeof(EquipDrop));
			}
		}

		public int id
		{
			get
			{
				return m_id;
			}
		}

		public string DropDes
		{
			get
			{
				return m_DropDes;
			}
		}

		public int DropLevel
		{
			get
			{
				return m_DropLevel;
			}
		}

		public int DropType
		{
			get
			{
				return m_DropType;
			}
		}

		public int EquipdropId
		{
			get
			{
				return m_EquipdropId;
			}
		}

		public int EquipID
		{
			get
			{
				return m_EquipID;
			}
		}

		public int EquipQuality
		{
			get
			{
				return m_EquipQuality;
			}
		}

		public int isbind
		{
			get
			{
				return m_isbind;
			}
		}

		public int MapDiffcult
		{
			get
			{
				return m_MapDiffcult;
			}
		}

		public int MaxDiffcult
		{
			get
			{
				return m_MaxDiffcult;
			}
		}

		public int MinDiffcult
		{
			get
			{
				return m_MinDiffcult;
			}
		}

		public float NoDrop
		{
			get
			{
				return m_NoDrop;
			}
		}

		public int quality0
		{
			get
			{
				return m_quality0;
			}
		}

		public int quality1
		{
			get
			{
				return m_quality1;
			}
		}

		public int quality2
		{
			get
			{
				return m_quality2;
			}
		}

		public int quality3
		{
			get
			{
				return m_quality3;
			}
		}

		public int quality4
		{
			get
			{
				return m_quality4;
			}
		}

		public int quality5
		{
			get
			{
				return m_quality5;
			}
		}

		public int times
		{
			get
			{
				return m_times;
			}
		}

		static public string DbName
		{
			get
			{
				return EquipDrop.DBName;
			}
		}

		static public DataCacheLit<int, EquipDrop> idCacheData
		{
			get
			{
				return EquipDrop.m_idCache;
			}
		}

		/// <summary>
		/// The body is empty, but calling it still forces the static constructor to run, so the
		/// dataset gets loaded.
		/// </summary>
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
			// Clearing after the reload keeps Get from handing out records built from the old
			// rows.
			ClearCache();
			return result;
		}

		static public int CacheAll()
		{
			// Emptied first, so every record added below comes from this pass.
			ClearCache();

			LuaDatabase db = LuaDatabase.sharedInstance;
			ILuaState state = db.GetLuaState();
			// The finally block restores this height, popping the pushed dataset and anything the
			// loop leaves, even on an exception.
			int top = db.GetLuaTop();
			try
			{
				db.PushDataset(DBName);
				LuaDatabase.LuaTable_iForEach(state, delegate(ILuaState _L, int id)
				{
					// Index -1, the Lua stack top, is read as this id's row; ReadOne returns null
					// for non-table rows, and those are not cached.
					using (LuaDatabase.Query q = db.CreateQuery(-1))
					{
						EquipDrop item = ReadOne(q, id);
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

			return EquipDrop.m_idCache.Count;
		}

		static public void ClearCache()
		{
			EquipDrop.m_idCache.Clear();
			EquipDrop.m_ids = null;
		}

		static public int Sweep(bool force = false)
		{
			// Returns the count from the cache's own Sweep for the given force flag.
			return m_idCache.Sweep(force);
		}

		static public List<int> GetKeys(bool sort = false, Comparison<int> pred = null)
		{
			if (EquipDrop.m_ids == null)
			{
				// Fetched once with the first call's sort and pred; later calls reuse it until
				// ClearCache sets it back to null.
				EquipDrop.m_ids = LuaDatabase.sharedInstance.GetDatasetIKeys(DBName, sort, pred);
			}

			// Unsorted calls return the cached list itself, so a caller's changes persist; sorted
			// calls sort a copy.
			List<int> results = EquipDrop.m_ids;
			if (sort)
			{
				int count = EquipDrop.m_ids.Count;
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

		static private EquipDrop ReadOne(LuaDatabase.Query q, int id)
		{
			if (q.IsTable())
			{
				EquipDrop item = new EquipDrop();

				item.m_id = id;
				// DropDes goes through Dataset.DecodeFromUtf8. Every other column is read raw by
				// name as an int, except NoDrop, which is read as a float.
				item.m_DropDes = Dataset.DecodeFromUtf8(q.RawGetString("DropDes"));
				item.m_DropLevel = q.RawGetInt("DropLevel");
				item.m_DropType = q.RawGetInt("DropType");
				item.m_EquipdropId = q.RawGetInt("EquipdropId");
				item.m_EquipID = q.RawGetInt("EquipID");
				item.m_EquipQuality = q.RawGetInt("EquipQuality");
				item.m_isbind = q.RawGetInt("isbind");
				item.m_MapDiffcult = q.RawGetInt("MapDiffcult");
				item.m_MaxDiffcult = q.RawGetInt("MaxDiffcult");
				item.m_MinDiffcult = q.RawGetInt("MinDiffcult");
				item.m_NoDrop = q.RawGetFloat("NoDrop");
				item.m_quality0 = q.RawGetInt("quality0");
				item.m_quality1 = q.RawGetInt("quality1");
				item.m_quality2 = q.RawGetInt("quality2");
				item.m_quality3 = q.RawGetInt("quality3");
				item.m_quality4 = q.RawGetInt("quality4");
				item.m_quality5 = q.RawGetInt("quality5");
				item.m_times = q.RawGetInt("times");

				// The hook runs after every column is set, so it sees a filled record and the same
				// query. When the hook is null, the record is returned as read.
				if (EquipDropEx.onLoadComplexField_DropSource != null)
				{
					EquipDropEx.onLoadComplexField_DropSource(item, q);
				}

				return item;
			}
			return null;
		}

		static public EquipDrop Get(int id)
		{
			if (id == 0)
			{
				// Zero returns null without touching the cache or Lua.
				return null;
			}

			EquipDrop item = null;
			if (EquipDrop.m_idCache.TryGetValue(id,out item, true) == true)
			{
				return item;
			}

			LuaDatabase db = LuaDatabase.sharedInstance;
			int top = db.PushDatasetValue(DBName,id);

			ILuaState state = db.GetLuaState();
			if (state.IsTable(top) == false)
			{
				// The non-table value is popped, so the stack returns to its height before
				// PushDatasetValue.
				state.Remove(top);
				return null;
			}

			using (LuaDatabase.Query q = db.CreateQuery(top))
			{
				item = ReadOne(q, id);
				if (item != null)
				{
					// Cached before it is returned, so later calls for this id skip Lua.
					EquipDrop.m_idCache.Add(id,item);
					return item;
				}
			}

			return null;
		}
		// >
	}
}
