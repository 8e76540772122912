/*
 * Maps each row of the "ladder_item" Lua dataset to a Ladder_item object holding its id, rank and
 * a list of item entries. The static constructor loads the dataset the first time the type is
 * used. Get builds one row on demand and CacheAll builds every row, both through ReadOne, and both
 * store results in a static cache keyed by id that ClearCache and Reload empty. ReadOne passes the
 * query to the Ladder_itemEx handler, which fills the item list from the row's nested "item"
 * array.
 */
using System.Collections.Generic;
using Common;
using Common.Collections.Generic.Lit;
using UniLua;
using UniLuax;

namespace Database
{
	public class Ladder_item
	{
		private const string DBName = "ladder_item";

		private int m_id;
        /// <summary>
        /// Filled by Ladder_itemEx.LoadComplexField_Item. The constructor sets it to an empty list,
        /// so a row whose "item" array is not found keeps an empty list rather than null.
        /// </summary>
        public List<Ladder_item.ItemInfo> m_ladderItemInfo;
		private string m_rank;

		/// <summary>
		/// Key list built lazily by GetKeys. Null means it has not been fetched yet, and ClearCache
		/// sets it back to null.
		/// </summary>
		private static List<int> m_ids = null;
		private static Common.Collections.Generic.Lit.Dictionary<int, Ladder_item> m_idCache = new Common.Collections.Generic.Lit.Dictionary<int, Ladder_item>();

		public Ladder_item()
		{
            m_ladderItemInfo = new List<ItemInfo>();
			m_rank = string.Empty;
		}

		/// <summary>
		/// Runs once, before the first use of any member, so the dataset is loaded before Get or
		/// CacheAll read from it. The type is marked auto-loaded only when Load reports success.
		/// </summary>
		static Ladder_item()
		{
			if (LuaDatabase.sharedInstance.Load(DBName))
			{
				DBLoadedItems.MarkAutoLoaded(DBName, typeof(Ladder_item));
			}
		}

		public int id
		{
			get { return m_id; }
		}

		public string rank
		{
			get { return m_rank; }
		}

		public static string DbName
		{
			get { return DBName; }
		}

		public static Common.Collections.Generic.Lit.Dictionary<int, Ladder_item> idCacheData
		{
			get { return m_idCache; }

		}

		/// <summary>
		/// Has no body, but calling it still runs the static constructor first, so it can be used
		/// to force the dataset to load.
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
			// The cache is cleared after the reload so that later Get calls build rows from the
			// new data instead of returning objects read earlier.
			ClearCache();
			return result;	
		}

		public static int CacheAll()
		{
			// Starts from an empty cache so that rows from an earlier fill do not remain alongside
			// the new ones.
			ClearCache();
			
			LuaDatabase db = LuaDatabase.sharedInstance;
			ILuaState L = db.GetLuaState();
			int oldTop = db.GetLuaTop();
			try
			{
				db.PushDataset(DBName);
				// The callback receives the integer key of each entry of the dataset table just
				// pushed. CreateQuery(-1) reads the value at the top of the Lua stack, which is
				// that entry's row.
				LuaDatabase.LuaTable_iForEach( L, (_L, id) =>
				{
					using (var q = db.CreateQuery(-1))
					{
						Ladder_item item = ReadOne(q, id);
						if (item != null)
						{
							m_idCache.Add(id, item);
						}
					}
				} );
			}
			finally
			{
				// Restores the stack height saved before PushDataset, even if a row throws, so the
				// pushed dataset does not stay on the shared Lua stack.
				db.SetLuaTop(oldTop);
			}
			return m_idCache.Count;
		}

		public static void ClearCache()
		{
			m_idCache.Clear();
			m_ids = null;
		}

		/// <summary>
		/// Always returns 0. Entries in this dictionary stay until ClearCache or Reload.
		/// </summary>
		public static int Sweep(bool force = false)
		{
			return 0;
		}
		
		public static List<int> GetKeys(bool sort = false, System.Comparison<int> pred = null)
		{
			if (m_ids == null)
			{
				m_ids = LuaDatabase.sharedInstance.GetDatasetIKeys(DBName, sort, pred);
			}
			// Without sort, the cached list itself is returned, so callers share it and must not
			// change it. With sort, callers get a sorted copy, ordered by pred or by integer
			// order; for example, cached keys 5, 2, 9 come back as 2, 5, 9.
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

		private static Ladder_item ReadOne(LuaDatabase.Query q, int id)
		{
			if (q.IsTable())
			{
				Ladder_item data = new Ladder_item();
				data.m_id = id;
				data.m_rank = @q.RawGetString("rank");

				// Reading this property runs Ladder_itemEx's static constructor, which assigns the
				// handler, so the item list is filled here.
				if (Ladder_itemEx.onLoadComplexField_item != null)
				{
					Ladder_itemEx.onLoadComplexField_item(data, q);
				}
				return data;
			}
			return null;
		}      
  
		public static Ladder_item Get(int id)
		{
			// Id 0 is treated as "no entry". It is never looked up and never cached.
			if (id == 0)
			{
				return null;
			}

			Ladder_item data = null;
			if (m_idCache.TryGetValue(id, out data))
			{
				return data;
			}

			LuaDatabase db = LuaDatabase.sharedInstance;
			int newTop = db.PushDatasetValue(DBName, id);

			ILuaState L = db.GetLuaState();
			// When the row is missing or is not a table, the value pushed at newTop is removed
			// before returning null, which keeps the stack height unchanged.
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
					// Only rows that read successfully are cached. Later calls with the same id
					// return this same instance.
					m_idCache.Add( id, data );
					return data;
				}
			}

			return null;
		}

		public class ItemInfo
		{
			public int m_itemID;
			public int m_itemCount;
			public bool m_showEffect;
		}
	}

    /// <summary>
    /// Holds the reader for the nested item array. Ladder_item.ReadOne calls this reader through
    /// onLoadComplexField_item.
    /// </summary>
    public class Ladder_itemEx
    {
        public delegate void LoadComplexField(Ladder_item data, LuaDatabase.Query q);
        private static LoadComplexField OnLoadComplexField_item;

        static Ladder_itemEx()
        {
            Ladder_itemEx.OnLoadComplexField_item = LoadComplexField_Item;
        }

        static public Ladder_itemEx.LoadComplexField onLoadComplexField_item
        {
            get { return Ladder_itemEx.OnLoadComplexField_item; }
        }


        public static void LoadComplexField_Item(Database.Ladder_item data, LuaDatabase.Query q)
        {
            // Fetches the row's "item" column as an array of sub-tables. When LoadArray returns
            // null, the existing list is left as it was.
            Common.DataTable item = Dataset.LoadArray("item", q);
            if (item != null)
            {
                if (null != data.m_ladderItemInfo)
                    data.m_ladderItemInfo.Clear();
                if (null != data.m_ladderItemInfo)
                {
                    int iProtectedCount = item.GetArrayCount();
                    // Each sub-table is positional: index 0 is the item id, 1 is the count and 2
                    // is the show flag. For example, {1001, 5, 1} gives id 1001, count 5 and
                    // m_showEffect true, while a flag of 0 or 2 gives false.
                    for (int i = 0; i < iProtectedCount; i++)
                    {
                        Ladder_item.ItemInfo sData = new Ladder_item.ItemInfo();

                        Common.DataTable itemTable = item.GetTable(i);
                        if (itemTable != null)
                        {
                            TryGetIntFromDataTable(itemTable, 0, ref sData.m_itemID);
                            TryGetIntFromDataTable(itemTable, 1, ref sData.m_itemCount);
                            int show = 0;
                            TryGetIntFromDataTable(itemTable, 2, ref show);
                            sData.m_showEffect = show == 1;
                        }
                        // An entry is added even when the sub-table is null or a value is missing.
                        // The list length therefore equals the array count, and missing values
                        // stay 0 or false.
                        data.m_ladderItemInfo.Add(sData);
                    }
                }
            }
        }
        /// <summary>
        /// Leaves refData unchanged and returns false when the table or the value at index is null.
        /// Callers ignore the result and keep their default.
        /// </summary>
        private static bool TryGetIntFromDataTable(Common.DataTable table, int index, ref int refData)
        {
            if (null != table)
            {
                Common.DataTable.Value data = table.GetValue(index);
                if (null != data)
                {
                    refData = data.ToInteger();
                    return true;
                }
            }
            return false;
        }
    }
}
