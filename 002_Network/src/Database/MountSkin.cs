using System;
using System.Collections.Generic;
using UniLua;
using UniLuax;
using Common;

namespace Database
{
	/// <summary>
	/// One row of the "MountSkin" dataset, cached per id. All fields are flat values read directly
	/// in ReadOne.
	/// </summary>
	public class MountSkin
	{
		const string DBName = "MountSkin";

		int m_id;
		int m_camera_up;
		int m_Class_1;
		int m_Class_2;
		int m_Class_3;
		int m_Class_4;
		int m_Class_5;
		int m_Class_6;
		string m_Des=string.Empty;
		int m_Icon;
		float m_model_scale;
		string m_mount_getdesc=string.Empty;
		int m_MountSlot_1;
		int m_MountSlot_2;
		int m_MountSlot_3;
		int m_MountSlot_4;
		int m_MountSlot_5;
		int m_MountSlot_6;
		string m_Name=string.Empty;
		float m_playspeed;
		int m_show_number;
		int m_show_type;
		int m_showout;

		static List<int> m_ids = null;
		static DataCacheLit<int, MountSkin> m_idCache = new DataCacheLit<int, MountSkin>();

		/// <summary>
		/// Runs once, on first use. The dataset is marked auto-loaded only when the load succeeds.
		/// </summary>
		static MountSkin()
		{
			// load DBData ... {{
			if (LuaDatabase.sharedInstance.Load(DBName)) {
				Database.DBLoadedItems.MarkAutoLoaded(DBName, typeof(MountSkin));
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
			// Rows already cached came from the old data, so they are dropped after the reload.
			bool ret = LuaDatabase.sharedInstance.Reload(DBName);
			ClearCache();
			return ret;
		}

		/// <summary>
		/// Cache all item data; 
		/// </summary>
		public static int CacheAll() {
			// Clearing first makes the returned count cover only the rows read in this pass.
			ClearCache();

			var db = LuaDatabase.sharedInstance;
			ILuaState L = db.GetLuaState();
			// Restoring the saved top in finally pops the dataset even if a row read throws.
			int top = db.GetLuaTop();
			try {
				db.PushDataset(DBName);
				LuaDatabase.LuaTable_iForEach(L, delegate (ILuaState _L, int id) {
					using(var q = db.CreateQuery(-1)){
						var data = ReadOne(q, id);
						// Non-table entries are skipped, so the count can be lower than the number
						// of keys.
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
			// Keys are fetched once and reused until ClearCache. The sort and pred of the first
			// call shape the cached list.
			if(m_ids == null) {
				m_ids = LuaDatabase.sharedInstance.GetDatasetIKeys(DBName, sort, pred);
			}
			List<int> ret = m_ids;
			// Sorting works on a copy. The unsorted result is the shared cached list itself.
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
		static MountSkin ReadOne(LuaDatabase.Query q, int id) {
			// A row that is not a Lua table gives null.
			if(q.IsTable()) {
				var data = new MountSkin();
				
				data.m_id = id;
				data.m_camera_up = q.RawGetInt("camera_up");
				data.m_Class_1 = q.RawGetInt("Class_1");
				data.m_Class_2 = q.RawGetInt("Class_2");
				data.m_Class_3 = q.RawGetInt("Class_3");
				data.m_Class_4 = q.RawGetInt("Class_4");
				data.m_Class_5 = q.RawGetInt("Class_5");
				data.m_Class_6 = q.RawGetInt("Class_6");
				// Des, mount_getdesc and Name are UTF-8 decoded. The remaining fields are read
				// raw.
				data.m_Des = Dataset.DecodeFromUtf8(q.RawGetString("Des"));
				data.m_Icon = q.RawGetInt("Icon");
				data.m_model_scale = q.RawGetFloat("model_scale");
				data.m_mount_getdesc = Dataset.DecodeFromUtf8(q.RawGetString("mount_getdesc"));
				data.m_MountSlot_1 = q.RawGetInt("MountSlot_1");
				data.m_MountSlot_2 = q.RawGetInt("MountSlot_2");
				data.m_MountSlot_3 = q.RawGetInt("MountSlot_3");
				data.m_MountSlot_4 = q.RawGetInt("MountSlot_4");
				data.m_MountSlot_5 = q.RawGetInt("MountSlot_5");
				data.m_MountSlot_6 = q.RawGetInt("MountSlot_6");
				data.m_Name = Dataset.DecodeFromUtf8(q.RawGetString("Name"));
				data.m_playspeed = q.RawGetFloat("playspeed");
				data.m_show_number = q.RawGetInt("show_number");
				data.m_show_type = q.RawGetInt("show_type");
				data.m_showout = q.RawGetInt("showout");
				
				return data;
			}
			return null;
		} // read one Runtime data from query result }...
		
		/// <summary>
		/// Get the specified id.
		/// </summary>
		public static MountSkin Get(int id) {
			// Id 0 means "no skin" and skips all lookups.
			if(id == 0)
				return null;
			MountSkin data = null;
			if(m_idCache.TryGetValue(id, out data, true)) {
				return data;
			}
			
			// not cached, try load from db.
			var db = LuaDatabase.sharedInstance;
			int topIndex = db.PushDatasetValue(DBName, id);
			ILuaState L = db.GetLuaState();
			// A non-table value is removed so the stack returns to its prior height.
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

		public static DataCacheLit<int, MountSkin> idCacheData { get { return m_idCache; } }
		
		// ----- static properies }}}

		// ----- getter for properties {{{
		
		/// <summary>
		/// 得到 id
		/// </summary>
		public int id { get { return m_id; } }
		
		/// <summary>
		/// 得到 camera_up
		/// </summary>
		public int camera_up { get { return m_camera_up; } }
		
		/// <summary>
		/// 得到 Class_1
		/// </summary>
		public int Class_1 { get { return m_Class_1; } }
		
		/// <summary>
		/// 得到 Class_2
		/// </summary>
		public int Class_2 { get { return m_Class_2; } }
		
		/// <summary>
		/// 得到 Class_3
		/// </summary>
		public int Class_3 { get { return m_Class_3; } }
		
		/// <summary>
		/// 得到 Class_4
		/// </summary>
		public int Class_4 { get { return m_Class_4; } }
		
		/// <summary>
		/// 得到 Class_5
		/// </summary>
		public int Class_5 { get { return m_Class_5; } }
		
		/// <summary>
		/// 得到 Class_6
		/// </summary>
		public int Class_6 { get { return m_Class_6; } }
		
		/// <summary>
		/// 得到 Des
		/// </summary>
		public string Des { get { return m_Des; } }
		
		/// <summary>
		/// 得到 Icon
		/// </summary>
		public int Icon { get { return m_Icon; } }
		
		/// <summary>
		/// 得到 model_scale
		/// </summary>
		public float model_scale { get { return m_model_scale; } }
		
		/// <summary>
		/// 得到 mount_getdesc
		/// </summary>
		public string mount_getdesc { get { return m_mount_getdesc; } }
		
		/// <summary>
		/// 得到 MountSlot_1
		/// </summary>
		public int MountSlot_1 { get { return m_MountSlot_1; } }
		
		/// <summary>
		/// 得到 MountSlot_2
		/// </summary>
		public int MountSlot_2 { get { return m_MountSlot_2; } }
		
		/// <summary>
		/// 得到 MountSlot_3
		/// </summary>
		public int MountSlot_3 { get { return m_MountSlot_3; } }
		
		/// <summary>
		/// 得到 MountSlot_4
		/// </summary>
		public int MountSlot_4 { get { return m_MountSlot_4; } }
		
		/// <summary>
		/// 得到 MountSlot_5
		/// </summary>
		public int MountSlot_5 { get { return m_MountSlot_5; } }
		
		/// <summary>
		/// 得到 MountSlot_6
		/// </summary>
		public int MountSlot_6 { get { return m_MountSlot_6; } }
		
		/// <summary>
		/// 得到 Name
		/// </summary>
		public string Name { get { return m_Name; } }
		
		/// <summary>
		/// 得到 playspeed
		/// </summary>
		public float playspeed { get { return m_playspeed; } }
		
		/// <summary>
		/// 得到 show_number
		/// </summary>
		public int show_number { get { return m_show_number; } }
		
		/// <summary>
		/// 得到 show_type
		/// </summary>
		public int show_type { get { return m_show_type; } }
		
		/// <summary>
		/// 得到 showout
		/// </summary>
		public int showout { get { return m_showout; } }
		
		// ----- getter for properties }}}

		// ----- expand-field-code--begin ... {{{
		
	} // expand-field-code--end ... }}}
}
