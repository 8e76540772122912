/*
 * Wraps the "drop" dataset of the shared LuaDatabase as read-only Drop records keyed by integer
 * id. The static constructor loads the dataset on first use of the type and marks it auto-loaded
 * only when the load succeeds. Get reads one row at a time into m_idCache, and CacheAll fills that
 * cache from every row; both build records through ReadOne, which turns a Lua table into a Drop.
 * Reload and ClearCache empty the cached records and the cached key list, so later reads go back
 * to the Lua data.
 */
using System;
using System.Collections.Generic;
using UniLuax;
using UniLua;
using Common;

namespace Database
{
	public class Drop
	{
		/// <summary>
		/// Dataset name passed to every LuaDatabase call in this class; DbName exposes it.
		/// </summary>
		private const string DBName = "drop";

		private int m_id;
		private int m_dataId;
		private int m_dropclass;
		private int m_dropcontrol;
		private int m_dropId;
		private int m_dropType;
		private int m_isbind;
		private int m_max;
		private int m_min;
		private int m_probability;

		/// <summary>
		/// Key list fetched by the first GetKeys call; null means it has not been fetched since the
		/// last ClearCache.
		/// </summary>
		static private List<int> m_ids = null;
		/// <summary>
		/// Id-to-record cache shared by Get and CacheAll; entries stay until ClearCache, Reload or
		/// CacheAll empties it.
		/// </summary>
		static private Common.Collections.Generic.Lit.Dictionary<int, Drop> m_idCache = new Common.Collections.Generic.Lit.Dictionary<int, Drop>();

		// <wrap class{drop}
		static Drop()
		{
			if (LuaDatabase.sharedInstance.Load(DBName))
			{
				DBLoadedItems.MarkAutoLoaded(DBName, typeof(Drop));
			}
		}

		public int id
		{
			get
			{
				return m_id;
			}
		}

		public int dataId
		{
			get
			{
				return m_dataId;
			}
		}

		public int dropclass
		{
			get
			{
				return m_dropclass;
			}
		}

		public int dropcontrol
		{
			get
			{
				return m_dropcontrol;
			}
		}

		public int dropId
		{
			get
			{
				return m_dropId;
			}
		}

		public int dropType
		{
			get
			{
				return m_dropType;
			}
		}

		public int isbind
		{
			get
			{
				return m_isbind;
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

		public int probability
		{
			get
			{
				return m_probability;
			}
		}

		static public string DbName
		{
			get
			{
				return Drop.DBName;
			}
		}

		static public Common.Collections.Generic.Lit.Dictionary<int, Drop> idCacheData
		{
			get
			{
				return Drop.m_idCache;
			}
		}

		/// <summary>
		/// The body is empty, but calling it still forces the static constructor to run, and so
		/// loads the dataset.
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
			// Clearing after the reload makes later Get calls re-read rows instead of returning
			// records built from the old data.
			ClearCache();
			return result;
		}

		static public int CacheAll()
		{
			// Emptied first, so every record added below comes from this pass.
			ClearCache();

			LuaDatabase db = LuaDatabase.sharedInstance;
			ILuaState state = db.GetLuaState();
			// The saved stack height is restored in finally, which pops the pushed dataset and
			// anything the iteration leaves, even if a row throws.
			int top = db.GetLuaTop();
			try
			{
				db.PushDataset(DBName);
				LuaDatabase.LuaTable_iForEach(state, delegate(ILuaState _L, int id)
				{
					// Index -1 is the top of the Lua stack and is read as this id's row; ReadOne
					// returns null for non-table values, and those rows are not cached.
					using (LuaDatabase.Query q = db.CreateQuery(-1))
					{
						Drop item = ReadOne(q, id);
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

			return Drop.m_idCache.Count;
		}

		static public void ClearCache()
		{
			Drop.m_idCache.Clear();
			Drop.m_ids = null;
		}

		static public int Sweep(bool force = false)
		{
			// Returns 0 and leaves m_idCache untouched.
			return 0;
		}

		static public List<int> GetKeys(bool sort = false, Comparison<int> pred = null)
		{
			// The list is fetched only once; the sort and pred of that first call go to
			// GetDatasetIKeys, and later calls reuse the result.
			if (Drop.m_ids == null)
			{
				Drop.m_ids = LuaDatabase.sharedInstance.GetDatasetIKeys(DBName, sort, pred);
			}

			// An unsorted call returns the cached list itself, so a caller that changes it changes
			// what later calls see. A sorted call works on a copy: a cached [3,1,2] gives a new
			// [1,2,3], and the cache stays [3,1,2].
			List<int> results = Drop.m_ids;
			if (sort)
			{
				int count = Drop.m_ids.Count;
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

		static private Drop ReadOne(LuaDatabase.Query q, int id)
		{
			// A non-table value yields null. For a table, the id comes from the key, not from a
			// column, and each field is read by its column name.
			if (q.IsTable())
			{
				Drop item = new Drop();

				item.m_id = id;
				item.m_dataId = q.RawGetInt("dataId");
				item.m_dropclass = q.RawGetInt("dropclass");
				item.m_dropcontrol = q.RawGetInt("dropcontrol");
				item.m_dropId = q.RawGetInt("dropId");
				item.m_dropType = q.RawGetInt("dropType");
				item.m_isbind = q.RawGetInt("isbind");
				item.m_max = q.RawGetInt("max");
				item.m_min = q.RawGetInt("min");
				item.m_probability = q.RawGetInt("probability");

				return item;
			}
			return null;
		}

		static public Drop Get(int id)
		{
			// Zero returns null before any cache or Lua access.
			if (id == 0)
			{
				return null;
			}

			Drop item = null;
			if (Drop.m_idCache.TryGetValue(id,out item) == true)
			{
				return item;
			}

			LuaDatabase db = LuaDatabase.sharedInstance;
			// PushDatasetValue returns the stack index of the pushed row; a non-table value is
			// removed again, so the stack is left as it was.
			int top = db.PushDatasetValue(DBName,id);

			ILuaState state = db.GetLuaState();
			if (state.IsTable(top) == false)
			{
				state.Remove(top);
				return null;
			}

			// A record that ReadOne builds is cached before it is returned, so the next Get for
			// this id skips Lua.
			using (LuaDatabase.Query q = db.CreateQuery(top))
			{
				item = ReadOne(q, id);
				if (item != null)
				{
					Drop.m_idCache.Add(id,item);
					return item;
				}
			}

			return null;
		}
		// >
	}
}
