/*
 * Maps each row of the "mainMenu" Lua dataset to a read-only MainMenu object with an icon, a name,
 * a panel type, a parameter, a sort value, a type and an effect. The static constructor loads the
 * dataset on first use. Rows are built by ReadOne, either one at a time through Get or all
 * together through CacheAll, and kept in a DataCacheLit keyed by id. ClearCache, Reload and Sweep
 * act on that cache. Get(string) finds a row by scanning every key from GetKeys and comparing each
 * row's PanelType.
 */
using System.Collections.Generic;
using Common;
using Common.Collections.Generic.Lit;
using UniLua;
using UniLuax;

namespace Database
{
	public class MainMenu
	{
		private const string DBName = "mainMenu";


		/// <summary>
		/// Several names share a value (Main, Normal and ParentID are 1; Top and PickTask are 2;
		/// MainSonType and SonMenu are 30), so ToString on such a value may return any of those
		/// names. Compare values rather than names.
		/// </summary>
		public enum TType
		{
			Main = 1,
			Top = 2,
			Social = 4,
			FlexibleNoHide = 20,
			FlexibleHide =21,
			MainSonType = 30,
			/// <summary>
			/// The unlock rules of the type column (as the daily and welfare entries number them):
			/// at a player level, once a quest is accepted or done, once a quest is done.
			/// </summary>
			Normal = 1,
			PickTask = 2,
			FinishTask = 3,
			/// <summary>
			/// The kinds of the effect column: an entry of the main bar, or one of its sub-menu.
			/// </summary>
			ParentID = Main,
			SonMenu = MainSonType,
		}

		private int m_id;
		private int m_effect;
		private int m_icon;
		private string m_Name = string.Empty;
		private string m_PanelType = string.Empty;
		private int m_Parameters;
		private int m_sort;
		private int m_type;
		

		private static List<int> m_ids = null;
		/// <summary>
		/// Unlike a plain dictionary, this cache supports Sweep, which is passed through below, and
		/// a three-argument TryGetValue used by Get.
		/// </summary>
		private static DataCacheLit<int, MainMenu> m_idCache = new DataCacheLit<int, MainMenu>();

		public MainMenu()
		{
		}

		/// <summary>
		/// Loads the dataset once before first use. It is registered as auto-loaded only when the
		/// load succeeds.
		/// </summary>
		static MainMenu()
		{
			if (LuaDatabase.sharedInstance.Load(DBName))
			{
				DBLoadedItems.MarkAutoLoaded(DBName, typeof(MainMenu));
			}
		}

		public int id
		{
			get { return m_id; }
		}

		public int effect
		{
			get { return m_effect; }
		}

		public int icon
		{
			get { return m_icon; }
		}

		public string Name
		{
			get { return m_Name; }
		}

		public string PanelType
		{
			get { return m_PanelType; }
		}

		public int Parameters
		{
			get { return m_Parameters; }
		}

		public int sort
		{
			get { return m_sort; }
		}

		public int type
		{
			get { return m_type; }
		}

		public static string DbName
		{
			get { return DBName; }
		}

		public static DataCacheLit<int, MainMenu> idCacheData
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
			// Clearing after the reload keeps Get from returning rows read from the previous data.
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
				LuaDatabase.LuaTable_iForEach( L, (_L, id) =>
				{
					using (var q = db.CreateQuery(-1))
					{
						MainMenu item = ReadOne(q, id);
						if (item != null)
						{
							m_idCache.Add(id, item);
						}
					}
				} );
			}
			finally
			{
				// Resets the Lua stack to its saved height even if reading a row throws.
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
			// Returns whatever count the cache's own Sweep reports for the given force flag.
			return m_idCache.Sweep(force);
		}
		
		public static List<int> GetKeys(bool sort = false, System.Comparison<int> pred = null)
		{
			if (m_ids == null)
			{
				m_ids = LuaDatabase.sharedInstance.GetDatasetIKeys(DBName, sort, pred);
			}
			// Unsorted callers share the cached list, so they must not change it. Sorted callers
			// receive a separate copy.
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

		private static MainMenu ReadOne(LuaDatabase.Query q, int id)
		{
			if (q.IsTable())
			{
				MainMenu data = new MainMenu();
				data.m_id = id;
				data.m_effect = @q.RawGetInt("effect");
				data.m_icon = @q.RawGetInt("icon");
				// Only Name is passed through Dataset.DecodeFromUtf8. PanelType is kept as the raw
				// string, and Get(string) compares against that raw value.
				data.m_Name = Dataset.DecodeFromUtf8(@q.RawGetString("Name"));
				data.m_PanelType = @q.RawGetString("PanelType");
				data.m_Parameters = @q.RawGetInt("Parameters");
				data.m_sort = @q.RawGetInt("sort");
				data.m_type = @q.RawGetInt("type");
				
				
				return data;
			}
			return null;
		}      
  
		public static MainMenu Get(int id)
		{
			// Id 0 means "no entry" and returns null at once.
			if (id == 0)
			{
				return null;
			}

			MainMenu data = null;
			if (m_idCache.TryGetValue(id, out data, true))
			{
				return data;
			}

			LuaDatabase db = LuaDatabase.sharedInstance;
			int newTop = db.PushDatasetValue(DBName, id);

			ILuaState L = db.GetLuaState();
			if ( !L.IsTable( newTop ) )
			{
				// Removes the pushed value so a missing row leaves the stack as it was.
				L.Remove(newTop);
				return null;
			}

			using (var q = db.CreateQuery(newTop))
			{
				data = ReadOne(q, id);
				
				if ( data != null )
				{
					m_idCache.Add( id, data );
					return data;
				}
			}

			return null;
		}

		public static MainMenu Get(string name)
		{
			// Checks keys in the order of the cached list and returns the first row whose
			// PanelType equals name. Each row is loaded through Get and therefore cached, so a
			// name that matches nothing reads and caches the whole table.
			List<int> ids = MainMenu.GetKeys();
			
			for (int i = 0; i < ids.Count; ++i)
			{
				MainMenu data = MainMenu.Get(ids[i]);
				if (null != data)
				{
					if (data.PanelType == name)
					{
						return data;
					}
				}
			}
			
			return null;
		}
	}
}
