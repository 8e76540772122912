/*
 * Holds the data half of CopymapScheduleSettle: the fields read from the "copymapScheduleSettle"
 * Lua dataset, the static load, reload and cache methods, and ReadOne. ReadOne copies the scalar
 * columns, then calls hooks from CopymapScheduleSettleEx for the table-valued columns. Get serves
 * rows from a static dictionary; on a miss it reads the row from the shared Lua database and
 * caches it. CacheAll fills the dictionary in one pass. Only the collect hook is assigned, so
 * m_lstCopyScheduleCollection is the only field filled beyond the scalars.
 */
using System;
using System.Collections.Generic;

namespace Database {

public partial class CopymapScheduleSettle {
  private const string DBName = "copymapScheduleSettle";
  private const int noShowType = 0;

  private int m_id;
  private int m_countdown;
  private int m_iskillall;
  private int m_play_show1;
  private int m_play_show2;
  private int m_task;
  /// <summary>
  /// Public and mutable, and filled by appending in LoadComplexField_collection. Each row object
  /// starts with its own empty list.
  /// </summary>
  public List<KeyValuePair<int,int>> m_lstCopyScheduleCollection = new List<KeyValuePair<int,int>>();//副本进度完成条件

  private static System.Collections.Generic.List< int > m_ids = null;
  /// <summary>
  /// Entries are removed only by ClearCache; Sweep returns 0 without touching the dictionary.
  /// </summary>
  private static Common.Collections.Generic.Lit.Dictionary<int, CopymapScheduleSettle> m_idCache = new Common.Collections.Generic.Lit.Dictionary<int, CopymapScheduleSettle>();

  static CopymapScheduleSettle() {
    if (UniLuax.LuaDatabase.sharedInstance.Load (DBName)) {
      DBLoadedItems.MarkAutoLoaded (DBName, typeof(CopymapScheduleSettle));
    }
  }

  // Accessors (properties)

  public int id {
    get {
      return m_id;
    }
  }

  public int countdown {
    get {
      return m_countdown;
    }
  }

  public int iskillall {
    get {
      return m_iskillall;
    }
  }

  public int play_show1 {
    get {
      return m_play_show1;
    }
  }

  public int play_show2 {
    get {
      return m_play_show2;
    }
  }

  public int task {
    get {
      return m_task;
    }
  }

  // Static methods

  public static string DbName {
    get {
      return DBName;
    }
  }

  public static Common.Collections.Generic.Lit.Dictionary<int, CopymapScheduleSettle> idCacheData {
    get {
      return m_idCache;
    }
  }

  /// <summary>
  /// Has no body, but calling it runs the static constructor on first use, which loads the dataset.
  /// </summary>
  public static void Touch() {}

  public static bool EnsureLoaded() {
    return UniLuax.LuaDatabase.sharedInstance.Load (DBName);
  }

  public static bool Load() {
    return UniLuax.LuaDatabase.sharedInstance.Load (DBName);
  }

  public static bool IsLoaded() {
    return UniLuax.LuaDatabase.sharedInstance.IsLoaded (DBName);
  }

  public static bool Unload() {
    return UniLuax.LuaDatabase.sharedInstance.Unload (DBName);
  }

  /// <summary>
  /// Clears the cache and key list after the reload, whatever the reload returns, so no old row
  /// object is served again.
  /// </summary>
  public static bool Reload() {
    bool _ret = UniLuax.LuaDatabase.sharedInstance.Reload (DBName);
    ClearCache ();
    return _ret;
  }

  /// <summary>
  /// Rebuilds the cache from every table row in the pushed dataset, reading through the stack top
  /// in each callback. The finally block restores the saved Lua top even if a read throws.
  /// </summary>
  public static int CacheAll() {
    ClearCache ();
    UniLuax.LuaDatabase db = UniLuax.LuaDatabase.sharedInstance;
    UniLua.ILuaState L = db.GetLuaState();
    int oldtop = db.GetLuaTop();
    try {
      db.PushDataset(DBName);
      UniLuax.LuaDatabase.LuaTable_iForEach(L, delegate(UniLua.ILuaState _L, int id) {
        using (UniLuax.LuaDatabase.Query _q = db.CreateQuery(-1)) {
          var data = ReadOne(_q, id);
          if (data != null) {
            m_idCache.Add(id, data);
          }
        }
      });
    }
    finally {
      db.SetLuaTop(oldtop);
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

  /// <summary>
  /// The unsorted result is the shared cached list itself; sort=true returns a sorted copy, using
  /// pred when one is given.
  /// </summary>
  public static System.Collections.Generic.List< int > GetKeys(bool sort = false, System.Comparison< int > pred = null) {
    if (m_ids == null) {
      m_ids = UniLuax.LuaDatabase.sharedInstance.GetDatasetIKeys (DBName, sort, pred);
    }
    System.Collections.Generic.List< int > ret = m_ids;
    if (sort) {
      int c = m_ids.Count;
      ret = new System.Collections.Generic.List< int >(c);
      for (int i = 0; i < c; ++i) {
        ret.Add(m_ids[i]);
      }
      if (pred == null) {
        ret.Sort();
      }
      else {
        ret.Sort(pred);
      }
    }
    return ret;
  }

  private static CopymapScheduleSettle ReadOne(UniLuax.LuaDatabase.Query q, int id) {
    if (q.IsTable()) {
      var data = new CopymapScheduleSettle();
      data.m_id = id;
      data.m_countdown = q.RawGetInt("countdown");
      data.m_iskillall = q.RawGetInt("iskillall");
      data.m_play_show1 = q.RawGetInt("play_show1");
      data.m_play_show2 = q.RawGetInt("play_show2");
      data.m_task = q.RawGetInt("task");
      // Runs LoadComplexField_collection. The killmonster hook below is never assigned, so its
      // check always finds null.
      if (CopymapScheduleSettleEx.onLoadComplexField_collect != null) {
        CopymapScheduleSettleEx.onLoadComplexField_collect(data, q);
      }
      if (CopymapScheduleSettleEx.onLoadComplexField_killmonster != null) {
        CopymapScheduleSettleEx.onLoadComplexField_killmonster(data, q);
      }
      return data;
    }
    return null;
  }

  /// <summary>
  /// Id 0 returns null at once. On a cache miss, the row is pushed from the database: a non-table
  /// value is removed and null is returned, while a table is read by ReadOne and cached so later
  /// calls skip Lua.
  /// </summary>
  public static CopymapScheduleSettle Get(int id) {
    if (id == 0) {
      return null;
    }
    CopymapScheduleSettle obj = null;
    if (m_idCache.TryGetValue(id, out obj)) {
      return obj;
    }
    UniLuax.LuaDatabase db = UniLuax.LuaDatabase.sharedInstance;
    int index = db.PushDatasetValue(DBName, id);
    UniLua.ILuaState L = db.GetLuaState ();
    if (!L.IsTable (index)) {
      L.Remove (index);
      return null;
    }
    using (UniLuax.LuaDatabase.Query _q = db.CreateQuery(index)) {
      var data = ReadOne(_q, id);;
      if (data != null) {
        m_idCache.Add(id, data);
        return data;
      }
    }
    return null;
  }

}

/// <summary>
/// Holds the field hooks for CopymapScheduleSettle.ReadOne. The static constructor runs before
/// either hook property is first read.
/// </summary>
public class CopymapScheduleSettleEx {
  
  public delegate void LoadComplexField(CopymapScheduleSettle data, UniLuax.LuaDatabase.Query q);

  private static LoadComplexField OnLoadComplexField_collect;
  private static LoadComplexField OnLoadComplexField_killmonster;

  public static LoadComplexField onLoadComplexField_collect {
    get {
      return OnLoadComplexField_collect;
    }
  }

  public static LoadComplexField onLoadComplexField_killmonster {
    get {
      return OnLoadComplexField_killmonster;
    }
  }

  /// <summary>
  /// Assigns only the collect hook; killmonster stays null.
  /// </summary>
  static CopymapScheduleSettleEx() {
    OnLoadComplexField_collect = new LoadComplexField(CopymapScheduleSettle.LoadComplexField_collection);
  }

}

}
