/*
 * Turns the Lua-backed "pet_stronger" dataset into read-only records keyed by integer id, with an
 * integer battle power, a decoded text field, a float maximum and five point columns. ReadOne
 * reads these columns and then offers the record to five optional PetStrongerEx hooks. Get and
 * CacheAll store the records ReadOne builds in one static cache. GetKeys keeps a lazily fetched
 * key list. The static constructor loads the dataset on first use, and Reload and ClearCache empty
 * both caches.
 */
namespace Database
{
public class PetStronger
{
    private           const                                          string DBName               = "pet_stronger";
    private           int                                            m_id                        = 0;
    private           int                                            m_battlepower               = 0;
    private           string                                         m_info                      = string.Empty;
    private           float                                          m_maxvalue                  = 0;
    /// <summary>
    /// point_1 is an int, while point_2 to point_5 are floats, matching the RawGetInt and
    /// RawGetFloat calls in ReadOne.
    /// </summary>
    private           int                                            m_point_1                   = 0;
    private           float                                          m_point_2                   = 0;
    private           float                                          m_point_3                   = 0;
    private           float                                          m_point_4                   = 0;
    private           float                                          m_point_5                   = 0;

    public            int                                            id                          { get { return m_id; } }
    public            int                                            battlepower                 { get { return m_battlepower; } }
    public            string                                         info                        { get { return m_info; } }
    public            float                                          maxvalue                    { get { return m_maxvalue; } }
    public            int                                            point_1                     { get { return m_point_1; } }
    public            float                                          point_2                     { get { return m_point_2; } }
    public            float                                          point_3                     { get { return m_point_3; } }
    public            float                                          point_4                     { get { return m_point_4; } }
    public            float                                          point_5                     { get { return m_point_5; } }

    private           static System.Collections.Generic.List<int>    m_ids                       = null;
    /// <summary>
    /// Holds every record built so far. Get adds to it one id at a time, CacheAll rebuilds it
    /// fully, and ClearCache empties it.
    /// </summary>
    private           static Common.Collections.Generic.Lit.Dictionary<int, PetStronger>    m_idCache      = new Common.Collections.Generic.Lit.Dictionary<int, PetStronger>();

    public static string DbName                                    { get { return DBName; } }

    public static Common.Collections.Generic.Lit.Dictionary<int, PetStronger>    idCacheData                 { get { return m_idCache; } }

    /// <summary>
    /// Loads the dataset once on first use, and records the auto-load only when Load reports
    /// success.
    /// </summary>
    static PetStronger() 
    {
        if (UniLuax.LuaDatabase.sharedInstance.Load(DBName))
        {
            DBLoadedItems.MarkAutoLoaded(DBName, typeof(PetStronger));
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
    /// Clears the caches after reloading so later lookups read the new data.
    /// </summary>
    public static bool                           Reload()
    {
        var                                      rvalue = UniLuax.LuaDatabase.sharedInstance.Reload(DBName);

        ClearCache();

        return rvalue;
    }

    /// <summary>
    /// Clears the cache, saves the Lua stack top, pushes the dataset table and caches a record for
    /// each table entry LuaTable_iForEach visits. The finally block restores the saved top even on
    /// an exception. The cache size is returned.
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
    /// The key list is fetched once, with the sort and pred of the first call. With sort true a
    /// sorted copy is handed back and the cached list keeps its order. With sort false the cached
    /// list itself is returned.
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
    /// Returns null for a non-table value. For a table it reads the plain columns first and the
    /// five hook-based fields after them.
    /// </summary>
    private static PetStronger ReadOne(UniLuax.LuaDatabase.Query q, int id)
    {
        var                                      exists = q.IsTable();

        if (exists)
        {
            var                                  data = new PetStronger();
                                                 data.m_id = id;
                                                 data.m_battlepower = q.RawGetInt("battlepower");
                                                 // info is decoded with Dataset.DecodeFromUtf8 before
                                                 // it is stored.
                                                 data.m_info = Dataset.DecodeFromUtf8(q.RawGetString("info"));
                                                 data.m_maxvalue = q.RawGetFloat("maxvalue");
                                                 data.m_point_1 = q.RawGetInt("point_1");
                                                 data.m_point_2 = q.RawGetFloat("point_2");
                                                 data.m_point_3 = q.RawGetFloat("point_3");
                                                 data.m_point_4 = q.RawGetFloat("point_4");
                                                 data.m_point_5 = q.RawGetFloat("point_5");

            // Hooks run in the order value_4, value_3, value_2, value_1, value_5, each only when
            // non-null, after all plain columns are read.
            if (PetStrongerEx.onLoadComplexField_value_4 != null)
            {
                PetStrongerEx.onLoadComplexField_value_4(data, q);
            }
            if (PetStrongerEx.onLoadComplexField_value_3 != null)
            {
                PetStrongerEx.onLoadComplexField_value_3(data, q);
            }
            if (PetStrongerEx.onLoadComplexField_value_2 != null)
            {
                PetStrongerEx.onLoadComplexField_value_2(data, q);
            }
            if (PetStrongerEx.onLoadComplexField_value_1 != null)
            {
                PetStrongerEx.onLoadComplexField_value_1(data, q);
            }
            if (PetStrongerEx.onLoadComplexField_value_5 != null)
            {
                PetStrongerEx.onLoadComplexField_value_5(data, q);
            }

            return data;
        }

        return null;
    }

    /// <summary>
    /// Id 0 returns null without any lookup. A cache hit returns the stored record. Otherwise the
    /// value is pushed onto the Lua stack, and a non-table value is popped again and gives null. A
    /// table is read, cached and returned.
    /// </summary>
    public static PetStronger Get(int id)
    {
        if (id == 0)
        {
            return null;
        }

        PetStronger data = null;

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
                m_idCache.Add(id, data);
                return data;
            }
        }

        return null;
    }
}
}
