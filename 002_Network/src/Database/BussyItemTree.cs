/*
 * Gives typed, read-only access to rows of the "bussyItemTree" Lua dataset by integer id. ReadOne
 * copies the plain fields, decoding text from UTF-8, and fills the type array through the loader
 * that BussyItemTreeEx hands out. Objects go into a DataCacheLit rather than a dictionary, so
 * Sweep passes through to that cache and Get calls its three-argument TryGetValue.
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
	public class BussyItemTree {
		private const string DBName = "bussyItemTree";
		private int m_id;
		private int m_isFirst;
		private int m_mainType;
		private int m_order;
		private int m_subType;
		private string m_text = string.Empty;
		private static List<int> m_ids = null;
		/// <summary>
		/// Get and CacheAll fill this cache, and ClearCache and Reload empty it.
		/// </summary>
		private static DataCacheLit<int, BussyItemTree> m_idCache = new DataCacheLit<int, BussyItemTree>();
		/// <summary>
		/// Stays null unless the type loader from BussyItemTreeEx runs in ReadOne.
		/// </summary>
		private DataTable m_type;
		public BussyItemTree()
		{
		}
		static BussyItemTree()
		{
			if (LuaDatabase.sharedInstance.Load(DBName))
			{
				DBLoadedItems.MarkAutoLoaded(DBName, typeof(BussyItemTree));
			}
		}
		public int id {get { return m_id; }}
		public int isFirst {get { return m_isFirst; }}
		public int mainType {get { return m_mainType; }}
		public int order {get { return m_order; }}
		public int subType {get { return m_subType; }}
		public string text {get { return m_text; }}
		public static string DbName {get { return DBName; }}
		public static DataCacheLit<int, BussyItemTree> idCacheData { get { return m_idCache; } }
		public static void Touch()
		{
		}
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
		public static bool Reload()
		{
			bool ret = LuaDatabase.sharedInstance.Reload(DBName);
			ClearCache();
			return ret;
		}
		/// <summary>
		/// Clears and refills the cache from every table row and returns the cached count. The
		/// finally block restores the saved Lua stack top.
		/// </summary>
		public static int CacheAll()
		{
			ClearCache();
			LuaDatabase db = LuaDatabase.sharedInstance;
			ILuaState L = db.GetLuaState();
			int oldtop = db.GetLuaTop();
			try {
				db.PushDataset(DBName);
				LuaDatabase.LuaTable_iForEach(L, (_L, id) => {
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
		/// Returns whatever the cache's own Sweep reports for the given force flag.
		/// </summary>
		public static int Sweep(bool force = false)
		{
			return m_idCache.Sweep(force);
		}
		/// <summary>
		/// The first call fetches and keeps the keys. Sort true returns a sorted copy, and sort
		/// false returns the kept list itself.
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
		private static BussyItemTree ReadOne(LuaDatabase.Query q, int id)
		{
			if (q.IsTable()) {
				var o = new BussyItemTree();
				o.m_id = id;
				o.m_isFirst = q.RawGetInt("isFirst");
				o.m_mainType = q.RawGetInt("mainType");
				o.m_order = q.RawGetInt("order");
				o.m_subType = q.RawGetInt("subType");
				o.m_text = Dataset.DecodeFromUtf8(q.RawGetString("text"));
				// Reading this BussyItemTreeEx property first runs its static constructor, which
				// sets the loader to onLoadComplexField_type below.
				if (BussyItemTreeEx.onLoadComplexField_type != null) {
					BussyItemTreeEx.onLoadComplexField_type(o, q);
				}
				return o;
			} 
			return null;
		}
		/// <summary>
		/// An id of 0 returns null at once. Otherwise a cache hit is returned, or the row is read,
		/// cached and returned, and a non-table value is removed from the Lua stack first.
		/// </summary>
		public static BussyItemTree Get(int id)
		{
			if (id == 0) {
				return null;
			}
			BussyItemTree ret;
			if (m_idCache.TryGetValue(id, out ret, true)) {
				return ret;
			}
			var db = LuaDatabase.sharedInstance;
			int ltop = db.PushDatasetValue(DBName, id);
			var L = db.GetLuaState();
			if (!L.IsTable(ltop)) {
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
		public DataTable type {get { return m_type; }}
		/// <summary>
		/// Shares its name with the BussyItemTreeEx property but is the method that property's
		/// delegate points to. It reads the type array from the query's row.
		/// </summary>
		public static void onLoadComplexField_type(BussyItemTree data, LuaDatabase.Query q)
		{
			data.m_type = Dataset.LoadArray("type", q);
		}
	}
}
