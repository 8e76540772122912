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
	/// The "mysterious_shop" dataset is nested: the outer key is a level and the inner key is an
	/// item id. Entries are read per level through GetByLevel.
	/// </summary>
	public class Mysterious_shop
	{
		const string DBName = "mysterious_shop";

		int m_id;

		static List<int> m_ids = null;
		/// <summary>
		/// A per-level cache kept apart from m_idCache. ClearCache leaves it alone, and
		/// ClearCacheEx empties both.
		/// </summary>
		static System.Collections.Generic.Dictionary<int, Mysterious_shop[]> m_idCacheEx = new System.Collections.Generic.Dictionary<int, Mysterious_shop[]>();
		
		static Lit.Dictionary<int, Mysterious_shop> m_idCache = new Lit.Dictionary<int, Mysterious_shop>();

		private int m_level;
		private int m_itemId;
		private int m_type;

		public string m_txt=string.Empty;

		static Mysterious_shop()
		{
			// load DBData ... {{
			if (LuaDatabase.sharedInstance.Load(DBName)) {
				Database.DBLoadedItems.MarkAutoLoaded(DBName, typeof(Mysterious_shop));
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
			bool ret = LuaDatabase.sharedInstance.Reload(DBName);
			ClearCacheEx();
			return ret;
		}

		/// <summary>
		/// Cache all item data; 
		/// </summary>
		public static int CacheAll() {
			ClearCache();

			var db = LuaDatabase.sharedInstance;
			ILuaState L = db.GetLuaState();
			int top = db.GetLuaTop();
			try {
				db.PushDataset(DBName);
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
			// Nothing is swept here; this always reports 0.
			return 0;
		}

		/// <summary>
		/// 取得Dataset中的ID列表
		/// 可选择排序或者执行其他的预处理工作(调用者仅可修改返回的List对象, 修改其中的数据会影响Cache内的基础数据)
		/// </summary>
		public static List<int> GetKeys(bool sort=false, Comparison<int> pred=null) {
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
		static Mysterious_shop ReadOne(LuaDatabase.Query q, int id) {
			// Fills only id. The level, item, discount text and mark are set only by ReadOneEx.
			if(q.IsTable()) {
				var data = new Mysterious_shop();
				
				data.m_id = id;
				
				return data;
			}
			return null;
		} // read one Runtime data from query result }...
		
		/// <summary>
		/// Get the specified id.
		/// </summary>
		public static Mysterious_shop Get(int id) {
			if(id == 0)
				return null;
			Mysterious_shop data = null;
			if(m_idCache.TryGetValue(id, out data)) {
				return data;
			}
			
			// not cached, try load from db.
			var db = LuaDatabase.sharedInstance;
			int topIndex = db.PushDatasetValue(DBName, id);
			ILuaState L = db.GetLuaState();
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

		public static Lit.Dictionary<int, Mysterious_shop> idCacheData { get { return m_idCache; } }
		
		// ----- static properies }}}

		// ----- getter for properties {{{
		
		/// <summary>
		/// 得到 id
		/// </summary>
		public int id { get { return m_id; } }
		
		// ----- getter for properties }}}

		// ----- expand-field-code--begin ... {{{
		
		/// <summary>
		/// 得到 level
		/// </summary>
		public int level { get { return m_level; } }
		
		/// <summary>
		/// 得到 type
		/// </summary>
		public int type { get { return m_type; } }
		
		/// <summary>
		/// 得到 itemId
		/// </summary>
		public int itemId { get { return m_itemId; } }
		
		/// <summary>
		/// 得到 txt
		/// </summary>
		public string txt { get { return m_txt; } }
		


		/// <summary>
		/// Get the specified id.
		/// </summary>
		public static Mysterious_shop[] GetByLevel(int id) {
			// Level 0 returns null without any lookup.
			if(id == 0)
				return null;
			
			Mysterious_shop[] ret = null;
			if(m_idCacheEx.TryGetValue(id, out ret)) {
				return ret;
			}
			
			// not cached, try load from db.
			var db = LuaDatabase.sharedInstance;
			// Reads the inner keys of mysterious_shop[level]. For example, level 3 with keys
			// {101,102} gives two entries, read from "mysterious_shop[3][101]" and
			// "mysterious_shop[3][102]".
			List<int> keys=db.GetTableIKeys(string.Format("{0}[{1}]", DBName, id), false, null);
			
			// When no key list comes back, null is returned and nothing is cached, so the next
			// call tries again.
			if (keys!=null)
			{
				ret = new Mysterious_shop[keys.Count];
				for (int i=0;i<keys.Count;i++)
				{
					using(var q = db.CreateQuery(string.Format("{0}[{1}][{2}]", DBName, id, keys[i]))) 
					{
						// A slot is null when that inner value is not a table, so callers must
						// check each element.
						ret[i] = ReadOneEx(q, id, keys[i]);
					}
				}
				
				m_idCacheEx[id] = ret;
			}
			
			return ret;
		}
		

		/// <summary>
		/// Get the specified id.
		/// </summary>
		public static Mysterious_shop GetByLevelAndId(int level, int id) {
			// Item id 0 means none. The match is on itemId within the level's entries.
			if(id == 0)
				return null;
			
			Mysterious_shop[] entries = GetByLevel(level);
			if (entries!=null)
			{
				for (int i=0;i<entries.Length;i++)
				{
					if (entries[i] != null && entries[i].itemId == id) {
						return entries[i];
					}
				}
			}
			
			return null;
		}

		

		// read one Runtime data from query result { ...
		static Mysterious_shop ReadOneEx(LuaDatabase.Query q, int id, int itemId) {
			if(q.IsTable()) {
				var data = new Mysterious_shop();
				data.m_id = id;

				data.m_itemId = itemId;	

				// For these entries, id and level both hold the outer level key. The item id is
				// the inner key.
				data.m_level = id;
				data.m_txt = Dataset.DecodeFromUtf8(q.RawGetString("Discount"));

				// mark is read with GetInt, unlike the other fields, which use raw reads.
				data.m_type = q.GetInt("mark");
				return data;
			}
			return null;
		} // read one Runtime data from query result }...

		public static void ClearCacheEx() {
			ClearCache();
			m_idCacheEx.Clear();
		}
		
		// ----- expand-field-code--end ... }}}
	}
}
