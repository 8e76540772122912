/*
 * Wraps the "EquipAffixes" dataset of the shared LuaDatabase, whose rows are nested first by affix
 * id and then by item level. Get and CacheAll build records through ReadOne, and those records
 * carry only the id. The filled-in records come from GetById, which reads every level table under
 * one id through ReadOneEx and caches the whole array in m_idCacheEx. GetByIdAndLevel then uses
 * GetEquipAffixesByLevel to pick the entry with the highest item level not above the requested
 * one. ClearCacheEx empties both caches, and Reload uses it.
 */
using System;
using System.Collections.Generic;
using UniLuax;
using UniLua;
using Common;

namespace Database
{
	public class EquipAffixes
	{
		private const string DBName = "EquipAffixes";

		private int m_id;

		/// <summary>
		/// Key list fetched by the first GetKeys call; ClearCache resets it to null.
		/// </summary>
		static private List<int> m_ids = null;
		/// <summary>
		/// Cache for the id-only records of Get and CacheAll; it is kept apart from m_idCacheEx.
		/// </summary>
		static private DataCacheLit<int, EquipAffixes> m_idCache = new DataCacheLit<int, EquipAffixes>();

		// <wrap class{EquipAffixes}
		private int m_AffixID;
		private int m_AffixLevel;
		private int m_AffixType;
		private int m_Conflict;
		private int m_ItemLevel;
		private float m_Max1;
		private float m_Max2;
		private float m_Min;
		private int m_MulityOrPlus;
		private string m_Name = string.Empty;
		private int m_PropType;
		private int m_Weight;
		private int[] m_equipClass;
		private int[] m_equipType;

		static EquipAffixes()
		{
			// The per-id array cache has no initializer where it is declared, so it is created
			// here, before the dataset load; GetById and ClearCacheEx use it directly.
			m_idCacheEx = new Dictionary<int, EquipAffixes[]>();

			if (LuaDatabase.sharedInstance.Load(DBName))
			{
				DBLoadedItems.MarkAutoLoaded(DBName, typeof(EquipAffixes));
			}
		}

		public int id
		{
			get
			{
				return m_id;
			}
		}

		static public string DbName
		{
			get
			{
				return EquipAffixes.DBName;
			}
		}

		static public DataCacheLit<int, EquipAffixes> idCacheData
		{
			get
			{
				return EquipAffixes.m_idCache;
			}
		}

		static public void Touch(){}

		static public bool EnsureLoaded()
		{
			return LuaDatabase.sharedInstance.Load(DBName);
		}

		static public bool Load()
		{
			return LuaDatabase.sharedInstance.Load(DBName);
		}

		static public bool IsLoaded()
		{
			return LuaDatabase.sharedInstance.IsLoaded(DBName);
		}

		static public bool Unload()
		{
			return LuaDatabase.sharedInstance.Unload(DBName);
		}

		static public bool Reload()
		{
			bool result = LuaDatabase.sharedInstance.Reload(DBName);
			// ClearCacheEx also empties m_idCacheEx, so arrays built from the old data are not
			// returned after a reload.
			ClearCacheEx();
			return result;
		}

		static public int CacheAll()
		{
			// Only the id cache and key list are cleared here; arrays already in m_idCacheEx stay.
			ClearCache();

			LuaDatabase db = LuaDatabase.sharedInstance;
			ILuaState state = db.GetLuaState();
			int top = db.GetLuaTop();
			try
			{
				db.PushDataset(DBName);
				LuaDatabase.LuaTable_iForEach(state, delegate(ILuaState _L, int id)
				{
					using (LuaDatabase.Query q = db.CreateQuery(-1))
					{
						EquipAffixes item = ReadOne(q, id);
						if (item != null)
						{
							m_idCache.Add(id,item);
						}
					}
				});
			}
			finally
			{
				db.SetLuaTop(top);
			}

			return EquipAffixes.m_idCache.Count;
		}

		static public void ClearCache()
		{
			EquipAffixes.m_idCache.Clear();
			EquipAffixes.m_ids = null;
		}

		static public int Sweep(bool force = false)
		{
			return m_idCache.Sweep(force);
		}

		/// <summary>
		/// The first call's sort and pred go to the single fetch. Unsorted calls return the cached
		/// list itself, while sorted calls sort a copy.
		/// </summary>
		static public List<int> GetKeys(bool sort = false, Comparison<int> pred = null)
		{
			if (EquipAffixes.m_ids == null)
			{
				EquipAffixes.m_ids = LuaDatabase.sharedInstance.GetDatasetIKeys(DBName, sort, pred);
			}

			List<int> results = EquipAffixes.m_ids;
			if (sort)
			{
				int count = EquipAffixes.m_ids.Count;
				results = new List<int>(count);
				for (int i = 0; i < count; ++i)
				{
					results.Add(m_ids[i]);
				}
				if (pred == null)
				{
					results.Sort();
				}
				else
				{
					results.Sort(pred);
				}
			}

			return results;
		}

		static private EquipAffixes ReadOne(LuaDatabase.Query q, int id)
		{
			// Only the id is set, so the affix fields stay at their defaults; GetById reads those
			// fields through ReadOneEx.
			if (q.IsTable())
			{
				EquipAffixes item = new EquipAffixes();

				item.m_id = id;

				return item;
			}
			return null;
		}

		static public EquipAffixes Get(int id)
		{
			if (id == 0)
			{
				return null;
			}

			EquipAffixes item = null;
			if (EquipAffixes.m_idCache.TryGetValue(id,out item, true) == true)
			{
				return item;
			}

			LuaDatabase db = LuaDatabase.sharedInstance;
			// A non-table value is popped before null is returned, leaving the stack as it was.
			int top = db.PushDatasetValue(DBName,id);

			ILuaState state = db.GetLuaState();
			if (state.IsTable(top) == false)
			{
				state.Remove(top);
				return null;
			}

			using (LuaDatabase.Query q = db.CreateQuery(top))
			{
				item = ReadOne(q, id);
				if (item != null)
				{
					EquipAffixes.m_idCache.Add(id,item);
					return item;
				}
			}

			return null;
		}

		// 按照id+等级的自定义类型 export  SearchCol
		public int AffixID { get { return m_AffixID; } }
		public int AffixLevel { get { return m_AffixLevel; } }
		public int AffixType { get { return m_AffixType; } }
		public int Conflict { get { return m_Conflict; } }
		public int ItemLevel { get { return m_ItemLevel; } }
		public float Max1 { get { return m_Max1; } }
		public float Max2 { get { return m_Max2; } }
		public float Min { get { return m_Min; } }
		public int MulityOrPlus { get { return m_MulityOrPlus; } }
		public string Name { get { return m_Name; } }
		public int PropType { get { return m_PropType; } }
		public int Weight { get { return m_Weight; } }
		public int[] equipClass { get { return m_equipClass; } }
		public int[] equipType { get { return m_equipType; } }

		static private Dictionary<int, EquipAffixes[]> m_idCacheEx;

		static public EquipAffixes[] GetById(int id)
		{
			if (id == 0)
			{
				return null;
			}

			EquipAffixes[] items = null;
			// A cached array is returned as it is, even if some of its entries are null.
			if (m_idCacheEx.TryGetValue(id, out items))
			{
				return items;
			}

			LuaDatabase db = LuaDatabase.sharedInstance;
			// Integer keys of the nested table under this id are taken as item levels. For
			// example, keys 1, 10 and 20 give three entries, read from EquipAffixes[id][1], [10]
			// and [20].
			List<int> ilevels = db.GetTableIKeys(string.Format("{0}[{1}]",DBName, id), false, null);
			// When no key list comes back, null is returned and nothing is cached, so the next
			// call queries Lua again.
			if (ilevels != null)
			{
				items = new EquipAffixes[ilevels.Count];
				for (int i = 0; i < ilevels.Count; ++i)
				{
					using (LuaDatabase.Query q = db.CreateQuery(string.Format("{0}[{1}][{2}]",DBName,id,ilevels[i])))
					{
						// An entry stays null where its level value is not a table, and the array
						// is cached with that null in it.
						items[i] = ReadOneEx(q, id, ilevels[i]);
					}
				}
				m_idCacheEx[id] = items;
			}

			return items;
		}

		static public EquipAffixes GetByIdAndLevel(int id, int level)
		{
			// Zero in either argument returns null before GetById is called.
			if( id == 0 || level == 0 )
			{
				return null;
			}

			return GetEquipAffixesByLevel(GetById(id), level);
		}

		static private EquipAffixes ReadOneEx(LuaDatabase.Query q, int id, int level)
		{
			if (q.IsTable())
			{
				EquipAffixes item = new EquipAffixes();

				// The id and item level come from the two keys, not from columns; AffixID repeats
				// the id.
				item.m_id = id;
				item.m_AffixID = id;
				item.m_ItemLevel = level;

				// The remaining scalar fields are read by column name, and Name is passed through
				// Dataset.DecodeFromUtf8.
				item.m_AffixLevel = q.GetInt("AffixLevel");
				item.m_AffixType = q.GetInt("AffixType");
				item.m_Conflict = q.GetInt("Conflict");
				item.m_Max1 = q.GetFloat("Max1");
				item.m_Max2 = q.GetFloat("Max2");
				item.m_Min = q.GetFloat("Min");
				item.m_MulityOrPlus = q.GetInt("MulityOrPlus");
				item.m_Name = Dataset.DecodeFromUtf8(q.GetString("Name"));
				item.m_PropType = q.GetInt("PropType");
				item.m_Weight = q.GetInt("Weight");

				// Each array field stays null when Dataset.LoadArray returns null for its column.
				onLoadComplexField_EquipClass (item, q);
				onLoadComplexField_EquipType (item, q);

				return item;
			}
			return null;
		}

		static public void ClearCacheEx()
		{
			// ClearCache runs first, so one call resets the id cache, the key list and the per-id
			// arrays.
			ClearCache();
			m_idCacheEx.Clear();
		}


		/// <summary>
		/// 获得不大于指定等级的装备词缀
		/// </summary>
		/// <param name="affixes">词缀数组.</param>
		/// <param name="level">等级.</param>
		public static EquipAffixes GetEquipAffixesByLevel(EquipAffixes[] affixes,int level)
		{
			// Keeps the entry with the largest ItemLevel not above level and skips null entries.
			// For example, levels 10, 20 and 30 with level 25 give the 20 entry, and level 5 gives
			// null. Among equal levels the first one found stays, because the test is strictly
			// greater.
			EquipAffixes retEquipAffixes = null;
			
			if(affixes != null)
			{
				for(int i = 0;i<affixes.Length;i++)
				{
					if(affixes[i] != null && affixes[i].ItemLevel <= level)
					{
						if(retEquipAffixes == null)
						{
							retEquipAffixes = affixes[i];
						}
						else
						{
							//whereCol非主键情况下，数据可能出现这种情况
							if(affixes[i].ItemLevel > retEquipAffixes.ItemLevel)
							{
								retEquipAffixes = affixes[i];
							}
						}
					}
				}
				
				return retEquipAffixes;
			}
			
			return retEquipAffixes;
			
		}
		
		static void onLoadComplexField_EquipClass(EquipAffixes data, LuaDatabase.Query q)
		{
			// Elements are read by position, 0 to count-1, into a new int array that replaces the
			// field.
			DataTable table = Dataset.LoadArray("EquipClass",q);
			if (table != null)
			{
				int count = table.GetArrayCount();
				int[] results = new int[count];
				for (int i = 0; i < count; ++i)
				{
					results[i] = table.Get<int>(i);
				}
				data.m_equipClass = results;
			}
		}
		
		static void onLoadComplexField_EquipType(EquipAffixes data, LuaDatabase.Query q)
		{
			DataTable table = Dataset.LoadArray("EquipType",q);
			if (table != null)
			{
				int count = table.GetArrayCount();
				int[] results = new int[count];
				for (int i = 0; i < count; ++i)
				{
					results[i] = table.Get<int>(i);
				}
				data.m_equipType = results;
			}
		}
		// >
	}
}
