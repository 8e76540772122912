/*
 * Exposes rows of the "titlesystem" Lua dataset as read-only objects whose fields are read once
 * per id. Get looks in m_idCache first; otherwise it pushes the entry onto the shared Lua stack,
 * reads it through ReadOne and caches the result. CacheAll fills the same cache for every integer
 * key at once. The static constructor loads the dataset on first use of the class, and Reload and
 * ClearCache drop the cached rows and the key list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UniLua;
using Common;

namespace Database
{
	public class TitleSystem
	{
		private const string DBName = "titlesystem";

		#region field
		public int id
		{
			get { return m_id; }
		}

		public string describe
		{
			get { return m_describe; }
		}

		public int hide
		{
			get { return m_hide; }
		}

		public string param
		{
			get { return m_param; }
		}

		public int position
		{
			get { return m_position; }
		}

		public int rank
		{
			get { return m_rank; }
		}

		public float size
		{
			get { return m_size; }
		}

		public int special
		{
			get { return m_special; }
		}

		public int time
		{
			get { return m_time; }
		}

		public string title
		{
			get { return m_title; }
		}

		public int type1
		{
			get { return m_type1; }
		}

		public int type2
		{
			get { return m_type2; }
		}


		private int m_id;
		private string m_describe = "";
		private int m_hide;
		private string m_param = "";
		private int m_position;
		private int m_rank;
		private float m_size;
		private int m_special;
		private int m_time;
		private string m_title = "";
		private int m_type1;
		private int m_type2;
		#endregion field

		#region id cache
		private static List<int> m_ids;
		private static Common.Collections.Generic.Lit.Dictionary<int, TitleSystem> m_idCache;

		public static Common.Collections.Generic.Lit.Dictionary<int, TitleSystem> idCacheData{
			get{ return m_idCache; }
		}
		#endregion id cache

		#region static util
		public static string DbName
		{
			get { return DBName; }
		}

		public static void Touch()
		{
		}

		static TitleSystem()
		{
			m_ids = null;
			m_idCache = new Common.Collections.Generic.Lit.Dictionary<int, TitleSystem>();
			if (UniLuax.LuaDatabase.sharedInstance.Load(DBName))
				DBLoadedItems.MarkAutoLoaded(DBName, typeof(TitleSystem));
		}

		/// \return select TitleSystem.DBName success
		public static bool EnsureLoaded()
		{
			return UniLuax.LuaDatabase.sharedInstance.Load(DBName);
		}

		/// \return select TitleSystem.DBName success
		public static bool Load()
		{
			return UniLuax.LuaDatabase.sharedInstance.Load(DBName);
		}

		/// \return TitleSystem dataset load or not
		public static bool IsLoaded()
		{
			return UniLuax.LuaDatabase.sharedInstance.IsLoaded(DBName);
		}

		/// \return unload TitleSystem dataset success
		public static bool Unload()
		{
			return UniLuax.LuaDatabase.sharedInstance.Unload(DBName);
		}

		/// \return select TitleSystem.DBName success
		public static bool Reload()
		{
			bool ret = UniLuax.LuaDatabase.sharedInstance.Reload(DBName);
			ClearCache();
			return ret;
		}

		/// <summary>
		/// Rebuilds the whole cache: it is cleared first and then filled from every integer key.
		/// The try/finally restores the stack top that was saved before PushDataset.
		/// </summary>
		public static int CacheAll()
		{
			ClearCache();
			
			UniLuax.LuaDatabase db = UniLuax.LuaDatabase.sharedInstance;
			ILuaState L = db.GetLuaState();
			int oldTop = db.GetLuaTop();
			try {
				db.PushDataset(DBName);
				UniLuax.LuaDatabase.LuaTable_iForEach(L, (_L, id) => {
					using (UniLuax.LuaDatabase.Query q = db.CreateQuery(-1)) {
						TitleSystem data = ReadOne(q, id);
						if (data != null)
							m_idCache.Add(id, data);
					}
				});
			} finally {
				db.SetLuaTop(oldTop);
			}

			return m_idCache.Count;
		}

		public static void ClearCache()
		{
			m_idCache.Clear();
			m_ids = null;
		}

		/// <summary>
		/// Returns 0 without touching m_idCache, so cached rows stay until ClearCache or Reload.
		/// </summary>
		public static int Sweep(bool force = false)
		{
			return 0;
		}

		/// <summary>
		/// The first call stores the keys in m_ids. With sort false that stored list itself is
		/// returned, and with sort true a sorted copy is returned.
		/// </summary>
		public static List<int> GetKeys(bool sort = false, Comparison<int> pred = null)
		{
			if (m_ids == null)
				m_ids = UniLuax.LuaDatabase.sharedInstance.GetDatasetIKeys(DBName, sort, pred);

			List<int> ret = m_ids;
			if (sort) {
				int count = m_ids.Count;
				ret = new List<int>(count);
				for (int i = 0; i < count; ++i)
					ret.Add(m_ids[i]);
				if (pred == null) ret.Sort();
				else ret.Sort(pred);
			}

			return ret;
		}

		/// <summary>
		/// Accepts only table entries. describe and title are decoded from UTF-8 through
		/// Dataset.DecodeFromUtf8, while param is kept as read.
		/// </summary>
		private static TitleSystem ReadOne(UniLuax.LuaDatabase.Query q, int id)
		{
			if (q.IsTable())
			{
				TitleSystem item = new TitleSystem();

				item.m_id = id;
				item.m_describe = Dataset.DecodeFromUtf8(q.RawGetString("describe"));
				item.m_hide = q.RawGetInt("hide");
				item.m_param = q.RawGetString("param");
				item.m_position = q.RawGetInt("position");
				item.m_rank = q.RawGetInt("rank");
				item.m_size = q.RawGetFloat("size");
				item.m_special = q.RawGetInt("special");
				item.m_time = q.RawGetInt("time");
				item.m_title = Dataset.DecodeFromUtf8(q.RawGetString("title"));
				item.m_type1 = q.RawGetInt("type1");
				item.m_type2 = q.RawGetInt("type2");

				return item;
			}
			return null;
		}

		public static TitleSystem Get(int id)
		{
			// Id 0 is treated as no entry and never reaches the cache or the dataset.
			if (id == 0)
				return null;
			
			TitleSystem data = null;
			if (m_idCache.TryGetValue(id, out data))
				return data;
			
			UniLuax.LuaDatabase db = UniLuax.LuaDatabase.sharedInstance;

			int oldTop = db.PushDatasetValue(DBName, id);
			UniLua.ILuaState L = db.GetLuaState();
			// PushDatasetValue returns the stack index of the pushed value. A value that is not a
			// table is removed before returning null, so the Lua stack is left as it was.
			if (!L.IsTable(oldTop))
			{
				L.Remove(oldTop);
				return null;
			}
			using (UniLuax.LuaDatabase.Query q = db.CreateQuery(oldTop))
			{
				// An entry that ReadOne accepts is cached, so later calls for the same id return
				// the same object.
				data = ReadOne(q, id);
				if (data != null)
				{
					m_idCache.Add(id, data);
					return data;
				}
			}
			
			return null;
		}
		#endregion static util
	}
}
