/*
 * Exposes rows of the "TierBonus" Lua dataset, held by the shared LuaDatabase, as read-only
 * objects, and the static constructor loads that dataset the first time the class is used. There
 * are two lookup paths with separate caches. Get(id) and CacheAll fill m_idCache through ReadOne.
 * GetTierBonusList reads the nested table at TierBonus[id], builds one fully filled row per key
 * through Get(id, key) and stores the list in idCache. ClearCache empties only the first cache, so
 * Reload calls ClearCacheEx to drop both.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Common;
using UnityEngine;

namespace Database
{
	public class TierBonus
	{
		private const string DBName = "TierBonus";

		#region field
		public int id
		{
			get { return m_id; }
		}

		public int Count
		{
			get { return m_Count; }
		}

		public int MulityOrPlus1
		{
			get { return m_MulityOrPlus1; }
		}

		public int MulityOrPlus2
		{
			get { return m_MulityOrPlus2; }
		}

		public int MulityOrPlus3
		{
			get { return m_MulityOrPlus3; }
		}

		public int MulityOrPlus4
		{
			get { return m_MulityOrPlus4; }
		}

		public int PropType1
		{
			get { return m_PropType1; }
		}

		public int PropType2
		{
			get { return m_PropType2; }
		}

		public int PropType3
		{
			get { return m_PropType3; }
		}

		public int PropType4
		{
			get { return m_PropType4; }
		}

		public int Skill1
		{
			get { return m_Skill1; }
		}

		public int Skill2
		{
			get { return m_Skill2; }
		}

		public int Skill3
		{
			get { return m_Skill3; }
		}

		public int Skill4
		{
			get { return m_Skill4; }
		}

		public int TierBonusID
		{
			get { return m_TierBonusID; }
		}

		public string TierName
		{
			get { return m_TierName; }
		}

		public int Value1
		{
			get { return m_Value1; }
		}

		public int Value2
		{
			get { return m_Value2; }
		}

		public int Value3
		{
			get { return m_Value3; }
		}

		public int Value4
		{
			get { return m_Value4; }
		}


		private int m_id;
		private int m_Count;
		private int m_MulityOrPlus1;
		private int m_MulityOrPlus2;
		private int m_MulityOrPlus3;
		private int m_MulityOrPlus4;
		private int m_PropType1;
		private int m_PropType2;
		private int m_PropType3;
		private int m_PropType4;
		private int m_Skill1;
		private int m_Skill2;
		private int m_Skill3;
		private int m_Skill4;
		private int m_TierBonusID;
		private string m_TierName = "";
		private int m_Value1;
		private int m_Value2;
		private int m_Value3;
		private int m_Value4;
		#endregion field

		#region id cache
		/// <summary>
		/// Integer keys of the dataset as read by GetKeys; null means they have not been read yet,
		/// and ClearCache sets it back to null so the next GetKeys call reads them again.
		/// </summary>
		private static List<int> m_ids;
		private static DataCacheLit<int, TierBonus> m_idCache;

		public static DataCacheLit<int, TierBonus> idCacheData{
			get{ return m_idCache; }
		}
		#endregion id cache

		#region static util
		public static string DbName
		{
			get { return DBName; }
		}

		/// <summary>
		/// Has no body; calling it only forces the static constructor to run, which loads the
		/// dataset.
		/// </summary>
		public static void Touch()
		{
		}

		/// <summary>
		/// Runs once, before the first use of the class. A failed Load does not throw; the dataset
		/// is then just not marked as auto-loaded.
		/// </summary>
		static TierBonus()
		{
			idCache = new Dictionary<int,List<TierBonus>>();
			m_ids = null;
			m_idCache = new DataCacheLit<int,TierBonus>();
			if (UniLuax.LuaDatabase.sharedInstance.Load(DBName))
				DBLoadedItems.MarkAutoLoaded(DBName, typeof(TierBonus));
		}

		/// \return select TierBonus.DBName success
		public static bool EnsureLoaded()
		{
			return UniLuax.LuaDatabase.sharedInstance.Load(DBName);
		}

		/// \return select TierBonus.DBName success
		public static bool Load()
		{
			return UniLuax.LuaDatabase.sharedInstance.Load(DBName);
		}

		/// \return TierBonus dataset load or not
		public static bool IsLoaded()
		{
			return UniLuax.LuaDatabase.sharedInstance.IsLoaded(DBName);
		}

		/// \return unload TierBonus dataset success
		public static bool Unload()
		{
			return UniLuax.LuaDatabase.sharedInstance.Unload(DBName);
		}

		/// \return select TierBonus.DBName success
		public static bool Reload()
		{
			// Both caches are emptied after the reload so that rows built from the old data are
			// not returned again.
			bool ret = UniLuax.LuaDatabase.sharedInstance.Reload(DBName);
			ClearCacheEx();
			return ret;
		}

		/// <summary>
		/// Clears the id cache, then walks every integer key of the dataset and caches each entry
		/// that ReadOne accepts, returning the number cached. The finally block puts the Lua stack
		/// top back to its value from before PushDataset, so the stack does not grow even when a
		/// read throws.
		/// </summary>
		public static int CacheAll()
		{
			ClearCache();
			
			UniLuax.LuaDatabase db = UniLuax.LuaDatabase.sharedInstance;
			UniLua.ILuaState L = db.GetLuaState();
			int oldTop = db.GetLuaTop();
			try {
				db.PushDataset(DBName);
				UniLuax.LuaDatabase.LuaTable_iForEach(L, (_L, id) => {
					using (UniLuax.LuaDatabase.Query q = db.CreateQuery(-1)) {
						TierBonus data = ReadOne(q, id);
						if (data != null)
							m_idCache.Add(id, data);
					}
				});
			} finally {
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
			return m_idCache.Sweep(force);
		}

		/// <summary>
		/// The first call fetches the keys and stores them in m_ids. With sort false that stored
		/// list itself is returned, so any change a caller makes to it lasts until ClearCache. With
		/// sort true a copy is sorted, by pred or by default int order, and m_ids keeps its order.
		/// </summary>
		public static List<int> GetKeys(bool sort = false, Comparison<int> pred = null)
		{
			if (m_ids == null)
				m_ids = UniLuax.LuaDatabase.sharedInstance.GetDatasetIKeys(DBName, sort, pred);

			List<int> ret = m_ids;
			if (sort) {
				int count = m_ids.Count;
				ret = new List<int>(count);
				for (int i = 0; i < count; ++i)
					ret.Add(m_ids[i]);
				if (pred == null) ret.Sort();
				else ret.Sort(pred);
			}

			return ret;
		}

		private static TierBonus ReadOne(UniLuax.LuaDatabase.Query q, int id)
		{
			if (q.IsTable())
			{
				TierBonus item = new TierBonus();

				return item;
			}
			return null;
		}

		public static TierBonus Get(int id)
		{
			if (id == 0)
				return null;
			
			TierBonus data = null;
			if (m_idCache.TryGetValue(id, out data, true))
				return data;
			
			UniLuax.LuaDatabase db = UniLuax.LuaDatabase.sharedInstance;

			int oldTop = db.PushDatasetValue(DBName, id);
			UniLua.ILuaState L = db.GetLuaState();
			if (!L.IsTable(oldTop))
			{
				L.Remove(oldTop);
				return null;
			}
			using (UniLuax.LuaDatabase.Query q = db.CreateQuery(oldTop))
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
		#endregion static util




		/// <summary>
		/// Second cache, keyed by tier id and holding one row per count. ClearCache leaves it
		/// untouched; ClearCacheEx and Reload empty it.
		/// </summary>
		private static Dictionary<int, List<TierBonus>> idCache=new Dictionary<int, List<TierBonus>>();

		/// <summary>
		/// Reads the integer keys of TierBonus[id] and builds one row per key. For id 3 with keys
		/// 1, 2 and 3 the rows come from TierBonus[3][1], TierBonus[3][2] and TierBonus[3][3]. The
		/// list is cached only when it holds at least one row, so an id with no keys is read again
		/// on every call. The cached list itself is what callers receive.
		/// </summary>
		public static List<TierBonus> GetTierBonusList(int id)
		{
			List<TierBonus> list = null;
			if (idCache.TryGetValue(id, out list))
			{
				return list;
			}
			list = new List<TierBonus>();
			// The keys are read from entry id of the dataset, so each tier is walked with its own
			// key set.
			List<int> keyList = UniLuax.LuaDatabase.sharedInstance.GetTableIKeys(string.Format("{0}[{1}]", DBName, id), false);
			for (int i = 0; i < keyList.Count; i++)
			{
				// Get(id, key) returns null for a key whose value is not a table, and that null is
				// kept in the list.
				list.Add(Database.TierBonus.Get(id, keyList[i]));
			}
			if ((list!=null)&&(list.Count!=0))
			{
				idCache.Add(id, list);
			}
			return list;
		}


		/// <summary>
		/// Reads one row at the path TierBonus[id][key], for example TierBonus[5][2]. It sets m_id
		/// from id, m_Count from key and every other field from the entry. The row is not cached
		/// here; only GetTierBonusList keeps it.
		/// </summary>
		public static TierBonus Get(int id, int key)
		{
			UniLuax.LuaDatabase db = UniLuax.LuaDatabase.sharedInstance;

			using (UniLuax.LuaDatabase.Query q = db.CreateQuery(string.Format("{0}[{1}][{2}]", DBName, id, key)))
			{
				if (q.IsTable())
				{
					TierBonus item = new TierBonus();

					item.m_id = id;
					item.m_Count = key;
					item.m_MulityOrPlus1 = q.GetInt("MulityOrPlus1");
					item.m_MulityOrPlus2 = q.GetInt("MulityOrPlus2");
					item.m_MulityOrPlus3 = q.GetInt("MulityOrPlus3");
					item.m_MulityOrPlus4 = q.GetInt("MulityOrPlus4");
					item.m_PropType1 = q.GetInt("PropType1");
					item.m_PropType2 = q.GetInt("PropType2");
					item.m_PropType3 = q.GetInt("PropType3");
					item.m_PropType4 = q.GetInt("PropType4");
					item.m_Skill1 = q.GetInt("Skill1");
					item.m_Skill2 = q.GetInt("Skill2");
					item.m_Skill3 = q.GetInt("Skill3");
					item.m_Skill4 = q.GetInt("Skill4");
					item.m_TierBonusID = q.GetInt("TierBonusID");
					item.m_TierName = Dataset.DecodeFromUtf8(q.GetString("TierName"));
					item.m_Value1 = q.GetInt("Value1");
					item.m_Value2 = q.GetInt("Value2");
					item.m_Value3 = q.GetInt("Value3");
					item.m_Value4 = q.GetInt("Value4");

					return item;
				}
			}

			return null;
		}

		/// <summary>
		/// Clears both caches.
		/// </summary>
		public static void ClearCacheEx()
		{
			ClearCache();
			idCache.Clear();
		}
	}
}
