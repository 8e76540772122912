/*
 * Turns the Lua-backed "pet_pvp" dataset into read-only records keyed by integer id, with integer
 * fields, two strings and two table-valued fields. Get and CacheAll both build records through
 * ReadOne and store them in one static cache. GetKeys keeps its own lazily fetched key list.
 * ReadOne reads the plain columns directly and then calls the PetPVPEx hooks. Those hooks are
 * bound to this class's onLoadComplexField methods, which fill drop_money and drop_show through
 * Dataset.LoadArray. Reload and ClearCache empty both caches, so records read before a reload are
 * dropped.
 */
namespace Database
{
public class PetPVP
{
    private           const                                          string DBName               = "pet_pvp";
    private           int                                            m_id                        = 0;
    private           int                                            m_drop_item                 = 0;
    private           int                                            m_integral                  = 0;
    private           int                                            m_level                     = 0;
    /// <summary>
    /// Starts as string.Empty rather than null, so a record that was never filled from a row has an
    /// empty name.
    /// </summary>
    private           string                                         m_name                      = string.Empty;
    private           int                                            m_petmapx                   = 0;
    private           int                                            m_petmapy                   = 0;
    private           string                                         m_res                       = string.Empty;
    private           int                                            m_time                      = 0;
    private           int                                            m_type                      = 0;

    public            int                                            id                          { get { return m_id; } }
    public            int                                            drop_item                   { get { return m_drop_item; } }
    public            int                                            integral                    { get { return m_integral; } }
    public            int                                            level                       { get { return m_level; } }
    public            string                                         name                        { get { return m_name; } }
    public            int                                            petmapx                     { get { return m_petmapx; } }
    public            int                                            petmapy                     { get { return m_petmapy; } }
    public            string                                         res                         { get { return m_res; } }
    public            int                                            time                        { get { return m_time; } }
    public            int                                            type                        { get { return m_type; } }

    private           static System.Collections.Generic.List<int>    m_ids                       = null;
    private           static Common.Collections.Generic.Lit.Dictionary<int, PetPVP>    m_idCache      = new Common.Collections.Generic.Lit.Dictionary<int, PetPVP>();

    public static string DbName                                    { get { return DBName; } }

    /// <summary>
    /// Exposes the live cache object itself, so entries a caller adds or removes change what Get
    /// returns.
    /// </summary>
    public static Common.Collections.Generic.Lit.Dictionary<int, PetPVP>    idCacheData                 { get { return m_idCache; } }

    /// <summary>
    /// Loads the dataset once, on the type's first use. Only a successful load is recorded with
    /// DBLoadedItems.
    /// </summary>
    static PetPVP() 
    {
        if (UniLuax.LuaDatabase.sharedInstance.Load(DBName))
        {
            DBLoadedItems.MarkAutoLoaded(DBName, typeof(PetPVP));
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
    /// ClearCache follows the reload so Get and GetKeys fetch from the new data instead of
    /// returning entries from before.
    /// </summary>
    public static bool                           Reload()
    {
        var                                      rvalue = UniLuax.LuaDatabase.sharedInstance.Reload(DBName);

        ClearCache();

        return rvalue;
    }

    /// <summary>
    /// Empties the cache, then walks every entry of the dataset table pushed on the Lua stack,
    /// adding each table entry as a record. The saved stack top is restored in finally whether or
    /// not the walk throws. The return value counts the records cached, which leaves out non-table
    /// entries.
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
            // Each call reads the value at the Lua stack top (index -1) as the current row.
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
    /// The key list is fetched on the first call only, using that call's sort and pred. With sort
    /// true the result is a fresh copy sorted by pred, or in ascending order when pred is null, and
    /// the cached list is left in its fetched order.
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
    /// Reads one row into a new record, or returns null when the query's value is not a table.
    /// Plain columns are read first, then the two complex fields through the PetPVPEx hooks, each
    /// called only when the hook is non-null.
    /// </summary>
    private static PetPVP ReadOne(UniLuax.LuaDatabase.Query q, int id)
    {
        var                                      exists = q.IsTable();

        if (exists)
        {
            var                                  data = new PetPVP();
                                                 data.m_id = id;
                                                 data.m_drop_item = q.RawGetInt("drop_item");
                                                 data.m_integral = q.RawGetInt("integral");
                                                 data.m_level = q.RawGetInt("level");
                                                 // The name goes through Dataset.DecodeFromUtf8,
                                                 // while res below is stored as RawGetString returns
                                                 // it.
                                                 data.m_name = Dataset.DecodeFromUtf8(q.RawGetString("name"));
                                                 data.m_petmapx = q.RawGetInt("petmapx");
                                                 data.m_petmapy = q.RawGetInt("petmapy");
                                                 data.m_res = q.RawGetString("res");
                                                 data.m_time = q.RawGetInt("time");
                                                 data.m_type = q.RawGetInt("type");

            if (PetPVPEx.onLoadComplexField_drop_money != null)
            {
                PetPVPEx.onLoadComplexField_drop_money(data, q);
            }
            if (PetPVPEx.onLoadComplexField_drop_show != null)
            {
                PetPVPEx.onLoadComplexField_drop_show(data, q);
            }

            return data;
        }

        return null;
    }

    /// <summary>
    /// Id 0 returns null at once. Otherwise the cache is tried first, and on a miss the value is
    /// pushed onto the Lua stack. A non-table value is popped again and gives null, and a table is
    /// read through ReadOne and cached.
    /// </summary>
    public static PetPVP Get(int id)
    {
        if (id == 0)
        {
            return null;
        }

        PetPVP data = null;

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

    /// <summary>
    /// Table read by Dataset.LoadArray from the row's "drop_money" column. It stays null until the
    /// hook runs.
    /// </summary>
    private           Common.DataTable                               m_drop_money;

    public Common.DataTable      drop_money                 { get { return m_drop_money; } }

    /// <summary>
    /// Public and static so PetPVPEx can bind a delegate to it. It overwrites the drop_money table
    /// of the given record from the query's current row.
    /// </summary>
    public static void onLoadComplexField_drop_money(PetPVP data, UniLuax.LuaDatabase.Query q)
    {
        data.m_drop_money = Dataset.LoadArray("drop_money", q);
    }

    private           Common.DataTable                               m_drop_show;

    public Common.DataTable      drop_show                  { get { return m_drop_show; } }

    /// <summary>
    /// Same pattern as drop_money, for the "drop_show" column.
    /// </summary>
    public static void onLoadComplexField_drop_show(PetPVP data, UniLuax.LuaDatabase.Query q)
    {
        data.m_drop_show = Dataset.LoadArray("drop_show", q);
    }
}
}
