/*
 * Wraps one Lua-backed dataset as read-only records keyed by an int id. The static constructor
 * loads the dataset through LuaDatabase. Get checks an id cache first; on a miss it pushes the row
 * onto the Lua stack, builds a record with ReadOne and caches it. CacheAll fills the cache from
 * every row in one pass, and Reload or ClearCache drop both the cache and the saved key list. The
 * two Relation_UI fields are filled through the delegate held by AccessresourcesEx rather than
 * read directly.
 */
using System;
using System.Collections.Generic;
using Common;
using UniLua;
using UniLuax;

namespace Database
{
//访问资源
public class Accessresources
{
	private const string DBName = "Accessresources";

	private int    m_id = 0;
	private string m_Description_1 = string.Empty;
	private string m_Description_2 = string.Empty;
	private string m_name = string.Empty;
	private int    m_Number_display = 0;
	private int    m_Type = 0;
	private int    m_Type_id = 0;
	private int    m_relation_UI = 0;
	private int    m_relation_UI_Son = 0;

	/// <summary>
	/// GetKeys fetches this list once, and ClearCache resets it to null so the next GetKeys call
	/// fetches it again.
	/// </summary>
	private static List<int>                          m_ids = null;
    private static Common.Collections.Generic.Lit.Dictionary<int, Accessresources> m_idCache = new Common.Collections.Generic.Lit.Dictionary<int, Accessresources>();

    static Accessresources()
	{
		// Runs on first use of the type; the dataset is marked as auto-loaded only when the load
		// reports success.
		if (LuaDatabase.sharedInstance.Load(DBName))
		{
			DBLoadedItems.MarkAutoLoaded(DBName, typeof(Accessresources));
		}
	}

	public int id 
	{ 
		get {
			return m_id;
		} 
	}

	public string Description_1 
	{ 
		get {
			return m_Description_1;
		} 
	}

	public string Description_2 
	{ 
		get {
			return m_Description_2;
		} 
	}

	public string name 
	{ 
		get {
			return m_name;
		} 
	}

	public int Number_display 
	{ 
		get {
			return m_Number_display;
		} 
	}

	public int Type 
	{ 
		get {
			return m_Type;
		} 
	}

	public int Type_id 
	{ 
		get {
			return m_Type_id;
		} 
	}

	//关联UI界面
	public int Relation_UI 
	{ 
		get {
			return m_relation_UI;
		} 
	}


	//子UI界面标记
	public int Relation_UI_Son 
	{ 
		get {
			return m_relation_UI_Son;
		} 
	}


	public static string DbName
    {
        get { return DBName; }
    }

	public static Common.Collections.Generic.Lit.Dictionary<int, Accessresources> idCacheData
    {
        get { return m_idCache; }
    }

	/// <summary>
	/// Calling this empty method is enough to make the runtime run the static constructor, and so
	/// load the dataset, if it hasn't run yet.
	/// </summary>
	public static void Touch()
    {

    }

	public static bool EnsureLoaded ()
	{
		return LuaDatabase.sharedInstance.Load(DBName);
	}

	public static bool Load ()
	{
		return LuaDatabase.sharedInstance.Load(DBName);
	}

	public static bool IsLoaded()
	{
		return LuaDatabase.sharedInstance.IsLoaded(DBName);
	}

	public static bool Unload ()
	{
		return LuaDatabase.sharedInstance.Unload(DBName);
	}

	public static bool Reload ()
	{
		// The cache is cleared after the reload so Get and GetKeys don't keep handing out records
		// or keys built from the old data.
		bool bRet = LuaDatabase.sharedInstance.Reload(DBName);
		ClearCache();
		return bRet;
	}

	public static int CacheAll ()
	{
		ClearCache();

		LuaDatabase db = LuaDatabase.sharedInstance;

		ILuaState lua = db.GetLuaState ();
		// The Lua stack height is saved here and restored in finally, so the pushed dataset and
		// anything the iteration leaves are dropped even when ReadOne throws.
		int top = db.GetLuaTop ();
		try 
		{
			db.PushDataset (DBName);

			// the function to fill the cache from database
			LuaDatabase.LuaTable_iForEach(lua, (_L, id) => {
				// Index -1 is the top of the Lua stack, the value just pushed for this id; rows
				// that aren't tables give null and are left out, so the returned count can be
				// below the row count.
				using (LuaDatabase.Query q = db.CreateQuery (-1)) {
					var data = ReadOne (q, id);
					if (data != null) {
						m_idCache.Add (id, data);
					}
				}
			});
		} 
		finally 
		{
			db.SetLuaTop (top);
		}

		return m_idCache.Count;
	}

	public static void ClearCache ()
	{
		m_idCache.Clear ();
		m_ids = null;
	}

	public static int Sweep (bool force = false)
	{
		// ignore cache for static data
		return 0;
	}

	public static List<int> GetKeys (bool sort = false, Comparison<int> pred = null)
	{
		if (m_ids == null) {
			m_ids = LuaDatabase.sharedInstance.GetDatasetIKeys (DBName, sort, pred);
		}

		List<int> keys = m_ids;
		// The sort and pred of the first call shape the fetched list, and later calls reuse it.
		// With sort set, a sorted copy is returned; without it, the shared list itself is
		// returned, so changes to it show up in later calls.
		if (sort) {
			int n = m_ids.Count;
			keys = new List<int> (n);
			for (int i=0; i<n; i++) {
				keys.Add (m_ids [i]);
			}
			if (pred == null) {
				keys.Sort ();
			} else {
				keys.Sort (pred);
			}
		}

		return keys;
	}
	
	private static Accessresources ReadOne(LuaDatabase.Query q, int id)
	{
       if(q.IsTable())
       {
		var data = new Accessresources();

			data.m_id = id;
			data.m_Description_1 = Dataset.DecodeFromUtf8 (q.RawGetString("Description_1"));
			data.m_Description_2 = Dataset.DecodeFromUtf8 (q.RawGetString("Description_2"));
			data.m_name = Dataset.DecodeFromUtf8 (q.RawGetString("name"));
			data.m_Number_display = q.RawGetInt("Number_display");
			data.m_Type = q.RawGetInt("Type");
			data.m_Type_id = q.RawGetInt("Type_id");

            // Relation_UI is not a plain field: the delegate from AccessresourcesEx, set to
            // LoadComplexField_Relation_UI, fills m_relation_UI and m_relation_UI_Son.
            if(AccessresourcesEx.onLoadComplexField_Relation_UI != null)
            AccessresourcesEx.onLoadComplexField_Relation_UI(data, q);

            return data;
        }
        return null;
	}

	public static Accessresources Get(int id)
	{
		// Id 0 gets null at once, without touching the cache or the Lua stack.
		if (id == 0) {
			return null;
		}

		Accessresources data = null;
		if (m_idCache.TryGetValue(id, out data))
		{	
			return data;
		}
		
		LuaDatabase db = LuaDatabase.sharedInstance;
		int stack = db.PushDatasetValue (DBName, id);

		ILuaState lua = db.GetLuaState();
		// A missing or non-table row is removed so the pushed value doesn't stay on the Lua stack.
		if (!lua.IsTable(stack))
		{
			lua.Remove(stack);
			return null;
		}

      	using (LuaDatabase.Query q = db.CreateQuery(stack))
        {
			data = ReadOne(q, id);
			if (data != null) {
				m_idCache.Add (id, data);
				return data;
			} 
        }

		return null;
	}
		
	//关联UI界面
	internal static void LoadComplexField_Relation_UI(Accessresources data, LuaDatabase.Query q)
	{
		// Needs an array of at least two ints: element 0 becomes Relation_UI and element 1
		// Relation_UI_Son. For example {12, 3} gives 12 and 3, while a one-element or missing
		// array leaves both at 0.
		Common.DataTable a = Dataset.LoadArray ("Relation_UI", q);
		if (a != null) {
			int n = a.GetArrayCount ();
			if (n > 1) {
				data.m_relation_UI = a.Get<System.Int32>(0);
				data.m_relation_UI_Son = a.Get<System.Int32>(1);
			}
		}
	}

}
public class AccessresourcesEx
{
	public delegate void LoadComplexField(Accessresources data, LuaDatabase.Query q);
	
	private static LoadComplexField     OnLoadComplexField_Relation_UI;

	static AccessresourcesEx()
	{
		OnLoadComplexField_Relation_UI = Accessresources.LoadComplexField_Relation_UI;
		
	}
	
	public static LoadComplexField onLoadComplexField_Relation_UI
	{
		get { return AccessresourcesEx.OnLoadComplexField_Relation_UI; }
	}
}
}
