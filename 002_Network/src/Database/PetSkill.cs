/*
 * Turns the Lua-backed "petSkill" dataset into read-only records keyed by integer id, with one
 * float column and five integer columns. Get fills the shared static cache one id at a time, and
 * CacheAll fills it from every table entry. Both read rows through ReadOne. GetKeys caches the
 * dataset's key list separately. The static constructor loads the dataset on first use, and Reload
 * and ClearCache reset both caches.
 */
namespace Database
{
public class PetSkill
{
    private           const                                          string DBName               = "petSkill";
    private           int                                            m_id                        = 0;
    private           float                                          m_BattleEffi                = 0;
    private           int                                            m_MaxLv                     = 0;
    private           int                                            m_MinLv                     = 0;
    private           int                                            m_PetSkillType              = 0;
    private           int                                            m_Quality                   = 0;
    private           int                                            m_Weight                    = 0;

    public            int                                            id                          { get { return m_id; } }
    public            float                                          BattleEffi                  { get { return m_BattleEffi; } }
    public            int                                            MaxLv                       { get { return m_MaxLv; } }
    public            int                                            MinLv                       { get { return m_MinLv; } }
    public            int                                            PetSkillType                { get { return m_PetSkillType; } }
    public            int                                            Quality                     { get { return m_Quality; } }
    public            int                                            Weight                      { get { return m_Weight; } }

    private           static System.Collections.Generic.List<int>    m_ids                       = null;
    /// <summary>
    /// Filled only with records read from table values. Ids whose value is not a table are never
    /// stored, so each Get for them queries Lua again.
    /// </summary>
    private           static Common.Collections.Generic.Lit.Dictionary<int, PetSkill>    m_idCache      = new Common.Collections.Generic.Lit.Dictionary<int, PetSkill>();

    public static string DbName                                    { get { return DBName; } }

    /// <summary>
    /// Gives callers the cache object itself rather than a copy.
    /// </summary>
    public static Common.Collections.Generic.Lit.Dictionary<int, PetSkill>    idCacheData                 { get { return m_idCache; } }

    static PetSkill() 
    {
        if (UniLuax.LuaDatabase.sharedInstance.Load(DBName))
        {
            DBLoadedItems.MarkAutoLoaded(DBName, typeof(PetSkill));
        }
    }

    /// <summary>
    /// Empty on purpose of its effect: calling it forces the static constructor, and so the dataset
    /// load, to run if it has not yet.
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
    /// Reload runs first and ClearCache after it. Otherwise records built from the old data could
    /// still be served from the cache.
    /// </summary>
    public static bool                           Reload()
    {
        var                                      rvalue = UniLuax.LuaDatabase.sharedInstance.Reload(DBName);

        ClearCache();

        return rvalue;
    }

    /// <summary>
    /// Returns the number of records cached after a full rebuild. Clearing first means stale ids
    /// are not kept, and the Lua stack top is restored in finally so the pushed dataset table is
    /// removed even if a row fails to read.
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
            // Each entry visited by LuaTable_iForEach is read through a query on the stack top
            // (index -1). Entries that are not tables give null and are skipped.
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
    /// The first call decides what GetDatasetIKeys is asked with, and the list it returns is reused
    /// until ClearCache. Sorting with sort true is done on a copy, with pred when given and the
    /// default int order otherwise.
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
    /// Reads BattleEffi as a float and the remaining columns as ints. The record's id is the one
    /// passed in.
    /// </summary>
    private static PetSkill ReadOne(UniLuax.LuaDatabase.Query q, int id)
    {
        var                                      exists = q.IsTable();

        if (exists)
        {
            var                                  data = new PetSkill();
                                                 data.m_id = id;
                                                 data.m_BattleEffi = q.RawGetFloat("BattleEffi");
                                                 data.m_MaxLv = q.RawGetInt("MaxLv");
                                                 data.m_MinLv = q.RawGetInt("MinLv");
                                                 data.m_PetSkillType = q.RawGetInt("PetSkillType");
                                                 data.m_Quality = q.RawGetInt("Quality");
                                                 data.m_Weight = q.RawGetInt("Weight");

            return data;
        }

        return null;
    }

    /// <summary>
    /// Id 0 gives null without touching the cache or Lua. Other ids are served from the cache when
    /// present. Otherwise the value is pushed, checked to be a table, read, cached and returned.
    /// </summary>
    public static PetSkill Get(int id)
    {
        if (id == 0)
        {
            return null;
        }

        PetSkill data = null;

        if (m_idCache.TryGetValue(id, out data))
        {
            return data;
        }

        var                                      db = UniLuax.LuaDatabase.sharedInstance;
        var                                      idx = db.PushDatasetValue(DBName, id); // [+1]
        var                                      L = db.GetLuaState();

        if (!L.IsTable(idx))
        {
            // Pops the non-table value so the Lua stack is back to its earlier height.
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
