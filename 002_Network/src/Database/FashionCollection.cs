/*
 * Turns the Lua-table dataset "fashionCollection" into typed records keyed by int id. Each record
 * holds five TProperty arrays, one per character-class field. The static constructor loads the
 * dataset. Get reads one row on demand, and CacheAll reads every row. Both pass the row to
 * ReadOne, which creates the record and then calls the five field loaders that
 * FashionCollectionEx's static constructor wires to the onLoadComplexField methods below. Records
 * and the key list sit in static caches that every caller shares, and Reload and ClearCache empty
 * those caches.
 */
using System;
using UniLua;
using UniLuax;
using Common;
using Common.Collections.Generic.Lit;

namespace Database
{
	public class FashionCollection
	{
		private const string DBName = "fashionCollection";
		
		// Share between dataset of the same DB.
		private int m_id;
		/// <summary>
		/// Key list filled on demand by GetKeys. ClearCache sets it back to null, so the next
		/// GetKeys fetches it from the database again.
		/// </summary>
		private static System.Collections.Generic.List<int> m_ids = null;
		/// <summary>
		/// Holds every record built by Get or CacheAll, keyed by id. idCacheData hands out this
		/// same object, so anything added or removed through it changes what Get returns.
		/// </summary>
		private static Dictionary<int, FashionCollection> m_idCache = new Dictionary<int, FashionCollection>();
		
		public int id
		{
			get { return m_id; }
		}
		
		public static string DbName
		{
			get { return DBName; }
		}
		
		public static Dictionary<int, FashionCollection> idCacheData
		{
			get { return m_idCache; }
		}

		/// <summary>
		/// Runs once, before the first use of any static member, so calling Touch is enough to load
		/// the dataset. DBLoadedItems records the type only when Load reports success.
		/// </summary>
		static FashionCollection()
		{
			if (LuaDatabase.sharedInstance.Load(DBName))
			{
				DBLoadedItems.MarkAutoLoaded(DBName, typeof(FashionCollection));
			}
		}
		
		/// <summary> 
		/// 触发静态构造器的执行，对于LuaTable数据库，预载默认设置。 
		/// </summary> 
		public static void Touch() {}
		
		/// <summary>
		/// 确保载入，若已载入，则什么也不做；否则载入。
		/// </summary>
		/// <returns>true表示载入成功，false表示载入失败。</returns>
        public static bool EnsureLoaded()
		{
			return LuaDatabase.sharedInstance.Load(DBName);
		}
		
		/// <summary> 
		/// 载入数据。
		/// </summary> 
		/// <returns>true表示载入成功，false表示载入失败。</returns>
		public static bool Load()
		{
			return LuaDatabase.sharedInstance.Load(DBName);
		}
		
		/// <summary> 
		/// 是否已载入数据。 
		/// </summary> 
		/// <returns>true表示数据已载入，false表示数据尚未载入。</returns> 
		public static bool IsLoaded()
		{
			return LuaDatabase.sharedInstance.IsLoaded(DBName);
		}
		
		/// <summary> 
		/// 卸载数据。注意卸载后，任何针对 FashionCollection 数据的访问结果都是不确定的。 
		/// </summary> 
		/// <returns>true表示数据已载入并成功卸载，false表示数据尚未载入。</returns> 
		public static bool Unload()
		{
			return LuaDatabase.sharedInstance.Unload(DBName);
		}
		
		/// <summary> 
		/// 从硬盘重新载入数据。 
		/// </summary> 
		/// <returns>true表示载入成功，false表示载入失败。数据未载入、文件不存在都会返回失败</returns> 
		public static bool Reload()
		{
			// The cache is cleared whatever Reload returns, so records built from the old data are
			// not served afterwards.
			bool ret = LuaDatabase.sharedInstance.Reload(DBName);
			ClearCache();
			return ret;
		}
		
		/// <summary> 
		/// 缓存所有记录，并覆盖以前已缓存的记录。 
		/// </summary> 
		public static int CacheAll()
		{
			// Clearing first means the cache afterwards holds exactly the rows read in this pass,
			// including ids that Get had cached earlier.
			ClearCache();
			
			LuaDatabase db = LuaDatabase.sharedInstance;
			ILuaState lua = db.GetLuaState();
			// The stack top is saved so the finally block can drop the pushed dataset and anything
			// a reader left behind, even when a reader throws.
			int saveTop = db.GetLuaTop();
			try
			{
				db.PushDataset(DBName);
				LuaDatabase.LuaTable_iForEach(lua, delegate(ILuaState _L, int id)
				{
					// Each query is built on stack index -1, the value at the top of the stack
					// while the callback runs for this id, and is disposed before the next id.
					using (LuaDatabase.Query query = db.CreateQuery(-1))
					{
						FashionCollection obj = ReadOne(query, id);
						// Rows that are not tables produce null and are skipped, so the returned
						// count can be lower than the number of keys.
						if (obj != null)
							m_idCache.Add(id, obj);
					}
				});
			}
			finally
			{
				db.SetLuaTop(saveTop);
			}
			
			return m_idCache.Count;
		}

		/// <summary> 
		/// 清除所有缓存，但不清除复杂对象（DataTable等）的缓存。 
		/// </summary> 
		public static void ClearCache()
		{
			// m_ids is dropped along with the records, so the key list is rebuilt from the data on
			// the next GetKeys.
			m_idCache.Clear();
			m_ids = null;
		}

		public static int Sweep(bool force = false)
		{
			// Reports zero swept entries and leaves the cache untouched.
			return 0;
		}

		/// <summary> 
		/// 枚举数据库主键。 
		/// </summary> 
		/// <returns> 
		/// 主键的 List 。 
		/// </returns> 
		public static System.Collections.Generic.List<int> GetKeys(bool sort = false, Comparison<int> pred = null)
		{
			// Only the first call after a clear fetches keys, and it passes that call's sort and
			// pred along. Later calls reuse that list whatever arguments they give.
			if (m_ids == null) m_ids = LuaDatabase.sharedInstance.GetDatasetIKeys(DBName, sort, pred);
			// With sort false, the shared cached list itself is returned, so a caller that edits
			// it changes what later calls receive.
			System.Collections.Generic.List<int> lst = m_ids;
			// With sort true, a copy is sorted instead. For example, cached [5, 2, 9] with pred
			// null returns a new [2, 5, 9] while m_ids stays [5, 2, 9].
			if (sort)
			{
				int len = m_ids.Count;
				lst = new System.Collections.Generic.List<int>(len);
				for (int i = 0; i < len; i++) lst.Add(m_ids[i]);
				if (pred == null) lst.Sort();
				else lst.Sort(pred);
			}
			return lst;
		}
		
		private static FashionCollection ReadOne(LuaDatabase.Query q, int id)
		{
			// Returns null for a value that is not a table. Get and CacheAll rely on this to skip
			// such rows.
			if (q.IsTable())
			{
				FashionCollection data = new FashionCollection();
				data.m_id = id;
				// Each field loader runs only when its hook is set. A missing hook leaves that
				// property array null.
				if (FashionCollectionEx.onLoadComplexField_Assassin != null) FashionCollectionEx.onLoadComplexField_Assassin(data, q);
				if (FashionCollectionEx.onLoadComplexField_Paladin != null) FashionCollectionEx.onLoadComplexField_Paladin(data, q);
				if (FashionCollectionEx.onLoadComplexField_SoulReaper != null) FashionCollectionEx.onLoadComplexField_SoulReaper(data, q);
				if (FashionCollectionEx.onLoadComplexField_Mechanic != null) FashionCollectionEx.onLoadComplexField_Mechanic(data, q);
				if (FashionCollectionEx.onLoadComplexField_Wizard != null) FashionCollectionEx.onLoadComplexField_Wizard(data, q);
				return data;
			}
			return null;
		}
		
		/// <summary> 
		/// 按 Key 获取数据。 
		/// </summary> 
		/// <returns>数据库中的记录，若记录存在。若记录不存在，或数据尚未加载，则返回null。</returns> 
		public static FashionCollection Get(int id)
		{
			// return default
			if (id == 0) return null;

			// Get from index
			FashionCollection data = null;
			// A cache hit returns the same instance every time, so all callers share one record
			// per id.
			if (m_idCache.TryGetValue(id, out data))
				return data;
			
			LuaDatabase db = LuaDatabase.sharedInstance;
			// PushDatasetValue leaves the row on the Lua stack and returns its index. The
			// non-table branch removes it again before returning null, for example for an id that
			// is not in the dataset.
			int luaTop = db.PushDatasetValue(DBName, id);
			ILuaState lua = db.GetLuaState();
			if (!lua.IsTable(luaTop)) { lua.Remove(luaTop); return null; }
			using (LuaDatabase.Query q = db.CreateQuery(luaTop))
			{
				data = ReadOne(q, id);
				if (data != null)
				{
					// Only rows that ReadOne turned into records are cached, so a failed lookup is
					// retried against Lua on the next call.
					m_idCache.Add(id, data);
					return data;
				}
			}
			return null;
		}

		/// <summary>
		/// The Lua field names differ from the property names. "Paladin" fills KnightProperty,
		/// "Wizard" fills MagicianProperty, "Assassin" fills BravoProperty, and "SoulReaper" and
		/// "Mechanic" keep their names. Each array stays null when its field is absent or is not a
		/// table.
		/// </summary>
		private TProperty[] m_knightProperty;
		private TProperty[] m_magicianProperty;
		private TProperty[] m_bravoProperty;
		private TProperty[] m_soulReaperProperty;
		private TProperty[] m_mechanicProperty;
		public TProperty[] KnightProperty { get { return m_knightProperty; } }
		public TProperty[] MagicianProperty { get { return m_magicianProperty; } }
		public TProperty[] BravoProperty { get { return m_bravoProperty; } }
		public TProperty[] SoulReaperProperty { get { return m_soulReaperProperty; } }
		public TProperty[] MechanicProperty { get { return m_mechanicProperty; } }
		/// <summary>
		/// Reads the "Paladin" array, where each entry is a list of id, value and calcType. For
		/// example, {{101, 2.5, 1}} yields one TProperty with id 101, value 2.5f and calcType true.
		/// </summary>
		public static void onLoadComplexFieldPaladin(FashionCollection data, LuaDatabase.Query q)
		{
			ILuaState lua = q.LuaState;
			// The stack top is saved and then restored in finally, so the field pushed by GetField
			// does not pile up as one row after another is read.
			int saveTop = lua.GetTop();
			try
			{
				q.GetField("Paladin");
				if (lua.IsTable(-1))
				{
					DataTable tb = new DataTable();
					Dataset.ReadLuaArray(lua, tb);
					// The array length equals the number of entries in the Lua array, so an empty
					// Lua table gives an empty, non-null array.
					data.m_knightProperty = new TProperty[tb.GetArrayCount()];
					for (int i = 0; i < tb.GetArrayCount(); i++)
					{
						data.m_knightProperty[i] = new TProperty();
						DataTable entry = tb.GetValue(i).ToTable();
						data.m_knightProperty[i].id = entry.GetValue(0).ToInteger();
						data.m_knightProperty[i].value = (float)entry.GetValue(1).ToNumber();
						// Any nonzero third element gives true. Only 0 gives false.
						data.m_knightProperty[i].calcType = entry.GetValue(2).ToInteger() != 0 ? true: false;
					}
				}
			} finally {
				lua.SetTop(saveTop);
			}
		}
		/// <summary>
		/// Same entry layout as onLoadComplexFieldPaladin, read from the "Wizard" field into
		/// MagicianProperty.
		/// </summary>
		public static void onLoadComplexFieldWizard(FashionCollection data, LuaDatabase.Query q)
		{
			ILuaState lua = q.LuaState;
			int saveTop = lua.GetTop();
			try
			{
				q.GetField("Wizard");
				if (lua.IsTable(-1))
				{
					DataTable tb = new DataTable();
					Dataset.ReadLuaArray(lua, tb);
					data.m_magicianProperty = new TProperty[tb.GetArrayCount()];
					for (int i = 0; i < tb.GetArrayCount(); i++)
					{
						data.m_magicianProperty[i] = new TProperty();
						DataTable entry = tb.GetValue(i).ToTable();
						data.m_magicianProperty[i].id = entry.GetValue(0).ToInteger();
						data.m_magicianProperty[i].value = (float)entry.GetValue(1).ToNumber();
						data.m_magicianProperty[i].calcType = entry.GetValue(2).ToInteger() != 0 ? true: false;
					}
				}
			} finally {
				lua.SetTop(saveTop);
			}
		}
		/// <summary>
		/// Same entry layout as onLoadComplexFieldPaladin, read from the "Assassin" field into
		/// BravoProperty.
		/// </summary>
		public static void onLoadComplexFieldAssassin(FashionCollection data, LuaDatabase.Query q)
		{
			ILuaState lua = q.LuaState;
			int saveTop = lua.GetTop();
			try
			{
				q.GetField("Assassin");
				if (lua.IsTable(-1))
				{
					DataTable tb = new DataTable();
					Dataset.ReadLuaArray(lua, tb);
					data.m_bravoProperty = new TProperty[tb.GetArrayCount()];
					for (int i = 0; i < tb.GetArrayCount(); i++)
					{
						data.m_bravoProperty[i] = new TProperty();
						DataTable entry = tb.GetValue(i).ToTable();
						data.m_bravoProperty[i].id = entry.GetValue(0).ToInteger();
						data.m_bravoProperty[i].value = (float)entry.GetValue(1).ToNumber();
						data.m_bravoProperty[i].calcType = entry.GetValue(2).ToInteger() != 0 ? true: false;
					}
				}
			} finally {
				lua.SetTop(saveTop);
			}
		}
		/// <summary>
		/// Same entry layout as onLoadComplexFieldPaladin, read from the "SoulReaper" field into
		/// SoulReaperProperty.
		/// </summary>
		public static void onLoadComplexFieldSoulReaper(FashionCollection data, LuaDatabase.Query q)
		{
			ILuaState lua = q.LuaState;
			int saveTop = lua.GetTop();
			try
			{
				q.GetField("SoulReaper");
				if (lua.IsTable(-1))
				{
					DataTable tb = new DataTable();
					Dataset.ReadLuaArray(lua, tb);
					data.m_soulReaperProperty = new TProperty[tb.GetArrayCount()];
					for (int i = 0; i < tb.GetArrayCount(); i++)
					{
						data.m_soulReaperProperty[i] = new TProperty();
						DataTable entry = tb.GetValue(i).ToTable();
						data.m_soulReaperProperty[i].id = entry.GetValue(0).ToInteger();
						data.m_soulReaperProperty[i].value = (float)entry.GetValue(1).ToNumber();
						data.m_soulReaperProperty[i].calcType = entry.GetValue(2).ToInteger() != 0 ? true: false;
					}
				}
			} finally {
				lua.SetTop(saveTop);
			}
		}
		/// <summary>
		/// Same entry layout as onLoadComplexFieldPaladin, read from the "Mechanic" field into
		/// MechanicProperty.
		/// </summary>
		public static void onLoadComplexFieldMechanic(FashionCollection data, LuaDatabase.Query q)
		{
			ILuaState lua = q.LuaState;
			int saveTop = lua.GetTop();
			try
			{
				q.GetField("Mechanic");
				if (lua.IsTable(-1))
				{
					DataTable tb = new DataTable();
					Dataset.ReadLuaArray(lua, tb);
					data.m_mechanicProperty = new TProperty[tb.GetArrayCount()];
					for (int i = 0; i < tb.GetArrayCount(); i++)
					{
						data.m_mechanicProperty[i] = new TProperty();
						DataTable entry = tb.GetValue(i).ToTable();
						data.m_mechanicProperty[i].id = entry.GetValue(0).ToInteger();
						data.m_mechanicProperty[i].value = (float)entry.GetValue(1).ToNumber();
						data.m_mechanicProperty[i].calcType = entry.GetValue(2).ToInteger() != 0 ? true: false;
					}
				}
			} finally {
				lua.SetTop(saveTop);
			}
		}
	}
	/// <summary>
	/// Holds the field-loader hooks that FashionCollection.ReadOne calls. The fields are private
	/// and are assigned only in the static constructor, so outside code can read them but cannot
	/// replace them.
	/// </summary>
	public class FashionCollectionEx
	{
		public delegate void LoadComplexField(FashionCollection data, LuaDatabase.Query q);
		static LoadComplexField OnLoadComplexField_Assassin;
		static LoadComplexField OnLoadComplexField_Paladin;
		static LoadComplexField OnLoadComplexField_SoulReaper;
		static LoadComplexField OnLoadComplexField_Mechanic;
		static LoadComplexField OnLoadComplexField_Wizard;
		
		public static LoadComplexField onLoadComplexField_Assassin { get { return OnLoadComplexField_Assassin; } }
		public static LoadComplexField onLoadComplexField_Paladin { get { return OnLoadComplexField_Paladin; } }
		public static LoadComplexField onLoadComplexField_SoulReaper { get { return OnLoadComplexField_SoulReaper; } }
		public static LoadComplexField onLoadComplexField_Mechanic { get { return OnLoadComplexField_Mechanic; } }
		public static LoadComplexField onLoadComplexField_Wizard { get { return OnLoadComplexField_Wizard; } }
		
		/// <summary>
		/// Runs when ReadOne first reads one of the hook properties, so all five loaders are wired
		/// before the first record is filled.
		/// </summary>
		static FashionCollectionEx()
		{
			OnLoadComplexField_Paladin = FashionCollection.onLoadComplexFieldPaladin;
			OnLoadComplexField_Wizard = FashionCollection.onLoadComplexFieldWizard;
			OnLoadComplexField_Assassin = FashionCollection.onLoadComplexFieldAssassin;
			OnLoadComplexField_SoulReaper = FashionCollection.onLoadComplexFieldSoulReaper;
			OnLoadComplexField_Mechanic = FashionCollection.onLoadComplexFieldMechanic;
		}
	}
}
