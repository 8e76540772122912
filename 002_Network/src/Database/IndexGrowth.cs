/*
 * Reads rows of the IndexGrowth Lua dataset into read-only IndexGrowth objects keyed by integer
 * id, through the shared LuaDatabase instance. Each row carries a Level and forty-six numbered
 * columns, some integer and some floating point. The static constructor loads the dataset the
 * first time the type is used. Get then reads single rows on demand into a static cache, and
 * CacheAll fills that cache from the whole dataset. Both paths build objects only through ReadOne.
 * Reload and ClearCache empty the cache and the stored key list together, so nothing read before a
 * reload is handed out after it.
 */
using System;
using System.Collections.Generic;
using Common.Collections.Generic.Lit;
using UniLua;
using UniLuax;

namespace Database
{
	public class IndexGrowth
	{
		/// <summary>
		/// Dataset key passed unchanged to every LuaDatabase call in this class; it starts with a
		/// capital I, unlike the indexFunction dataset.
		/// </summary>
		private const string DBName = "IndexGrowth";

		private int m_id;

		/// <summary>
		/// Columns Index1 to Index17, Index21 to Index23, Index25 and Index36 are read as int;
		/// every other numbered column is read as float. Changing a field's type means changing its
		/// RawGet call in ReadOne to match.
		/// </summary>
		private int m_Index1;

		private int m_Index10;

		private int m_Index11;

		private int m_Index12;

		private int m_Index13;

		private int m_Index14;

		private int m_Index15;

		private int m_Index16;

		private int m_Index17;

		private float m_Index18;

		private float m_Index19;

		private int m_Index2;

		private float m_Index20;

		private int m_Index21;

		private int m_Index22;

		private int m_Index23;

		private float m_Index24;

		private int m_Index25;

		private float m_Index26;

		private float m_Index27;

		private float m_Index28;

		private float m_Index29;

		private int m_Index3;

		private float m_Index30;

		private float m_Index31;

		private float m_Index32;

		private float m_Index33;

		private float m_Index34;

		private float m_Index35;

		private int m_Index36;

		private float m_Index37;

		private float m_Index38;

		private float m_Index39;

		private int m_Index4;

		private float m_Index40;

		private float m_Index41;

		private float m_Index42;

		private float m_Index43;

		private float m_Index44;

		private float m_Index45;

		private float m_Index46;

		private int m_Index5;

		private int m_Index6;

		private int m_Index7;

		private int m_Index8;

		private int m_Index9;

		private int m_Level;

		/// <summary>
		/// Key list kept from the first GetKeys call; null means not fetched yet, and ClearCache
		/// sets it back to null.
		/// </summary>
		private static List<int> m_ids = null;

		/// <summary>
		/// Objects already read, keyed by id; Get and CacheAll add to it and ClearCache empties it.
		/// </summary>
		private static Common.Collections.Generic.Lit.Dictionary<int, IndexGrowth> m_idCache = new Common.Collections.Generic.Lit.Dictionary<int, IndexGrowth>();

		public int id
		{
			get
			{
				return this.m_id;
			}
		}

		public int Index1
		{
			get
			{
				return this.m_Index1;
			}
		}

		public int Index10
		{
			get
			{
				return this.m_Index10;
			}
		}

		public int Index11
		{
			get
			{
				return this.m_Index11;
			}
		}

		public int Index12
		{
			get
			{
				return this.m_Index12;
			}
		}

		public int Index13
		{
			get
			{
				return this.m_Index13;
			}
		}

		public int Index14
		{
			get
			{
				return this.m_Index14;
			}
		}

		public int Index15
		{
			get
			{
				return this.m_Index15;
			}
		}

		public int Index16
		{
			get
			{
				return this.m_Index16;
			}
		}

		public int Index17
		{
			get
			{
				return this.m_Index17;
			}
		}

		public float Index18
		{
			get
			{
				return this.m_Index18;
			}
		}

		public float Index19
		{
			get
			{
				return this.m_Index19;
			}
		}

		public int Index2
		{
			get
			{
				return this.m_Index2;
			}
		}

		public float Index20
		{
			get
			{
				return this.m_Index20;
			}
		}

		public int Index21
		{
			get
			{
				return this.m_Index21;
			}
		}

		public int Index22
		{
			get
			{
				return this.m_Index22;
			}
		}

		public int Index23
		{
			get
			{
				return this.m_Index23;
			}
		}

		public float Index24
		{
			get
			{
				return this.m_Index24;
			}
		}

		public int Index25
		{
			get
			{
				return this.m_Index25;
			}
		}

		public float Index26
		{
			get
			{
				return this.m_Index26;
			}
		}

		public float Index27
		{
			get
			{
				return this.m_Index27;
			}
		}

		public float Index28
		{
			get
			{
				return this.m_Index28;
			}
		}

		public float Index29
		{
			get
			{
				return this.m_Index29;
			}
		}

		public int Index3
		{
			get
			{
				return this.m_Index3;
			}
		}

		public float Index30
		{
			get
			{
				return this.m_Index30;
			}
		}

		public float Index31
		{
			get
			{
				return this.m_Index31;
			}
		}

		public float Index32
		{
			get
			{
				return this.m_Index32;
			}
		}

		public float Index33
		{
			get
			{
				return this.m_Index33;
			}
		}

		public float Index34
		{
			get
			{
				return this.m_Index34;
			}
		}

		public float Index35
		{
			get
			{
				return this.m_Index35;
			}
		}

		public int Index36
		{
			get
			{
				return this.m_Index36;
			}
		}

		public float Index37
		{
			get
			{
				return this.m_Index37;
			}
		}

		public float Index38
		{
			get
			{
				return this.m_Index38;
			}
		}

		public float Index39
		{
			get
			{
				return this.m_Index39;
			}
		}

		public int Index4
		{
			get
			{
				return this.m_Index4;
			}
		}

		public float Index40
		{
			get
			{
				return this.m_Index40;
			}
		}

		public float Index41
		{
			get
			{
				return this.m_Index41;
			}
		}

		public float Index42
		{
			get
			{
				return this.m_Index42;
			}
		}

		public float Index43
		{
			get
			{
				return this.m_Index43;
			}
		}

		public float Index44
		{
			get
			{
				return this.m_Index44;
			}
		}

		public float Index45
		{
			get
			{
				return this.m_Index45;
			}
		}

		public float Index46
		{
			get
			{
				return this.m_Index46;
			}
		}

		public int Index5
		{
			get
			{
				return this.m_Index5;
			}
		}

		public int Index6
		{
			get
			{
				return this.m_Index6;
			}
		}

		public int Index7
		{
			get
			{
				return this.m_Index7;
			}
		}

		public int Index8
		{
			get
			{
				return this.m_Index8;
			}
		}

		public int Index9
		{
			get
			{
				return this.m_Index9;
			}
		}

		public int Level
		{
			get
			{
				return this.m_Level;
			}
		}

		public static string DbName
		{
			get
			{
				return DBName;
			}
		}

		/// <summary>
		/// Returns the live cache dictionary rather than a copy, so what a caller adds or removes
		/// changes what Get returns.
		/// </summary>
		public static Common.Collections.Generic.Lit.Dictionary<int, IndexGrowth> idCacheData
		{
			get
			{
				return IndexGrowth.m_idCache;
			}
		}

		/// <summary>
		/// Runs once on first use of the type; only a successful load is recorded with
		/// DBLoadedItems as auto-loaded. After a failed load, EnsureLoaded or Load has to be called
		/// later.
		/// </summary>
		static IndexGrowth()
		{
			if (LuaDatabase.sharedInstance.Load(DBName))
			{
				DBLoadedItems.MarkAutoLoaded(DBName, typeof(IndexGrowth));
			}
		}

		/// <summary>
		/// Has no body; calling it only makes sure the static constructor, and so the automatic
		/// load, has run.
		/// </summary>
		public static void Touch()
		{
		}

		/// <summary>
		/// Makes the same call as Load and returns the LuaDatabase result for this dataset.
		/// </summary>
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
		/// Clears the cache after the reload even when the reload fails, so the next Get or GetKeys
		/// reads from the database again.
		/// </summary>
		public static bool Reload()
		{
			bool result = LuaDatabase.sharedInstance.Reload(DBName);
			IndexGrowth.ClearCache();
			return result;
		}

		/// <summary>
		/// Empties the cache, reads every entry of the dataset into it and returns how many entries
		/// were tables and so got cached.
		/// </summary>
		public static int CacheAll()
		{
			IndexGrowth.ClearCache();
			LuaDatabase sharedInstance = LuaDatabase.sharedInstance;
			ILuaState luaState = sharedInstance.GetLuaState();
			// The saved top lets the finally block drop the pushed dataset and anything left by
			// the iteration, even when a read throws partway.
			int luaTop = sharedInstance.GetLuaTop();
			try
			{
				sharedInstance.PushDataset(DBName);
				LuaDatabase.LuaTable_iForEach(luaState, delegate(ILuaState _L, int id)
				{
					// Index -1 is the top of the Lua stack; ReadOne gives null for entries there
					// that are not tables, and those are skipped.
					using (LuaDatabase.Query query = sharedInstance.CreateQuery(-1))
					{
						IndexGrowth indexGrowth = IndexGrowth.ReadOne(query, id);
						if (indexGrowth != null)
						{
							// The cache was emptied at the start of CacheAll, so it holds only
							// entries from this pass.
							IndexGrowth.m_idCache.Add(id, indexGrowth);
						}
					}
				});
			}
			finally
			{
				sharedInstance.SetLuaTop(luaTop);
			}
			return IndexGrowth.m_idCache.Count;
		}

		public static void ClearCache()
		{
			IndexGrowth.m_idCache.Clear();
			IndexGrowth.m_ids = null;
		}

		/// <summary>
		/// Returns 0 and changes nothing; cached objects stay until ClearCache, Reload or CacheAll
		/// clears them.
		/// </summary>
		public static int Sweep(bool force = false)
		{
			return 0;
		}

		/// <summary>
		/// The first call fetches the keys, passing sort and pred on, and keeps that list; later
		/// calls reuse it whatever arguments they pass. With sort false the kept list itself is
		/// returned, so a caller who changes it changes later results. With sort true a copy is
		/// sorted with pred, or ascending when pred is null, and the kept list stays as it was.
		/// Example: kept [10,2,7] with sort true and no pred returns a new [2,7,10].
		/// </summary>
		public static List<int> GetKeys(bool sort = false, Comparison<int> pred = null)
		{
			if (IndexGrowth.m_ids == null)
			{
				IndexGrowth.m_ids = LuaDatabase.sharedInstance.GetDatasetIKeys(DBName, sort, pred);
			}
			List<int> list = IndexGrowth.m_ids;
			if (sort)
			{
				int count = IndexGrowth.m_ids.Count;
				list = new List<int>(count);
				for (int i = 0; i < count; i++)
				{
					list.Add(IndexGrowth.m_ids[i]);
				}
				if (pred == null)
				{
					list.Sort();
				}
				else
				{
					list.Sort(pred);
				}
			}
			return list;
		}

		/// <summary>
		/// Gives null when the query is not on a table; otherwise copies each column into a new
		/// object by its exact Lua key, using RawGetInt or RawGetFloat to match the field's type.
		/// </summary>
		private static IndexGrowth ReadOne(LuaDatabase.Query q, int id)
		{
			if (!q.IsTable())
			{
				return null;
			}
			return new IndexGrowth
			{
				m_id = id,
				m_Index1 = q.RawGetInt("Index1"),
				m_Index10 = q.RawGetInt("Index10"),
				m_Index11 = q.RawGetInt("Index11"),
				m_Index12 = q.RawGetInt("Index12"),
				m_Index13 = q.RawGetInt("Index13"),
				m_Index14 = q.RawGetInt("Index14"),
				m_Index15 = q.RawGetInt("Index15"),
				m_Index16 = q.RawGetInt("Index16"),
				m_Index17 = q.RawGetInt("Index17"),
				m_Index18 = q.RawGetFloat("Index18"),
				m_Index19 = q.RawGetFloat("Index19"),
				m_Index2 = q.RawGetInt("Index2"),
				m_Index20 = q.RawGetFloat("Index20"),
				m_Index21 = q.RawGetInt("Index21"),
				m_Index22 = q.RawGetInt("Index22"),
				m_Index23 = q.RawGetInt("Index23"),
				m_Index24 = q.RawGetFloat("Index24"),
				m_Index25 = q.RawGetInt("Index25"),
				m_Index26 = q.RawGetFloat("Index26"),
				m_Index27 = q.RawGetFloat("Index27"),
				m_Index28 = q.RawGetFloat("Index28"),
				m_Index29 = q.RawGetFloat("Index29"),
				m_Index3 = q.RawGetInt("Index3"),
				m_Index30 = q.RawGetFloat("Index30"),
				m_Index31 = q.RawGetFloat("Index31"),
				m_Index32 = q.RawGetFloat("Index32"),
				m_Index33 = q.RawGetFloat("Index33"),
				m_Index34 = q.RawGetFloat("Index34"),
				m_Index35 = q.RawGetFloat("Index35"),
				m_Index36 = q.RawGetInt("Index36"),
				m_Index37 = q.RawGetFloat("Index37"),
				m_Index38 = q.RawGetFloat("Index38"),
				m_Index39 = q.RawGetFloat("Index39"),
				m_Index4 = q.RawGetInt("Index4"),
				m_Index40 = q.RawGetFloat("Index40"),
				m_Index41 = q.RawGetFloat("Index41"),
				m_Index42 = q.RawGetFloat("Index42"),
				m_Index43 = q.RawGetFloat("Index43"),
				m_Index44 = q.RawGetFloat("Index44"),
				m_Index45 = q.RawGetFloat("Index45"),
				m_Index46 = q.RawGetFloat("Index46"),
				m_Index5 = q.RawGetInt("Index5"),
				m_Index6 = q.RawGetInt("Index6"),
				m_Index7 = q.RawGetInt("Index7"),
				m_Index8 = q.RawGetInt("Index8"),
				m_Index9 = q.RawGetInt("Index9"),
				m_Level = q.RawGetInt("Level")
			};
		}

		/// <summary>
		/// Id 0 always gives null with no cache or database lookup. For other ids a cached object
		/// is returned as is. Otherwise the row is pushed onto the Lua stack and read only if it is
		/// a table. Example: Get(5) reads and caches row 5 once, and a second Get(5) returns that
		/// same object from the cache.
		/// </summary>
		public static IndexGrowth Get(int id)
		{
			if (id == 0)
			{
				return null;
			}
			IndexGrowth result = null;
			if (IndexGrowth.m_idCache.TryGetValue(id, out result))
			{
				return result;
			}
			LuaDatabase sharedInstance = LuaDatabase.sharedInstance;
			int index = sharedInstance.PushDatasetValue(DBName, id);
			ILuaState luaState = sharedInstance.GetLuaState();
			if (!luaState.IsTable(index))
			{
				// The pushed non-table value is removed so a miss does not leave it on the Lua
				// stack.
				luaState.Remove(index);
				return null;
			}
			using (LuaDatabase.Query q = sharedInstance.CreateQuery(index))
			{
				IndexGrowth indexGrowth = IndexGrowth.ReadOne(q, id);
				if (indexGrowth != null)
				{
					// Stays in the cache until ClearCache, Reload or CacheAll, so every later Get
					// with this id returns this instance.
					IndexGrowth.m_idCache.Add(id, indexGrowth);
					return indexGrowth;
				}
			}
			return null;
		}
	}
}
