/*
 * Turns the Lua-backed "petLevelProperty" dataset into read-only records keyed by integer id, each
 * holding nine integer stats. Get builds one record on demand and CacheAll builds every record at
 * once. Both hand a Lua table to ReadOne and store the result in the shared static cache. GetKeys
 * keeps its own static key list. The static constructor loads the dataset when the type is first
 * touched, and Reload and ClearCache empty both caches so records built from earlier data stop
 * being returned.
 */
namespace Database
{
public class PetLevelProperty
{
    private           const                                          string DBName               = "petLevelProperty";
    private           int                                            m_id                        = 0;
    private           int                                            m_EleDam                    = 0;
    private           int                                            m_EleDef                    = 0;
    private           int                                            m_HolyDam                   = 0;
    private           int                                            m_HolyDef                   = 0;
    private           int                                            m_MaxHP                     = 0;
    private           int                                            m_PhycDam                   = 0;
    private           int                                            m_PhyDef                    = 0;
    private           int                                            m_ShadDam                   = 0;
    private           int                                            m_ShadDef                   = 0;

    public            int                                            id                          { get { return m_id; } }
    public            int                                            EleDam                      { get { return m_EleDam; } }
    public            int                                            EleDef                      { get { return m_EleDef; } }
    public            int                                            HolyDam                     { get { return m_HolyDam; } }
    public            int                                            HolyDef                     { get { return m_HolyDef; } }
    public            int                                            MaxHP                       { get { return m_MaxHP; } }
    public            int                                            PhycDam                     { get { return m_PhycDam; } }
    public            int                                            PhyDef                      { get { return m_PhyDef; } }
    public            int                                            ShadDam                     { get { return m_ShadDam; } }
    public            int                                            ShadDef                     { get { return m_ShadDef; } }

    /// <summary>
    /// Key list that is filled lazily; null means it has not been fetched yet. ClearCache sets it
    /// back to null so the next GetKeys call asks the database again.
    /// </summary>
    private           static System.Collections.Generic.List<int>    m_ids                       = null;
    /// <summary>
    /// Holds records that have already been built, keyed by id. Only records read from Lua tables
    /// are stored, so an id without a table is looked up in the dataset again on every Get.
    /// </summary>
    private           static Common.Collections.Generic.Lit.Dictionary<int, PetLevelProperty>    m_idCache      = new Common.Collections.Generic.Lit.Dictionary<int, PetLevelProperty>();

    public static string DbName                                    { get { return DBName; } }

    public static Common.Collections.Generic.Lit.Dictionary<int, PetLevelProperty>    idCacheData                 { get { return m_idCache; } }

    /// <summary>
    /// Runs once, before any static member is first used, and loads the dataset. The type is marked
    /// as auto-loaded only when that load reports success.
    /// </summary>
    static PetLevelProperty() 
    {
        if (UniLuax.LuaDatabase.sharedInstance.Load(DBName))
        {
            DBLoadedItems.MarkAutoLoaded(DBName, typeof(PetLevelProperty));
        }
    }

    /// <summary>
    /// Calling this empty method is enough to run the static constructor, and so the dataset load,
    /// if it has not run yet.
    /// </summary>
    public static void                           Touch()
    {
    }

    public static bool                           EnsureLoaded()
    {
        return UniLuax.LuaDatabase.sharedInstance.Load(DBName);
    }

    public static bool                           Load()
    {
        return UniLuax.LuaDatabase.sharedInstance.Load(DBName);
    }

    public static bool                           IsLoaded()
    {
        return UniLuax.LuaDatabase.sharedInstance.IsLoaded(DBName);
    }

    public static bool                           Unload()
    {
        return UniLuax.LuaDatabase.sharedInstance.Unload(DBName);
    }

    /// <summary>
    /// The reload result is kept so the cache can be cleared after it. Without ClearCache, Get
    /// would go on returning records read from the old data.
    /// </summary>
    public static bool                           Reload()
    {
        var                                      rvalue = UniLuax.LuaDatabase.sharedInstance.Reload(DBName);

        ClearCache();

        return rvalue;
    }

    /// <summary>
    /// Rebuilds the whole cache from the dataset and returns how many records ended up in it. The
    /// Lua stack top is saved before the dataset table is pushed and is restored in finally, so the
    /// stack is rebalanced even if reading a row throws.
    /// </summary>
    public static int                            CacheAll()
    {
        ClearCache();

        var                                      db = UniLuax.LuaDatabase.sharedInstance;
        var                                      L = db.GetLuaState();
        var                                      top = db.GetLuaTop();

        try
        {
            db.PushDataset(DBName);
            // Called by LuaTable_iForEach for each entry. Index -1 is the Lua stack top, so the
            // query reads the value there, and non-table values make ReadOne return null and are
            // skipped.
            System.Action<UniLua.ILuaState, int> action = delegate(UniLua.ILuaState _L, int id) 
            {
                using (var                       q = db.CreateQuery(-1))
                {
                    var                          data = ReadOne(q, id);

                    if (data != null)
                    {
                        m_idCache.Add(id, data);
                    }
                }
            };

            UniLuax.LuaDatabase.LuaTable_iForEach(L, action);
        }
        finally
        {
            db.SetLuaTop(top);
        }

        return m_idCache.Count;
    }

    public static void                           ClearCache()
    {
        m_idCache.Clear();
        m_ids = null;
    }

    public static int                            Sweep(bool force = false)
    {
        return 0;
    }

    /// <summary>
    /// Returns the dataset's integer keys, fetched once and kept in m_ids. The sort and pred of the
    /// first call are the ones passed to GetDatasetIKeys, and later calls reuse that list. With
    /// sort false the shared list itself is returned, so changing it changes later results. With
    /// sort true a sorted copy is returned: keys [5, 2, 9] give [2, 5, 9], or [9, 5, 2] with pred
    /// (a, b) =&gt; b.CompareTo(a).
    /// </summary>
    public static System.Collections.Generic.List<int> GetKeys(bool sort = false, System.Comparison<int> pred = null)
    {
        if (m_ids == null)
        {
            m_ids = UniLuax.LuaDatabase.sharedInstance.GetDatasetIKeys(DBName, sort, pred);
        }

        var                           ret = m_ids;

        if (sort)
        {
            var                       count = m_ids.Count;

            ret = new System.Collections.Generic.List<int>(count);
            for (int i = 0; i < count; i++)
            {
                ret.Add(m_ids[i]);
            }

            if (pred == null)
            {
                ret.Sort();
            }
            else
            {
                ret.Sort(pred);
            }
        }

        return ret;
    }

    /// <summary>
    /// Builds one record from the query's current value, or returns null when that value is not a
    /// table. The id comes from the caller, not from the row.
    /// </summary>
    private static PetLevelProperty ReadOne(UniLuax.LuaDatabase.Query q, int id)
    {
        var                                      exists = q.IsTable();

        if (exists)
        {
            var                                  data = new PetLevelProperty();
                                                 data.m_id = id;
                                                 data.m_EleDam = q.RawGetInt("EleDam");
                                                 data.m_EleDef = q.RawGetInt("EleDef");
                                                 data.m_HolyDam = q.RawGetInt("HolyDam");
                                                 data.m_HolyDef = q.RawGetInt("HolyDef");
                                                 data.m_MaxHP = q.RawGetInt("MaxHP");
                                                 data.m_PhycDam = q.RawGetInt("PhycDam");
                                                 data.m_PhyDef = q.RawGetInt("PhyDef");
                                                 data.m_ShadDam = q.RawGetInt("ShadDam");
                                                 data.m_ShadDef = q.RawGetInt("ShadDef");

            return data;
        }

        return null;
    }

    /// <summary>
    /// Rejects id 0 with null before any lookup, then tries the cache. Only on a cache miss is the
    /// dataset value pushed onto the Lua stack and read.
    /// </summary>
    public static PetLevelProperty Get(int id)
    {
        if (id == 0)
        {
            return null;
        }

        PetLevelProperty data = null;

        if (m_idCache.TryGetValue(id, out data))
        {
            return data;
        }

        var                                      db = UniLuax.LuaDatabase.sharedInstance;
        var                                      idx = db.PushDatasetValue(DBName, id); // [+1]
        var                                      L = db.GetLuaState();

        if (!L.IsTable(idx))
        {
            L.Remove(idx); // [-1]
            return null;
        }

        using (var                               q = db.CreateQuery(idx))
        {
            data = ReadOne(q, id);

            if (data != null)
            {
                // The record is cached before it is returned, so the next Get for this id skips
                // the Lua lookup.
                m_idCache.Add(id, data);
                return data;
            }
        }

        return null;
    }
}
}
