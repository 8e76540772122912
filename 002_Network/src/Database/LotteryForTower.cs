/*
 * Maps each row of the "LotteryForTower" Lua dataset to a read-only LotteryForTower object whose
 * integer columns are read by name. Loading happens in the static constructor the first time the
 * type is touched. Get returns one row, read lazily through ReadOne and kept in a static
 * dictionary keyed by id. CacheAll fills that same dictionary with every row at once. ClearCache
 * and Reload empty both the dictionary and the key list that GetKeys caches.
 */
using System.Collections.Generic;
using Common;
using Common.Collections.Generic.Lit;
using UniLua;
using UniLuax;

namespace Database
{
	public class LotteryForTower
	{
		private const string DBName = "LotteryForTower";

		private int m_id;
		/// <summary>
		/// The m_for_1, m_for_10 and m_for_50 fields hold the columns "for_1", "for_10" and
		/// "for_50"; the remaining fields likewise mirror one column each.
		/// </summary>
		private int m_for_1;
		private int m_for_10;
		private int m_for_50;
		private int m_Is_binded;
		private int m_Is_record;
		private int m_Is_win;
		private int m_Item_id;
		private int m_Item_number;
		private int m_Item_weight;
		private int m_Need_brodcast;
		private int m_Pool_id;
		private int m_Pool_times_perday;

		/// <summary>
		/// Null until GetKeys runs. ClearCache resets it so the keys are fetched again afterwards.
		/// </summary>
		private static List<int> m_ids = null;
		private static Common.Collections.Generic.Lit.Dictionary<int, LotteryForTower> m_idCache = new Common.Collections.Generic.Lit.Dictionary<int, LotteryForTower>();

		public LotteryForTower()
		{
		}

		/// <summary>
		/// Executes once before any member is used. The dataset is registered as auto-loaded only
		/// when loading succeeds.
		/// </summary>
		static LotteryForTower()
		{
			if (LuaDatabase.sharedInstance.Load(DBName))
			{
				DBLoadedItems.MarkAutoLoaded(DBName, typeof(LotteryForTower));
			}
		}

		public int id
		{
			get { return m_id; }
		}

		public int for_1
		{
			get { return m_for_1; }
		}

		public int for_10
		{
			get { return m_for_10; }
		}

		public int for_50
		{
			get { return m_for_50; }
		}

		public int Is_binded
		{
			get { return m_Is_binded; }
		}

		public int Is_record
		{
			get { return m_Is_record; }
		}

		public int Is_win
		{
			get { return m_Is_win; }
		}

		public int Item_id
		{
			get { return m_Item_id; }
		}

		public int Item_number
		{
			get { return m_Item_number; }
		}

		public int Item_weight
		{
			get { return m_Item_weight; }
		}

		public int Need_brodcast
		{
			get { return m_Need_brodcast; }
		}

		public int Pool_id
		{
			get { return m_Pool_id; }
		}

		public int Pool_times_perday
		{
			get { return m_Pool_times_perday; }
		}

		public static string DbName
		{
			get { return DBName; }
		}

		public static Common.Collections.Generic.Lit.Dictionary<int, LotteryForTower> idCacheData
		{
			get { return m_idCache; }

		}

		/// <summary>
		/// Does nothing itself, but a call forces the static constructor and thus the dataset load.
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
			bool result = LuaDatabase.sharedInstance.Reload(DBName);
			// Clearing after the reload stops Get from handing out rows read from the old data.
			ClearCache();
			return result;	
		}

		public static int CacheAll()
		{
			// A fresh fill must start empty, otherwise rows from a previous call would remain
			// alongside the new ones.
			ClearCache();
			
			LuaDatabase db = LuaDatabase.sharedInstance;
			ILuaState L = db.GetLuaState();
			int oldTop = db.GetLuaTop();
			try
			{
				db.PushDataset(DBName);
				// Iterates the integer keys of the dataset table on the stack, reading each
				// entry's value through a query at index -1, the stack top.
				LuaDatabase.LuaTable_iForEach( L, (_L, id) =>
				{
					using (var q = db.CreateQuery(-1))
					{
						LotteryForTower item = ReadOne(q, id);
						if (item != null)
						{
							m_idCache.Add(id, item);
						}
					}
				} );
			}
			finally
			{
				// Rewinds the Lua stack to where it was, so a failure while reading rows does not
				// leave the dataset pushed.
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
			// Always 0. Entries stay cached until ClearCache or Reload.
			return 0;
		}
		
		public static List<int> GetKeys(bool sort = false, System.Comparison<int> pred = null)
		{
			if (m_ids == null)
			{
				m_ids = LuaDatabase.sharedInstance.GetDatasetIKeys(DBName, sort, pred);
			}
			// Returns the shared cached list unless sort is set, in which case a copy is sorted
			// with pred or with integer order; for example, keys 30, 10, 20 become 10, 20, 30.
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

		private static LotteryForTower ReadOne(LuaDatabase.Query q, int id)
		{
			// Yields null when the value is not a table. Get and CacheAll skip null rows.
			if (q.IsTable())
			{
				LotteryForTower data = new LotteryForTower();
				data.m_id = id;
				data.m_for_1 = @q.RawGetInt("for_1");
				data.m_for_10 = @q.RawGetInt("for_10");
				data.m_for_50 = @q.RawGetInt("for_50");
				data.m_Is_binded = @q.RawGetInt("Is_binded");
				data.m_Is_record = @q.RawGetInt("Is_record");
				data.m_Is_win = @q.RawGetInt("Is_win");
				data.m_Item_id = @q.RawGetInt("Item_id");
				data.m_Item_number = @q.RawGetInt("Item_number");
				data.m_Item_weight = @q.RawGetInt("Item_weight");
				data.m_Need_brodcast = @q.RawGetInt("Need_brodcast");
				data.m_Pool_id = @q.RawGetInt("Pool_id");
				data.m_Pool_times_perday = @q.RawGetInt("Pool_times_perday");
				
				
				return data;
			}
			return null;
		}      
  
		public static LotteryForTower Get(int id)
		{
			// Returns null for id 0 without looking anything up.
			if (id == 0)
			{
				return null;
			}

			LotteryForTower data = null;
			if (m_idCache.TryGetValue(id, out data))
			{
				return data;
			}

			LuaDatabase db = LuaDatabase.sharedInstance;
			int newTop = db.PushDatasetValue(DBName, id);

			ILuaState L = db.GetLuaState();
			if ( !L.IsTable( newTop ) )
			{
				// Removes the value pushed at newTop so a missing row leaves the stack unchanged.
				L.Remove(newTop);
				return null;
			}

			using (var q = db.CreateQuery(newTop))
			{
				data = ReadOne(q, id);
				
				if ( data != null )
				{
					// Caches the built row so repeated Get calls return this same instance.
					m_idCache.Add( id, data );
					return data;
				}
			}

			return null;
		}
	}
}
