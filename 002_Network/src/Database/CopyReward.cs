/*
 * Turns rows of the Lua-backed "dungeonschallenge" dataset into read-only CopyReward objects keyed
 * by integer id. The static constructor loads the dataset the first time the type is used. Get
 * reads one row on demand, and CacheAll reads every row; both build objects through ReadOne and
 * store them in one shared static cache. GetKeys keeps its own lazily fetched key list. Reload and
 * ClearCache drop both the cache and the key list, so objects and keys fetched afterwards come
 * from the current data.
 */
namespace Database {
public class CopyReward {
  /// <summary>
  /// Dataset name in the shared Lua database. Every load, reload, key lookup and row lookup below
  /// uses it, so changing it moves the whole class to another dataset.
  /// </summary>
  private const string DBName = "dungeonschallenge";

  private int m_id;
  private string m_name = string.Empty;
  private int m_a_rate;
  private float m_b_rate;
  private float m_c_rate;
  private float m_d_rate;
  private int m_exp_reward;
  private int m_giftid;
  private int m_gold_reward;
  private int m_reward_E1;
  private int m_reward_E2;
  private int m_reward_E3;
  private int m_reward_E4;
  private int m_reward_R1;
  private int m_reward_R2;
  private int m_reward_R3;
  private int m_reward_R4;
  private float m_s_rate;
  private int m_time_1;
  private int m_time_2;
  private int m_time_3;
  private int m_time_4;
  private int m_time_5;

  /// <summary>
  /// Key list for GetKeys. Null means it has not been fetched yet; ClearCache sets it back to null
  /// so the next GetKeys call refetches.
  /// </summary>
  private static System.Collections.Generic.List< int > m_ids = null;
  /// <summary>
  /// Id-to-row cache shared by Get and CacheAll. Sweep hands eviction to it, and ClearCache empties
  /// it.
  /// </summary>
  private static Common.DataCacheLit<int, CopyReward> m_idCache = new Common.DataCacheLit<int, CopyReward>();

  /// <summary>
  /// Runs once, on first use of the type. MarkAutoLoaded is called only when Load reports success.
  /// </summary>
  static CopyReward() {
    if (UniLuax.LuaDatabase.sharedInstance.Load (DBName)) {
      DBLoadedItems.MarkAutoLoaded (DBName, typeof(CopyReward));
    }
  }

  // Accessors (properties)

  public int id {
    get {
      return m_id;
    }
  }

  public int a_rate {
    get {
      return m_a_rate;
    }
  }

  public float b_rate {
    get {
      return m_b_rate;
    }
  }

  public float c_rate {
    get {
      return m_c_rate;
    }
  }

  public float d_rate {
    get {
      return m_d_rate;
    }
  }

  public int exp_reward {
    get {
      return m_exp_reward;
    }
  }

  public int giftid {
    get {
      return m_giftid;
    }
  }

  public int gold_reward {
    get {
      return m_gold_reward;
    }
  }

  public string name {
    get {
      return m_name;
    }
  }

  public int reward_E1 {
    get {
      return m_reward_E1;
    }
  }

  public int reward_E2 {
    get {
      return m_reward_E2;
    }
  }

  public int reward_E3 {
    get {
      return m_reward_E3;
    }
  }

  public int reward_E4 {
    get {
      return m_reward_E4;
    }
  }

  public int reward_R1 {
    get {
      return m_reward_R1;
    }
  }

  public int reward_R2 {
    get {
      return m_reward_R2;
    }
  }

  public int reward_R3 {
    get {
      return m_reward_R3;
    }
  }

  public int reward_R4 {
    get {
      return m_reward_R4;
    }
  }

  public float s_rate {
    get {
      return m_s_rate;
    }
  }

  public int time_1 {
    get {
      return m_time_1;
    }
  }

  public int time_2 {
    get {
      return m_time_2;
    }
  }

  public int time_3 {
    get {
      return m_time_3;
    }
  }

  public int time_4 {
    get {
      return m_time_4;
    }
  }

  public int time_5 {
    get {
      return m_time_5;
    }
  }

  // Static methods

  public static string DbName {
    get {
      return DBName;
    }
  }

  public static Common.DataCacheLit<int, CopyReward> idCacheData {
    get {
      return m_idCache;
    }
  }

  /// <summary>
  /// Has no body, but calling it still runs the static constructor on first use, which loads the
  /// dataset.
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
  /// Reloads first and clears the caches second, so no object built from the old data is returned
  /// afterwards. The caches are cleared even when the database Reload returns false.
  /// </summary>
  public static bool Reload() {
    bool _ret = UniLuax.LuaDatabase.sharedInstance.Reload (DBName);
    ClearCache ();
    return _ret;
  }

  /// <summary>
  /// Clears the cache, saves the Lua stack top, pushes the dataset and iterates it. Each callback
  /// reads the value on the stack top (-1); values that are not tables are skipped. The finally
  /// block restores the saved top even if a read throws. Returns the number of rows now cached.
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
    return m_idCache.Sweep(force);
  }

  /// <summary>
  /// Without sort, returns the shared cached list itself, so a caller that changes it changes what
  /// later calls see. With sort, it sorts a copy: keys [30, 10, 20] with pred null give [10, 20,
  /// 30], and the cached list is left as it was.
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
  /// Returns null when the query value is not a table. The name column goes through
  /// Dataset.DecodeFromUtf8 before it is stored.
  /// </summary>
  private static CopyReward ReadOne(UniLuax.LuaDatabase.Query q, int id) {
    if (q.IsTable()) {
      var data = new CopyReward();
      data.m_id = id;
      data.m_a_rate = q.RawGetInt("a_rate");
      data.m_b_rate = q.RawGetFloat("b_rate");
      data.m_c_rate = q.RawGetFloat("c_rate");
      data.m_d_rate = q.RawGetFloat("d_rate");
      data.m_exp_reward = q.RawGetInt("exp_reward");
      data.m_giftid = q.RawGetInt("giftid");
      data.m_gold_reward = q.RawGetInt("gold_reward");
      data.m_name = Dataset.DecodeFromUtf8 (q.RawGetString("name"));
      data.m_reward_E1 = q.RawGetInt("reward_E1");
      data.m_reward_E2 = q.RawGetInt("reward_E2");
      data.m_reward_E3 = q.RawGetInt("reward_E3");
      data.m_reward_E4 = q.RawGetInt("reward_E4");
      data.m_reward_R1 = q.RawGetInt("reward_R1");
      data.m_reward_R2 = q.RawGetInt("reward_R2");
      data.m_reward_R3 = q.RawGetInt("reward_R3");
      data.m_reward_R4 = q.RawGetInt("reward_R4");
      data.m_s_rate = q.RawGetFloat("s_rate");
      data.m_time_1 = q.RawGetInt("time_1");
      data.m_time_2 = q.RawGetInt("time_2");
      data.m_time_3 = q.RawGetInt("time_3");
      data.m_time_4 = q.RawGetInt("time_4");
      data.m_time_5 = q.RawGetInt("time_5");
      return data;
    }
    return null;
  }

  public static CopyReward Get(int id) {
    // Id 0 means "no row" and never reaches the cache or the database.
    if (id == 0) {
      return null;
    }
    CopyReward obj = null;
    if (m_idCache.TryGetValue(id, out obj, true)) {
      return obj;
    }
    UniLuax.LuaDatabase db = UniLuax.LuaDatabase.sharedInstance;
    int index = db.PushDatasetValue(DBName, id);
    UniLua.ILuaState L = db.GetLuaState ();
    // A non-table value pushed for the id is removed from the stack before null is returned.
    if (!L.IsTable (index)) {
      L.Remove (index);
      return null;
    }
    using (UniLuax.LuaDatabase.Query _q = db.CreateQuery(index)) {
      var data = ReadOne(_q, id);;
      if (data != null) {
        // Only successful reads are cached, so a failed id is looked up in Lua again on the next
        // Get.
        m_idCache.Add(id, data);
        return data;
      }
    }
    return null;
  }

}
}
