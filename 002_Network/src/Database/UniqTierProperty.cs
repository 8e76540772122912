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
	/// Read-only view of one row of the "UniqTierProperty" Lua dataset: a decoded name and an int
	/// array of affixes. It has the same load, cache and key helpers as the other dataset classes
	/// here.
	/// </summary>
	public class UniqTierProperty
	{			
		const string DBName = "UniqTierProperty";
		
		int m_id;

		/// <summary>
		/// Set only by LoadUniqAffixs, and stays null when the row has no "UniqAffix" table.
		/// </summary>
		int[] m_uniqAffixs;
		string m_Name = string.Empty;
		static List<int> m_ids = null;
		static Common.Collections.Generic.Lit.Dictionary<int, UniqTierProperty> m_idCache = new Common.Collections.Generic.Lit.Dictionary<int,UniqTierProperty>();
		/// <summary>
		/// Runs before the first use of the type and loads the dataset. Only a successful load is
		/// recorded as auto-loaded.
		/// </summary>
		static UniqTierProperty()
		{
			if(LuaDatabase.sharedInstance.Load(DbName))
			{
				DBLoadedItems.MarkAutoLoaded(DbName, typeof(UniqTierProperty));
			}
		}
		
		public int id { get { return m_id; } }
		public string Name { get { return m_Name; } }
		public static string DbName			{ get { return DBName; } }
		public static Common.Collections.Generic.Lit.Dictionary<int, UniqTierProperty> idCacheData { get { return m_idCache; } }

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
		/// The cache is cleared after the reload so rows from the old data are not returned by Get.
		/// </summary>
		public static bool Reload()
		{
			bool ret = LuaDatabase.sharedInstance.Reload(DBName);
			ClearCache();
			return ret;
		}
		
		/// <summary>
		/// Clears the cache, pushes the dataset and builds a row for each table entry. The saved
		/// Lua stack top is restored in finally. Returns the number of cached rows.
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
		/// Without sort, the cached list itself is returned. With sort, a copy is sorted, by pred
		/// when given, so the cached order is left unchanged.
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
		/// Name passes through Dataset.DecodeFromUtf8 after the raw read. Afterwards the UniqAffix
		/// hook, when set, fills uniqAffixs.
		/// </summary>
		static UniqTierProperty ReadOne(LuaDatabase.Query q, int id)
		{
			if(q.IsTable())
			{
				var data = new UniqTierProperty();
				data.m_id = id;
				data.m_Name = Dataset.DecodeFromUtf8(q.RawGetString("Name"));

				if(UniqTierPropertyEx.onLoadComplexField_UniqAffix != null) {
					UniqTierPropertyEx.onLoadComplexField_UniqAffix(data, q);
				}
				     
				return data;
			}
			return null;
		}

		/// <summary>
		/// Id 0 returns null without a lookup. A miss whose pushed value is not a table pops it and
		/// returns null uncached. Otherwise the built row is cached, so later calls return the same
		/// instance.
		/// </summary>
		public static UniqTierProperty Get(int id)
		{
			if(id == 0)
			{
				return null;
			}
			
			UniqTierProperty data = null;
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

		public int[] uniqAffixs { get { return m_uniqAffixs; } }
		/// <summary>
		/// Reads "UniqAffix", an array whose entries are themselves tables, keeping only slot 0 of
		/// each: {{101}, {102, 9}} gives [101, 102]. The saved stack top is restored in finally, so
		/// the pushed field is always popped.
		/// </summary>
		internal static void LoadUniqAffixs(UniqTierProperty data, LuaDatabase.Query q)
{
			var L = q.LuaState;
			int oldTop = L.GetTop();
			try
			{
				q.GetField("UniqAffix");
				if(L.IsTable(-1))
				{
					Common.DataTable luaArr = new Common.DataTable();
					Dataset.ReadLuaArray(L, luaArr);
					data.m_uniqAffixs = new int[luaArr.GetArrayCount()];
					for(int i = 0; i < luaArr.GetArrayCount(); i++)
					{
						Common.DataTable xEntry = luaArr.GetValue(i).ToTable();
						data.m_uniqAffixs[i] = xEntry.GetValue(0).ToInteger();
					}
				}
			}
			finally
			{
				L.SetTop(oldTop);
			}
}
	}

	/// <summary>
	/// Holds the single hook ReadOne calls for the affix array. The hook is set by its initializer
	/// and exposed only through a read-only property.
	/// </summary>
	public class UniqTierPropertyEx
	{
		public delegate void LoadComplexField(UniqTierProperty data, LuaDatabase.Query q);
		static LoadComplexField OnLoadComplexField_UniqAffix = UniqTierProperty.LoadUniqAffixs;

		public static LoadComplexField onLoadComplexField_UniqAffix { get { return OnLoadComplexField_UniqAffix; } }
	}
}
