using System;
using System.Collections.Generic;
using UniLua;
using UniLuax;
using Common;
using Common.Collections.Generic;
using Lit = Common.Collections.Generic.Lit;

namespace Database
{
	/// <summary>
	/// One page of the "newplayer_Story" dataset, cached per id.
	/// </summary>
	public class Newplayer_Story
	{
		const string DBName = "newplayer_Story";

		int m_id;

		static List<int> m_ids = null;
		static Lit.Dictionary<int, Newplayer_Story> m_idCache = new Lit.Dictionary<int, Newplayer_Story>();

		string m_picture=string.Empty;
		string m_story=string.Empty;
		int m_type;

		/// <summary>
		/// Runs once, on first use. The dataset is marked auto-loaded only when the load succeeds.
		/// </summary>
		static Newplayer_Story()
		{
			// load DBData ... {{
			if (LuaDatabase.sharedInstance.Load(DBName)) {
				Database.DBLoadedItems.MarkAutoLoaded(DBName, typeof(Newplayer_Story));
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
			// Drops rows read from the old data so the next Get reads the reloaded dataset.
			bool ret = LuaDatabase.sharedInstance.Reload(DBName);
			ClearCache();
			return ret;
		}

		/// <summary>
		/// Cache all item data; 
		/// </summary>
		public static int CacheAll() {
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
			// Nothing is swept here; this always reports 0.
			return 0;
		}

		/// <summary>
		/// 取得Dataset中的ID列表
		/// 可选择排序或者执行其他的预处理工作(调用者仅可修改返回的List对象, 修改其中的数据会影响Cache内的基础数据)
		/// </summary>
		public static List<int> GetKeys(bool sort=false, Comparison<int> pred=null) {
			// Keys are fetched once and reused until ClearCache. Sorting copies them; an unsorted
			// call returns the shared list.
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
		static Newplayer_Story ReadOne(LuaDatabase.Query q, int id) {
			if(q.IsTable()) {
				var data = new Newplayer_Story();
				
				data.m_id = id;
				// picture is kept raw, and only story is UTF-8 decoded.
				data.m_picture = q.RawGetString("picture");
				data.m_story = Dataset.DecodeFromUtf8(q.RawGetString("story"));
				data.m_type = q.RawGetInt("type");
				
				return data;
			}
			return null;
		} // read one Runtime data from query result }...
		
		/// <summary>
		/// Get the specified id.
		/// </summary>
		public static Newplayer_Story Get(int id) {
			// Id 0 means "no page" and skips all lookups.
			if(id == 0)
				return null;
			Newplayer_Story data = null;
			if(m_idCache.TryGetValue(id, out data)) {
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

		public static Lit.Dictionary<int, Newplayer_Story> idCacheData { get { return m_idCache; } }
		
		// ----- static properies }}}

		// ----- getter for properties {{{
		
		/// <summary>
		/// 得到 id
		/// </summary>
		public int id { get { return m_id; } }
		
		/// <summary>
		/// 得到 picture
		/// </summary>
		public string picture { get { return m_picture; } }
		
		/// <summary>
		/// 得到 story
		/// </summary>
		public string story { get { return m_story; } }
		
		/// <summary>
		/// 得到 type
		/// </summary>
		public int type { get { return m_type; } }
		
		// ----- getter for properties }}}

		// ----- expand-field-code--begin ... {{{
		
	} // expand-field-code--end ... }}}
}
