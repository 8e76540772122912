/*
 * Reads daily recharge rows from the Lua dataset Dailyrecharge into objects holding a day, a
 * diamond amount and a reward array, and caches them by id. Get checks the id cache, else pushes
 * the row onto the Lua stack and builds it with ReadOne, which passes the item field to the
 * DailyrechargeEx hook that points back at OnLoadComplexField_item. GetDailyItemByGay groups rows
 * by weekday using GetKeys and Get. Reload must drop both the id cache and the per-day lists, so
 * it calls ClearCacheEx.
 */
using System;
using System.Collections.Generic;
using UniLua;
using UniLuax;
using Common;
using Common.Collections.Generic.Lit;

namespace Database
{
	public class Dailyrecharge
	{
		const string DBName = "Dailyrecharge";
		
		private int m_id;
		private int m_day;
		private int m_diamond;
		
		private static List<int> m_ids;
		
		/// <summary>
		/// GetDailyItemByGay fills this. ClearCache leaves it intact; ClearCacheEx and Reload
		/// empty it.
		/// </summary>
		private static System.Collections.Generic.Dictionary<int, List<Dailyrecharge>> m_dayCacheData = new System.Collections.Generic.Dictionary<int, List<Dailyrecharge>> ();
		
		private static Common.Collections.Generic.Lit.Dictionary<int, Dailyrecharge> m_idCache;
		
		
		/// <summary>
		/// Runs on first use of the type: resets the key list, creates the id cache and loads the
		/// dataset, marking it auto-loaded only when the load succeeds.
		/// </summary>
		static Dailyrecharge()
		{
			m_ids = null;
			m_idCache = new Common.Collections.Generic.Lit.Dictionary<int, Dailyrecharge>();
			if (LuaDatabase.sharedInstance.Load(DBName))
			{
				DBLoadedItems.MarkAutoLoaded(DBName, typeof(Dailyrecharge));
			}
		}

		public int id
		{
			get { return m_id; }
		}
		
		public int day
		{
			get { return m_day; }
		}
		
		public int diamond
		{
			get { return m_diamond; }
		}
		
		//
		// Static Methods
		//
		public static string DbName
		{
			get { return DBName; }
		}
		
		public static Common.Collections.Generic.Lit.Dictionary<int, Dailyrecharge> idCacheData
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
			ClearCacheEx();
			return success;
		}
		
		/// <summary>
		/// Clears first so rows from an earlier load do not linger. Each visited row sits on top of
		/// the Lua stack, so the query is built at index -1. The finally block restores the saved
		/// top even if a read throws.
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
						Dailyrecharge data = ReadOne(q, id);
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
		/// Keys are fetched once and kept until ClearCache, so the arguments only shape that first
		/// fetch. With sort true a copy is sorted: a cached [3,1,2] gives a new [1,2,3] and the
		/// cache keeps its order. With sort false the cached list itself is returned, so changes to
		/// it show up in later calls.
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
		
		private static Dailyrecharge ReadOne(LuaDatabase.Query q, int id)
		{
			if (q.IsTable())
			{
				Dailyrecharge data = new Dailyrecharge();
				data.m_id = id;
				data.m_day = q.RawGetInt("day");
				data.m_diamond = q.RawGetInt("diamond");
				if(DailyrechargeEx.onLoadComplexField_item!=null)
				{
					DailyrechargeEx.onLoadComplexField_item(data, q);
				}
				return data;
			}
			else
			{
				return null;
			}
		}
		
		/// <summary>
		/// Id 0 means no row. On a miss, a pushed value that is not a table is removed before
		/// returning null, so the Lua stack is left as it was.
		/// </summary>
		public static Dailyrecharge Get(int id)
		{
			if (id == 0) return null;
			
			Dailyrecharge data = null;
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
		// Lua结构：Database.Dailyrecharge = { 
		// [id] = { id = id, day = day, diamond = diamond, item = {} }, 
		// }
		public Reward[]	reward
		{ 
			get { return m_reward; } 
		}
		
		private Reward[] m_reward;

		public static List<Dailyrecharge> GetDailyItemByGay(DayOfWeek dayofWeek)
		{
			List<Dailyrecharge> list = null; 
			// DayOfWeek numbers Sunday as 0, so mapping it to 7 gives Monday to Sunday as 1 to 7;
			// Wednesday stays 3. Outside 1..7 the lookup is skipped and null is returned.
			int day = (int)dayofWeek == 0 ? 7 : (int)dayofWeek;
			if(day > 0 && day < 8 && !m_dayCacheData.TryGetValue(day, out list))
			{	
				list = new List<Dailyrecharge>();
				// Sorted keys keep each day's list in ascending id order. Get also fills the id
				// cache as a side effect.
				List<int> idList = GetKeys(true, null);	
				for(int i = 0; i < idList.Count;i++)
				{
					Dailyrecharge dailyItem = Database.Dailyrecharge.Get(idList[i]);
					if(dailyItem != null && dailyItem.m_day == day)
						list.Add(dailyItem);
				}
				m_dayCacheData[day] = list;
			}
			return list;
		}

		public static void ClearCacheEx()
		{
			ClearCache();
			m_dayCacheData.Clear();
		}

		/// <summary>
		/// Each element of the item array is a positional table read as id, param, carrer and
		/// effect. When item is not a table, m_reward stays null. The top is restored in finally so
		/// the field pushed by GetField never stays on the stack.
		/// </summary>
		internal static void OnLoadComplexField_item(Dailyrecharge data, LuaDatabase.Query q)
		{
			ILuaState L = q.LuaState;
			int oldTop = L.GetTop();
			try
			{
				q.GetField("item");
				if (L.IsTable(-1))
				{
					Common.DataTable t = new Common.DataTable();
					Database.Dataset.ReadLuaArray(L, t);
					data.m_reward = new Reward[t.GetArrayCount()];
					for(int i = 0; i < t.GetArrayCount(); i++)
					{
						data.m_reward[i] = new Reward();
						Common.DataTable item = t.GetTable(i);
						data.m_reward[i].id = item.GetValue(0).ToInteger();
						data.m_reward[i].param = item.GetValue(1).ToInteger();
						data.m_reward[i].carrer = item.GetValue(2).ToInteger();
						data.m_reward[i].effect = item.GetValue(3).ToBoolean();
					}
				}	
			}
			finally
			{
				L.SetTop(oldTop);
			}
		}
	}
	
	
	public class DailyrechargeEx
	{
		public delegate void LoadComplexField(Dailyrecharge data, LuaDatabase.Query q);
		/// <summary>
		/// Bound to Dailyrecharge's own parser. ReadOne reads it through the property and skips the
		/// call when it is null.
		/// </summary>
		static LoadComplexField OnLoadComplexField_item = new LoadComplexField(Dailyrecharge.OnLoadComplexField_item);
		public static LoadComplexField onLoadComplexField_item{get{return OnLoadComplexField_item;}}
	}
	
}
