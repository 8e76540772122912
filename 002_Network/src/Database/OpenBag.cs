/*
 * Exposes rows of the "openbag" Lua dataset as read-only OpenBag objects keyed by integer id,
 * using the same cache, reload and key-list scheme as the other dataset classes. Get checks the
 * static cache and otherwise reads and caches one row, while CacheAll reads every row. ReadOne
 * reads needlevel directly. It then hands the query to the delegate exposed by OpenBagEx, which is
 * onLoadComplexField_needgold, to fill needType and needNum from the needgold array.
 */
using System;
using System.Collections.Generic;
using UniLua;
using UniLuax;
using Common.Collections.Generic.Lit;

namespace Database {
public class OpenBag {
	private const string DBName = "openbag";

	// Fields
	private int _id;
	private int _needlevel;

	// Accessors
	public int id {
		get { return _id; }
	}
	public int needlevel {
		get { return _needlevel; }
	}

	// Access to DB and cache

	private static readonly Common.Collections.Generic.Lit.Dictionary<int, OpenBag> m_idCache;

	public static string DbName { get { return DBName; } }
	public static Common.Collections.Generic.Lit.Dictionary<int, OpenBag> idCacheData { get { return m_idCache; } }

	/// <summary>
	/// Key list built on the first GetKeys call and reset to null by ClearCache.
	/// </summary>
	private static List<int> m_ids = null;

	// static constructor
	static OpenBag() {
		m_idCache = new Common.Collections.Generic.Lit.Dictionary<int, OpenBag>();
		if (LuaDatabase.sharedInstance.Load(DBName)) {
			DBLoadedItems.MarkAutoLoaded(DBName, typeof(OpenBag));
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
		ClearCache();
		return ret;
	}
	public static int CacheAll() {
		ClearCache();
		var db = LuaDatabase.sharedInstance;
		var L = db.GetLuaState();
		int top = db.GetLuaTop();
		try {
			db.PushDataset(DBName);
			LuaDatabase.LuaTable_iForEach(L, (ILuaState _L, int id) => {
				using (var q = db.CreateQuery()) {
					var data = ReadOne(q, id);
					if (data != null) m_idCache.Add(id, data);
				}
			});
		} finally {
			// Restores the saved stack top so the pushed dataset is dropped even if a row read
			// throws.
			db.SetLuaTop(top);
		}
		return m_idCache.Count;
	}
	public static void ClearCache() {
		m_idCache.Clear();
		m_ids = null;
	}
	public static int Sweep(bool force = false) {
		return 0;
	}

	public static List<int> GetKeys(bool sort = false, Comparison<int> pred = null) {
		if (m_ids == null) {
			// The first call's sort and pred decide the order of the cached list that later
			// unsorted calls return; sorted calls get their own copy.
			m_ids = LuaDatabase.sharedInstance.GetDatasetIKeys(DBName, sort, pred);
		}
		var ret = m_ids;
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

	static OpenBag ReadOne(LuaDatabase.Query q, int id) {
		if (q.IsTable()) {
			var data = new OpenBag();
			data._id = id;
			data._needlevel = q.RawGetInt("needlevel");
			// The hook runs for rows read by both Get and CacheAll, since both go through ReadOne.
			if (OpenBagEx.onLoadComplexField_needgold != null) {
				OpenBagEx.onLoadComplexField_needgold(data, q);
			}
			return data;
		}
		return null;
	}

	public static OpenBag Get(int id) {
		// Id 0 returns null without a cache or dataset lookup.
		if (id == 0) return null;
		OpenBag ret = null;
		if (m_idCache.TryGetValue(id, out ret)) {
			return ret;
		}
		LuaDatabase db = LuaDatabase.sharedInstance;
		int top = db.PushDatasetValue(DBName, id);
		var L = db.GetLuaState();
		if (!L.IsTable(top)) {
			// Pops the non-table value so the Lua stack is balanced on a miss.
			L.Remove(top);
			return null;
		}
		using (var q = db.CreateQuery(top)) {
			ret = ReadOne(q, id);
			if (ret != null) {
				m_idCache.Add(id, ret);
				return ret;
			}
		}
		return null;
	}

	private int _needType;
	private int _needNum;
	public int needType {
		get { return _needType; }
	}
	public int needNum {
		get { return _needNum; }
	}
	public static void onLoadComplexField_needgold(OpenBag data, LuaDatabase.Query q) {
		var array = Dataset.LoadArray("needgold", q);
		if (array != null) {
			int n = array.GetArrayCount();
			// Only an array of exactly two elements is used: e.g. needgold {3, 500} gives needType
			// 3 and needNum 500. An array of any other length, or no array, leaves both at 0.
			if (n == 2) {
				data._needType = array.Get<int>(0);
				data._needNum = array.Get<int>(1);
			}
		}
	}
}
}
