/*
 * Maps rows of the Lua dataset Dailytask to objects with a group, experience, money, two reward
 * item strings and four show item numbers, and caches them by id. Get checks the id cache, else
 * pushes the row onto the Lua stack and reads it with ReadOne. CacheAll loads every row at once,
 * and GetKeys lists the ids. Reload reloads the dataset and then calls ClearCache, so stale
 * objects and keys are dropped.
 */
using System;
using System.Collections.Generic;
using UniLua;
using UniLuax;
using Common;
using Common.Collections.Generic.Lit;

namespace Database
{
	public class Dailytask
	{
		const string DBName = "Dailytask";
		
		private int m_id;
		private int m_group;
		private int m_reward_exp;
		private int m_show_item1;
		private int m_show_item2;
		private int m_show_item3;
		private int m_show_item4;
		
		private static List<int> m_ids;
		
		private static Common.Collections.Generic.Lit.Dictionary<int, Dailytask> m_idCache;
		
		/// <summary>
		/// These start empty, but ReadOne overwrites them with whatever RawGetString returns for
		/// the row.
		/// </summary>
		private string m_reward_item1 = string.Empty;
		private string m_reward_item2 = string.Empty;
		private int m_reward_money;

		/// <summary>
		/// Creates the cache and loads the dataset on first use; the dataset is marked auto-loaded
		/// only if loading succeeds.
		/// </summary>
		static Dailytask()
		{
			m_ids = null;
			m_idCache = new Common.Collections.Generic.Lit.Dictionary<int, Dailytask>();
			if (LuaDatabase.sharedInstance.Load(DBName))
			{
				DBLoadedItems.MarkAutoLoaded(DBName, typeof(Dailytask));
			}
		}

		public int id
		{
			get { return m_id; }
		}
		
		public int group
		{
			get { return m_group; }
		}
		
		public int reward_exp
		{
			get { return m_reward_exp; }
		}
		
		public string reward_item1
		{
			get { return m_reward_item1; }
		}
		
		public string reward_item2
		{
			get { return m_reward_item2; }
		}
		
		public int reward_money
		{
			get { return m_reward_money; }
		}
		
		public int show_item1
		{
			get { return m_show_item1; }
		}
		
		public int show_item2
		{
			get { return m_show_item2; }
		}
		
		public int show_item3
		{
			get { return m_show_item3; }
		}
		
		public int show_item4
		{
			get { return m_show_item4; }
		}
		
		//
		// Static Methods
		//
		public static string DbName
		{
			get { return DBName; }
		}
		
		public static Common.Collections.Generic.Lit.Dictionary<int, Dailytask> idCacheData
		{
			get { return m_idCache; }
		}
		
		public static void Touch() { }
		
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
			bool success = LuaDatabase.sharedInstance.Reload(DBName);
			ClearCache();
			return success;
		}
		
		/// <summary>
		/// Each visited row is on top of the Lua stack and is read at index -1. The finally block
		/// restores the saved top even when a read throws.
		/// </summary>
		public static int CacheAll()
		{
			ClearCache();
			
			LuaDatabase db = LuaDatabase.sharedInstance;
			ILuaState L = db.GetLuaState();
			int oldtop = db.GetLuaTop();
			try
			{
				db.PushDataset(DBName);
				LuaDatabase.LuaTable_iForEach(L, delegate(ILuaState _L, int id)
				{
					using (LuaDatabase.Query q = db.CreateQuery(-1))
					{
						Dailytask data = ReadOne(q, id);
						if (data != null)
							m_idCache.Add(id, data);
					}
				});
			}
			finally
			{
				db.SetLuaTop(oldtop);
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
		/// m_ids is filled on the first call and kept until ClearCache. Only sort true returns a
		/// sorted copy; otherwise callers share the cached list.
		/// </summary>
		public static List<int> GetKeys(bool sort = false, Comparison<int> pred = null)
		{
			if (m_ids == null)
			{
				m_ids = LuaDatabase.sharedInstance.GetDatasetIKeys(DBName, sort, pred);
			}
			List<int> list = m_ids;
			if (sort)
			{
				int count = m_ids.Count;
				list = new List<int>(count);
				for (int i = 0; i < count; ++i)
				{
					list.Add(m_ids[i]);
				}
				if (pred == null)
					list.Sort();
				else
					list.Sort(pred);
			}
			return list;
		}
		
		private static Dailytask ReadOne(LuaDatabase.Query q, int id)
		{
			if (q.IsTable())
			{
				Dailytask data = new Dailytask();
				data.m_id = id;
				data.m_group = q.RawGetInt("group");
				data.m_reward_exp = q.RawGetInt("reward_exp");
				data.m_reward_item1 = q.RawGetString("reward_item1");
				data.m_reward_item2 = q.RawGetString("reward_item2");
				data.m_reward_money = q.RawGetInt("reward_money");
				data.m_show_item1 = q.RawGetInt("show_item1");
				data.m_show_item2 = q.RawGetInt("show_item2");
				data.m_show_item3 = q.RawGetInt("show_item3");
				data.m_show_item4 = q.RawGetInt("show_item4");
				return data;
			}
			else
			{
				return null;
			}
		}
		
		/// <summary>
		/// Id 0 returns null at once. On a cache miss the row value is pushed: a non-table is
		/// removed and null returned, otherwise the new object is cached so later calls skip Lua.
		/// </summary>
		public static Dailytask Get(int id)
		{
			if (id == 0) return null;
			
			Dailytask data = null;
			if (m_idCache.TryGetValue(id, out data))
				return data;
			
			LuaDatabase db = LuaDatabase.sharedInstance;
			int ixVal = db.PushDatasetValue(DBName, id);
			ILuaState L = db.GetLuaState();
			if (!L.IsTable(ixVal))
			{
				L.Remove(ixVal);
				return null;
			}
			using (LuaDatabase.Query q = db.CreateQuery(ixVal))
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
		/// Built once per object from the four show item fields in order, zeros included: 101, 102,
		/// 0, 0 gives [101, 102, 0, 0]. The same list is returned on every call.
		/// </summary>
		public List<int> ShowItemList
		{
			get{ 
				if(m_show_itemList == null)
				{
					m_show_itemList = new List<int>();
					m_show_itemList.Add(m_show_item1);
					m_show_itemList.Add(m_show_item2);
					m_show_itemList.Add(m_show_item3);
					m_show_itemList.Add(m_show_item4);
				}
				return m_show_itemList;
			}
		}

		List<int> m_show_itemList;
	}
}
