/*
 * Maps the Lua-backed "item" dataset to read-only Item rows keyed by integer id. Get looks in a
 * static per-id cache first and, on a miss, pushes the row from LuaDatabase.sharedInstance, builds
 * an Item through ReadOne and caches it. CacheAll instead walks the whole dataset and fills the
 * cache in one pass. ReadOne copies the scalar columns and then runs the hook that ItemEx exposes,
 * which parses the nested Relation_UI list into ItemJump. Reload and ClearCache empty both static
 * caches so later reads come from the current data.
 */
using System;
using Common.Collections.Generic.Lit;
using Common;
using UniLua;
using UniLuax;
using System.Collections.Generic;
namespace Database
{
	public partial class Item
	{
		private const string DBName = "item";
		
		private int m_id;
		
		private int m_baozhu;
		
		private int m_cdGroup;
		
		private string m_desc = String.Empty;
		
		private int m_iconPath;
		
		private int m_itemType;
		
		private int m_level;
		
		private int m_maxAmount;
		
		private string m_name = String.Empty;
		
		private int m_needwar;
		
		private int m_operate;
		
		private int m_price;
		
		private int m_quality;
		
		private int m_Selljudge;
		
		private string m_txt = String.Empty;
		
		private int m_usefulLife;
		
		private int m_UseJumpPage;
		
		private int m_useMaxCount;
		
		private int m_useParam1;
		
		private float m_useParam2;
		
		private int m_useParam3;
		
		private int m_useParam4;
		
		private int m_usePlayerClass;
		
		private string m_usesound = String.Empty;
		
		private int m_UseStraightway;
		
		private int m_useType;
		
		/// <summary>
		/// Key list fetched from the database on the first GetKeys call and shared by later calls
		/// until ClearCache sets it back to null.
		/// </summary>
		private static List<int> m_ids = null;
		/// <summary>
		/// Rows already built, filled by Get and CacheAll and emptied by ClearCache; idCacheData
		/// hands out this same dictionary, not a copy.
		/// </summary>
		private static Common.Collections.Generic.Lit.Dictionary<int, Item> m_idCache = new Common.Collections.Generic.Lit.Dictionary<int, Item>();
		
		/// <summary>
		/// Runs before the first use of any Item member, so the dataset is loaded as soon as the
		/// type is touched; it is marked auto-loaded only when Load reports success.
		/// </summary>
		static Item()
		{
			if (LuaDatabase.sharedInstance.Load(DBName))
			{
				DBLoadedItems.MarkAutoLoaded(DBName, typeof(Item));
			}
		}
		
		public int id { get { return m_id; } }
		public int baozhu { get { return m_baozhu; } }
		public int cdGroup { get { return m_cdGroup; } }
		public string desc { get { return m_desc; } }
		public int iconPath { get { return m_iconPath; } }
		public int itemType { get { return m_itemType; } }
		public int level { get { return m_level; } }
		public int maxAmount { get { return m_maxAmount; } }
		public string name { get { return m_name; } }
		public int needwar { get { return m_needwar; } }
		public int operate { get { return m_operate; } }
		public int price { get { return m_price; } }
		public int quality { get { return m_quality; } }
		public int Selljudge { get { return m_Selljudge; } }
		public string txt { get { return m_txt; } }
		public int usefulLife { get { return m_usefulLife; } }
		public int UseJumpPage { get { return m_UseJumpPage; } }
		public int useMaxCount { get { return m_useMaxCount; } }
		public int useParam1 { get { return m_useParam1; } }
		public float useParam2 { get { return m_useParam2; } }
		public int useParam3 { get { return m_useParam3; } }
		public int useParam4 { get { return m_useParam4; } }
		public int usePlayerClass { get { return m_usePlayerClass; } }
		public string usesound { get { return m_usesound; } }
		public int UseStraightway { get { return m_UseStraightway; } }
		public int useType { get { return m_useType; } }
		public static string DbName { get { return DBName; } }
		public static Common.Collections.Generic.Lit.Dictionary<int, Item> idCacheData { get { return m_idCache; } }
		
		/// <summary>
		/// The body is empty; calling it only forces the static constructor, and with it the
		/// dataset load, to run.
		/// </summary>
		public static void Touch() {}
		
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
			// The cache is cleared after reloading so that Get builds rows again from the new data
			// instead of returning old objects.
			var reloaded = LuaDatabase.sharedInstance.Reload(DBName);
			ClearCache();
			return reloaded;
		}
		
		public static int CacheAll()
		{
			// Clearing first keeps the Add calls below from meeting keys left over from an earlier
			// pass.
			ClearCache();
			var db = LuaDatabase.sharedInstance;
			var lua = db.GetLuaState();
			int top = db.GetLuaTop();
			try
			{
				db.PushDataset(DBName);
				LuaDatabase.LuaTable_iForEach(lua, (_L, id) => {
					using (var q = db.CreateQuery())
					{
						// Rows whose value is not a table give null and are skipped. If 4 entries
						// are visited and one is not a table, the method returns 3.
						Item data = ReadOne(q, id);
						if (data != null) m_idCache.Add(id, data);
					}
				});
			}
			finally
			{
				// Restores the Lua stack to its height on entry, even if reading a row throws,
				// which removes the dataset pushed above.
				db.SetLuaTop(top);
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
			// Nothing is evicted; the count of removed rows is always 0.
			return 0;
		}
		
		public static System.Collections.Generic.List<int> GetKeys(bool sort = false, Comparison<int> pred = null)
		{
			// The sort flag and comparer given on this first fetch are passed to the database;
			// later calls reuse whatever list came back.
			if (m_ids == null)
			{
				m_ids = LuaDatabase.sharedInstance.GetDatasetIKeys(DBName, sort, pred);
			}
			// With sort false the cached list itself is returned, so a caller that changes it
			// changes what later calls get.
			System.Collections.Generic.List<int> ids = m_ids;
			if (sort)
			{
				// Sorting works on a fresh copy so the shared cached list keeps its order; with no
				// comparer the ints sort in ascending order.
				int cnt = m_ids.Count;
				ids = new System.Collections.Generic.List<int>(cnt);
				for (int i = 0; i < cnt; i++)
				{
					ids.Add(m_ids[i]);
				}
				if (pred == null)
					ids.Sort();
				else
					ids.Sort(pred);
			}

			return ids;
		}
		
		static Item ReadOne(LuaDatabase.Query q, int id)
		{
			// Gives null for a value that is not a table. Text fields desc, name and txt go
			// through DecodeFromUtf8, while usesound is kept as read.
			if (q.IsTable())
			{
				var data = new Item();
				data.m_id = id;
				data.m_baozhu = q.RawGetInt("baozhu");
				data.m_cdGroup = q.RawGetInt("cdGroup");
				data.m_desc = Dataset.DecodeFromUtf8(q.RawGetString("desc"));
				data.m_iconPath = q.RawGetInt("iconPath");
				data.m_itemType = q.RawGetInt("itemType");
				data.m_level = q.RawGetInt("level");
				data.m_maxAmount = q.RawGetInt("maxAmount");
				data.m_name = Dataset.DecodeFromUtf8(q.RawGetString("name"));
				data.m_needwar = q.RawGetInt("needwar");
				data.m_operate = q.RawGetInt("operate");
				data.m_price = q.RawGetInt("price");
				data.m_quality = q.RawGetInt("quality");
				data.m_Selljudge = q.RawGetInt("Selljudge");
				data.m_txt = Dataset.DecodeFromUtf8(q.RawGetString("txt"));
				data.m_usefulLife = q.RawGetInt("usefulLife");
				data.m_UseJumpPage = q.RawGetInt("UseJumpPage");
				data.m_useMaxCount = q.RawGetInt("useMaxCount");
				data.m_useParam1 = q.RawGetInt("useParam1");
				data.m_useParam2 = q.RawGetFloat("useParam2");
				data.m_useParam3 = q.RawGetInt("useParam3");
				data.m_useParam4 = q.RawGetInt("useParam4");
				data.m_usePlayerClass = q.RawGetInt("usePlayerClass");
				data.m_usesound = q.RawGetString("usesound");
				data.m_UseStraightway = q.RawGetInt("UseStraightway");
				data.m_useType = q.RawGetInt("useType");
				// Runs after the scalar columns are set, so the hook can read and overwrite them;
				// reading the property runs ItemEx's static constructor, which sets the hook to
				// onLoadComplexField_ItemJump.
				if (ItemEx.onLoadComplexField_Relation_UI != null)
					ItemEx.onLoadComplexField_Relation_UI(data, q);
				return data;
			}
			return null;
		}
		
		public static Item Get(int id)
		{
			// Id 0 is treated as "no item" and returns null without a lookup.
			if (id == 0) return null;
			Item data = null;
			if (m_idCache.TryGetValue(id, out data)) return data;
			var db = LuaDatabase.sharedInstance;
			int objIndex = db.PushDatasetValue(DBName, id);
			var lua = db.GetLuaState();
			// A missing or non-table value is popped here so the Lua stack stays balanced before
			// returning null.
			if (!lua.IsTable(objIndex))
			{
				lua.Remove(objIndex);
				return null;
			}
			using (var q = db.CreateQuery(objIndex))
			{
				data = ReadOne(q, id);
				if (data != null)
				{
					// Add cannot meet a duplicate here, because the TryGetValue above already
					// missed for this id.
					m_idCache.Add(id, data);
					return data;
				}
			}
			return null;
		}
	}
		
	public partial class Item
	{
		int[,] m_itemJump;
		public int[,] ItemJump { get {return m_itemJump;}}
		
		public int m_nameTextID;
		
		/// <summary>
		/// Fills ItemJump from the Relation_UI array and sets m_nameTextID from the raw name
		/// string. The stack top is saved first because GetField pushes a value.
		/// </summary>
		internal static void onLoadComplexField_ItemJump(Item data, LuaDatabase.Query q)
		{
			var lua = q.LuaState;
			int basetop_contex = lua.GetTop();
			try
			{
				q.GetField("Relation_UI");
				if (lua.IsTable(-1))
				{
					DataTable Relation_UI = new DataTable();
					Dataset.ReadLuaArray(lua, Relation_UI);
					int count = Relation_UI.GetArrayCount();
					// One row per entry, holding two ints. For Relation_UI {{3,5},{7,1}} the
					// result is [3,5] and [7,1]. If Relation_UI is not a table, ItemJump stays
					// null.
					data.m_itemJump = new int[count, 2];
					for (int i = 0; i < count; i++)
					{
						DataTable jumpTarget = Relation_UI.GetValue(i).ToTable();
						// An entry that is not a table leaves its row as 0,0.
						if (jumpTarget != null)
						{
							data.m_itemJump[i, 0] = jumpTarget.GetValue(0).ToInteger();
							data.m_itemJump[i, 1] = jumpTarget.GetValue(1).ToInteger();
						}
					}
				}
				// This runs whether or not Relation_UI was a table.
				data.m_nameTextID = Dataset.DecodeID(q.RawGetString("name"));
			}
			finally
			{
				lua.SetTop(basetop_contex);
			}
		}
	}
}


namespace Database
{
	public class ItemEx
	{
		static ItemEx()
		{
			// Wires the Item parser into the hook. ReadOne checks the hook for null before calling
			// it.
			OnLoadComplexField_Relation_UI = Item.onLoadComplexField_ItemJump;
		}
		
		public delegate void LoadComplexField(Item data, LuaDatabase.Query q);
		
		static LoadComplexField OnLoadComplexField_Relation_UI = null;
		public static LoadComplexField onLoadComplexField_Relation_UI { get { return OnLoadComplexField_Relation_UI;}}
	}
}
