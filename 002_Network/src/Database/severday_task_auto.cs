/*
 * Maps the "severday_task" dataset in the shared Lua database to read-only objects keyed by
 * integer id, cached in a static dictionary filled on lookup or all at once by CacheAll. ReadOne
 * copies the scalar columns, then calls the load hooks exposed by Severday_taskEx, each only when
 * it is set. Severday_taskEx assigns only the Relation_UI hook, which fills JumpId and JumpSonId
 * from a two-element array. Reload and ClearCache discard the cached rows and key list so later
 * calls read the dataset again.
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
public class Severday_task
{
    private const string DBName = "severday_task";


                private int m_id = default(int);
public int id
{ get { return m_id; } }
                private int m_item1 = default(int);
public int item1
{ get { return m_item1; } }
                private int m_item2 = default(int);
public int item2
{ get { return m_item2; } }
                private int m_num1 = default(int);
public int num1
{ get { return m_num1; } }
                private int m_num2 = default(int);
public int num2
{ get { return m_num2; } }
                private string m_show = string.Empty;
public string show
{ get { return m_show; } }
                private int m_task_num = default(int);
public int task_num
{ get { return m_task_num; } }
                private int m_type = default(int);
public int type
{ get { return m_type; } }
                private static List<int> m_ids = default(List<int>);
                private static Common.Collections.Generic.Lit.Dictionary<int, Severday_task> m_idCache = new Common.Collections.Generic.Lit.Dictionary<int, Severday_task>();
                /// <summary>
                /// Both stay 0 unless Relation_UI holds exactly two elements.
                /// </summary>
                private int m_jumpId;
                private int m_jumpSonId;

public static string DbName { get { return DBName; } }
public static Common.Collections.Generic.Lit.Dictionary<int, Severday_task> idCacheData { get { return m_idCache; } }
public static void Touch() { }

/// <summary>
/// Runs on the first use of the type. Touch has an empty body, so calling it only forces this
/// dataset load.
/// </summary>
static Severday_task()
{

    if (LuaDatabase.sharedInstance.Load(DBName))
        DBLoadedItems.MarkAutoLoaded(DBName, typeof(Severday_task));
}

public static bool EnsureLoaded() { return LuaDatabase.sharedInstance.Load(DBName); }
public static bool Load() { return LuaDatabase.sharedInstance.Load(DBName); }
public static bool IsLoaded() { return LuaDatabase.sharedInstance.IsLoaded(DBName); }
public static bool Unload() { return LuaDatabase.sharedInstance.Unload(DBName); }
/// <summary>
/// The cache is cleared after reloading so old row objects are not handed out.
/// </summary>
public static bool Reload() { var reload = LuaDatabase.sharedInstance.Reload(DBName); ClearCache(); return reload; }

/// <summary>
/// Clears the cache, pushes the dataset table and reads each integer key through a query at stack
/// index -1. Returns the number of table-valued rows cached. The Lua top is restored even when a
/// row throws.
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
                var one = Severday_task.ReadOne(q, id);
                                if (one != null)
                                    m_idCache.Add(id, one);
            }
        });
    }
    finally
    {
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
/// With sort false the shared cached list is returned. With sort true a sorted copy is made, so the
/// cached order does not change.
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
/// Returns null for a non-table value. The id comes from the key, and show is decoded from UTF-8.
/// </summary>
private static Severday_task ReadOne(LuaDatabase.Query q, int id)
{
    if(q.IsTable())
    {
        var data = new Severday_task();

        data.m_id = id;
        data.m_item1 = q.RawGetInt("item1");
        data.m_item2 = q.RawGetInt("item2");
        data.m_num1 = q.RawGetInt("num1");
        data.m_num2 = q.RawGetInt("num2");
        data.m_show = Dataset.DecodeFromUtf8(q.RawGetString("show"));
        data.m_task_num = q.RawGetInt("task_num");
        data.m_type = q.RawGetInt("type");

        // Each hook runs only when non-null. Severday_taskEx assigns only the Relation_UI one.
        if (Severday_taskEx.onLoadComplexField_events != null) Severday_taskEx.onLoadComplexField_events.Invoke(data, q);

        if (Severday_taskEx.onLoadComplexField_Relation_UI != null) Severday_taskEx.onLoadComplexField_Relation_UI.Invoke(data, q);

        return data;
    }
    return null;
}

/// <summary>
/// Id 0 is treated as absent. Misses are not cached, so an absent id queries Lua every time; a
/// non-table value is removed from the stack.
/// </summary>
public static Severday_task Get(int id)
{
    if (0 == id) return null;
    Severday_task data = null;
    if (m_idCache.TryGetValue(id, out data))
        return data;

    var db = LuaDatabase.sharedInstance;
    var index = db.PushDatasetValue(DBName, id);
    var _L = db.GetLuaState();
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

public int JumpId { get { return m_jumpId; } }
public int JumpSonId { get { return m_jumpSonId; } }

/// <summary>
/// Reads Relation_UI as an array. For example {12,3} gives JumpId 12 and JumpSonId 3. {12},
/// {12,3,4} or a null array leave both fields at 0.
/// </summary>
internal static void onLoadComplexField_ItemJump(Severday_task data, LuaDatabase.Query q)
{
    Common.DataTable fieldJump = Dataset.LoadArray("Relation_UI", q);
    if (fieldJump != null)
    {
        int count = fieldJump.GetArrayCount();
        if (count == 2)
        {
            data.m_jumpId = fieldJump.Get<int>(0);
            data.m_jumpSonId = fieldJump.Get<int>(1);
        }
    }
}
}
/// <summary>
/// Holds the load hooks that ReadOne checks. Only OnLoadComplexField_Relation_UI is assigned, in
/// the static constructor.
/// </summary>
public class Severday_taskEx
{
    
public delegate void LoadComplexField(Severday_task data, LuaDatabase.Query q);

private static LoadComplexField OnLoadComplexField_events;

static Severday_taskEx()
{

// Binds the Relation_UI hook to onLoadComplexField_ItemJump before the getters below are first
// read.
OnLoadComplexField_Relation_UI = new LoadComplexField(Severday_task.onLoadComplexField_ItemJump);
}
public static LoadComplexField onLoadComplexField_events { get { return OnLoadComplexField_events; } }

private static LoadComplexField OnLoadComplexField_Relation_UI;

public static LoadComplexField onLoadComplexField_Relation_UI { get { return OnLoadComplexField_Relation_UI; } }

}
}
