/*
 * Gives typed, read-only access to rows of the "buff" Lua dataset by integer id, with the same
 * load, cache and key handling as the other dataset classes. Each row also has four array fields
 * that ReadOne does not read itself. For those it calls the loaders that BuffEx hands out, and
 * these call the LoadComplex methods here to fill the DataTable fields. Objects built by Get or
 * CacheAll stay in a static id cache until ClearCache or Reload empties it.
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
	public class Buff {
		private const string DBName = "buff";
		private int m_id;
		private int m_BuffDeathdel;
		private int m_BuffEffect;
		private int m_BuffICON;
		/// <summary>
		/// String fields start as string.Empty so they are not null before ReadOne sets them.
		/// </summary>
		private string m_BuffName = string.Empty;
		private float m_BuffParam1;
		private float m_BuffParam2;
		private float m_BuffParam3;
		private int m_BuffParam4;
		private string m_BuffSfx = string.Empty;
		private int m_BuffSfxSlots;
		private int m_DurationDisplay;
		private int m_DurationFactor;
		private float m_SfxScal;
		private static List<int> m_ids = null;
		private static Common.Collections.Generic.Lit.Dictionary<int, Buff> m_idCache = new Common.Collections.Generic.Lit.Dictionary<int, Buff>();
		/// <summary>
		/// These array fields stay null unless the matching BuffEx loader runs for this object.
		/// </summary>
		private DataTable m_Property;
		private DataTable m_DamagePlus;
		private DataTable m_DamageMultiply;
		private DataTable m_BuffDuration;
		public Buff()
		{
		}
		/// <summary>
		/// Loads the dataset once, before the class is first used. It marks the dataset auto-loaded
		/// only when loading succeeds.
		/// </summary>
		static Buff()
		{
			if (LuaDatabase.sharedInstance.Load(DBName))
			{
				DBLoadedItems.MarkAutoLoaded(DBName, typeof(Buff));
			}
		}
		public int id {get { return m_id; }}
		public int BuffDeathdel {get { return m_BuffDeathdel; }}
		public int BuffEffect {get { return m_BuffEffect; }}
		public int BuffICON {get { return m_BuffICON; }}
		public string BuffName {get { return m_BuffName; }}
		public float BuffParam1 {get { return m_BuffParam1; }}
		public float BuffParam2 {get { return m_BuffParam2; }}
		public float BuffParam3 {get { return m_BuffParam3; }}
		public int BuffParam4 {get { return m_BuffParam4; }}
		public string BuffSfx {get { return m_BuffSfx; }}
		public int BuffSfxSlots {get { return m_BuffSfxSlots; }}
		public int DurationDisplay {get { return m_DurationDisplay; }}
		public int DurationFactor {get { return m_DurationFactor; }}
		public float SfxScal {get { return m_SfxScal; }}
		public static string DbName {get { return DBName; }}
		public static Common.Collections.Generic.Lit.Dictionary<int, Buff> idCacheData { get { return m_idCache; } }
		/// <summary>
		/// Calling this only forces the static constructor, and so the load, to run.
		/// </summary>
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
		/// <summary>
		/// The cache is cleared whatever Reload returns, so stale objects are not served
		/// afterwards.
		/// </summary>
		public static bool Reload()
		{
			bool ret = LuaDatabase.sharedInstance.Reload(DBName);
			ClearCache();
			return ret;
		}
		/// <summary>
		/// Fills the cache from every table row and returns its size. The finally block puts the
		/// Lua stack top back even if a row fails.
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
		/// This cache has nothing to sweep, so the result is always zero.
		/// </summary>
		public static int Sweep(bool force = false)
		{
			return 0;
		}
		/// <summary>
		/// Keys are fetched once and reused until ClearCache. Sort true returns a sorted copy, and
		/// sort false returns the shared cached list itself.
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
		private static Buff ReadOne(LuaDatabase.Query q, int id)
		{
			if (q.IsTable()) {
				var o = new Buff();
				o.m_id = id;
				o.m_BuffDeathdel = q.RawGetInt("BuffDeathdel");
				o.m_BuffEffect = q.RawGetInt("BuffEffect");
				o.m_BuffICON = q.RawGetInt("BuffICON");
				// BuffName is passed through Dataset.DecodeFromUtf8, while BuffSfx below is stored
				// as read.
				o.m_BuffName = Dataset.DecodeFromUtf8(q.RawGetString("BuffName"));
				o.m_BuffParam1 = q.RawGetFloat("BuffParam1");
				o.m_BuffParam2 = q.RawGetFloat("BuffParam2");
				o.m_BuffParam3 = q.RawGetFloat("BuffParam3");
				o.m_BuffParam4 = q.RawGetInt("BuffParam4");
				o.m_BuffSfx = q.RawGetString("BuffSfx");
				o.m_BuffSfxSlots = q.RawGetInt("BuffSfxSlots");
				o.m_DurationDisplay = q.RawGetInt("DurationDisplay");
				o.m_DurationFactor = q.RawGetInt("DurationFactor");
				o.m_SfxScal = q.RawGetFloat("SfxScal");
				// The four array fields are loaded after the plain ones, in this order, through
				// BuffEx. Reading a BuffEx property first runs its static constructor, which sets
				// all four loaders; a null loader would leave its field null.
				if (BuffEx.onLoadComplexField_BuffDuration != null) {
					BuffEx.onLoadComplexField_BuffDuration(o, q);
				}
				if (BuffEx.onLoadComplexField_Property != null) {
					BuffEx.onLoadComplexField_Property(o, q);
				}
				if (BuffEx.onLoadComplexField_DamagePlus != null) {
					BuffEx.onLoadComplexField_DamagePlus(o, q);
				}
				if (BuffEx.onLoadComplexField_DamageMultiply != null) {
					BuffEx.onLoadComplexField_DamageMultiply(o, q);
				}
				return o;
			} 
			return null;
		}
		/// <summary>
		/// Checks the cache first, then the dataset. An id of 0 returns null at once, and a
		/// non-table value is removed from the Lua stack before returning null.
		/// </summary>
		public static Buff Get(int id)
		{
			if (id == 0) {
				return null;
			}
			Buff ret;
			if (m_idCache.TryGetValue(id, out ret)) {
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
		public DataTable Property {get { return m_Property; }}
		public DataTable DamagePlus {get { return m_DamagePlus; }}
		public DataTable DamageMultiply {get { return m_DamageMultiply; }}
		public DataTable BuffDuration {get { return m_BuffDuration; }}
		/// <summary>
		/// Each LoadComplex method reads one named array from the row under the query into its
		/// DataTable field. ReadOne reaches them through BuffEx.
		/// </summary>
		public static void LoadComplexProperty(Buff data, LuaDatabase.Query q)
		{
			data.m_Property = Dataset.LoadArray("Property", q);
		}
		public static void LoadComplexDamagePlus(Buff data, LuaDatabase.Query q)
		{
			data.m_DamagePlus = Dataset.LoadArray("DamagePlus", q);
		}
		public static void LoadComplexDamageMultiply(Buff data, LuaDatabase.Query q)
		{
			data.m_DamageMultiply = Dataset.LoadArray("DamageMultiply", q);
		}
		public static void LoadComplexBuffDuration(Buff data, LuaDatabase.Query q)
		{
			data.m_BuffDuration = Dataset.LoadArray("BuffDuration", q);
		}
	}
}
