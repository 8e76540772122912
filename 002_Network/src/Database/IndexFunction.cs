/*
 * Reads rows of the indexFunction Lua dataset into read-only IndexFunction objects keyed by
 * integer id, through the shared LuaDatabase instance. The static constructor loads the dataset on
 * first use of the type. Get reads one row on demand and caches it, while CacheAll fills the same
 * cache from the whole dataset in one pass. Both build objects only through ReadOne. Reload and
 * ClearCache empty the shared cache and key list so later reads see current data.
 */
using System;
using System.Collections.Generic;
using Common.Collections.Generic.Lit;
using UniLua;
using UniLuax;

namespace Database
{
	public class IndexFunction
	{
		private const string DBName = "indexFunction";

		private int m_id;

		private float m_DemonDamLv;

		private int m_DemonDamWave;

		private float m_DemonHPLv;

		private int m_DemonHPWave;

		private float m_DemonResLv;

		private float m_DemonResWave;

		private float m_HeroDgDamLv;

		private float m_HeroDgDropLv;

		private float m_HeroDgHPLv;

		private int m_Level;

		private int m_OffLineDiamondCost;

		private int m_OffLineExpDiamond;

		private int m_OffLineExpFree;

		private int m_OffLineExpGold;

		private int m_OffLineGoldCost;

		private int m_question_exp;

		private int m_question_money;

		private float m_RiftDamLv;

		private float m_RiftHPLv;

		private int m_RiftResLv;

		/// <summary>
		/// Key list kept from the first GetKeys call; null means not fetched yet, and ClearCache
		/// resets it so the next GetKeys asks the database again.
		/// </summary>
		private static List<int> m_ids = null;

		private static Common.Collections.Generic.Lit.Dictionary<int, IndexFunction> m_idCache = new Common.Collections.Generic.Lit.Dictionary<int, IndexFunction>();

		public int id
		{
			get
			{
				return this.m_id;
			}
		}

		public float DemonDamLv
		{
			get
			{
				return this.m_DemonDamLv;
			}
		}

		public int DemonDamWave
		{
			get
			{
				return this.m_DemonDamWave;
			}
		}

		public float DemonHPLv
		{
			get
			{
				return this.m_DemonHPLv;
			}
		}

		public int DemonHPWave
		{
			get
			{
				return this.m_DemonHPWave;
			}
		}

		public float DemonResLv
		{
			get
			{
				return this.m_DemonResLv;
			}
		}

		public float DemonResWave
		{
			get
			{
				return this.m_DemonResWave;
			}
		}

		public float HeroDgDamLv
		{
			get
			{
				return this.m_HeroDgDamLv;
			}
		}

		public float HeroDgDropLv
		{
			get
			{
				return this.m_HeroDgDropLv;
			}
		}

		public float HeroDgHPLv
		{
			get
			{
				return this.m_HeroDgHPLv;
			}
		}

		public int Level
		{
			get
			{
				return this.m_Level;
			}
		}

		public int OffLineDiamondCost
		{
			get
			{
				return this.m_OffLineDiamondCost;
			}
		}

		public int OffLineExpDiamond
		{
			get
			{
				return this.m_OffLineExpDiamond;
			}
		}

		public int OffLineExpFree
		{
			get
			{
				return this.m_OffLineExpFree;
			}
		}

		public int OffLineExpGold
		{
			get
			{
				return this.m_OffLineExpGold;
			}
		}

		public int OffLineGoldCost
		{
			get
			{
				return this.m_OffLineGoldCost;
			}
		}

		public int question_exp
		{
			get
			{
				return this.m_question_exp;
			}
		}

		public int question_money
		{
			get
			{
				return this.m_question_money;
			}
		}

		public float RiftDamLv
		{
			get
			{
				return this.m_RiftDamLv;
			}
		}

		public float RiftHPLv
		{
			get
			{
				return this.m_RiftHPLv;
			}
		}

		public int RiftResLv
		{
			get
			{
				return this.m_RiftResLv;
			}
		}

		public static string DbName
		{
			get
			{
				return DBName;
			}
		}

		public static Common.Collections.Generic.Lit.Dictionary<int, IndexFunction> idCacheData
		{
			get
			{
				return IndexFunction.m_idCache;
			}
		}

		/// <summary>
		/// Runs once on first use of the type; only a successful load is recorded with
		/// DBLoadedItems, and a failed load is not retried here.
		/// </summary>
		static IndexFunction()
		{
			if (LuaDatabase.sharedInstance.Load(DBName))
			{
				DBLoadedItems.MarkAutoLoaded(DBName, typeof(IndexFunction));
			}
		}

		/// <summary>
		/// Has no body; calling it only makes sure the static constructor, and with it the
		/// automatic load, has run.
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

		/// <summary>
		/// The cache is emptied after the reload whether or not it succeeded, so Get and GetKeys
		/// stop returning data read before it.
		/// </summary>
		public static bool Reload()
		{
			bool result = LuaDatabase.sharedInstance.Reload(DBName);
			IndexFunction.ClearCache();
			return result;
		}

		public static int CacheAll()
		{
			IndexFunction.ClearCache();
			LuaDatabase sharedInstance = LuaDatabase.sharedInstance;
			ILuaState luaState = sharedInstance.GetLuaState();
			// The saved top lets the finally block drop the pushed dataset and anything the
			// iteration leaves, even if a read throws.
			int luaTop = sharedInstance.GetLuaTop();
			try
			{
				sharedInstance.PushDataset(DBName);
				LuaDatabase.LuaTable_iForEach(luaState, delegate(ILuaState _L, int id)
				{
					// Index -1 is the top of the Lua stack; entries there that are not tables make
					// ReadOne return null and are not cached.
					using (LuaDatabase.Query query = sharedInstance.CreateQuery(-1))
					{
						IndexFunction indexFunction = IndexFunction.ReadOne(query, id);
						if (indexFunction != null)
						{
							IndexFunction.m_idCache.Add(id, indexFunction);
						}
					}
				});
			}
			finally
			{
				sharedInstance.SetLuaTop(luaTop);
			}
			return IndexFunction.m_idCache.Count;
		}

		public static void ClearCache()
		{
			IndexFunction.m_idCache.Clear();
			IndexFunction.m_ids = null;
		}

		public static int Sweep(bool force = false)
		{
			return 0;
		}

		/// <summary>
		/// The first call fetches the keys, passing sort and pred on, and keeps that list; later
		/// calls reuse it whatever they pass. With sort false the kept list itself is returned;
		/// with sort true a copy is sorted with pred, or ascending when pred is null. Example: kept
		/// [3,1,2] with sort true gives a new [1,2,3].
		/// </summary>
		public static List<int> GetKeys(bool sort = false, Comparison<int> pred = null)
		{
			if (IndexFunction.m_ids == null)
			{
				IndexFunction.m_ids = LuaDatabase.sharedInstance.GetDatasetIKeys(DBName, sort, pred);
			}
			List<int> list = IndexFunction.m_ids;
			if (sort)
			{
				int count = IndexFunction.m_ids.Count;
				list = new List<int>(count);
				for (int i = 0; i < count; i++)
				{
					list.Add(IndexFunction.m_ids[i]);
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
		/// Gives null when the query is not on a table; otherwise copies each column by its exact
		/// Lua key, ints through RawGetInt and floats through RawGetFloat.
		/// </summary>
		private static IndexFunction ReadOne(LuaDatabase.Query q, int id)
		{
			if (!q.IsTable())
			{
				return null;
			}
			return new IndexFunction
			{
				m_id = id,
				m_DemonDamLv = q.RawGetFloat("DemonDamLv"),
				m_DemonDamWave = q.RawGetInt("DemonDamWave"),
				m_DemonHPLv = q.RawGetFloat("DemonHPLv"),
				m_DemonHPWave = q.RawGetInt("DemonHPWave"),
				m_DemonResLv = q.RawGetFloat("DemonResLv"),
				m_DemonResWave = q.RawGetFloat("DemonResWave"),
				m_HeroDgDamLv = q.RawGetFloat("HeroDgDamLv"),
				m_HeroDgDropLv = q.RawGetFloat("HeroDgDropLv"),
				m_HeroDgHPLv = q.RawGetFloat("HeroDgHPLv"),
				m_Level = q.RawGetInt("Level"),
				m_OffLineDiamondCost = q.RawGetInt("OffLineDiamondCost"),
				m_OffLineExpDiamond = q.RawGetInt("OffLineExpDiamond"),
				m_OffLineExpFree = q.RawGetInt("OffLineExpFree"),
				m_OffLineExpGold = q.RawGetInt("OffLineExpGold"),
				m_OffLineGoldCost = q.RawGetInt("OffLineGoldCost"),
				m_question_exp = q.RawGetInt("question_exp"),
				m_question_money = q.RawGetInt("question_money"),
				m_RiftDamLv = q.RawGetFloat("RiftDamLv"),
				m_RiftHPLv = q.RawGetFloat("RiftHPLv"),
				m_RiftResLv = q.RawGetInt("RiftResLv")
			};
		}

		/// <summary>
		/// Id 0 always gives null with no lookup. A cached object is returned as is; otherwise the
		/// row is pushed onto the Lua stack and, if it is a table, read, cached and returned.
		/// </summary>
		public static IndexFunction Get(int id)
		{
			if (id == 0)
			{
				return null;
			}
			IndexFunction result = null;
			if (IndexFunction.m_idCache.TryGetValue(id, out result))
			{
				return result;
			}
			LuaDatabase sharedInstance = LuaDatabase.sharedInstance;
			int index = sharedInstance.PushDatasetValue(DBName, id);
			ILuaState luaState = sharedInstance.GetLuaState();
			if (!luaState.IsTable(index))
			{
				// Removes the pushed value so a miss does not leave it on the Lua stack.
				luaState.Remove(index);
				return null;
			}
			using (LuaDatabase.Query q = sharedInstance.CreateQuery(index))
			{
				IndexFunction indexFunction = IndexFunction.ReadOne(q, id);
				if (indexFunction != null)
				{
					IndexFunction.m_idCache.Add(id, indexFunction);
					return indexFunction;
				}
			}
			return null;
		}
	}
}
