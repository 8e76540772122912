/*
 * Exposes the "player_desc" Lua dataset as read-only C# rows keyed by integer id. It follows the
 * same load, Get and CacheAll flow as the other tables, but keeps rows in a DataCacheLit, which
 * Sweep forwards to. ReadOne copies the scalar columns and then calls the PlayerDescEx delegates,
 * which fill the Equip and Model tables through helpers at the end of this class. Those helpers
 * save the Lua stack top, push a sub-table, copy it into a DataTable and restore the top
 * afterwards. A small group of helpers formats model names into resource paths.
 */
using System;
using UniLua;
using UniLuax;
using Common.Collections.Generic.Lit;
using Common;
using System.Collections.Generic;


//===========================================================================
// PlayerDesc:
// <角色三态的数据表>
//===========================================================================

namespace Database
{
	public class PlayerDesc
	{
		private const string DBName = "player_desc";
		/// <summary>
		/// Runs before the first use of any static member. It creates the cache, then loads the
		/// dataset, and marks the type as auto-loaded only if the load succeeds.
		/// </summary>
		static PlayerDesc()
		{
			m_ids = null;
			m_idCache = new Common.DataCacheLit<int, PlayerDesc>();
			if (UniLuax.LuaDatabase.sharedInstance.Load(DBName))
			{
				DBLoadedItems.MarkAutoLoaded(DBName, typeof(PlayerDesc));
			}
		}

		// <ID>
		private int m_id;

		public int id
		{
			get { return m_id; }
		}

		private string m_base_model_1 = string.Empty;

		/// <summary>
		/// 低模 
		/// </summary>
		public string base_model_1
		{
			get { return m_base_model_1; }
		}

		private string m_base_model_2 = string.Empty;

		/// <summary>
		/// 中模 
		/// </summary>
		public string base_model_2
		{
			get { return m_base_model_2; }
		}

		private string m_base_model_3 = string.Empty;

		/// <summary>
		/// 高模 
		/// </summary>
		public string base_model_3
		{
			get { return m_base_model_3; }
		}

		private float m_baseattack_rate;

		/// <summary>
		/// 基础攻击距离 
		/// </summary>
		public float baseattack_rate
		{
			get { return m_baseattack_rate; }
		}

		private string m_BaseSkill = string.Empty;

		/// <summary>
		/// 初始技能ID 
		/// </summary>
		public string BaseSkill
		{
			get { return m_BaseSkill; }
		}

		private string m_before_morph_vfx = string.Empty;

		/// <summary>
		/// 进入大招之前前的待机特效 
		/// </summary>
		public string before_morph_vfx
		{
			get { return m_before_morph_vfx; }
		}

		private string m_changehighmodel = string.Empty;

		/// <summary>
		/// 变身性别 
		/// </summary>
		public string changehighmodel
		{
			get { return m_changehighmodel; }
		}

		private int m_Energy;

		/// <summary>
		/// 血量 
		/// </summary>
		public int Energy
		{
			get { return m_Energy; }
		}

		private string m_fall_vfx = string.Empty;

		/// <summary>
		/// 爆炸碎片特效 
		/// </summary>
		public string fall_vfx
		{
			get { return m_fall_vfx; }
		}

		private string m_glass_vfx = string.Empty;

		/// <summary>
		/// 破碎玻璃特效 
		/// </summary>
		public string glass_vfx
		{
			get { return m_glass_vfx; }
		}

		private string m_jobdesc = string.Empty;

		/// <summary>
		/// 三态特性 
		/// </summary>
		public string jobdesc
		{
			get { return m_jobdesc; }
		}

		private string m_jobname = string.Empty;

		/// <summary>
		/// 三态 
		/// </summary>
		public string jobname
		{
			get { return m_jobname; }
		}

		private string m_model_1 = string.Empty;

		/// <summary>
		/// 低模路径 
		/// </summary>
		public string model_1
		{
			get { return m_model_1; }
		}

		private string m_model_2 = string.Empty;

		/// <summary>
		/// 中模路径 
		/// </summary>
		public string model_2
		{
			get { return m_model_2; }
		}

		private string m_model_3 = string.Empty;

		/// <summary>
		/// 高模路径 
		/// </summary>
		public string model_3
		{
			get { return m_model_3; }
		}

		private string m_morph_vfx = string.Empty;

		/// <summary>
		/// 大招之后破碎后的播放特效 
		/// </summary>
		public string morph_vfx
		{
			get { return m_morph_vfx; }
		}

		private float m_MoveSpeed;

		/// <summary>
		/// 移动速度 
		/// </summary>
		public float MoveSpeed
		{
			get { return m_MoveSpeed; }
		}

		private int m_normalSkill;

		/// <summary>
		/// 普通攻击ID 
		/// </summary>
		public int normalSkill
		{
			get { return m_normalSkill; }
		}

		private int m_player_switch;

		/// <summary>
		/// 变身形象 
		/// </summary>
		public int player_switch
		{
			get { return m_player_switch; }
		}

		private int m_prime_attribute;

		/// <summary>
		/// 核心能量下降速度 
		/// </summary>
		public int prime_attribute
		{
			get { return m_prime_attribute; }
		}

		private int m_prime_energy;

		/// <summary>
		/// 核心能量耗尽所需时间 
		/// </summary>
		public int prime_energy
		{
			get { return m_prime_energy; }
		}

		private int m_prime_energy_restore;

		/// <summary>
		/// 核心能量获得速度 
		/// </summary>
		public int prime_energy_restore
		{
			get { return m_prime_energy_restore; }
		}

		private int m_sex;

		/// <summary>
		/// sex 
		/// </summary>
		public int sex
		{
			get { return m_sex; }
		}

		private int m_stamina;

		/// <summary>
		/// 初始耐力 
		/// </summary>
		public int stamina
		{
			get { return m_stamina; }
		}

		private string m_vfx_1 = string.Empty;

		/// <summary>
		/// 走路奔跑特效 
		/// </summary>
		public string vfx_1
		{
			get { return m_vfx_1; }
		}

		private string m_vfx_2 = string.Empty;

		/// <summary>
		/// 待机特效1 
		/// </summary>
		public string vfx_2
		{
			get { return m_vfx_2; }
		}

		private string m_vfx_3 = string.Empty;

		/// <summary>
		/// 待机特效2 
		/// </summary>
		public string vfx_3
		{
			get { return m_vfx_3; }
		}



		/// <summary>
		/// Returns the live cache object, so changes a caller makes to it affect what Get returns.
		/// </summary>
		static public Common.DataCacheLit<int, PlayerDesc> idCacheData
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

		/// <summary>
		/// Cached rows are kept, so Get can still return rows that were read before the unload.
		/// </summary>
		static public bool Unload()
		{
			return UniLuax.LuaDatabase.sharedInstance.Unload(DBName);
		}

		/// <summary>
		/// The cache is cleared after the reload so later reads come from the reloaded data.
		/// </summary>
		static public bool Reload()
		{
			bool re = UniLuax.LuaDatabase.sharedInstance.Reload(DBName);
			ClearCache();
			return re;
		}

		/// <summary>
		/// Clears the cache, saves the Lua stack top and pushes the dataset table. It then reads
		/// each integer-keyed entry from stack index -1 and caches every entry that is a table. The
		/// saved top is restored in finally even if a read throws.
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
			PlayerDesc data = ReadOne(q, id);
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

		/// <summary>
		/// Forwards the force flag to DataCacheLit.Sweep and returns whatever count that call
		/// reports.
		/// </summary>
		static public int Sweep(bool force = false)
		{
			return m_idCache.Sweep(force);
		}

		static private List<int> m_ids;

		/// <summary>
		/// The first call stores the database's key list in m_ids. An unsorted call returns that
		/// stored list itself. A sorted call copies it and sorts the copy, using pred when one is
		/// given; for example [7,2,5] becomes [2,5,7] and m_ids is left unchanged.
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
		/// Returns null unless the query is on a table. Only jobdesc and jobname are decoded from
		/// UTF-8; every other string column is stored as it was read.
		/// </summary>
		static private PlayerDesc ReadOne(LuaDatabase.Query q, int id)
		{
			if (q.IsTable())
			{
				PlayerDesc data = new PlayerDesc();
				data.m_id = id;

				data.m_base_model_1 = q.RawGetString("base_model_1");

				data.m_base_model_2 = q.RawGetString("base_model_2");

				data.m_base_model_3 = q.RawGetString("base_model_3");

				data.m_baseattack_rate = q.RawGetFloat("baseattack_rate");

				data.m_BaseSkill = q.RawGetString("BaseSkill");

				data.m_before_morph_vfx = q.RawGetString("before_morph_vfx");

				data.m_changehighmodel = q.RawGetString("changehighmodel");

				data.m_Energy = q.RawGetInt("Energy");

				data.m_fall_vfx = q.RawGetString("fall_vfx");

				data.m_glass_vfx = q.RawGetString("glass_vfx");

				data.m_jobdesc = Dataset.DecodeFromUtf8(q.RawGetString("jobdesc"));

				data.m_jobname = Dataset.DecodeFromUtf8(q.RawGetString("jobname"));

				data.m_model_1 = q.RawGetString("model_1");

				data.m_model_2 = q.RawGetString("model_2");

				data.m_model_3 = q.RawGetString("model_3");

				data.m_morph_vfx = q.RawGetString("morph_vfx");

				data.m_MoveSpeed = q.RawGetFloat("MoveSpeed");

				data.m_normalSkill = q.RawGetInt("normalSkill");

				data.m_player_switch = q.RawGetInt("player_switch");

				data.m_prime_attribute = q.RawGetInt("prime_attribute");

				data.m_prime_energy = q.RawGetInt("prime_energy");

				data.m_prime_energy_restore = q.RawGetInt("prime_energy_restore");

				data.m_sex = q.RawGetInt("sex");

				data.m_stamina = q.RawGetInt("stamina");

				data.m_vfx_1 = q.RawGetString("vfx_1");

				data.m_vfx_2 = q.RawGetString("vfx_2");

				data.m_vfx_3 = q.RawGetString("vfx_3");

				// Each delegate is called only if it is non-null. PlayerDescEx decides which
				// loaders are bound.
				if( PlayerDescEx.onLoadComplexField_Equip != null )
				{
					PlayerDescEx.onLoadComplexField_Equip(data, q);
				}
				if( PlayerDescEx.onLoadComplexField_BornSkill != null )
				{
					PlayerDescEx.onLoadComplexField_BornSkill(data, q);
				}
				if( PlayerDescEx.onLoadComplexField_model != null )
				{
					PlayerDescEx.onLoadComplexField_model(data, q);
				}





				return data;
			}
			return null;
		}

		static private Common.DataCacheLit<int, PlayerDesc> m_idCache;

		/// <summary>
		/// An id of 0 returns null. A cache hit returns straight away. On a miss the row is pushed
		/// onto the Lua stack; if it is not a table, it is popped and null is returned without
		/// caching the miss.
		/// </summary>
		static public PlayerDesc Get(int id)
		{
			if (id == 0)
			{
				return null;
			}

			PlayerDesc data = null;

			if (m_idCache.TryGetValue(id, out data, true))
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
		/// The model name is put into this pattern; for example "warrior" gives
		/// "Prefab/role/warrior".
		/// </summary>
		private const string ModelPathPattern = "Prefab/role/{0}";
		static public string GetModelPath(string model)
		{
			return Common.StringUtils.newStringBuilder.AppendFormat(ModelPathPattern, model).ToString();
		}
		/// <summary>
		/// Uses the same pattern as GetModelPath, so it gives the same path for the same name.
		/// </summary>
		static public string GetHighModelPath(string highmodel)
		{
			return Common.StringUtils.newStringBuilder.AppendFormat(ModelPathPattern, highmodel).ToString();
		}
		static public string GetChangeHighModelPath(string changehighmodel)
		{
			return Common.StringUtils.newStringBuilder.AppendFormat(ModelPathPattern, changehighmodel).ToString();
		}

		private Common.DataTable m_Equip;

		public Common.DataTable Equip
		{
			get { return m_Equip; }
		}

		private Common.DataTable m_Model;

		public Common.DataTable Model
		{
			get { return m_Model; }
		}



		/// <summary>
		/// Reads the "model" column into m_Model, which the Model property exposes. The stack top
		/// is saved and GetField pushes the field onto the stack. Only a table is copied, so a
		/// missing or non-table value leaves Model null. Restoring the top in finally pops whatever
		/// was pushed, so ReadOne's query stays on the row.
		/// </summary>
		internal static void LoadComplexField_CreateEquip(Database.PlayerDesc data, UniLuax.LuaDatabase.Query q)
		{
			UniLua.ILuaState lua = q.LuaState;
			var oldTop = lua.GetTop();
			try
			{
				q.GetField("model");
				if (lua.IsTable(-1))
				{
					data.m_Model = new Common.DataTable();
					Dataset.ReadLuaArray(lua, data.m_Model);
				}
			}
			finally
			{
				lua.SetTop(oldTop);
			}
		}

		/// <summary>
		/// Reads the "Equip" column into m_Equip when it is a table. It uses the same save and
		/// restore of the stack top, so the Lua stack is unchanged afterwards even if ReadLuaArray
		/// throws.
		/// </summary>
		internal static void LoadComplexField_Equip(Database.PlayerDesc data, UniLuax.LuaDatabase.Query q)
		{
			UniLua.ILuaState lua = q.LuaState;
			var oldTop = lua.GetTop();
			try
			{
				q.GetField("Equip");
				if (lua.IsTable(-1))
				{
					data.m_Equip = new Common.DataTable();
					Dataset.ReadLuaArray(lua, data.m_Equip);
				}
			}
			finally
			{
				lua.SetTop(oldTop);
			}
		}

		private Common.DataTable m_baseSkill;
		/// <summary>
		/// Copies the "BaseSkill" column into m_baseSkill when it is a table. This is separate from
		/// m_BaseSkill, which ReadOne reads as a string.
		/// </summary>
		internal static void LoadComplexField_BaseSkill(Database.PlayerDesc data, UniLuax.LuaDatabase.Query q)
		{
			UniLua.ILuaState lua = q.LuaState;
			var oldTop = lua.GetTop();
			try
			{
				q.GetField("BaseSkill");
				if (lua.IsTable(-1))
				{
					data.m_baseSkill = new Common.DataTable();
					Dataset.ReadLuaArray(lua, data.m_baseSkill);
				}
			}
			finally
			{
				lua.SetTop(oldTop);
			}
		}
	}

}
