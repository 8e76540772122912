/*
 * Maps rows of the Lua-held "per_book" dataset to PetBook objects, each with integer columns and a
 * decoded name, cached by id. It follows the same load, Get, CacheAll and GetKeys flow as Pet. It
 * caches in a Lit dictionary with no expiry, and ReadOne reads only scalar columns, so no
 * extension hooks are involved.
 */
using System;
using System.Collections.Generic;
using UniLua;
using UniLuax;
using System.Runtime.CompilerServices;
using Common;

namespace Database
{
public class PetBook
{
    const string DBName = "per_book";
    
    public static string DbName { get { return DBName; } }

    int  m_id;
    public int  id { get { return m_id; } }
    int  m_gold;
    public int  gold { get { return m_gold; } }
    int  m_growup_1;
    public int  growup_1 { get { return m_growup_1; } }
    int  m_growup_2;
    public int  growup_2 { get { return m_growup_2; } }
    int  m_growup_3;
    public int  growup_3 { get { return m_growup_3; } }
    int  m_label;
    public int  label { get { return m_label; } }
    string m_name = string.Empty;
    public string name { get { return m_name; } }
    int  m_per_id;
    public int  per_id { get { return m_per_id; } }
    int  m_position;
    public int  position { get { return m_position; } }
    

    static List<int> m_ids = null;
    /// <summary>
    /// Entries stay until ClearCache or Reload; nothing ages them out.
    /// </summary>
    static Common.Collections.Generic.Lit.Dictionary<int, PetBook> m_idCache = new Common.Collections.Generic.Lit.Dictionary<int, PetBook>();

    public static Common.Collections.Generic.Lit.Dictionary<int, PetBook> idCacheData { get { return m_idCache; } }

    static PetBook() {
        if (LuaDatabase.sharedInstance.Load(DBName)) {
            DBLoadedItems.MarkAutoLoaded(DBName, typeof(PetBook));
        }
    }

/// <summary>
/// 触发静态构造
/// </summary>
public static void Touch() {}

public static bool EnsureLoaded() { return LuaDatabase.sharedInstance.Load(DBName); }
public static bool Load() { return LuaDatabase.sharedInstance.Load(DBName); }
public static bool IsLoaded() { return LuaDatabase.sharedInstance.IsLoaded(DBName); }
public static bool Unload() { return LuaDatabase.sharedInstance.Unload(DBName); }

public static bool Reload() {
    // The caches are cleared even when the reload fails.
    var result = LuaDatabase.sharedInstance.Reload(DBName);
    ClearCache();	// reload完后，索引总是会失效，需要清理
    return result;
}

/// <summary>
/// 把数据库中所有数据都加入缓存
/// </summary>
public static int CacheAll() {
    // Clearing first makes the returned count the number of rows built in this pass.
    ClearCache();

    var db = LuaDatabase.sharedInstance;
    var L = db.GetLuaState();
    // Restoring this top in the finally block pops the dataset and whatever the iteration left,
    // even if ReadOne throws.
    var top = db.GetLuaTop();
    try {
        db.PushDataset(DBName);
        LuaDatabase.LuaTable_iForEach(L, (_L, id) => {
            using(var q = db.CreateQuery(-1)) {
                var item = ReadOne(q, id);
                if (item != null) {
                    m_idCache.Add(id, item);
                }
            }
        });
    } finally {
        db.SetLuaTop(top);
    }
    return m_idCache.Count;
}
/// <summary>
/// 清空缓存
/// </summary>
public static void ClearCache() {
    m_idCache.Clear();
    // Also drops m_ids so the next GetKeys fetches the keys again.
    m_ids = null;
}
/// <summary>
/// 把缓存中所有过期数据清理掉
/// </summary>
public static int Sweep(bool force = false) {
    // The dictionary cache has nothing to expire, so no entry is removed, 0 is reported and force
    // has no effect.
    return 0;
}
/// <summary>
/// 获取数据表中所有的key（id）列表
/// </summary>
public static List<int> GetKeys(bool sort = false, Comparison<int> pred = null) {
    // The first caller's sort and pred fix the order of the cached list.
    if (m_ids == null) {
        m_ids = LuaDatabase.sharedInstance.GetDatasetIKeys(DBName, sort, pred);
    }

    // 接口带排序，或返回临时备份列表
    var ret = m_ids;
    // Sorted results are copies; unsorted calls return the shared m_ids list itself.
    if (sort) {
        int count = m_ids.Count;
        ret = new List<int>(count);
        for (int i = 0; i < count; i++) {
            ret.Add(m_ids[i]);
        }
        if (pred == null) {
            ret.Sort();
        } else {
            ret.Sort(pred);
        }
    }
    return ret;
}

/// <summary>
/// 读取并构造一条记录
/// </summary>
private static PetBook ReadOne(LuaDatabase.Query q, int id) {
    // A non-table row gives null; name is the only column decoded from UTF-8.
    if (q.IsTable()) {
        var item = new PetBook();
        item.m_id = id;
        item.m_gold = q.RawGetInt("gold");
        item.m_growup_1 = q.RawGetInt("growup_1");
        item.m_growup_2 = q.RawGetInt("growup_2");
        item.m_growup_3 = q.RawGetInt("growup_3");
        item.m_label = q.RawGetInt("label");
        item.m_name = Dataset.DecodeFromUtf8(q.RawGetString("name"));
        item.m_per_id = q.RawGetInt("per_id");
        item.m_position = q.RawGetInt("position");
        return item;
    }
    return null;
}

/// <summary>
/// 获取指定主键的数据
/// </summary>
public static PetBook Get(int id) {
    // Id 0 means no record.
    if (id == 0) { return null; }
    PetBook item = null;
    // A hit returns the cached instance without touching Lua.
    if (m_idCache.TryGetValue(id, out item)) { return item; }

    var db = LuaDatabase.sharedInstance;
    int table = db.PushDatasetValue(DBName, id);
    var L = db.GetLuaState();
    // The non-table value is popped before returning null to keep the Lua stack balanced.
    if (! L.IsTable(table)) {
        L.Remove(table);
        return null;
    }

    using(var q = db.CreateQuery(table)) {
        item = ReadOne(q, id);
        // Missing ids are never cached, so they reach Lua on every call.
        if (item != null) {
            m_idCache.Add(id, item);
            return item;
        }
    }
    return null;
}

} // class PetBook
} // namespace Database
