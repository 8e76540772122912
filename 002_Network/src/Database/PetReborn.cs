/*
 * Turns the Lua-backed "petreborn" dataset into read-only records of three float values keyed by
 * integer id. Records come from Get, one at a time, or from CacheAll, all at once. Both go through
 * ReadOne and share one static cache. GetKeys fetches and keeps the key list. The static
 * constructor loads the dataset on first use, and Reload and ClearCache drop everything cached.
 */
namespace Database
{
public class PetReborn
{
    private           const                                          string DBName               = "petreborn";
    private           int                                            m_id                        = 0;
    /// <summary>
    /// Read with RawGetFloat, like reborn and star, so these keep fractional values.
    /// </summary>
    private           float                                          m_quanlity                  = 0;
    private           float                                          m_reborn                    = 0;
    private           float                                          m_star                      = 0;

    public            int                                            id                          { get { return m_id; } }
    public            float                                          quanlity                    { get { return m_quanlity; } }
    public            float                                          reborn                      { get { return m_reborn; } }
    public            float                                          star                        { get { return m_star; } }

    private           static System.Collections.Generic.List<int>    m_ids                       = null;
    /// <summary>
    /// Shared by Get and CacheAll. CacheAll clears it first, so after it runs the cache holds
    /// exactly the rows it found as tables.
    /// </summary>
    private           static Common.Collections.Generic.Lit.Dictionary<int, PetReborn>    m_idCache      = new Common.Collections.Generic.Lit.Dictionary<int, PetReborn>();

    public static string DbName                                    { get { return DBName; } }

    public static Common.Collections.Generic.Lit.Dictionary<int, PetReborn>    idCacheData                 { get { return m_idCache; } }

    /// <summary>
    /// Loads the dataset when the type is first used. It is marked as auto-loaded only if that load
    /// succeeds.
    /// </summary>
    static PetReborn() 
    {
        if (UniLuax.LuaDatabase.sharedInstance.Load(DBName))
        {
            DBLoadedItems.MarkAutoLoaded(DBName, typeof(PetReborn));
        }
    }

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
    /// The cache is cleared after the reload so no record built from the earlier data survives.
    /// </summary>
    public static bool                           Reload()
    {
        var                                      rvalue = UniLuax.LuaDatabase.sharedInstance.Reload(DBName);

        ClearCache();

        return rvalue;
    }

    /// <summary>
    /// Clears the cache, pushes the dataset table and walks it with LuaTable_iForEach, caching each
    /// table entry. The Lua stack top saved at the start is put back in finally, so the stack ends
    /// where it began even on an exception. The method returns the resulting cache size.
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
    /// Fetches the key list once and reuses it. With sort false the cached list itself is returned.
    /// With sort true it is copied and the copy is sorted, so [3, 1, 2] comes back as [1, 2, 3]
    /// while m_ids keeps [3, 1, 2].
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
    /// Returns null when the query's value is not a table. Otherwise it fills the record from three
    /// float columns and takes the id from the caller.
    /// </summary>
    private static PetReborn ReadOne(UniLuax.LuaDatabase.Query q, int id)
    {
        var                                      exists = q.IsTable();

        if (exists)
        {
            var                                  data = new PetReborn();
                                                 data.m_id = id;
                                                 data.m_quanlity = q.RawGetFloat("quanlity");
                                                 data.m_reborn = q.RawGetFloat("reborn");
                                                 data.m_star = q.RawGetFloat("star");

            return data;
        }

        return null;
    }

    /// <summary>
    /// Unlike the other tables here, there is no early return for id 0, so 0 is looked up in the
    /// cache and the dataset like any other id.
    /// </summary>
    public static PetReborn Get(int id)
    {
        PetReborn data = null;

        if (m_idCache.TryGetValue(id, out data))
        {
            return data;
        }

        var                                      db = UniLuax.LuaDatabase.sharedInstance;
        var                                      idx = db.PushDatasetValue(DBName, id); // [+1]
        var                                      L = db.GetLuaState();

        // A non-table value is popped before null is returned.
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
                // Only records actually built are cached, so a later Get for this id is answered
                // from the cache.
                m_idCache.Add(id, data);
                return data;
            }
        }

        return null;
    }
}
}
