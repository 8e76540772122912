/*
 * Exposes the "player_skills_upgrading" Lua dataset, in which each skill id maps to a nested table
 * keyed by level. There are two caches. Get and CacheAll fill m_idCache with rows from ReadOne
 * that hold only the id. GetByIdAndLevel goes through GetById instead, which reads every level of
 * one id into an array kept in m_idCacheEx. Each element of that array carries the level's
 * player_level, describe text and ID/count cost lists. Reload clears both caches through
 * ClearCacheEx.
 */
using System;
using UniLua;
using UniLuax;
using Common.Collections.Generic.Lit;
using Common;
using System.Collections.Generic;


//===========================================================================
// PlayerSkillsUpgrading:
// <技能升级表>
//===========================================================================

namespace Database
{

	public class PlayerSkillsUpgrading
	{
		/// <summary>
		/// One cost entry, built from the first two elements of a two-or-more element Lua array.
		/// </summary>
		public class Node
		{
			public int ID;
			public int count;
		}

		private const string DBName = "player_skills_upgrading";
		static PlayerSkillsUpgrading()
		{
			// The per-level cache is created here, alongside the plain id cache.
			m_idCacheEx = new System.Collections.Generic.Dictionary<int,Database.PlayerSkillsUpgrading[]>();
			m_ids = null;
			m_idCache = new Common.Collections.Generic.Lit.Dictionary<int, PlayerSkillsUpgrading>();
			if (UniLuax.LuaDatabase.sharedInstance.Load(DBName))
			{
				DBLoadedItems.MarkAutoLoaded(DBName, typeof(PlayerSkillsUpgrading));
			}
		}

		// <ID>
		private int m_id;

		public int id
		{
			get { return m_id; }
		}



		static public Common.Collections.Generic.Lit.Dictionary<int, PlayerSkillsUpgrading> idCacheData
		{
			get { return m_idCache; }
		}

		static public string DbName
		{
			get { return DBName; }
		}

		/// <summary>
		/// Calling this empty method is enough to make the static constructor run, which loads the
		/// dataset.
		/// </summary>
		static public void Touch()
		{
			// Dummy...
		}

		static public bool EnsureLoaded()
		{
			return UniLuax.LuaDatabase.sharedInstance.Load(DBName);
		}

		static public bool Load()
		{
			return UniLuax.LuaDatabase.sharedInstance.Load(DBName);
		}

		static public bool IsLoaded()
		{
			return UniLuax.LuaDatabase.sharedInstance.IsLoaded(DBName);
		}

		static public bool Unload()
		{
			return UniLuax.LuaDatabase.sharedInstance.Unload(DBName);
		}

		/// <summary>
		/// Uses ClearCacheEx so that the per-level arrays are dropped along with the id cache.
		/// </summary>
		static public bool Reload()
		{
			bool re = UniLuax.LuaDatabase.sharedInstance.Reload(DBName);
			ClearCacheEx();
			return re;
		}

		/// <summary>
		/// Fills only m_idCache, and uses ClearCache rather than ClearCacheEx, so m_idCacheEx is
		/// left as it was. Each cached row holds just its id.
		/// </summary>
		static public int CacheAll()
		{
			ClearCache();
			LuaDatabase db = LuaDatabase.sharedInstance;
			ILuaState lua = db.GetLuaState();
			int nTop = db.GetLuaTop();
			try
			{
			db.PushDataset(DBName);
			LuaDatabase.LuaTable_iForEach(lua, (L, id)=>{
		using (LuaDatabase.Query q = db.CreateQuery(-1)) {
			PlayerSkillsUpgrading data = ReadOne(q, id);
			if(data != null) {
				m_idCache.Add(id, data);
			}
		}
	});
			}
			finally
			{
			db.SetLuaTop(nTop);
			}
			return m_idCache.Count;
		}

		static public void ClearCache()
		{
			m_idCache.Clear();
			m_ids = null;
		}

		static public int Sweep(bool force = false)
		{
			// Does nothing and always returns 0.
			return 0;
		}

		static private List<int> m_ids;

		/// <summary>
		/// The first call stores the dataset's key list in m_ids. An unsorted call returns that
		/// list itself. A sorted call returns a sorted copy and leaves m_ids unchanged.
		/// </summary>
		static public System.Collections.Generic.List<int> GetKeys(bool sort = false, System.Comparison<int> pred = null)
		{
			if (m_ids == null)
			{
				m_ids = UniLuax.LuaDatabase.sharedInstance.GetDatasetIKeys(DBName, sort, pred);
			}

			List<int> re = m_ids;
			if (sort)
			{
				int n = m_ids.Count;
				re = new System.Collections.Generic.List<int>(n);
				for (int i = 0; i < n; i++)
				{
					re.Add(m_ids[i]);
				}
				if (pred == null)
				{
					re.Sort();
				}
				else
				{
					re.Sort(pred);
				}
			}
			return re;
		}


		/// <summary>
		/// Sets only the id. Level, skillID, player_level and describe keep their defaults, and the
		/// cost lists stay empty.
		/// </summary>
		static private PlayerSkillsUpgrading ReadOne(LuaDatabase.Query q, int id)
		{
			if (q.IsTable())
			{
				PlayerSkillsUpgrading data = new PlayerSkillsUpgrading();
				data.m_id = id;

				return data;
			}
			return null;
		}

		static private Common.Collections.Generic.Lit.Dictionary<int, PlayerSkillsUpgrading> m_idCache;

		/// <summary>
		/// An id of 0 returns null. A cache hit returns the cached row. A non-table row is popped
		/// from the stack and never cached.
		/// </summary>
		static public PlayerSkillsUpgrading Get(int id)
		{
			if (id == 0)
			{
				return null;
			}

			PlayerSkillsUpgrading data = null;

			if (m_idCache.TryGetValue(id, out data))
				return data;

			LuaDatabase db = LuaDatabase.sharedInstance;
			int index = db.PushDatasetValue(DBName, id);
			ILuaState lua = db.GetLuaState();
			if (!lua.IsTable(index))
			{
				lua.Remove(index);
				return null;
			}
			using (LuaDatabase.Query q = db.CreateQuery(index))
			{
				data = ReadOne(q, id);
				if (data != null)
				{
					m_idCache.Add(id, data);
					return data;
				}
			}
			return null;
		}



		/// <summary>
		/// Maps a skill id to its array of per-level rows, which GetById fills.
		/// </summary>
		static private System.Collections.Generic.Dictionary<int, PlayerSkillsUpgrading[]> m_idCacheEx;
		private int m_skillID;

		/// <summary>
		/// 升级后技能的id 
		/// </summary>
		public int skillID
		{
			get { return m_skillID; }
		}

		private int m_level;

		/// <summary>
		/// 等级 
		/// </summary>
		public int level
		{
			get { return m_level; }
		}

		private int m_player_level;

		/// <summary>
		/// 练功房等级 
		/// </summary>
		public int player_level
		{
			get { return m_player_level; }
		}

		private string m_describe = string.Empty;

		/// <summary>
		/// 升级后技能描述 
		/// </summary>
		public string describe
		{
			get { return m_describe; }
		}

		/// <summary>
		/// Each row starts with its own empty lists, and the currency and item loaders append to
		/// them.
		/// </summary>
		private System.Collections.Generic.List<Database.PlayerSkillsUpgrading.Node> m_currency = new System.Collections.Generic.List<Database.PlayerSkillsUpgrading.Node>();
		private System.Collections.Generic.List<Database.PlayerSkillsUpgrading.Node> m_item = new System.Collections.Generic.List<Database.PlayerSkillsUpgrading.Node>();

		/// <summary>
		/// 升级消耗货币 
		/// </summary>
		public System.Collections.Generic.List<Database.PlayerSkillsUpgrading.Node> currency
		{
			get { return m_currency; }
		}

		/// <summary>
		/// 升级消耗物品 
		/// </summary>
		public System.Collections.Generic.List<Database.PlayerSkillsUpgrading.Node> item
		{
			get { return m_item; }
		}

		/// <summary>
		/// Scans every level row of the id. It returns the row whose level equals level and sets
		/// nextInfo to the row for level+1. Example: with levels 1, 2 and 3, level 2 returns the
		/// level-2 row and nextInfo is the level-3 row; level 3 returns the level-3 row and
		/// nextInfo is null. nextInfo is reset to null first, null entries are skipped, and if two
		/// rows have the same level the later one wins.
		/// </summary>
		static public PlayerSkillsUpgrading GetByIdAndLevel(int id, int level, ref PlayerSkillsUpgrading nextInfo)
		{
			PlayerSkillsUpgrading playerSkillsUpgradingInfo = null;
			nextInfo = null;
			PlayerSkillsUpgrading[] playerSkillsUpgradings = GetById(id);
			if (playerSkillsUpgradings != null)
			{
				for (int i = 0; i < playerSkillsUpgradings.Length; i++)
				{
					PlayerSkillsUpgrading playerSkillsUpgradingInfoTmp = playerSkillsUpgradings[i];
					if (playerSkillsUpgradingInfoTmp != null)
					{
						if (playerSkillsUpgradingInfoTmp.level == level)
						{
							playerSkillsUpgradingInfo = playerSkillsUpgradingInfoTmp;
						}

						if (playerSkillsUpgradingInfoTmp.level == level+1)
						{
							nextInfo = playerSkillsUpgradingInfoTmp;
						}
					}
				}
			}
			return playerSkillsUpgradingInfo;
		}

  

		/// <summary>
		/// Empties both caches and the key list.
		/// </summary>
		public static void ClearCacheEx()
		{
			ClearCache();
			m_idCacheEx.Clear();
		}

		/// <summary>
		/// An id of 0 returns null. On a miss, the integer keys of the nested table (for example
		/// "player_skills_upgrading[5]") are listed without sorting. Each level is then read from a
		/// path such as "player_skills_upgrading[5][2]", so the array follows the order of the key
		/// list. A null key list caches nothing, and later calls try again.
		/// </summary>
		static private PlayerSkillsUpgrading[] GetById(int id)
		{
			if (id == 0)
			{
				return null;
			}
			PlayerSkillsUpgrading[] data = null;
			
			if (m_idCacheEx.TryGetValue(id, out data))
				return data;

			LuaDatabase db = LuaDatabase.sharedInstance;

			System.Collections.Generic.List<int> levelList = db.GetTableIKeys(string.Format("{0}[{1}]", DBName, id), false, null);
			if (levelList != null)
			{
				PlayerSkillsUpgrading[] playerSkillsUpgradings = new PlayerSkillsUpgrading[levelList.Count];

				for (int i = 0; i < levelList.Count; i++)
				{
					using (LuaDatabase.Query q = db.CreateQuery(string.Format("{0}[{1}][{2}]", DBName, id, levelList[i])))
					{
						// ReadOneEx returns null for a level whose value is not a table, and that
						// null stays in the array; GetByIdAndLevel skips it.
						playerSkillsUpgradings[i] = ReadOneEx(q, id, levelList[i]);
					}
				}

				m_idCacheEx[id] = playerSkillsUpgradings;
				data = playerSkillsUpgradings;
			}


			return data;
		}

		/// <summary>
		/// skillID is set to the same value as id, and level comes from the nested table's key
		/// rather than from a column.
		/// </summary>
		static private PlayerSkillsUpgrading ReadOneEx(LuaDatabase.Query q, int id, int level)
		{
			if (q.IsTable())
			{
				PlayerSkillsUpgrading data = new PlayerSkillsUpgrading();
				data.m_id = id;
				data.m_skillID = id;
				data.m_level = level;

				data.m_player_level = q.GetInt("player_level");

				data.m_describe = Dataset.DecodeFromUtf8(q.GetString("describe"));

				onLoadComplexField_currency(data, q);

				onLoadComplexField_item(data, q);


				return data;
			}
			return null;
		}


		/// <summary>
		/// Entries that are not tables, or that have fewer than two elements, are skipped. Element
		/// 0 becomes ID and element 1 becomes count, and any further elements are ignored. For
		/// example, {{1,500},{2}} yields one Node with ID 1 and count 500.
		/// </summary>
		static private void onLoadComplexField_currency(PlayerSkillsUpgrading data, LuaDatabase.Query q)
		{
			Common.DataTable dt = Dataset.LoadArray("currency", q);
			if (dt != null)
			{
				var n = dt.GetArrayCount();

				for (int i=0; i < n; ++i)
				{
					var pair = dt.GetTable(i);
					if(pair==null || pair.GetArrayCount() < 2)
						continue;
					PlayerSkillsUpgrading.Node node = new PlayerSkillsUpgrading.Node();

					node.ID = pair.GetInteger(0);
					node.count = pair.GetInteger(1);

					data.m_currency.Add(node);
				}
			}
		}

		/// <summary>
		/// Uses the same parsing rule as the currency loader, but for the "item" column, and
		/// appends to m_item.
		/// </summary>
		static private void onLoadComplexField_item(PlayerSkillsUpgrading data, LuaDatabase.Query q)
		{
			Common.DataTable dt = Dataset.LoadArray("item", q);
			if (dt != null)
			{
				var n = dt.GetArrayCount();

				for (int i=0; i < n; ++i)
				{
					var pair = dt.GetTable(i);
					if(pair==null || pair.GetArrayCount() < 2)
						continue;
					PlayerSkillsUpgrading.Node node = new PlayerSkillsUpgrading.Node();

					node.ID = pair.GetInteger(0);
					node.count = pair.GetInteger(1);

					data.m_item.Add(node);
				}
			}
		}



	}

}
