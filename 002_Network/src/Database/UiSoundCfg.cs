//------------------------------------------------------------------------------------------------
// DataBase
//------------------------------------------------------------------------------------------------
namespace Database
{
	using System;
	using System.Collections.Generic;

    using UniLua;
    using UniLuax;

	/// <summary>
	/// Read-only view of one row of the "UiSoundCfg" Lua dataset, holding three string columns. It
	/// has the same load, cache and key helpers as the other dataset classes here.
	/// </summary>
	public class UiSoundCfg
	{			
		const string DBName = "UiSoundCfg";
		
		int m_id;

		string m_desc = string.Empty;
		string m_sound = string.Empty;
		string m_uiType = string.Empty;
		static List<int> m_ids = null;
		static Common.Collections.Generic.Lit.Dictionary<int, UiSoundCfg> m_idCache = new Common.Collections.Generic.Lit.Dictionary<int,UiSoundCfg>();
		/// <summary>
		/// Runs before the first use of the type and loads the dataset. Only a successful load is
		/// recorded as auto-loaded.
		/// </summary>
		static UiSoundCfg()
		{
			if(LuaDatabase.sharedInstance.Load(DbName))
			{
				DBLoadedItems.MarkAutoLoaded(DbName, typeof(UiSoundCfg));
			}
		}
		
		public int id { get { return m_id; } }
		public string desc { get { return m_desc; } }
		public string sound { get { return m_sound; } }
		public string uiType { get { return m_uiType; } }
		public static string DbName			{ get { return DBName; } }
		public static Common.Collections.Generic.Lit.Dictionary<int, UiSoundCfg> idCacheData { get { return m_idCache; } }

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
		
		/// <summary>
		/// Cached rows are cleared after the reload so none built from the old data survive.
		/// </summary>
		public static bool Reload()
		{
			bool ret = LuaDatabase.sharedInstance.Reload(DBName);
			ClearCache();
			return ret;
		}
		
		/// <summary>
		/// Rebuilds the cache from every dataset entry and skips entries that are not tables. The
		/// Lua stack top is restored in finally even if a read throws. Returns the cached count.
		/// </summary>
		public static int CacheAll()
		{
			ClearCache();		
		
			var db = LuaDatabase.sharedInstance;
			var L = db.GetLuaState();
			int oldTop = db.GetLuaTop();
			try
			{
				db.PushDataset(DBName);
				LuaDatabase.LuaTable_iForEach(L, delegate(ILuaState _L, int id)
				{
					using(var q = db.CreateQuery(-1))
					{
						var data = ReadOne(q, id);
						if(data != null)
						{
							m_idCache.Add(id, data);
						}
					}
				});
			}
			finally
			{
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
			return 0;
		}

		/// <summary>
		/// Without sort, the shared cached list is returned, so changes to it persist. With sort, a
		/// sorted copy is returned, and the cached list keeps its fetched order.
		/// </summary>
		public static List<int> GetKeys(bool sort = false, Comparison<int> pred = null)
		{
			if(m_ids == null)
			{
                LuaDatabase db = LuaDatabase.sharedInstance;
				m_ids = db.GetDatasetIKeys(DBName, sort, pred);
			}
			var ret = m_ids;
			if(sort)
			{
				int count = m_ids.Count;
				ret = new List<int>(count);
				for(int i = 0; i< count; i++)
				{
					ret.Add(m_ids[i]);
				}
				if(pred == null)
					ret.Sort();
				else
					ret.Sort(pred);
			}
			return ret;
		}

		/// <summary>
		/// Strings are stored as RawGetString returns them, with no UTF-8 decoding step, unlike the
		/// Name column of UniqTierProperty.
		/// </summary>
		static UiSoundCfg ReadOne(LuaDatabase.Query q, int id)
		{
			if(q.IsTable())
			{
				var data = new UiSoundCfg();
				data.m_id = id;
				data.m_desc = q.RawGetString("desc");
				data.m_sound = q.RawGetString("sound");
				data.m_uiType = q.RawGetString("uiType");
				return data;
			}
			return null;
		}

		/// <summary>
		/// Id 0 returns null at once. On a miss the row is pushed; a value that is not a table is
		/// removed and null is returned without caching. A built row is cached and shared by later
		/// calls.
		/// </summary>
		public static UiSoundCfg Get(int id)
		{
			if(id == 0)
			{
				return null;
			}
			
			UiSoundCfg data = null;
			if(m_idCache.TryGetValue(id, out data))
			{
				return data;
			}				
			else
			{
                LuaDatabase db = LuaDatabase.sharedInstance;
				int ref_table = db.PushDatasetValue(DBName, id);
				var L = db.GetLuaState();
				if(!L.IsTable(ref_table))
				{
					L.Remove(ref_table);
					return null;
				}
				
				using(var q = db.CreateQuery(ref_table))
				{
					data = ReadOne(q, id);
					if(data != null)
					{
						m_idCache.Add(id, data);
						return data;
					}
				}
			}
			return null;
		}
	}
}
