/*
 * Maps the Lua dataset "ItemTinker" to rows keyed by integer id, with the same caching pattern as
 * Item: a static per-id cache filled by Get and CacheAll, and a shared key list for GetKeys.
 * ReadOne copies the scalar columns and then parses two nested arrays. payItem is parsed through
 * the hook exposed by ItemTinkerEx, and material_ui is parsed by a direct call. Each parser saves
 * and restores the Lua stack top around its GetField, so the query object can be reused between
 * them.
 */
using System;
using Common.Collections.Generic.Lit;
using Common;
using UniLua;
using UniLuax;
using System.Collections.Generic;

namespace Database
{
	public partial class ItemTinker
	{
		private const string DBName = "ItemTinker";
		
		private int m_id;
		
		private int m_groupid;
		
		private string m_groupname = String.Empty;
		
		private int m_itemid;
		
		private int m_level;
		
		private int m_material_ui;
		
		private int m_maxchange;
		
		private int m_maxchange_day;
		
		private string m_name = String.Empty;
		
		private int m_Occupation;
		
		private int m_openlv;
		
		private int m_ordernum;
		
		private int m_Quality;
		
		private int m_Sub_Groupid;
		
		private int m_type;
		
		/// <summary>
		/// Shared key list, built once by GetKeys and reset to null by ClearCache or Reload.
		/// </summary>
		private static List<int> m_ids = null;
		private static Common.Collections.Generic.Lit.Dictionary<int, ItemTinker> m_idCache = new Common.Collections.Generic.Lit.Dictionary<int, ItemTinker>();
		
		static ItemTinker()
		{
			if (LuaDatabase.sharedInstance.Load(DBName))
			{
				DBLoadedItems.MarkAutoLoaded(DBName, typeof(ItemTinker));
			}
		}
		
		public int id { get { return m_id; } }
		public int groupid { get { return m_groupid; } }
		public string groupname { get { return m_groupname; } }
		public int itemid { get { return m_itemid; } }
		public int level { get { return m_level; } }
		public int material_ui { get { return m_material_ui; } }
		public int maxchange { get { return m_maxchange; } }
		public int maxchange_day { get { return m_maxchange_day; } }
		public string name { get { return m_name; } }
		public int Occupation { get { return m_Occupation; } }
		public int openlv { get { return m_openlv; } }
		public int ordernum { get { return m_ordernum; } }
		public int Quality { get { return m_Quality; } }
		public int Sub_Groupid { get { return m_Sub_Groupid; } }
		public int type { get { return m_type; } }
		public static string DbName { get { return DBName; } }
		public static Common.Collections.Generic.Lit.Dictionary<int, ItemTinker> idCacheData { get { return m_idCache; } }
		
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
			var a = LuaDatabase.sharedInstance.Reload(DBName);
			ClearCache();
			return a;
		}
		
		public static int CacheAll()
		{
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
						ItemTinker data = ReadOne(q, id);
						if (data != null) m_idCache.Add(id, data);
					}
				});
			}
			finally
			{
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
			return 0;
		}
		
		public static System.Collections.Generic.List<int> GetKeys(bool sort = false, Comparison<int> pred = null)
		{
			if (m_ids == null)
			{
				m_ids = LuaDatabase.sharedInstance.GetDatasetIKeys(DBName, sort, pred);
			}
			System.Collections.Generic.List<int> ids = m_ids;
			if (sort)
			{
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
		
		static ItemTinker ReadOne(LuaDatabase.Query q, int id)
		{
			if (q.IsTable())
			{
				var data = new ItemTinker();
				data.m_id = id;
				data.m_groupid = q.RawGetInt("groupid");
				// groupname goes through DecodeFromUtf8, while name below is stored exactly as
				// read.
				data.m_groupname = Dataset.DecodeFromUtf8(q.RawGetString("groupname"));
				data.m_itemid = q.RawGetInt("itemid");
				data.m_level = q.RawGetInt("level");
				data.m_material_ui = q.RawGetInt("material_ui");
				data.m_maxchange = q.RawGetInt("maxchange");
				data.m_maxchange_day = q.RawGetInt("maxchange_day");
				data.m_name = q.RawGetString("name");
				data.m_Occupation = q.RawGetInt("Occupation");
				data.m_openlv = q.RawGetInt("openlv");
				data.m_ordernum = q.RawGetInt("ordernum");
				data.m_Quality = q.RawGetInt("Quality");
				data.m_Sub_Groupid = q.RawGetInt("Sub_Groupid");
				data.m_type = q.RawGetInt("type");
				// Reading this property runs ItemTinkerEx's static constructor, which sets the
				// hook to onLoadComplexField_PayItem, so payItem is parsed before material_ui.
				if (ItemTinkerEx.onLoadComplexField_payItem != null)
					ItemTinkerEx.onLoadComplexField_payItem(data, q);
				// Called directly rather than through ItemTinkerEx. If material_ui is a table, it
				// fills MaterialUIJump; the integer copy of the same column stays in material_ui.
				onLoadComplexField_MaterialUi(data, q);
				return data;
			}
			return null;
		}
		
		public static ItemTinker Get(int id)
		{
			// Id 0 means no entry and returns null without touching the database.
			if (id == 0) return null;
			ItemTinker data = null;
			if (m_idCache.TryGetValue(id, out data)) return data;
			var db = LuaDatabase.sharedInstance;
			int objIndex = db.PushDatasetValue(DBName, id);
			var lua = db.GetLuaState();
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
					m_idCache.Add(id, data);
					return data;
				}
			}
			return null;
		}
	}
	
	public partial class ItemTinker
	{

		/// <summary>
		/// One parsed entry of the material_ui array, taken from positions 0, 1 and 2 of that
		/// entry.
		/// </summary>
		public class MaterialUIJumpInfo
		{
			public int itemId;
			// jump to which system ui
			public int relation_UI;
			public int relation_UI_Son ;
		}
		
		/// <summary>
		/// Stays null when payItem is missing or is not a table.
		/// </summary>
		Materialcost[] m_needMaterial;
		public Materialcost[] NeedItem { get {return m_needMaterial;}}

		MaterialUIJumpInfo[] m_materialUIJump;
		public MaterialUIJumpInfo[] MaterialUIJump { get {return m_materialUIJump;}}

		/// <summary>
		/// Turns payItem into Materialcost entries, each read from the first two positions of its
		/// sub-array. For payItem {{101,2},{205,1}} the result is two entries: id 101 needing 2,
		/// and id 205 needing 1.
		/// </summary>
		internal static void onLoadComplexField_PayItem(ItemTinker data, LuaDatabase.Query q)
		{
			var lua = q.LuaState;
			int basetop_contex = lua.GetTop();
			try
			{
				//needItem ========
				q.GetField("payItem");
				if (lua.IsTable(-1))
				{
					DataTable payTarget = new DataTable();
					Dataset.ReadLuaArray(lua, payTarget);
					// The array is sized to the entry count, so an empty payItem table gives an
					// empty array rather than null.
					data.m_needMaterial = new Materialcost[payTarget.GetArrayCount()];
					for (int i = 0; i < payTarget.GetArrayCount(); i++)
					{
						data.m_needMaterial[i] = new Materialcost();
						// Each entry is expected to be a table; its first value becomes id and its
						// second becomes needNum.
						DataTable jumpTarget = payTarget.GetValue(i).ToTable();
						data.m_needMaterial[i].id = jumpTarget.GetValue(0).ToInteger();
						data.m_needMaterial[i].needNum = jumpTarget.GetValue(1).ToInteger();
					}
				}
			}
			finally
			{
				// Restoring the top pops whatever GetField and ReadLuaArray left on the stack, so
				// the material_ui parser that follows starts from the same stack height.
				lua.SetTop(basetop_contex);
			}
		}

		/// <summary>
		/// Builds MaterialUIJump from material_ui in the same way, reading three values per entry:
		/// item id, relation_UI and relation_UI_Son.
		/// </summary>
		internal static void onLoadComplexField_MaterialUi(ItemTinker data, LuaDatabase.Query q)
		{
			var lua = q.LuaState;
			int basetop_contex = lua.GetTop();
			try
			{
				//material_ui ========
				q.GetField("material_ui");
				if (lua.IsTable(-1))
				{
					DataTable materialUI = new DataTable();
					Dataset.ReadLuaArray(lua, materialUI);
					// An empty table gives a zero-length array; a missing or non-table field
					// leaves MaterialUIJump null.
					data.m_materialUIJump = new MaterialUIJumpInfo[materialUI.GetArrayCount()];
					for (int i = 0; i < materialUI.GetArrayCount(); i++)
					{
						data.m_materialUIJump[i] = new MaterialUIJumpInfo();
						DataTable jumpTarget = materialUI.GetValue(i).ToTable();
						data.m_materialUIJump[i].itemId = jumpTarget.GetValue(0).ToInteger();
						data.m_materialUIJump[i].relation_UI = jumpTarget.GetValue(1).ToInteger();
						data.m_materialUIJump[i].relation_UI_Son = jumpTarget.GetValue(2).ToInteger();
					}
				}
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
	public class ItemTinkerEx
	{
		static ItemTinkerEx()
		{
			// Binds the payItem parser to the hook. This happens when the hook is first read,
			// before ReadOne's null check runs.
			OnLoadComplexField_payItem = ItemTinker.onLoadComplexField_PayItem;
		}
		
		public delegate void LoadComplexField(ItemTinker data, LuaDatabase.Query q);
		
		static LoadComplexField OnLoadComplexField_payItem = null;
		public static LoadComplexField onLoadComplexField_payItem { get { return OnLoadComplexField_payItem;}}
	}
}
