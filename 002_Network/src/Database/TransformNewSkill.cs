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
	/// Read-only view of one row of the "transformspell" Lua dataset. Static helpers load the
	/// dataset, cache rows by id and list the keys.
	/// </summary>
	public class TransformNewSkill
	{
		/// <summary>
		/// Pair read from a two-slot array field such as "Paladin": slot 0 becomes transformId and
		/// slot 1 becomes transformGetId.
		/// </summary>
		public class SkillInfo
		{
			public int transformId;
			public int transformGetId;
		}

		/// <summary>
		/// One entry of the "BaseInfo" array, filled from six positional slots in the same order as
		/// these fields.
		/// </summary>
		public class BaseInfo
		{
			public int baseCd;
			public int baseLast;
			public int properKey1;
			public float properValue1;
			public int properKey2;
			public float properValue2;
		}
		
		const string DBName = "transformspell";
		
		int m_id;

		int m_Assassin_zx;
		int m_CardPoint;
		int m_Equal_order;
		int m_Lv;
		int m_Mechanic_zx;
		int m_newplayer_1_zx;
		int m_newplayer_2_zx;
		int m_Paladin_zx;
		int m_SoulReaper_zx;
		int m_Wizard_zx;
		/// <summary>
		/// Key list fetched lazily by GetKeys. Null means it must be fetched again, and ClearCache
		/// sets it back to null to force that.
		/// </summary>
		static List<int> m_ids = null;
		/// <summary>
		/// Rows already built, keyed by id. Get and CacheAll fill it, and ClearCache empties it, so
		/// Reload and CacheAll start from nothing.
		/// </summary>
		static Common.Collections.Generic.Lit.Dictionary<int, TransformNewSkill> m_idCache = new Common.Collections.Generic.Lit.Dictionary<int,TransformNewSkill>();
		/// <summary>
		/// Runs once before the first use of any static member, so touching the type is enough to
		/// load the dataset. Only a successful load is recorded as auto-loaded.
		/// </summary>
		static TransformNewSkill()
		{
			if(LuaDatabase.sharedInstance.Load(DbName))
			{
				DBLoadedItems.MarkAutoLoaded(DbName, typeof(TransformNewSkill));
			}
		}
		
		public int id { get { return m_id; } }
		public int Assassin_zx { get { return m_Assassin_zx; } }
		public int CardPoint { get { return m_CardPoint; } }
		public int Equal_order { get { return m_Equal_order; } }
		public int Lv { get { return m_Lv; } }
		public int Mechanic_zx { get { return m_Mechanic_zx; } }
		public int newplayer_1_zx { get { return m_newplayer_1_zx; } }
		public int newplayer_2_zx { get { return m_newplayer_2_zx; } }
		public int Paladin_zx { get { return m_Paladin_zx; } }
		public int SoulReaper_zx { get { return m_SoulReaper_zx; } }
		public int Wizard_zx { get { return m_Wizard_zx; } }
		public static string DbName			{ get { return DBName; } }
		/// <summary>
		/// Returns the live dictionary, not a copy, so changes made through it alter what Get
		/// returns.
		/// </summary>
		public static Common.Collections.Generic.Lit.Dictionary<int, TransformNewSkill> idCacheData { get { return m_idCache; } }

		/// <summary>
		/// The body is empty: calling it only forces the static constructor, and with it the
		/// dataset load, to run.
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
		/// The cache is cleared after reloading so rows built from the old data are not served
		/// again. The result is the reload's own success flag.
		/// </summary>
		public static bool Reload()
		{
			bool ret = LuaDatabase.sharedInstance.Reload(DBName);
			ClearCache();
			return ret;
		}
		
		/// <summary>
		/// Rebuilds the cache from every dataset entry. The dataset is pushed, each element is read
		/// through a query on the top of the Lua stack, and entries that are not tables are
		/// skipped. The finally block restores the saved stack top, so the pushed dataset is
		/// dropped even when reading throws. Returns how many rows ended up cached.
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
		/// When sort is false, the cached list itself is returned, so a caller that changes it
		/// changes what later calls see. When sort is true, a copy is made and sorted, with pred if
		/// given, leaving the cached list in its fetched order; a cached [5, 2, 9] gives [2, 5, 9].
		/// The sort and pred of the first call are also passed to the fetch that fills the cache.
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
		/// Builds a row only when the query points at a table, and returns null otherwise. Scalar
		/// columns are read first. Then each non-null hook in TransformNewSkillEx runs in this
		/// fixed order to fill the structured fields. The two newplayer hooks are null, so those
		/// columns get only their scalar values.
		/// </summary>
		static TransformNewSkill ReadOne(LuaDatabase.Query q, int id)
		{
			if(q.IsTable())
			{
				var data = new TransformNewSkill();
				data.m_id = id;
				data.m_Assassin_zx = q.RawGetInt("Assassin_zx");
				data.m_CardPoint = q.RawGetInt("CardPoint");
				data.m_Equal_order = q.RawGetInt("Equal_order");
				data.m_Lv = q.RawGetInt("Lv");
				data.m_Mechanic_zx = q.RawGetInt("Mechanic_zx");
				data.m_newplayer_1_zx = q.RawGetInt("newplayer_1_zx");
				data.m_newplayer_2_zx = q.RawGetInt("newplayer_2_zx");
				data.m_Paladin_zx = q.RawGetInt("Paladin_zx");
				data.m_SoulReaper_zx = q.RawGetInt("SoulReaper_zx");
				data.m_Wizard_zx = q.RawGetInt("Wizard_zx");

				if(TransformNewSkillEx.onLoadComplexField_Paladin != null) {
					TransformNewSkillEx.onLoadComplexField_Paladin(data, q);
				}
				if(TransformNewSkillEx.onLoadComplexField_newplayer_2 != null) {
					TransformNewSkillEx.onLoadComplexField_newplayer_2(data, q);
				}
				if(TransformNewSkillEx.onLoadComplexField_Assassin != null) {
					TransformNewSkillEx.onLoadComplexField_Assassin(data, q);
				}
				if(TransformNewSkillEx.onLoadComplexField_Wizard != null) {
					TransformNewSkillEx.onLoadComplexField_Wizard(data, q);
				}
				if(TransformNewSkillEx.onLoadComplexField_SoulReaper != null) {
					TransformNewSkillEx.onLoadComplexField_SoulReaper(data, q);
				}
				if(TransformNewSkillEx.onLoadComplexField_Property != null) {
					TransformNewSkillEx.onLoadComplexField_Property(data, q);
				}
				if(TransformNewSkillEx.onLoadComplexField_BaseInfo != null) {
					TransformNewSkillEx.onLoadComplexField_BaseInfo(data, q);
				}
				if(TransformNewSkillEx.onLoadComplexField_newplayer_1 != null) {
					TransformNewSkillEx.onLoadComplexField_newplayer_1(data, q);
				}
				if(TransformNewSkillEx.onLoadComplexField_Mechanic != null) {
					TransformNewSkillEx.onLoadComplexField_Mechanic(data, q);
				}
				     
				return data;
			}
			return null;
		}

		/// <summary>
		/// Id 0 is treated as no row and returns null without touching Lua. On a cache miss the
		/// row's value is pushed; if it is not a table, it is removed from the stack and null is
		/// returned without caching, so repeated lookups of a missing id reach Lua each time. A row
		/// that is built is cached, so later calls return the same instance.
		/// </summary>
		public static TransformNewSkill Get(int id)
		{
			if(id == 0)
			{
				return null;
			}
			
			TransformNewSkill data = null;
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

		/// <summary>
		/// Structured fields, set only by the hooks below. Each stays null when its Lua field is
		/// absent or not a table.
		/// </summary>
		TProperty[] m_props;
		SkillInfo m_KnightSkill;
		SkillInfo m_magicianSkill;
		SkillInfo m_bravoSkill;
		SkillInfo m_soulReaperSkill;
		SkillInfo m_mechanicSkill;
		BaseInfo[] m_baseInfo;
		public TProperty[] props { get { return m_props; } }
		public SkillInfo knightSkill { get { return m_KnightSkill; } }
		public SkillInfo magicianSkill { get { return m_magicianSkill; } }
		public SkillInfo bravoSkill { get { return m_bravoSkill; } }
		public SkillInfo soulReaperSkill { get { return m_soulReaperSkill; } }
		public SkillInfo mechanicSkill { get { return m_mechanicSkill; } }
		public BaseInfo[] baseInfo { get { return m_baseInfo; } }
		/// <summary>
		/// Reads the "Wizard" field into magicianSkill. The field is pushed and, when it is a
		/// table, copied into a DataTable; slots 0 and 1 become transformId and transformGetId, so
		/// {7, 12} gives 7 and 12. The saved stack top is restored in finally, so the pushed field
		/// never stays on the stack.
		/// </summary>
		internal static void onLoadMagician_Skill(TransformNewSkill data, LuaDatabase.Query q)
{
			var L = q.LuaState;
			int oldTop = L.GetTop();
			try
			{
				q.GetField("Wizard");
				if(L.IsTable(-1))
				{
					Common.DataTable luaArr = new Common.DataTable();
					Dataset.ReadLuaArray(L, luaArr);
					data.m_magicianSkill = new SkillInfo();
					data.m_magicianSkill.transformId = luaArr.GetValue(0).ToInteger();
					data.m_magicianSkill.transformGetId = luaArr.GetValue(1).ToInteger();
				}
			}
			finally
			{
				L.SetTop(oldTop);
			}
}
		/// <summary>
		/// Same steps as onLoadMagician_Skill, reading the "Paladin" field into knightSkill.
		/// </summary>
		internal static void onLoadKnight_Skill(TransformNewSkill data, LuaDatabase.Query q)
{
			var L = q.LuaState;
			int oldTop = L.GetTop();
			try
			{
				q.GetField("Paladin");
				if(L.IsTable(-1))
				{
					Common.DataTable luaArr = new Common.DataTable();
					Dataset.ReadLuaArray(L, luaArr);
					data.m_KnightSkill = new SkillInfo();
					data.m_KnightSkill.transformId = luaArr.GetValue(0).ToInteger();
					data.m_KnightSkill.transformGetId = luaArr.GetValue(1).ToInteger();
				}
			}
			finally
			{
				L.SetTop(oldTop);
			}
}
		/// <summary>
		/// Same steps, reading the "Assassin" field into bravoSkill.
		/// </summary>
		internal static void onLoadBravot_Skill(TransformNewSkill data, LuaDatabase.Query q)
{
			var L = q.LuaState;
			int oldTop = L.GetTop();
			try
			{
				q.GetField("Assassin");
				if(L.IsTable(-1))
				{
					Common.DataTable luaArr = new Common.DataTable();
					Dataset.ReadLuaArray(L, luaArr);
					data.m_bravoSkill = new SkillInfo();
					data.m_bravoSkill.transformId = luaArr.GetValue(0).ToInteger();
					data.m_bravoSkill.transformGetId = luaArr.GetValue(1).ToInteger();
				}
			}
			finally
			{
				L.SetTop(oldTop);
			}
}
		/// <summary>
		/// Same steps, reading the "SoulReaper" field into soulReaperSkill.
		/// </summary>
		internal static void onLoadSoulReaper_Skill(TransformNewSkill data, LuaDatabase.Query q)
{
			var L = q.LuaState;
			int oldTop = L.GetTop();
			try
			{
				q.GetField("SoulReaper");
				if(L.IsTable(-1))
				{
					Common.DataTable luaArr = new Common.DataTable();
					Dataset.ReadLuaArray(L, luaArr);
					data.m_soulReaperSkill = new SkillInfo();
					data.m_soulReaperSkill.transformId = luaArr.GetValue(0).ToInteger();
					data.m_soulReaperSkill.transformGetId = luaArr.GetValue(1).ToInteger();
				}
			}
			finally
			{
				L.SetTop(oldTop);
			}
}
		/// <summary>
		/// Same steps, reading the "Mechanic" field into mechanicSkill.
		/// </summary>
		internal static void onLoadMechanic_Skill(TransformNewSkill data, LuaDatabase.Query q)
{
			var L = q.LuaState;
			int oldTop = L.GetTop();
			try
			{
				q.GetField("Mechanic");
				if(L.IsTable(-1))
				{
					Common.DataTable luaArr = new Common.DataTable();
					Dataset.ReadLuaArray(L, luaArr);
					data.m_mechanicSkill = new SkillInfo();
					data.m_mechanicSkill.transformId = luaArr.GetValue(0).ToInteger();
					data.m_mechanicSkill.transformGetId = luaArr.GetValue(1).ToInteger();
				}
			}
			finally
			{
				L.SetTop(oldTop);
			}
}
		/// <summary>
		/// Reads the "Property" field, an array of three-slot entries, into props, one TProperty
		/// per entry. Slot 0 is id, slot 1 is value narrowed to float, and slot 2 sets calcType
		/// when it is not zero. For {3, 1.5, 1} that gives id 3, value 1.5f and calcType true; an
		/// empty array gives a zero-length props.
		/// </summary>
		internal static void onLoadTransformr_Props(TransformNewSkill data, LuaDatabase.Query q)
{
			var L = q.LuaState;
			int oldTop = L.GetTop();
			try
			{
				q.GetField("Property");
				if(L.IsTable(-1))
				{
					Common.DataTable luaArr = new Common.DataTable();
					Dataset.ReadLuaArray(L, luaArr);
					data.m_props = new TProperty[luaArr.GetArrayCount()];
					for(int i = 0; i < luaArr.GetArrayCount(); i++)
					{
						data.m_props[i] = new TProperty();
						Common.DataTable xEntry = luaArr.GetValue(i).ToTable();
						data.m_props[i].id = xEntry.GetValue(0).ToInteger();
						data.m_props[i].value = (float)xEntry.GetValue(1).ToNumber();
						data.m_props[i].calcType = xEntry.GetValue(2).ToInteger() != 0 ? true : false;
					}
				}
			}
			finally
			{
				L.SetTop(oldTop);
			}
}
		/// <summary>
		/// Reads the "BaseInfo" field, an array of six-slot entries, into baseInfo. Slots 0 to 5 go
		/// to baseCd, baseLast, properKey1, properValue1, properKey2 and properValue2, with the two
		/// values narrowed to float. For {10, 5, 2, 0.5, 4, 1.25} those become 10, 5, 2, 0.5f, 4
		/// and 1.25f.
		/// </summary>
		internal static void onLoadTransformr_BaseInfo(TransformNewSkill data, LuaDatabase.Query q)
{
			var L = q.LuaState;
			int oldTop = L.GetTop();
			try
			{
				q.GetField("BaseInfo");
				if(L.IsTable(-1))
				{
					Common.DataTable luaArr = new Common.DataTable();
					Dataset.ReadLuaArray(L, luaArr);
					data.m_baseInfo = new BaseInfo[luaArr.GetArrayCount()];
					for(int i = 0; i < luaArr.GetArrayCount(); i++)
					{
						data.m_baseInfo[i] = new BaseInfo();
						Common.DataTable xEntry = luaArr.GetValue(i).ToTable();
						data.m_baseInfo[i].baseCd = xEntry.GetValue(0).ToInteger();
						data.m_baseInfo[i].baseLast = xEntry.GetValue(1).ToInteger();
						data.m_baseInfo[i].properKey1 = xEntry.GetValue(2).ToInteger();
						data.m_baseInfo[i].properValue1 = (float)xEntry.GetValue(3).ToNumber();
						data.m_baseInfo[i].properKey2 = xEntry.GetValue(4).ToInteger();
						data.m_baseInfo[i].properValue2 = (float)xEntry.GetValue(5).ToNumber();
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
	/// Holds the hooks that ReadOne calls to fill structured fields. Each hook is a private static
	/// set by these initializers and exposed through a read-only property, so callers cannot
	/// replace it.
	/// </summary>
	public class TransformNewSkillEx
	{
		public delegate void LoadComplexField(TransformNewSkill data, LuaDatabase.Query q);
		static LoadComplexField OnLoadComplexField_Paladin = TransformNewSkill.onLoadKnight_Skill;
		/// <summary>
		/// Null, so ReadOne skips the structured read for this column; the same holds for
		/// newplayer_1 below.
		/// </summary>
		static LoadComplexField OnLoadComplexField_newplayer_2 = null;
		static LoadComplexField OnLoadComplexField_Assassin = TransformNewSkill.onLoadBravot_Skill;
		static LoadComplexField OnLoadComplexField_Wizard = TransformNewSkill.onLoadMagician_Skill;
		static LoadComplexField OnLoadComplexField_SoulReaper = TransformNewSkill.onLoadSoulReaper_Skill;
		static LoadComplexField OnLoadComplexField_Property = TransformNewSkill.onLoadTransformr_Props;
		static LoadComplexField OnLoadComplexField_BaseInfo = TransformNewSkill.onLoadTransformr_BaseInfo;
		static LoadComplexField OnLoadComplexField_newplayer_1 = null;
		static LoadComplexField OnLoadComplexField_Mechanic = TransformNewSkill.onLoadMechanic_Skill;

		public static LoadComplexField onLoadComplexField_Paladin { get { return OnLoadComplexField_Paladin; } }
		public static LoadComplexField onLoadComplexField_newplayer_2 { get { return OnLoadComplexField_newplayer_2; } }
		public static LoadComplexField onLoadComplexField_Assassin { get { return OnLoadComplexField_Assassin; } }
		public static LoadComplexField onLoadComplexField_Wizard { get { return OnLoadComplexField_Wizard; } }
		public static LoadComplexField onLoadComplexField_SoulReaper { get { return OnLoadComplexField_SoulReaper; } }
		public static LoadComplexField onLoadComplexField_Property { get { return OnLoadComplexField_Property; } }
		public static LoadComplexField onLoadComplexField_BaseInfo { get { return OnLoadComplexField_BaseInfo; } }
		public static LoadComplexField onLoadComplexField_newplayer_1 { get { return OnLoadComplexField_newplayer_1; } }
		public static LoadComplexField onLoadComplexField_Mechanic { get { return OnLoadComplexField_Mechanic; } }
	}
}
