/*
 * Reads rows of the "mount" Lua dataset into read-only Mount objects, cached by integer id in
 * m_idCache. Get first checks the cache; on a miss it pushes that row onto the shared Lua stack,
 * builds the object through ReadOne and caches it. CacheAll instead walks the whole dataset and
 * caches every table row. ReadOne copies the flat fields, then runs the Speed loader that MountEx
 * supplies, if one is set. The allSkill property builds one list on top of GetKeys and Get.
 */
using System;
using System.Collections.Generic;
using UniLua;
using UniLuax;
using Common;

namespace Database
{
	public class Mount
	{
		/// <summary>
		/// Dataset key passed to every LuaDatabase call in this class and exposed through DbName.
		/// </summary>
		const string DBName = "mount";

		int m_id;
		int m_ConsumeNum;
		int m_food;
		int m_money;
		int m_MountLv;
		int m_MountModelID;
		string m_MountName=string.Empty;
		string m_Property=string.Empty;
		int m_Skill;

		/// <summary>
		/// Key list filled on the first GetKeys call; ClearCache resets it to null so the next call
		/// fetches it again.
		/// </summary>
		static List<int> m_ids = null;
		/// <summary>
		/// Shared by Get and CacheAll; ClearCache and Reload empty it, and idCacheData hands out
		/// this same live object.
		/// </summary>
		static DataCacheLit<int, Mount> m_idCache = new DataCacheLit<int, Mount>();

		/// <summary>
		/// Set only by the loaders below; each stays null when its Lua field is not a table.
		/// </summary>
		Mount.Speed m_speed;
		int[] m_skills;
		Mount.TProperty[] m_pros;

		/// <summary>
		/// Runs once, before the first static member is used, which is why calling Touch is enough
		/// to load the dataset; the type is marked as auto-loaded only when Load returns true.
		/// </summary>
		static Mount()
		{
			// load DBData ... {{
			if (LuaDatabase.sharedInstance.Load(DBName)) {
				Database.DBLoadedItems.MarkAutoLoaded(DBName, typeof(Mount));
			}
			// }} ... load DBData
		}

		//only for trigger staic
		public static void Touch(){
			// do nothing
		}
		
		// ----- virtual methods {{{

		/// <summary>
		/// 确保该DB为Load状态, 如果未被Load, 则自动Load
		/// </summary>
		public static bool EnsureLoaded() {
			return LuaDatabase.sharedInstance.Load(DBName);
		}

		/// <summary>
		/// Load the specified db.
		/// </summary>
		public static bool Load() {
			return LuaDatabase.sharedInstance.Load(DBName);
		}
		/// <summary>
		/// Determines if is loaded.
		/// </summary>
		public static bool IsLoaded() {
			return LuaDatabase.sharedInstance.IsLoaded(DBName);
		}
		/// <summary>
		/// Unload the specified db.
		/// </summary>
		public static bool Unload() {
			return LuaDatabase.sharedInstance.Unload(DBName);
		}
		/// <summary>
		/// Reload the specified db.
		/// </summary>
		public static bool Reload() {
			// The cache is cleared after reloading so later Get calls read the new rows;
			// s_allSkills is separate and is emptied only by ClearCacheEx.
			bool ret = LuaDatabase.sharedInstance.Reload(DBName);
			ClearCache();
			return ret;
		}

		/// <summary>
		/// Cache all item data; 
		/// </summary>
		public static int CacheAll() {
			// Clearing first makes the returned count the number of rows read by this pass alone.
			ClearCache();

			var db = LuaDatabase.sharedInstance;
			ILuaState L = db.GetLuaState();
			// The stack top is saved here and restored in the finally block, so the pushed dataset
			// and the iteration values are removed even if a row throws.
			int top = db.GetLuaTop();
			try {
				db.PushDataset(DBName);
				// The callback runs once per integer key; each query reads the value at stack
				// index -1, and rows that are not tables come back null and are skipped.
				LuaDatabase.LuaTable_iForEach(L, delegate (ILuaState _L, int id) {
					using(var q = db.CreateQuery(-1)){
						var data = ReadOne(q, id);
						if(data != null)
							m_idCache.Add(id, data);
					}
				});
			} finally {
				db.SetLuaTop(top);
			}
			return m_idCache.Count;
		}

		/// <summary>
		/// Clears the cache.
		/// </summary>
		public static void ClearCache() {
			m_idCache.Clear();
			m_ids = null;
		}
		
		/// <summary>
		/// 清理掉无引用的部分
		/// </summary>
		/// <returns>The cache.</returns>
		public static int Sweep(bool force=false) {
			return m_idCache.Sweep(force);
		}

		/// <summary>
		/// 取得Dataset中的ID列表
		/// 可选择排序或者执行其他的预处理工作(调用者仅可修改返回的List对象, 修改其中的数据会影响Cache内的基础数据)
		/// </summary>
		public static List<int> GetKeys(bool sort=false, Comparison<int> pred=null) {
			// With sort set, a sorted copy is returned and m_ids keeps its order. For example,
			// m_ids [5,2,9] with sort=true returns a new [2,5,9]. Without sort, the cached list
			// itself is returned.
			if(m_ids == null) {
				m_ids = LuaDatabase.sharedInstance.GetDatasetIKeys(DBName, sort, pred);
			}
			List<int> ret = m_ids;
			if(sort) {
				int cnt = m_ids.Count;
				ret = new List<int>(cnt);
				for(int i=0; i<cnt; i++) {
					ret.Add(m_ids[i]);
				}
				if(pred == null)
					ret.Sort();
				else
					ret.Sort(pred);
			}
			return ret;
		}
		
		// ----- virtual methods }}}

		// ----- static methods {{{
		
		// read one Runtime data from query result { ...
		static Mount ReadOne(LuaDatabase.Query q, int id) {
			// Non-table values yield null. MountName is UTF-8 decoded, while Property is stored as
			// the raw string.
			if(q.IsTable()) {
				var data = new Mount();
				
				data.m_id = id;
				data.m_ConsumeNum = q.RawGetInt("ConsumeNum");
				data.m_food = q.RawGetInt("food");
				data.m_money = q.RawGetInt("money");
				data.m_MountLv = q.RawGetInt("MountLv");
				data.m_MountModelID = q.RawGetInt("MountModelID");
				data.m_MountName = Dataset.DecodeFromUtf8(q.RawGetString("MountName"));
				data.m_Property = q.RawGetString("Property");
				data.m_Skill = q.RawGetInt("Skill");
				// m_speed stays null when no hook is set or when the Speed field is not a table.
				if(MountEx.onLoadComplexField_Speed!=null) {
					MountEx.onLoadComplexField_Speed(data, q);
				}
				return data;
			}
			return null;
		} // read one Runtime data from query result }...
		
		/// <summary>
		/// Get the specified id.
		/// </summary>
		public static Mount Get(int id) {
			// Id 0 means no entry, so the method returns null without touching Lua.
			if(id == 0)
				return null;
			Mount data = null;
			if(m_idCache.TryGetValue(id, out data, true)) {
				return data;
			}
			
			// not cached, try load from db.
			var db = LuaDatabase.sharedInstance;
			int topIndex = db.PushDatasetValue(DBName, id);
			ILuaState L = db.GetLuaState();
			// A non-table value is removed from the stack before returning, so a missing id leaves
			// the stack as it was.
			if (!L.IsTable(topIndex)) {
				L.Remove(topIndex);
				return null;
			}
			using(var q = db.CreateQuery(topIndex)) {
				var _data = ReadOne(q, id);
				if(_data != null) {
					m_idCache.Add(id, _data);
					return _data;
				}
			}
			return null;
		}

		// ----- static methods }}}
		
		// ----- static properies {{{
		
		/// <summary>
		/// 数据库名
		/// </summary>
		public static string DbName { get { return DBName; } }

		/// <summary>
		/// Exposes the live cache, so changes made through it are seen by Get.
		/// </summary>
		public static DataCacheLit<int, Mount> idCacheData { get { return m_idCache; } }
		
		// ----- static properies }}}

		// ----- getter for properties {{{
		
		/// <summary>
		/// 得到 id
		/// </summary>
		public int id { get { return m_id; } }
		
		/// <summary>
		/// 得到 ConsumeNum
		/// </summary>
		public int ConsumeNum { get { return m_ConsumeNum; } }
		
		/// <summary>
		/// 得到 food
		/// </summary>
		public int food { get { return m_food; } }
		
		/// <summary>
		/// 得到 money
		/// </summary>
		public int money { get { return m_money; } }
		
		/// <summary>
		/// 得到 MountLv
		/// </summary>
		public int MountLv { get { return m_MountLv; } }
		
		/// <summary>
		/// 得到 MountModelID
		/// </summary>
		public int MountModelID { get { return m_MountModelID; } }
		
		/// <summary>
		/// 得到 MountName
		/// </summary>
		public string MountName { get { return m_MountName; } }
		
		/// <summary>
		/// 得到 Property
		/// </summary>
		public string Property { get { return m_Property; } }
		
		/// <summary>
		/// 得到 Skill
		/// </summary>
		public int Skill { get { return m_Skill; } }
		
		// ----- getter for properties }}}

		// ----- expand-field-code--begin ... {{{
		

		static List<Mount.SkillInfo> s_allSkills;
		
		/// <summary>
		/// Dropping the list makes the next allSkill read rebuild it from the current data.
		/// </summary>
		public static void ClearCacheEx()
		{
			if (s_allSkills!=null)
			{
				s_allSkills.Clear();
				s_allSkills = null;
			}
		}

		/// <summary>
		/// 得到 allSkill
		/// </summary>
		public static List<Mount.SkillInfo> allSkill { 
			get
			{
				// Built once: every key is loaded through Get, and each nonzero skill id is added
				// the first time it appears, with the owning mount's id as m_openLevel. For
				// example, mount 3 with skills [7,0,8] and mount 4 with [8,9] give (7,3), (8,3),
				// (9,4). Exists scans the list for each skill.
				if (s_allSkills == null)
				{
					s_allSkills = new List<Mount.SkillInfo>();
					List< int> keys = GetKeys(false, null);
					for(int i=0; i<keys.Count; ++i)
					{
						Mount mount = Mount.Get(keys[i]);
						if (mount == null || mount.m_skills==null)
							continue;
						for (int j=0;j<mount.m_skills.Length;++j)
						{
							if (mount.m_skills[j]!=0
								&& s_allSkills.Exists((Mount.SkillInfo o) => {return (mount.m_skills[j] == o.m_skillID);}) == false)
							{
								s_allSkills.Add(new Mount.SkillInfo(mount.m_skills[j],mount.id ));
							}
						}
					}
				}
				
				return s_allSkills;
			} 
		}
		
		/// <summary>
		/// m_param comes from array element 0 and m_opt from element 1 of the Speed field.
		/// </summary>
		public class Speed
		{
			public float m_param;
			public int m_opt;
		}
		
		/// <summary>
		/// 得到 speed
		/// </summary>
		public Mount.Speed speed { get { return m_speed; } }
		
		/// <summary>
		/// 得到 skills
		/// </summary>
		public int[] skills { get { return m_skills; } }

		/// <summary>
		/// One row of the Property field: element 0 is the type, 1 the value and 2 the opt.
		/// </summary>
		public class TProperty
		{
			public int m_type;
			public float m_val;
			public int m_opt;
		}
		
		/// <summary>
		/// 得到 pros
		/// </summary>
		public Mount.TProperty[] pros { get { return m_pros; } }
		
		/// <summary>
		/// GetField pushes the field, and the saved top is restored in finally so the stack
		/// balances whether or not it was a table. m_pros gets one TProperty per row of the array.
		/// </summary>
		internal static void onLoadComplexField_Property(Mount data, UniLuax.LuaDatabase.Query q)
		{
			var L = q.LuaState;
			int top = L.GetTop();
			try {
				q.GetField("Property");
				if(L.IsTable(-1)) {
					var v = new Common.DataTable();
					Database.Dataset.ReadLuaArray(L, v);
					
					data.m_pros = new Mount.TProperty[v.GetArrayCount()];
					for(int i=0; i<v.GetArrayCount(); i++) {
						data.m_pros[i] = new Mount.TProperty();
						var row = v.GetTable(i);
						
						data.m_pros[i].m_type= row.GetValue(0).ToInteger();
						data.m_pros[i].m_val= (float) row.GetValue(1).ToNumber();
						data.m_pros[i].m_opt= row.GetValue(2).ToInteger();
					}
				}
			} finally {
				L.SetTop(top);
			}
		}
		
		/// <summary>
		/// Each element of the Skill array is converted with ToInteger into m_skills, keeping array
		/// order, zeros included.
		/// </summary>
		internal static void onLoadComplexField_Skill(Mount data, UniLuax.LuaDatabase.Query q)
		{
			var L = q.LuaState;
			int top = L.GetTop();
			try {
				q.GetField("Skill");
				if(L.IsTable(-1)) {
					var v = new Common.DataTable();
					Database.Dataset.ReadLuaArray(L, v);
					
					data.m_skills = new int[v.GetArrayCount()];
					for(int i=0; i<v.GetArrayCount(); i++) {
						data.m_skills[i] = v.GetValue(i).ToInteger();
					}
				}
			} finally {
				L.SetTop(top);
			}
		}
		
		/// <summary>
		/// Both elements are optional; with a one-element array m_opt keeps its default 0, and with
		/// an empty array both stay 0.
		/// </summary>
		internal static void onLoadComplexField_Speed(Mount data, UniLuax.LuaDatabase.Query q)
		{
			var L = q.LuaState;
			int top = L.GetTop();
			try {
				q.GetField("Speed");
				if(L.IsTable(-1)) {
					var v = new Common.DataTable();
					Database.Dataset.ReadLuaArray(L, v);
					
					data.m_speed = new Database.Mount.Speed();
					if(v.GetArrayCount()>0) {
						data.m_speed.m_param = (float) v.GetValue(0).ToNumber();
					}
					if(v.GetArrayCount()>1) {
						data.m_speed.m_opt = v.GetValue(1).ToInteger();
					}
				}
			} finally {
				L.SetTop(top);
			}
		}

		/// <summary>
		/// allSkill fills m_openLevel with the id of the first mount that lists the skill.
		/// </summary>
		public class SkillInfo
		{
			public int m_skillID;
			public int m_openLevel;
			
			public SkillInfo(int skill, int openLv)
			{
				m_skillID =skill;
				m_openLevel = openLv;
			}
		}
	} // expand-field-code--end ... }}}
}
