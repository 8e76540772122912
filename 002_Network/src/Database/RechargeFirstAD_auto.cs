/*
 * Maps each row of the "RechargeFirstAD" dataset in the shared Lua database to a read-only object
 * keyed by integer id, and caches each object in a static dictionary. A lookup misses the cache,
 * pushes the row onto the Lua stack and hands it to ReadOne. ReadOne copies the scalar fields,
 * then calls the item_1 hook exposed by RechargeFirstADEx, which fills the reward array. CacheAll
 * rebuilds the whole cache in one pass. Reload and ClearCache drop the cached rows and key list,
 * so later calls read the dataset again.
 */
using UnityEngine;
using System.Collections.Generic;
using Common.Collections.Generic.Lit;
using UniLuax;
using UniLua;
using Common;
#pragma warning disable 109
#pragma warning disable 162

namespace Database
{
public class RechargeFirstAD
{
    private const string DBName = "RechargeFirstAD";
/// <summary>
/// Set only by OnLoadComplexField_item_1, so it stays null for a row with no item_1 table.
/// </summary>
private Reward[] m_reward;


                private int m_id = default(int);
public int id
{ get { return m_id; } }
                private int m_effect = default(int);
public int effect
{ get { return m_effect; } }
                private int m_showequipment = default(int);
public int showequipment
{ get { return m_showequipment; } }
                /// <summary>
                /// Key list fetched lazily by GetKeys and reset to null by ClearCache.
                /// </summary>
                private static List<int> m_ids = default(List<int>);
                private static Common.Collections.Generic.Lit.Dictionary<int, RechargeFirstAD> m_idCache = new Common.Collections.Generic.Lit.Dictionary<int, RechargeFirstAD>();

public static string DbName { get { return DBName; } }
public static Common.Collections.Generic.Lit.Dictionary<int, RechargeFirstAD> idCacheData { get { return m_idCache; } }
public static void Touch() { }

/// <summary>
/// Runs on the first use of the type. Touch has an empty body, so calling it only forces this
/// dataset load to happen.
/// </summary>
static RechargeFirstAD()
{

    if (LuaDatabase.sharedInstance.Load(DBName))
        DBLoadedItems.MarkAutoLoaded(DBName, typeof(RechargeFirstAD));
}

public static bool EnsureLoaded() { return LuaDatabase.sharedInstance.Load(DBName); }
public static bool Load() { return LuaDatabase.sharedInstance.Load(DBName); }
public static bool IsLoaded() { return LuaDatabase.sharedInstance.IsLoaded(DBName); }
public static bool Unload() { return LuaDatabase.sharedInstance.Unload(DBName); }
/// <summary>
/// The cache is cleared after reloading so Get cannot return objects built from the old data.
/// </summary>
public static bool Reload() { var reload = LuaDatabase.sharedInstance.Reload(DBName); ClearCache(); return reload; }

/// <summary>
/// Clears first, pushes the dataset table and visits each integer key. The query at stack index -1
/// reads the value for that key. Returns how many rows were cached, which skips entries that are
/// not tables.
/// </summary>
public static int CacheAll()
{
    ClearCache();
    var db = LuaDatabase.sharedInstance;
    var L = db.GetLuaState();
    var top = db.GetLuaTop();
    try
    {
        db.PushDataset(DBName);
        LuaDatabase.LuaTable_iForEach(L, (_L, id) =>
        {
            
            using (var q = db.CreateQuery(-1))
            {
                var one = RechargeFirstAD.ReadOne(q, id);
                                if (one != null)
                                    m_idCache.Add(id, one);
            }
        });
    }
    finally
    {
        // Restoring the saved top pops the dataset table and any leftovers, even when reading a
        // row throws.
        db.SetLuaTop(top);
    }
    return m_idCache.Count;
}

public static void ClearCache()
{
    m_idCache.Clear();
    m_ids = null;
}

public static int Sweep(bool force = false)
{
    return 0;
}

/// <summary>
/// With sort false the shared cached list itself is returned, so callers changing it change later
/// results. With sort true a sorted copy is returned, leaving the cached list in its original
/// order.
/// </summary>
public static List<int> GetKeys(bool sort = false, System.Comparison<int> pred = null)
{
    if (m_ids == null)
        m_ids = LuaDatabase.sharedInstance.GetDatasetIKeys(DBName, sort, pred);

    var keys = m_ids;
    if (sort)
    {
        int count = m_ids.Count;
        keys = new List<int>(count);
        for (int i = 0; i < count; ++i)
            keys.Add(m_ids[i]);
        if (pred == null) keys.Sort();
        else keys.Sort(pred);
    }
    return keys;
}

/// <summary>
/// Returns null when the value is not a table. The id comes from the dataset key and not from a row
/// field.
/// </summary>
private static RechargeFirstAD ReadOne(LuaDatabase.Query q, int id)
{
    if(q.IsTable())
    {
        var data = new RechargeFirstAD();

        data.m_id = id;
        data.m_effect = q.RawGetInt("effect");
        data.m_showequipment = q.RawGetInt("showequipment");

        if (RechargeFirstADEx.onLoadComplexField_item_1 != null) RechargeFirstADEx.onLoadComplexField_item_1.Invoke(data, q);

        return data;
    }
    return null;
}

/// <summary>
/// Id 0 is treated as absent. A hit returns the same cached instance every time. Misses are not
/// cached, so repeated lookups of an absent id go to Lua each time.
/// </summary>
public static RechargeFirstAD Get(int id)
{
    if (0 == id) return null;
    RechargeFirstAD data = null;
    if (m_idCache.TryGetValue(id, out data))
        return data;

    var db = LuaDatabase.sharedInstance;
    var index = db.PushDatasetValue(DBName, id);
    var _L = db.GetLuaState();
    // A non-table value is removed from the stack here, so a failed lookup leaves the stack as it
    // was.
    if(!_L.IsTable(index))
    {
        _L.Remove(index);
        return null;
    }

    using(var q = db.CreateQuery(index))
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

public Reward[] reward { get { return m_reward; } }

/// <summary>
/// Reads item_1 as an array of arrays, one inner array per reward with positions 0 to 3 holding id,
/// param, carrer and effect. For example {{1001,5,2,true}} gives one Reward with id 1001, param 5,
/// carrer 2 and effect true. The stack top is restored in finally so the field pushed by GetField
/// does not leak.
/// </summary>
internal static void OnLoadComplexField_item_1(RechargeFirstAD data, LuaDatabase.Query q)
{
    var _L = q.LuaState;
    var _top = _L.GetTop();
    try
    {
        q.GetField("item_1");
        if (_L.IsTable(-1))
        {
            var field = new Common.DataTable();
            Dataset.ReadLuaArray(_L, field);

            // The array length equals the number of inner entries, so an empty item_1 table gives
            // a zero-length array rather than null.
            data.m_reward = new Reward[field.GetArrayCount()];
            for (int i = 0; i < field.GetArrayCount(); ++i)
            {
                data.m_reward[i] = new Reward();
                var fieldElement = field.GetTable(i);
                data.m_reward[i].id = fieldElement.GetValue(0).ToInteger();
                data.m_reward[i].param = fieldElement.GetValue(1).ToInteger();
                data.m_reward[i].carrer = fieldElement.GetValue(2).ToInteger();
                data.m_reward[i].effect = fieldElement.GetValue(3).ToBoolean();
                
            }
        }
    }
    finally
    {
        _L.SetTop(_top);
    }
}

/// <summary>
/// Mutable holder filled field by field while the row loads.
/// </summary>
public class Reward
{
    public int id;
    public int param;
    public int carrer;
    public bool effect;
}
}
/// <summary>
/// Holds the hook that ReadOne invokes. The static constructor binds it to
/// RechargeFirstAD.OnLoadComplexField_item_1.
/// </summary>
public class RechargeFirstADEx
{
	
public delegate void LoadComplexField(RechargeFirstAD data, LuaDatabase.Query q);

private static LoadComplexField OnLoadComplexField_item_1;

static RechargeFirstADEx()
{

	OnLoadComplexField_item_1 = new LoadComplexField(RechargeFirstAD.OnLoadComplexField_item_1);
}
public static LoadComplexField onLoadComplexField_item_1 { get { return OnLoadComplexField_item_1; } }

}
}
