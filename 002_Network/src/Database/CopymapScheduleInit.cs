/*
 * Turns rows of the "copymapScheduleInit" Lua dataset into read-only CopymapScheduleInit objects
 * keyed by id, with the same load, reload, cache and key-listing flow used for the other datasets.
 * ReadOne copies the scalar columns, then calls whichever load hooks CopymapScheduleInitEx
 * exposes, passing the same query so they can fill the table-valued fields. The two table loaders
 * here save and restore the Lua stack top around their reads, so the query is unchanged for the
 * next hook. GetShowType then chooses between the two play_show settings.
 */
using System;
using System.Collections.Generic;

namespace Database {

public class CopymapScheduleInit {
  private const string DBName = "copymapScheduleInit";
  /// <summary>
  /// Value of play_show1 or play_show2 that means "nothing to show"; GetShowType skips a setting
  /// equal to it.
  /// </summary>
  private const int noShowType = 0;

  private int m_id;
  private int m_elitenum;
  private int m_fable_challengetime;
  private int m_fable_die;
  private int m_fable_preparetime;
  private string m_openthedoor1 = string.Empty;
  private string m_openthedoor2 = string.Empty;
  private string m_openthedoor3 = string.Empty;
  private int m_openthedoor4;
  private int m_play_show1;
  private int m_play_show2;
  private int m_radius;
  private int m_boss;
  /// <summary>
  /// Set only by the hook loaders. m_addmonster and m_addObj stay null when the row's field is not
  /// a Lua table; m_pathfinding holds whatever Dataset.LoadArray returns.
  /// </summary>
  private Common.DataTable m_addmonster;
  private Common.DataTable m_addObj;
  private Common.DataTable m_pathfinding;

  private static System.Collections.Generic.List< int > m_ids = null;
  /// <summary>
  /// A plain dictionary, so entries stay until ClearCache empties it; Sweep does not touch it.
  /// </summary>
  private static Common.Collections.Generic.Lit.Dictionary<int, CopymapScheduleInit> m_idCache = new Common.Collections.Generic.Lit.Dictionary<int, CopymapScheduleInit>();

  static CopymapScheduleInit() {
    if (UniLuax.LuaDatabase.sharedInstance.Load (DBName)) {
      DBLoadedItems.MarkAutoLoaded (DBName, typeof(CopymapScheduleInit));
    }
  }

  // Accessors (properties)

  public int id {
    get {
      return m_id;
    }
  }

  public int boss {
    get {
      return m_boss;
    }
  }

  public int elitenum {
    get {
      return m_elitenum;
    }
  }

  public int fable_challengetime {
    get {
      return m_fable_challengetime;
    }
  }

  public int fable_die {
    get {
      return m_fable_die;
    }
  }

  public int fable_preparetime {
    get {
      return m_fable_preparetime;
    }
  }

  public string openthedoor1 {
    get {
      return m_openthedoor1;
    }
  }

  public string openthedoor2 {
    get {
      return m_openthedoor2;
    }
  }

  public string openthedoor3 {
    get {
      return m_openthedoor3;
    }
  }

  public int openthedoor4 {
    get {
      return m_openthedoor4;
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

  public int radius {
    get {
      return m_radius;
    }
  }

  // Static methods

  public static string DbName {
    get {
      return DBName;
    }
  }

  public static Common.Collections.Generic.Lit.Dictionary<int, CopymapScheduleInit> idCacheData {
    get {
      return m_idCache;
    }
  }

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
  /// Clears the cache after the database reload, even if the reload returns false, so stale rows
  /// are not served.
  /// </summary>
  public static bool Reload() {
    bool _ret = UniLuax.LuaDatabase.sharedInstance.Reload (DBName);
    ClearCache ();
    return _ret;
  }

  /// <summary>
  /// Empties the cache, pushes the whole dataset and caches each table row, reading through the
  /// stack top in each callback. The saved stack top is restored in finally. Returns the cached row
  /// count.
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

  /// <summary>
  /// Always returns 0 and leaves the dictionary cache as it is.
  /// </summary>
  public static int Sweep(bool force = false) {
    return 0;
  }

  /// <summary>
  /// Returns the shared key list unless sort is set; with sort, it returns a sorted copy, ordered
  /// by pred when one is given.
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

  /// <summary>
  /// Copies the scalar columns, then runs each non-null hook in a fixed order with the new object
  /// and the same query. Only the addmonster, addcollect and pathfinding hooks are ever assigned,
  /// so the elite, progress, coordinate and monster checks find null and are skipped. Returns null
  /// for a non-table value.
  /// </summary>
  private static CopymapScheduleInit ReadOne(UniLuax.LuaDatabase.Query q, int id) {
    if (q.IsTable()) {
      var data = new CopymapScheduleInit();
      data.m_id = id;
      data.m_boss = q.RawGetInt("boss");
      data.m_elitenum = q.RawGetInt("elitenum");
      data.m_fable_challengetime = q.RawGetInt("fable_challengetime");
      data.m_fable_die = q.RawGetInt("fable_die");
      data.m_fable_preparetime = q.RawGetInt("fable_preparetime");
      data.m_openthedoor1 = q.RawGetString("openthedoor1");
      data.m_openthedoor2 = q.RawGetString("openthedoor2");
      data.m_openthedoor3 = q.RawGetString("openthedoor3");
      data.m_openthedoor4 = q.RawGetInt("openthedoor4");
      data.m_play_show1 = q.RawGetInt("play_show1");
      data.m_play_show2 = q.RawGetInt("play_show2");
      data.m_radius = q.RawGetInt("radius");
      if (CopymapScheduleInitEx.onLoadComplexField_elite != null) {
        CopymapScheduleInitEx.onLoadComplexField_elite(data, q);
      }
      if (CopymapScheduleInitEx.onLoadComplexField_addcollect != null) {
        CopymapScheduleInitEx.onLoadComplexField_addcollect(data, q);
      }
      if (CopymapScheduleInitEx.onLoadComplexField_progress != null) {
        CopymapScheduleInitEx.onLoadComplexField_progress(data, q);
      }
      if (CopymapScheduleInitEx.onLoadComplexField_coordinate != null) {
        CopymapScheduleInitEx.onLoadComplexField_coordinate(data, q);
      }
      if (CopymapScheduleInitEx.onLoadComplexField_pathfinding != null) {
        CopymapScheduleInitEx.onLoadComplexField_pathfinding(data, q);
      }
      if (CopymapScheduleInitEx.onLoadComplexField_monster != null) {
        CopymapScheduleInitEx.onLoadComplexField_monster(data, q);
      }
      if (CopymapScheduleInitEx.onLoadComplexField_addmonster != null) {
        CopymapScheduleInitEx.onLoadComplexField_addmonster(data, q);
      }
      return data;
    }
    return null;
  }

  public static CopymapScheduleInit Get(int id) {
    // Id 0 is answered with null without touching the cache or Lua.
    if (id == 0) {
      return null;
    }
    CopymapScheduleInit obj = null;
    if (m_idCache.TryGetValue(id, out obj)) {
      return obj;
    }
    UniLuax.LuaDatabase db = UniLuax.LuaDatabase.sharedInstance;
    int index = db.PushDatasetValue(DBName, id);
    UniLua.ILuaState L = db.GetLuaState ();
    // A non-table value is removed from the stack before null is returned; a table is read and
    // cached below.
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

  // Complex fields - begin

  public Common.DataTable addmonster {
    get {
      return m_addmonster;
    }
  }

  public Common.DataTable addObject {
    get {
      return m_addObj;
    }
  }

  public Common.DataTable pathfinding {
    get {
      return m_pathfinding;
    }
  }

  /// <summary>
  /// Pushes the row's addmonster field. Only when it is a table does this create a DataTable and
  /// read the Lua array from the stack top into it. Restoring the saved top in finally pops the
  /// field even if reading throws, which leaves the query as it was for the next hook.
  /// </summary>
  internal static void LoadComplexField_addmonster(CopymapScheduleInit data, UniLuax.LuaDatabase.Query q) {
    UniLua.ILuaState L = q.LuaState;
    int oldtop = L.GetTop();
    try {
      q.GetField("addmonster");
      if (L.IsTable(-1)) {
        data.m_addmonster = new Common.DataTable();
        Dataset.ReadLuaArray(L, data.m_addmonster);
      }
    }
    finally {
      L.SetTop(oldtop);
    }
  }

  /// <summary>
  /// Same steps as the addmonster loader, but it reads the Lua field "addcollect" and stores the
  /// result in m_addObj, exposed as addObject.
  /// </summary>
  internal static void LoadComplexField_addObject(CopymapScheduleInit data, UniLuax.LuaDatabase.Query q) {
    UniLua.ILuaState L = q.LuaState;
    int oldtop = L.GetTop();
    try {
      q.GetField("addcollect");
      if (L.IsTable(-1)) {
        data.m_addObj = new Common.DataTable();
        Dataset.ReadLuaArray(L, data.m_addObj);
      }
    }
    finally {
      L.SetTop(oldtop);
    }
  }

  /// <summary>
  /// Hands the whole read of the pathfinding field to Dataset.LoadArray and stores its result
  /// unchanged.
  /// </summary>
  internal static void LoadComplexField_pathfinding(CopymapScheduleInit data, UniLuax.LuaDatabase.Query q) {
    data.m_pathfinding = Dataset.LoadArray ("pathfinding", q);
  }

  // Complex fields - end

  public TaskNew.ShowTypeAndShowGroup GetShowType()
  {
    //kind 1
    if (play_show1 != noShowType)
      return new TaskNew.ShowTypeAndShowGroup (TaskNew.ShowType.ShowType1, play_show1);

    //kind 2
    if (play_show2 != noShowType)
      return new TaskNew.ShowTypeAndShowGroup (TaskNew.ShowType.ShowType2, play_show2);

    // Reached only when both settings equal noShowType: play_show1 = 0 and play_show2 = 0 give
    // null. play_show1 = 0 with play_show2 = 5 would already have returned ShowType2 with group 5,
    // and play_show1 wins whenever both are set.
    return null;
  }

}
  
  /// <summary>
  /// Holds the per-field hooks that CopymapScheduleInit.ReadOne calls. The static constructor runs
  /// before the first hook property is read, so the loaders are in place before any row is built.
  /// </summary>
  public class CopymapScheduleInitEx {
  
    /// <summary>
    /// Hook signature: the newly built row object and the query ReadOne read it from.
    /// </summary>
    public delegate void LoadComplexField(CopymapScheduleInit data, UniLuax.LuaDatabase.Query q);

    private static LoadComplexField OnLoadComplexField_elite;
    private static LoadComplexField OnLoadComplexField_addcollect;
    private static LoadComplexField OnLoadComplexField_progress;
    private static LoadComplexField OnLoadComplexField_coordinate;
    private static LoadComplexField OnLoadComplexField_pathfinding;
    private static LoadComplexField OnLoadComplexField_monster;
    private static LoadComplexField OnLoadComplexField_addmonster;

    public static LoadComplexField onLoadComplexField_elite {
      get {
        return OnLoadComplexField_elite;
      }
    }

    public static LoadComplexField onLoadComplexField_addcollect {
      get {
        return OnLoadComplexField_addcollect;
      }
    }

    public static LoadComplexField onLoadComplexField_progress {
      get {
        return OnLoadComplexField_progress;
      }
    }

    public static LoadComplexField onLoadComplexField_coordinate {
      get {
        return OnLoadComplexField_coordinate;
      }
    }

    public static LoadComplexField onLoadComplexField_pathfinding {
      get {
        return OnLoadComplexField_pathfinding;
      }
    }

    public static LoadComplexField onLoadComplexField_monster {
      get {
        return OnLoadComplexField_monster;
      }
    }

    public static LoadComplexField onLoadComplexField_addmonster {
      get {
        return OnLoadComplexField_addmonster;
      }
    }

    /// <summary>
    /// Assigns only three hooks, and the addcollect hook points at LoadComplexField_addObject. The
    /// other four hook fields are never assigned and stay null.
    /// </summary>
    static CopymapScheduleInitEx() {
      OnLoadComplexField_addmonster = new LoadComplexField (CopymapScheduleInit.LoadComplexField_addmonster);
      OnLoadComplexField_addcollect = new LoadComplexField (CopymapScheduleInit.LoadComplexField_addObject);
      OnLoadComplexField_pathfinding = new LoadComplexField (CopymapScheduleInit.LoadComplexField_pathfinding);
    }
}

}
