/*
 * Gives typed, read-only access to rows of the "buddy_gift" Lua dataset, keyed by integer id.
 * ReadOne turns rows into objects, either one at a time through Get or all at once through
 * CacheAll. Both paths store every object they build in one static id cache. The static
 * constructor loads the dataset the first time the class is used. Reload and ClearCache throw away
 * cached objects and the cached key list, and GetKeys reads ids from the dataset rather than from
 * the cache.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

using UnityEngine;
using Common;
using UniLua;
using UniLuax;
using Common.Collections;
using Common.Collections.Generic.Lit;

using Database;

namespace Database
{
	/// <summary>
	/// Each instance mirrors one row, and only ReadOne writes its fields. The class exposes getters
	/// only, so a cached object does not change after it is built.
	/// </summary>
	public class BuddyGift {
		private const string DBName = "buddy_gift";
		private int m_id;
		private int m_active_team;
		private int m_leader1;
		private int m_leader1_num;
		private int m_leader2;
		private int m_leader2_num;
		private int m_leader3;
		private int m_leader3_num;
		private int m_leader4;
		private int m_leader4_num;
		private int m_leader5;
		private int m_leader5_num;
		private int m_leader_gift;
		private int m_mate1;
		private int m_mate10;
		private int m_mate10_num;
		private int m_mate1_num;
		private int m_mate2;
		private int m_mate2_num;
		private int m_mate3;
		private int m_mate3_num;
		private int m_mate4;
		private int m_mate4_num;
		private int m_mate5;
		private int m_mate5_num;
		private int m_mate6;
		private int m_mate6_num;
		private int m_mate7;
		private int m_mate7_num;
		private int m_mate8;
		private int m_mate8_num;
		private int m_mate9;
		private int m_mate9_num;
		private int m_mate_gift;
		private int m_pic;
		/// <summary>
		/// GetKeys fetches this key list once and reuses it until ClearCache sets it back to null.
		/// </summary>
		private static List<int> m_ids = null;
		/// <summary>
		/// Holds objects already read, by id. Get and CacheAll fill it, and ClearCache and Reload
		/// empty it; every caller asking for the same id gets the same instance.
		/// </summary>
		private static Common.Collections.Generic.Lit.Dictionary<int, BuddyGift> m_idCache = new Common.Collections.Generic.Lit.Dictionary<int, BuddyGift>();
		public BuddyGift()
		{
		}
		/// <summary>
		/// Runs once before the first use of any member, so the dataset is loaded even if no caller
		/// calls Load. The dataset is marked auto-loaded only when that load reports success.
		/// </summary>
		static BuddyGift()
		{
			if (LuaDatabase.sharedInstance.Load(DBName))
			{
				DBLoadedItems.MarkAutoLoaded(DBName, typeof(BuddyGift));
			}
		}
		public int id {get { return m_id; }}
		public int active_team {get { return m_active_team; }}
		public int leader1 {get { return m_leader1; }}
		public int leader1_num {get { return m_leader1_num; }}
		public int leader2 {get { return m_leader2; }}
		public int leader2_num {get { return m_leader2_num; }}
		public int leader3 {get { return m_leader3; }}
		public int leader3_num {get { return m_leader3_num; }}
		public int leader4 {get { return m_leader4; }}
		public int leader4_num {get { return m_leader4_num; }}
		public int leader5 {get { return m_leader5; }}
		public int leader5_num {get { return m_leader5_num; }}
		public int leader_gift {get { return m_leader_gift; }}
		public int mate1 {get { return m_mate1; }}
		public int mate10 {get { return m_mate10; }}
		public int mate10_num {get { return m_mate10_num; }}
		public int mate1_num {get { return m_mate1_num; }}
		public int mate2 {get { return m_mate2; }}
		public int mate2_num {get { return m_mate2_num; }}
		public int mate3 {get { return m_mate3; }}
		public int mate3_num {get { return m_mate3_num; }}
		public int mate4 {get { return m_mate4; }}
		public int mate4_num {get { return m_mate4_num; }}
		public int mate5 {get { return m_mate5; }}
		public int mate5_num {get { return m_mate5_num; }}
		public int mate6 {get { return m_mate6; }}
		public int mate6_num {get { return m_mate6_num; }}
		public int mate7 {get { return m_mate7; }}
		public int mate7_num {get { return m_mate7_num; }}
		public int mate8 {get { return m_mate8; }}
		public int mate8_num {get { return m_mate8_num; }}
		public int mate9 {get { return m_mate9; }}
		public int mate9_num {get { return m_mate9_num; }}
		public int mate_gift {get { return m_mate_gift; }}
		public int pic {get { return m_pic; }}
		public static string DbName {get { return DBName; }}
		public static Common.Collections.Generic.Lit.Dictionary<int, BuddyGift> idCacheData { get { return m_idCache; } }
		/// <summary>
		/// Has no body; calling it only forces the static constructor, and so the dataset load, to
		/// run.
		/// </summary>
		public static void Touch()
		{
		}
		/// <summary>
		/// Makes the same call as Load, and both return the loader's success flag.
		/// </summary>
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
		/// The cache is cleared after reloading whatever the result, so later Get calls do not
		/// return objects built from the old data.
		/// </summary>
		public static bool Reload()
		{
			bool ret = LuaDatabase.sharedInstance.Reload(DBName);
			ClearCache();
			return ret;
		}
		/// <summary>
		/// Rebuilds the cache from every row of the dataset and returns how many objects it holds.
		/// Rows that are not tables are skipped and not counted.
		/// </summary>
		public static int CacheAll()
		{
			ClearCache();
			LuaDatabase db = LuaDatabase.sharedInstance;
			ILuaState L = db.GetLuaState();
			// The Lua stack top is saved so the finally block can restore it, leaving the stack as
			// it was even if reading a row throws.
			int oldtop = db.GetLuaTop();
			try {
				db.PushDataset(DBName);
				LuaDatabase.LuaTable_iForEach(L, (_L, id) => {
					// Each row gets its own query, disposed as soon as the row is read.
					using (var q = db.CreateQuery()) {
						var data = ReadOne(q, id);
						if (data != null) {
							m_idCache.Add(id, data);
						}
					}
				});
			} finally {
				db.SetLuaTop(oldtop);
			}
			return m_idCache.Count;
		}
		public static void ClearCache()
		{
			m_idCache.Clear();
			m_ids = null;
		}
		/// <summary>
		/// This cache has no sweep and always reports zero.
		/// </summary>
		public static int Sweep(bool force = false)
		{
			return 0;
		}
		/// <summary>
		/// Only the first call fetches keys from the dataset, passing on its sort and pred; later
		/// calls reuse that list. With sort false the caller gets the cached list itself, so
		/// changes to it show up in later calls. With sort true a sorted copy is returned and the
		/// cached list keeps its order. Example: a cached [5, 2, 9] with sort true and no pred
		/// gives a new list [2, 5, 9].
		/// </summary>
		public static List<int> GetKeys(bool sort=false, Comparison<int> pred=null)
		{
			if (m_ids == null)
				m_ids = LuaDatabase.sharedInstance.GetDatasetIKeys(DBName, sort, pred);
			List<int> ret = m_ids;
			if (sort) {
				int count = m_ids.Count;
				ret = new List<int>(count);
				for (int i = 0; i < count; i++)
					ret.Add(m_ids[i]);
				if (pred == null)
					ret.Sort();
				else
					ret.Sort(pred);
			}
			return ret;
		}
		/// <summary>
		/// Builds one object from the table the query points at, or returns null if it is not a
		/// table. The id comes from the argument, not the row, and every column is read with
		/// RawGetInt.
		/// </summary>
		private static BuddyGift ReadOne(LuaDatabase.Query q, int id)
		{
			if (q.IsTable()) {
				var o = new BuddyGift();
				o.m_id = id;
				o.m_active_team = q.RawGetInt("active_team");
				o.m_leader1 = q.RawGetInt("leader1");
				o.m_leader1_num = q.RawGetInt("leader1_num");
				o.m_leader2 = q.RawGetInt("leader2");
				o.m_leader2_num = q.RawGetInt("leader2_num");
				o.m_leader3 = q.RawGetInt("leader3");
				o.m_leader3_num = q.RawGetInt("leader3_num");
				o.m_leader4 = q.RawGetInt("leader4");
				o.m_leader4_num = q.RawGetInt("leader4_num");
				o.m_leader5 = q.RawGetInt("leader5");
				o.m_leader5_num = q.RawGetInt("leader5_num");
				o.m_leader_gift = q.RawGetInt("leader_gift");
				o.m_mate1 = q.RawGetInt("mate1");
				o.m_mate10 = q.RawGetInt("mate10");
				o.m_mate10_num = q.RawGetInt("mate10_num");
				o.m_mate1_num = q.RawGetInt("mate1_num");
				o.m_mate2 = q.RawGetInt("mate2");
				o.m_mate2_num = q.RawGetInt("mate2_num");
				o.m_mate3 = q.RawGetInt("mate3");
				o.m_mate3_num = q.RawGetInt("mate3_num");
				o.m_mate4 = q.RawGetInt("mate4");
				o.m_mate4_num = q.RawGetInt("mate4_num");
				o.m_mate5 = q.RawGetInt("mate5");
				o.m_mate5_num = q.RawGetInt("mate5_num");
				o.m_mate6 = q.RawGetInt("mate6");
				o.m_mate6_num = q.RawGetInt("mate6_num");
				o.m_mate7 = q.RawGetInt("mate7");
				o.m_mate7_num = q.RawGetInt("mate7_num");
				o.m_mate8 = q.RawGetInt("mate8");
				o.m_mate8_num = q.RawGetInt("mate8_num");
				o.m_mate9 = q.RawGetInt("mate9");
				o.m_mate9_num = q.RawGetInt("mate9_num");
				o.m_mate_gift = q.RawGetInt("mate_gift");
				o.m_pic = q.RawGetInt("pic");
				return o;
			} 
			return null;
		}
		/// <summary>
		/// Returns the cached object for id, or reads, caches and returns the row. An id of 0
		/// returns null without touching the dataset.
		/// </summary>
		public static BuddyGift Get(int id)
		{
			if (id == 0) {
				return null;
			}
			BuddyGift ret;
			if (m_idCache.TryGetValue(id, out ret)) {
				return ret;
			}
			var db = LuaDatabase.sharedInstance;
			// The row value is pushed onto the Lua stack, and ltop is its index.
			int ltop = db.PushDatasetValue(DBName, id);
			var L = db.GetLuaState();
			if (!L.IsTable(ltop)) {
				// A non-table value is removed here so the stack is left as it was before the
				// push.
				L.Remove(ltop);
				return null;
			} else {
				using (var q = db.CreateQuery(ltop)) {
					var data = ReadOne(q, id);
					if (data != null) {
						m_idCache.Add(id, data);
						return data;
					}
				}
			}
			return null;
		}
	}
}
