/*
 * Maps each row of the "Lottery" Lua dataset to a read-only Lottery object of integer columns read
 * by name. The static constructor loads the dataset on first use of the type. Get builds single
 * rows lazily and CacheAll builds every row, both through ReadOne, into one shared static
 * dictionary keyed by id. ClearCache and Reload empty that dictionary and the lazily fetched key
 * list from GetKeys.
 */
using System.Collections.Generic;
using Common;
using Common.Collections.Generic.Lit;
using UniLua;
using UniLuax;

namespace Database
{
	public class Lottery
	{
		private const string DBName = "Lottery";

		private int m_id;
		private int m_Is_binded;
		private int m_Is_show;
		private int m_Item_id;
		private int m_Item_numberMax;
		private int m_Item_numberMix;
		private int m_Item_weight1;
		private int m_Item_weight2;
		private int m_Need_broadcast;
		private int m_Pool_times_perday;

		/// <summary>
		/// Filled on the first GetKeys call and cleared by ClearCache, after which the next GetKeys
		/// call fetches the keys again.
		/// </summary>
		private static List<int> m_ids = null;
		private static Common.Collections.Generic.Lit.Dictionary<int, Lottery> m_idCache = new Common.Collections.Generic.Lit.Dictionary<int, Lottery>();

		public Lottery()
		{
		}

		/// <summary>
		/// Runs before any other member of the type. It marks the dataset auto-loaded only when
		/// Load returns true.
		/// </summary>
		static Lottery()
		{
			if (LuaDatabase.sharedInstance.Load(DBName))
			{
				DBLoadedItems.MarkAutoLoaded(DBName, typeof(Lottery));
			}
		}

		public int id
		{
			get { return m_id; }
		}

		public int Is_binded
		{
			get { return m_Is_binded; }
		}

		public int Is_show
		{
			get { return m_Is_show; }
		}

		public int Item_id
		{
			get { return m_Item_id; }
		}

		public int Item_numberMax
		{
			get { return m_Item_numberMax; }
		}

		public int Item_numberMix
		{
			get { return m_Item_numberMix; }
		}

		public int Item_weight1
		{
			get { return m_Item_weight1; }
		}

		public int Item_weight2
		{
			get { return m_Item_weight2; }
		}

		public int Need_broadcast
		{
			get { return m_Need_broadcast; }
		}

		public int Pool_times_perday
		{
			get { return m_Pool_times_perday; }
		}

		public static string DbName
		{
			get { return DBName; }
		}

		public static Common.Collections.Generic.Lit.Dictionary<int, Lottery> idCacheData
		{
			get { return m_idCache; }

		}

		/// <summary>
		/// Calling this empty method triggers the static constructor and so the dataset load.
		/// </summary>
		public static void Touch()
		{
		}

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
			// The cache is cleared right after, so objects built from the previous data are not
			// returned again.
			bool result = LuaDatabase.sharedInstance.Reload(DBName);
			ClearCache();
			return result;	
		}

		public static int CacheAll()
		{
			// Empties the cache first so the result counts only rows read in this pass.
			ClearCache();
			
			LuaDatabase db = LuaDatabase.sharedInstance;
			ILuaState L = db.GetLuaState();
			int oldTop = db.GetLuaTop();
			try
			{
				db.PushDataset(DBName);
				// For each integer key in the pushed dataset table, a query over the stack top
				// reads that entry's row.
				LuaDatabase.LuaTable_iForEach( L, (_L, id) =>
				{
					using (var q = db.CreateQuery(-1))
					{
						Lottery item = ReadOne(q, id);
						if (item != null)
						{
							m_idCache.Add(id, item);
						}
					}
				} );
			}
			finally
			{
				// Restores the saved stack height even on an exception, so nothing pushed here is
				// left behind.
				db.SetLuaTop(oldTop);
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
			// Returns 0. This cache never evicts on its own.
			return 0;
		}
		
		public static List<int> GetKeys(bool sort = false, System.Comparison<int> pred = null)
		{
			if (m_ids == null)
			{
				m_ids = LuaDatabase.sharedInstance.GetDatasetIKeys(DBName, sort, pred);
			}
			// The unsorted result is the cached list itself and is shared with every caller. A
			// sorted result is a separate copy, ordered by pred when given.
			List<int> result = m_ids;
			if (sort)
			{
				int orgCount = m_ids.Count;
				result = new List<int>( orgCount );
				for (int i = 0; i < orgCount; ++i)
				{
					result.Add(m_ids[i]);
				}
				if (pred == null)
				{
					result.Sort();
				}
				else
				{
					result.Sort(pred);
				}
			}
			return result;
		}	

		private static Lottery ReadOne(LuaDatabase.Query q, int id)
		{
			// A non-table row returns null and is neither cached nor counted.
			if (q.IsTable())
			{
				Lottery data = new Lottery();
				data.m_id = id;
				data.m_Is_binded = @q.RawGetInt("Is_binded");
				data.m_Is_show = @q.RawGetInt("Is_show");
				data.m_Item_id = @q.RawGetInt("Item_id");
				data.m_Item_numberMax = @q.RawGetInt("Item_numberMax");
				data.m_Item_numberMix = @q.RawGetInt("Item_numberMix");
				data.m_Item_weight1 = @q.RawGetInt("Item_weight1");
				data.m_Item_weight2 = @q.RawGetInt("Item_weight2");
				data.m_Need_broadcast = @q.RawGetInt("Need_broadcast");
				data.m_Pool_times_perday = @q.RawGetInt("Pool_times_perday");
				
				
				return data;
			}
			return null;
		}      
  
		public static Lottery Get(int id)
		{
			// Id 0 is never a valid row here and yields null immediately.
			if (id == 0)
			{
				return null;
			}

			Lottery data = null;
			if (m_idCache.TryGetValue(id, out data))
			{
				return data;
			}

			LuaDatabase db = LuaDatabase.sharedInstance;
			int newTop = db.PushDatasetValue(DBName, id);

			ILuaState L = db.GetLuaState();
			// The pushed value is removed before returning null so the Lua stack stays balanced.
			if ( !L.IsTable( newTop ) )
			{
				L.Remove(newTop);
				return null;
			}

			using (var q = db.CreateQuery(newTop))
			{
				data = ReadOne(q, id);
				
				if ( data != null )
				{
					// Only a row read successfully is stored. Later lookups of this id return it
					// from the cache.
					m_idCache.Add( id, data );
					return data;
				}
			}

			return null;
		}
	}
}
