/*
 * Exposes rows of the "partner_animation" Lua dataset as read-only PartnerAnimation objects keyed
 * by integer id, using the same cache and key-list scheme as the other dataset classes. On top of
 * Get and GetKeys it adds two lookups by profession. CareerDefaultAniId finds the lowest id
 * belonging to a career, and CareerNextAniId steps from one id to the next in ascending key order,
 * falling back to that default. Both lookups call Get on the keys they visit, so they also fill
 * the cache as a side effect.
 */
using System;
using System.Collections.Generic;
using UniLua;
using UniLuax;
using Common.Collections.Generic.Lit;

namespace Database {
public class PartnerAnimation {
	private const string DBName = "partner_animation";

	// Fields
	private int _id;
	private int _all;
	private string _anima = string.Empty;
	private int _number;
	private int _profession;

	// Accessors
	public int id {
		get { return _id; }
	}
	public int all {
		get { return _all; }
	}
	public string anima {
		get { return _anima; }
	}
	public int number {
		get { return _number; }
	}
	public int profession {
		get { return _profession; }
	}

	// Access to DB and cache

	private static readonly Common.Collections.Generic.Lit.Dictionary<int, PartnerAnimation> m_idCache;

	public static string DbName { get { return DBName; } }
	public static Common.Collections.Generic.Lit.Dictionary<int, PartnerAnimation> idCacheData { get { return m_idCache; } }

	private static List<int> m_ids = null;

	// static constructor
	static PartnerAnimation() {
		m_idCache = new Common.Collections.Generic.Lit.Dictionary<int, PartnerAnimation>();
		if (LuaDatabase.sharedInstance.Load(DBName)) {
			DBLoadedItems.MarkAutoLoaded(DBName, typeof(PartnerAnimation));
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
			// Drops the pushed dataset by restoring the saved stack top, whether or not a row read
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

	static PartnerAnimation ReadOne(LuaDatabase.Query q, int id) {
		if (q.IsTable()) {
			var data = new PartnerAnimation();
			data._id = id;
			data._all = q.RawGetInt("all");
			data._anima = q.RawGetString("anima");
			data._number = q.RawGetInt("number");
			data._profession = q.RawGetInt("profession");
			return data;
		}
		return null;
	}

	public static PartnerAnimation Get(int id) {
		// Id 0 returns null without any lookup.
		if (id == 0) return null;
		PartnerAnimation ret = null;
		if (m_idCache.TryGetValue(id, out ret)) {
			return ret;
		}
		LuaDatabase db = LuaDatabase.sharedInstance;
		int top = db.PushDatasetValue(DBName, id);
		var L = db.GetLuaState();
		if (!L.IsTable(top)) {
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

	/// <summary>
	/// Scans every key, so key order does not matter; e.g. ids 7 and 3 with profession 2 and id 5
	/// with profession 1 give 3 for career 2. With no matching row the result is int.MaxValue,
	/// which callers here pass straight to Get.
	/// </summary>
	public static int CareerDefaultAniId(int career)
	{
		var minId = int.MaxValue;
		var keyList = PartnerAnimation.GetKeys();
		if (null != keyList)
		{
			for (int i = 0; i < keyList.Count; ++i)
			{
				var aniData = PartnerAnimation.Get(keyList[i]);
				if (null != aniData && aniData.profession == career && aniData.id < minId)
				{
					minId = aniData.id;
				}
			}
		}
		return minId;
	}

	public static PartnerAnimation CareerNextAniId(int career, int preId)
	{
		PartnerAnimation retData = null;
		// Uses the sorted copy, so the scan below sees keys in ascending order.
		var keyList = PartnerAnimation.GetKeys(true);
		if (null != keyList && keyList.Count > 0)
		{
			// A preId equal to the largest key wraps to the career's default; no later key exceeds
			// it, so the loop below leaves this value in place.
			if (preId == keyList[keyList.Count - 1])
			{
				retData = PartnerAnimation.Get(CareerDefaultAniId(career));
			}
			for (int i = 0; i < keyList.Count; ++i)
			{
				var aniId = keyList[i];
				// Only the first key above preId is examined. It is returned if its profession
				// matches; otherwise the career's default is returned instead of searching
				// further. E.g. keys [1, 2, 3, 4] and preId 2 return row 3 only when row 3 has
				// that profession.
				if (aniId > preId)
				{
					var aniData = PartnerAnimation.Get(aniId);
					if (null != aniData && aniData.profession == career)
					{
						retData = aniData;
					}
					else
					{
						retData = PartnerAnimation.Get(CareerDefaultAniId(career));
					}
					break;
				}
			}
		}

		// Null when the key list is empty, or when preId is above every key without equalling the
		// largest one.
		return retData;
	}
}
}
