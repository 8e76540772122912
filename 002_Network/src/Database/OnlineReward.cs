/*
 * Exposes the rows of the "online_reward" Lua dataset as read-only OnlineReward objects keyed by
 * integer id. Get looks in a static cache first; otherwise it reads one Lua table through ReadOne
 * and caches the result. CacheAll fills the cache from every row in one pass. Reload and
 * ClearCache empty both the object cache and the cached key list, so later Get and GetKeys calls
 * read from the dataset again. The static constructor creates the cache before any of these run
 * and attempts the initial load.
 */
using System;
using System.Collections.Generic;
using UniLua;
using UniLuax;
using Common.Collections.Generic.Lit;

namespace Database {
public class OnlineReward {
	private const string DBName = "online_reward";

	// Fields
	private int _id;
	/// <summary>
	/// ReadOne fills each numbered item, num and tpye slot from the dataset key with the same name
	/// minus the underscore.
	/// </summary>
	private int _item1;
	private int _item2;
	private int _item3;
	private int _item4;
	private int _item5;
	private int _num1;
	private int _num2;
	private int _num3;
	private int _num4;
	private int _num5;
	private int _time;
	private int _tpye1;
	private int _tpye2;
	private int _tpye3;
	private int _tpye4;
	private int _tpye5;

	// Accessors
	public int id {
		get { return _id; }
	}
	public int item1 {
		get { return _item1; }
	}
	public int item2 {
		get { return _item2; }
	}
	public int item3 {
		get { return _item3; }
	}
	public int item4 {
		get { return _item4; }
	}
	public int item5 {
		get { return _item5; }
	}
	public int num1 {
		get { return _num1; }
	}
	public int num2 {
		get { return _num2; }
	}
	public int num3 {
		get { return _num3; }
	}
	public int num4 {
		get { return _num4; }
	}
	public int num5 {
		get { return _num5; }
	}
	public int time {
		get { return _time; }
	}
	public int tpye1 {
		get { return _tpye1; }
	}
	public int tpye2 {
		get { return _tpye2; }
	}
	public int tpye3 {
		get { return _tpye3; }
	}
	public int tpye4 {
		get { return _tpye4; }
	}
	public int tpye5 {
		get { return _tpye5; }
	}

	// Access to DB and cache

	private static readonly Common.Collections.Generic.Lit.Dictionary<int, OnlineReward> m_idCache;

	public static string DbName { get { return DBName; } }
	public static Common.Collections.Generic.Lit.Dictionary<int, OnlineReward> idCacheData { get { return m_idCache; } }

	/// <summary>
	/// Key list cached by the first GetKeys call; it stays until ClearCache or Reload sets it back
	/// to null.
	/// </summary>
	private static List<int> m_ids = null;

	// static constructor
	static OnlineReward() {
		m_idCache = new Common.Collections.Generic.Lit.Dictionary<int, OnlineReward>();
		// MarkAutoLoaded is recorded only when this first load reports success.
		if (LuaDatabase.sharedInstance.Load(DBName)) {
			DBLoadedItems.MarkAutoLoaded(DBName, typeof(OnlineReward));
		}
	}

	// Explicitly invoke this method to trigger the static constructor before normal access.
	// Because if the access is made by static constructor of another class then a chicken-
	// and-egg problem would occur.
	public static void Touch() {}

	// Dataset and cache control

	public static bool EnsureLoaded() {
		return LuaDatabase.sharedInstance.Load(DBName);
	}
	public static bool Load() {
		return LuaDatabase.sharedInstance.Load(DBName);
	}
	public static bool IsLoaded() {
		return LuaDatabase.sharedInstance.IsLoaded(DBName);
	}
	public static bool Unload() {
		return LuaDatabase.sharedInstance.Unload(DBName);
	}

	public static bool Reload() {
		bool ret = LuaDatabase.sharedInstance.Reload(DBName);
		// The cache is cleared after the reload so that Get does not return objects built from the
		// old rows.
		ClearCache();
		return ret;
	}
	public static int CacheAll() {
		ClearCache();
		var db = LuaDatabase.sharedInstance;
		var L = db.GetLuaState();
		// The stack top is saved so the finally block can drop the pushed dataset and anything the
		// iteration leaves behind, even if ReadOne throws.
		int top = db.GetLuaTop();
		try {
			db.PushDataset(DBName);
			LuaDatabase.LuaTable_iForEach(L, (ILuaState _L, int id) => {
				using (var q = db.CreateQuery()) {
					var data = ReadOne(q, id);
					// Rows that are not tables yield null and are skipped, so the returned count
					// can be lower than the number of keys.
					if (data != null) m_idCache.Add(id, data);
				}
			});
		} finally {
			db.SetLuaTop(top);
		}
		return m_idCache.Count;
	}
	public static void ClearCache() {
		m_idCache.Clear();
		m_ids = null;
	}
	public static int Sweep(bool force = false) {
		// Evicts nothing; entries leave the cache only through ClearCache or Reload.
		return 0;
	}

	public static List<int> GetKeys(bool sort = false, Comparison<int> pred = null) {
		if (m_ids == null) {
			// The first call's sort and pred are passed to GetDatasetIKeys, so they fix the order
			// of the shared cached list that later unsorted calls receive.
			m_ids = LuaDatabase.sharedInstance.GetDatasetIKeys(DBName, sort, pred);
		}
		var ret = m_ids;
		// A sorted request gets a fresh copy, so sorting never reorders the shared list; e.g.
		// cached [5, 1, 3] with sort true returns [1, 3, 5] and m_ids stays [5, 1, 3]. Without
		// sort, the shared list itself is returned.
		if (sort) {
			int n = m_ids.Count;
			ret = new List<int>(n);
			for (int i = 0; i < n; ++i) ret.Add(m_ids[i]);
			if (pred == null) {
				ret.Sort();
			} else {
				ret.Sort(pred);
			}
		}
		return ret;
	}

	static OnlineReward ReadOne(LuaDatabase.Query q, int id) {
		// Returns null when the query is not positioned on a table.
		if (q.IsTable()) {
			var data = new OnlineReward();
			data._id = id;
			data._item1 = q.RawGetInt("item1");
			data._item2 = q.RawGetInt("item2");
			data._item3 = q.RawGetInt("item3");
			data._item4 = q.RawGetInt("item4");
			data._item5 = q.RawGetInt("item5");
			data._num1 = q.RawGetInt("num1");
			data._num2 = q.RawGetInt("num2");
			data._num3 = q.RawGetInt("num3");
			data._num4 = q.RawGetInt("num4");
			data._num5 = q.RawGetInt("num5");
			data._time = q.RawGetInt("time");
			data._tpye1 = q.RawGetInt("tpye1");
			data._tpye2 = q.RawGetInt("tpye2");
			data._tpye3 = q.RawGetInt("tpye3");
			data._tpye4 = q.RawGetInt("tpye4");
			data._tpye5 = q.RawGetInt("tpye5");
			return data;
		}
		return null;
	}

	public static OnlineReward Get(int id) {
		// Id 0 is treated as no entry and returns null without touching the cache or the dataset.
		if (id == 0) return null;
		OnlineReward ret = null;
		if (m_idCache.TryGetValue(id, out ret)) {
			return ret;
		}
		LuaDatabase db = LuaDatabase.sharedInstance;
		int top = db.PushDatasetValue(DBName, id);
		var L = db.GetLuaState();
		if (!L.IsTable(top)) {
			// The pushed non-table value is removed here so the Lua stack is left as it was before
			// the lookup.
			L.Remove(top);
			return null;
		}
		using (var q = db.CreateQuery(top)) {
			ret = ReadOne(q, id);
			if (ret != null) {
				// Only successful reads are cached, so a missing id is looked up again on every
				// call.
				m_idCache.Add(id, ret);
				return ret;
			}
		}
		return null;
	}
}
}
