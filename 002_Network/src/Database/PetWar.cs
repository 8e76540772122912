/*
 * Exposes the "petWar" Lua dataset as read-only C# rows keyed by integer id, and keeps each row in
 * a static cache once it has been read. The static constructor loads the dataset. Get reads one
 * row on demand, and CacheAll reads every row; both go through ReadOne. ReadOne copies the scalar
 * columns and then fills the three array columns through the delegates that PetWarEx exposes,
 * which point back to this class's onLoadComplexField_* methods. Reload and ClearCache empty both
 * the row cache and the cached key list, so the next reads go back to Lua.
 */
using System;
using UniLua;
using UniLuax;
using Common.Collections.Generic.Lit;
using Common;
using System.Collections.Generic;


//===========================================================================
// PetWar:
// <宠物作战关卡表>
//===========================================================================

namespace Database
{

	public class PetWar
	{
		private const string DBName = "petWar";
		/// <summary>
		/// Runs before the first use of any static member. It creates the cache before the load so
		/// that Get and CacheAll always find a dictionary. The type is marked as auto-loaded only
		/// when Load reports success.
		/// </summary>
		static PetWar()
		{
			// A null key list makes the next GetKeys fetch the keys from the database.
			m_ids = null;
			m_idCache = new Common.Collections.Generic.Lit.Dictionary<int, PetWar>();
			if (UniLuax.LuaDatabase.sharedInstance.Load(DBName))
			{
				DBLoadedItems.MarkAutoLoaded(DBName, typeof(PetWar));
			}
		}

		// <ID>
		private int m_id;

		public int id
		{
			get { return m_id; }
		}

		private int m_chapter;

		/// <summary>
		/// 对应章节ID 
		/// </summary>
		public int chapter
		{
			get { return m_chapter; }
		}

		private string m_chapterName = string.Empty;

		/// <summary>
		/// 关卡名称 
		/// </summary>
		public string chapterName
		{
			get { return m_chapterName; }
		}

		private int m_cost;

		/// <summary>
		/// 消耗耐力 
		/// </summary>
		public int cost
		{
			get { return m_cost; }
		}

		private int m_dorpid;

		/// <summary>
		/// 掉落ID 
		/// </summary>
		public int dorpid
		{
			get { return m_dorpid; }
		}

		private int m_exp;

		/// <summary>
		/// buff对象 
		/// </summary>
		public int exp
		{
			get { return m_exp; }
		}

		private int m_money;

		/// <summary>
		/// 怪物等级ID 
		/// </summary>
		public int money
		{
			get { return m_money; }
		}

		private int m_monsterpower;

		/// <summary>
		/// 怪物战斗力 
		/// </summary>
		public int monsterpower
		{
			get { return m_monsterpower; }
		}

		private int m_nextid;

		/// <summary>
		/// 下一关ID 
		/// </summary>
		public int nextid
		{
			get { return m_nextid; }
		}

		private int m_point;

		/// <summary>
		/// 经验ID 
		/// </summary>
		public int point
		{
			get { return m_point; }
		}

		private int m_roundoff;

		/// <summary>
		/// 抽奖次数 
		/// </summary>
		public int roundoff
		{
			get { return m_roundoff; }
		}



		/// <summary>
		/// Returns the live cache object itself, not a copy, so any change a caller makes to it is
		/// seen by Get.
		/// </summary>
		static public Common.Collections.Generic.Lit.Dictionary<int, PetWar> idCacheData
		{
			get { return m_idCache; }
		}

		static public string DbName
		{
			get { return DBName; }
		}

		/// <summary>
		/// Calling this empty method is enough to make the static constructor run, which loads the
		/// dataset.
		/// </summary>
		static public void Touch()
		{
			// Dummy...
		}

		static public bool EnsureLoaded()
		{
			return UniLuax.LuaDatabase.sharedInstance.Load(DBName);
		}

		static public bool Load()
		{
			return UniLuax.LuaDatabase.sharedInstance.Load(DBName);
		}

		static public bool IsLoaded()
		{
			return UniLuax.LuaDatabase.sharedInstance.IsLoaded(DBName);
		}

		/// <summary>
		/// The cache is left untouched, so Get keeps returning rows that were read before the
		/// unload.
		/// </summary>
		static public bool Unload()
		{
			return UniLuax.LuaDatabase.sharedInstance.Unload(DBName);
		}

		/// <summary>
		/// The cache is cleared after the reload so that later Get calls read the new data instead
		/// of stale rows.
		/// </summary>
		static public bool Reload()
		{
			bool re = UniLuax.LuaDatabase.sharedInstance.Reload(DBName);
			ClearCache();
			return re;
		}

		/// <summary>
		/// The cache is cleared first so every id is read fresh. The Lua stack top is saved before
		/// the dataset table is pushed, and each entry is then visited with its integer key.
		/// </summary>
		static public int CacheAll()
		{
			ClearCache();
			LuaDatabase db = LuaDatabase.sharedInstance;
			ILuaState lua = db.GetLuaState();
			int nTop = db.GetLuaTop();
			try
			{
			db.PushDataset(DBName);
			LuaDatabase.LuaTable_iForEach(lua, (L, id)=>{
		// Stack index -1 is the topmost Lua slot, which this per-entry callback reads as the
		// current row.
		using (LuaDatabase.Query q = db.CreateQuery(-1)) {
			PetWar data = ReadOne(q, id);
			if(data != null) {
				m_idCache.Add(id, data);
			}
		}
	});
			}
			finally
			{
			// Restoring the saved top in finally pops the pushed dataset even if ReadOne throws,
			// which keeps the shared Lua stack balanced.
			db.SetLuaTop(nTop);
			}
			// Entries that are not tables give null from ReadOne and are skipped, so the count can
			// be lower than the number of keys.
			return m_idCache.Count;
		}

		static public void ClearCache()
		{
			m_idCache.Clear();
			m_ids = null;
		}

		/// <summary>
		/// Does nothing and always returns 0; this cache has no eviction to run.
		/// </summary>
		static public int Sweep(bool force = false)
		{
			return 0;
		}

		static private List<int> m_ids;

		/// <summary>
		/// The first call fetches the keys from the database, passing sort and pred, and keeps the
		/// resulting list in m_ids. An unsorted call returns that same list, so a caller who
		/// changes it also changes later results. A sorted call returns a sorted copy instead.
		/// Example: with m_ids holding [3,1,2], GetKeys(true) returns a new [1,2,3] and m_ids stays
		/// [3,1,2].
		/// </summary>
		static public System.Collections.Generic.List<int> GetKeys(bool sort = false, System.Comparison<int> pred = null)
		{
			if (m_ids == null)
			{
				m_ids = UniLuax.LuaDatabase.sharedInstance.GetDatasetIKeys(DBName, sort, pred);
			}

			List<int> re = m_ids;
			if (sort)
			{
				int n = m_ids.Count;
				re = new System.Collections.Generic.List<int>(n);
				for (int i = 0; i < n; i++)
				{
					re.Add(m_ids[i]);
				}
				if (pred == null)
				{
					re.Sort();
				}
				else
				{
					re.Sort(pred);
				}
			}
			return re;
		}


		/// <summary>
		/// Returns null when the query is not on a table. Otherwise it reads each column by name,
		/// decoding only chapterName from UTF-8, and then runs whichever complex-field loaders are
		/// non-null.
		/// </summary>
		static private PetWar ReadOne(LuaDatabase.Query q, int id)
		{
			if (q.IsTable())
			{
				PetWar data = new PetWar();
				data.m_id = id;

				data.m_chapter = q.RawGetInt("chapter");

				data.m_chapterName = Dataset.DecodeFromUtf8(q.RawGetString("chapterName"));

				data.m_cost = q.RawGetInt("cost");

				data.m_dorpid = q.RawGetInt("dorpid");


				data.m_exp = q.RawGetInt("exp");

				data.m_money = q.RawGetInt("money");

				data.m_monsterpower = q.RawGetInt("monsterpower");



				data.m_nextid = q.RawGetInt("nextid");



				data.m_point = q.RawGetInt("point");

				data.m_roundoff = q.RawGetInt("roundoff");

				// The PetWarEx static constructor binds these delegates to the
				// onLoadComplexField_* methods at the end of this class.
				if( PetWarEx.onLoadComplexField_monster != null )
				{
					PetWarEx.onLoadComplexField_monster(data, q);
				}
				if( PetWarEx.onLoadComplexField_gift_1 != null )
				{
					PetWarEx.onLoadComplexField_gift_1(data, q);
				}
				if( PetWarEx.onLoadComplexField_monstericon != null )
				{
					PetWarEx.onLoadComplexField_monstericon(data, q);
				}





				return data;
			}
			return null;
		}

		static private Common.Collections.Generic.Lit.Dictionary<int, PetWar> m_idCache;

		/// <summary>
		/// An id of 0 returns null without any lookup. On a cache miss the row is pushed onto the
		/// Lua stack and read. An id whose row is not a table is never cached, so asking for it
		/// again goes back to Lua each time.
		/// </summary>
		static public PetWar Get(int id)
		{
			if (id == 0)
			{
				return null;
			}

			PetWar data = null;

			if (m_idCache.TryGetValue(id, out data))
				return data;

			LuaDatabase db = LuaDatabase.sharedInstance;
			int index = db.PushDatasetValue(DBName, id);
			ILuaState lua = db.GetLuaState();
			if (!lua.IsTable(index))
			{
				// Pops the value that was just pushed, so a miss leaves the Lua stack as it was.
				lua.Remove(index);
				return null;
			}
			using (LuaDatabase.Query q = db.CreateQuery(index))
			{
				data = ReadOne(q, id);
				if (data != null)
				{
					m_idCache.Add(id, data);
					return data;
				}
			}
			return null;
		}



		/// <summary>
		/// These three tables stay null until their loader assigns them in ReadOne.
		/// </summary>
		private Common.DataTable m_gift_1;

		public Common.DataTable gift_1
		{
			get { return m_gift_1; }
		}

		private Common.DataTable m_monster;

		public Common.DataTable monster
		{
			get { return m_monster; }
		}
		private Common.DataTable m_monstericon;

		public Common.DataTable monstericon
		{
			get { return m_monstericon; }
		}



		/// <summary>
		/// These loaders are public so that PetWarEx can bind its delegates to them. Each one
		/// stores whatever Dataset.LoadArray returns for its column.
		/// </summary>
		public static void onLoadComplexField_gift_1(PetWar data, UniLuax.LuaDatabase.Query q)
		{
			data.m_gift_1 = Dataset.LoadArray("gift_1", q);
		}

		public static void onLoadComplexField_monster(PetWar data, UniLuax.LuaDatabase.Query q)
		{
			data.m_monster = Dataset.LoadArray("monster", q);
		}

		public static void onLoadComplexField_monstericon(PetWar data, UniLuax.LuaDatabase.Query q)
		{
			data.m_monstericon = Dataset.LoadArray("monstericon", q);
		}
	}

}
