/*
 * Exposes rows of the "PanelHelp" Lua dataset as read-only PanelHelp objects keyed by string,
 * following the same cache and reload scheme as the integer-keyed dataset classes. Get checks the
 * static cache and otherwise reads one Lua table through ReadOne and caches it. CacheAll walks the
 * dataset's string keys and caches every table row. The objects carry only help and tesk; the key
 * is not stored on them.
 */
using System;
using System.Collections.Generic;
using UniLua;
using UniLuax;
using Common.Collections.Generic.Lit;

namespace Database {
public class PanelHelp {
	private const string DBName = "PanelHelp";

	// Fields
	private string _help = string.Empty;
	/// <summary>
	/// ReadOne fills this after passing the value through Dataset.DecodeFromUtf8, whereas help is
	/// taken from the raw string as is.
	/// </summary>
	private string _tesk = string.Empty;

	// Accessors
	public string help {
		get { return _help; }
	}
	public string tesk {
		get { return _tesk; }
	}

	// Access to DB and cache

	private static readonly Common.Collections.Generic.Lit.Dictionary<string, PanelHelp> m_idCache;

	public static string DbName { get { return DBName; } }
	public static Common.Collections.Generic.Lit.Dictionary<string, PanelHelp> idCacheData { get { return m_idCache; } }

	private static List<string> m_ids = null;

	// static constructor
	static PanelHelp() {
		m_idCache = new Common.Collections.Generic.Lit.Dictionary<string, PanelHelp>();
		if (LuaDatabase.sharedInstance.Load(DBName)) {
			DBLoadedItems.MarkAutoLoaded(DBName, typeof(PanelHelp));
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
			// String-keyed iteration; each callback reads the row at the current stack position
			// through a fresh query.
			LuaDatabase.LuaTable_sForEach(L, (ILuaState _L, string id) => {
				using (var q = db.CreateQuery()) {
					var data = ReadOne(q, id);
					if (data != null) m_idCache.Add(id, data);
				}
			});
		} finally {
			// Restores the saved top so the dataset pushed above is dropped on success or
			// exception.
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

	public static List<string> GetKeys(bool sort = false, Comparison<string> pred = null) {
		if (m_ids == null) {
			// Unlike the integer variant, this passes a fourth argument of true. The first call's
			// sort and pred also fix the order of the shared cached list.
			m_ids = LuaDatabase.sharedInstance.GetDatasetSKeys(DBName, sort, pred, true);
		}
		var ret = m_ids;
		if (sort) {
			int n = m_ids.Count;
			ret = new List<string>(n);
			for (int i = 0; i < n; ++i) ret.Add(m_ids[i]);
			if (pred == null) {
				// With no comparison given, List<string>.Sort uses the default string comparer,
				// which is culture-sensitive.
				ret.Sort();
			} else {
				ret.Sort(pred);
			}
		}
		return ret;
	}

	static PanelHelp ReadOne(LuaDatabase.Query q, string id) {
		if (q.IsTable()) {
			var data = new PanelHelp();
			data._help = q.RawGetString("help");
			data._tesk = Dataset.DecodeFromUtf8(q.RawGetString("tesk"));
			return data;
		}
		return null;
	}

	public static PanelHelp Get(string id) {
		// No key is reserved here; each one goes through the cache and then the dataset lookup.
		PanelHelp ret = null;
		if (m_idCache.TryGetValue(id, out ret)) {
			return ret;
		}
		LuaDatabase db = LuaDatabase.sharedInstance;
		int top = db.PushDatasetValue(DBName, id);
		var L = db.GetLuaState();
		if (!L.IsTable(top)) {
			// Drops the pushed non-table value so the stack is unchanged on a miss.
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
}
}
