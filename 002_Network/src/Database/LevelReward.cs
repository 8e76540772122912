/*
 * Maps each row of the "level_reward" Lua dataset to a read-only LevelReward object with five
 * slots, each made of an item, a num and a tpye integer. The static constructor loads the dataset
 * on first use of the type. Get reads one row on demand and CacheAll reads the whole dataset, both
 * through ReadOne. Both keep results in a static dictionary keyed by row id, which ClearCache and
 * Reload empty together with the cached key list used by GetKeys.
 */
using System.Collections.Generic;
using Common;
using Common.Collections.Generic.Lit;
using UniLua;
using UniLuax;

namespace Database
{
	public class LevelReward
	{
		private const string DBName = "level_reward";

		private int m_id;
		/// <summary>
		/// The slot fields share a numeric suffix: m_item1, m_num1 and m_tpye1 come from the
		/// columns "item1", "num1" and "tpye1", and so on up to 5.
		/// </summary>
		private int m_item1;
		private int m_item2;
		private int m_item3;
		private int m_item4;
		private int m_item5;
		private int m_num1;
		private int m_num2;
		private int m_num3;
		private int m_num4;
		private int m_num5;
		private int m_tpye1;
		private int m_tpye2;
		private int m_tpye3;
		private int m_tpye4;
		private int m_tpye5;

		/// <summary>
		/// Null until GetKeys first fetches the keys. It is reset to null by ClearCache.
		/// </summary>
		private static List<int> m_ids = null;
		private static Common.Collections.Generic.Lit.Dictionary<int, LevelReward> m_idCache = new Common.Collections.Generic.Lit.Dictionary<int, LevelReward>();

		public LevelReward()
		{
		}

		/// <summary>
		/// Loads the dataset once, before the first access to any member. It is registered as
		/// auto-loaded only if the load succeeds.
		/// </summary>
		static LevelReward()
		{
			if (LuaDatabase.sharedInstance.Load(DBName))
			{
				DBLoadedItems.MarkAutoLoaded(DBName, typeof(LevelReward));
			}
		}

		public int id
		{
			get { return m_id; }
		}

		public int item1
		{
			get { return m_item1; }
		}

		public int item2
		{
			get { return m_item2; }
		}

		public int item3
		{
			get { return m_item3; }
		}

		public int item4
		{
			get { return m_item4; }
		}

		public int item5
		{
			get { return m_item5; }
		}

		public int num1
		{
			get { return m_num1; }
		}

		public int num2
		{
			get { return m_num2; }
		}

		public int num3
		{
			get { return m_num3; }
		}

		public int num4
		{
			get { return m_num4; }
		}

		public int num5
		{
			get { return m_num5; }
		}

		public int tpye1
		{
			get { return m_tpye1; }
		}

		public int tpye2
		{
			get { return m_tpye2; }
		}

		public int tpye3
		{
			get { return m_tpye3; }
		}

		public int tpye4
		{
			get { return m_tpye4; }
		}

		public int tpye5
		{
			get { return m_tpye5; }
		}

		public static string DbName
		{
			get { return DBName; }
		}

		public static Common.Collections.Generic.Lit.Dictionary<int, LevelReward> idCacheData
		{
			get { return m_idCache; }

		}

		/// <summary>
		/// Empty, but calling it runs the static constructor, which loads the dataset.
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
			// Dropping cached objects after the reload prevents Get from returning rows built from
			// the previous data.
			ClearCache();
			return result;	
		}

		public static int CacheAll()
		{
			ClearCache();
			
			LuaDatabase db = LuaDatabase.sharedInstance;
			ILuaState L = db.GetLuaState();
			int oldTop = db.GetLuaTop();
			try
			{
				db.PushDataset(DBName);
				// Visits each integer-keyed entry of the dataset table pushed above.
				// CreateQuery(-1) reads that entry's value from the stack top.
				LuaDatabase.LuaTable_iForEach( L, (_L, id) =>
				{
					using (var q = db.CreateQuery(-1))
					{
						LevelReward item = ReadOne(q, id);
						if (item != null)
						{
							m_idCache.Add(id, item);
						}
					}
				} );
			}
			finally
			{
				// Puts the Lua stack back to its saved height whether or not reading succeeded.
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
			// Has nothing to evict and always returns 0. Entries leave only through ClearCache or
			// Reload.
			return 0;
		}
		
		public static List<int> GetKeys(bool sort = false, System.Comparison<int> pred = null)
		{
			if (m_ids == null)
			{
				m_ids = LuaDatabase.sharedInstance.GetDatasetIKeys(DBName, sort, pred);
			}
			// When sort is false, callers receive the shared cached list. When sort is true, they
			// receive a sorted copy, so sorting never reorders the cache.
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

		private static LevelReward ReadOne(LuaDatabase.Query q, int id)
		{
			// A row that is not a table yields null, which Get and CacheAll treat as absent and do
			// not cache.
			if (q.IsTable())
			{
				LevelReward data = new LevelReward();
				data.m_id = id;
				data.m_item1 = @q.RawGetInt("item1");
				data.m_item2 = @q.RawGetInt("item2");
				data.m_item3 = @q.RawGetInt("item3");
				data.m_item4 = @q.RawGetInt("item4");
				data.m_item5 = @q.RawGetInt("item5");
				data.m_num1 = @q.RawGetInt("num1");
				data.m_num2 = @q.RawGetInt("num2");
				data.m_num3 = @q.RawGetInt("num3");
				data.m_num4 = @q.RawGetInt("num4");
				data.m_num5 = @q.RawGetInt("num5");
				data.m_tpye1 = @q.RawGetInt("tpye1");
				data.m_tpye2 = @q.RawGetInt("tpye2");
				data.m_tpye3 = @q.RawGetInt("tpye3");
				data.m_tpye4 = @q.RawGetInt("tpye4");
				data.m_tpye5 = @q.RawGetInt("tpye5");
				
				
				return data;
			}
			return null;
		}      
  
		public static LevelReward Get(int id)
		{
			// Id 0 means "no entry" and returns null without touching the Lua stack.
			if (id == 0)
			{
				return null;
			}

			LevelReward data = null;
			if (m_idCache.TryGetValue(id, out data))
			{
				return data;
			}

			LuaDatabase db = LuaDatabase.sharedInstance;
			int newTop = db.PushDatasetValue(DBName, id);

			ILuaState L = db.GetLuaState();
			// The pushed non-table value is removed so the stack ends at its previous height.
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
					// Cached on the first successful read. Repeated calls for the id return the
					// same object.
					m_idCache.Add( id, data );
					return data;
				}
			}

			return null;
		}
	}
}
