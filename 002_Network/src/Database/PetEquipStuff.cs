/*
 * Maps rows of the "petEquipmentLevel" dataset, each a Level number plus an item table, to
 * PetEquipStuff objects cached by id. Get and CacheAll share ReadOne, which reads Level directly
 * and fills item through the hook held by PetEquipStuffEx. That hook points back at
 * onLoadComplexField_item here. Unlike Pet, the class keeps no key list, so GetKeys asks the
 * database on every call.
 */
using System;
using System.Collections.Generic;
using UniLua;
using UniLuax;
using System.Runtime.CompilerServices;
using Common;

namespace Database
{
public class PetEquipStuff
{
    const string DBName = "petEquipmentLevel";
    
    public static string DbName { get { return DBName; } }
    int  m_id;
    public int  id { get { return m_id; } }
    int  m_Level;    //装备栏等级
    public int  Level { get { return m_Level; } }
    private Common.DataTable m_item = null;   // 装备栏升级消耗物品
    public Common.DataTable item { get { return m_item; } }

    /// <summary>
    /// Copies the item array column into m_item; ReadOne reaches it through PetEquipStuffEx rather
    /// than calling it directly.
    /// </summary>
    public static void onLoadComplexField_item(PetEquipStuff data, LuaDatabase.Query q) {
        data.m_item = Dataset.LoadArray("item", q); }

    static DataCache<int, PetEquipStuff> m_idCache = new DataCache<int, PetEquipStuff>();

    public static DataCache<int, PetEquipStuff> idCacheData { get { return m_idCache; } }

    static PetEquipStuff() {
        if (LuaDatabase.sharedInstance.Load(DBName)) {
            DBLoadedItems.MarkAutoLoaded(DBName, typeof(PetEquipStuff));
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
    var result = LuaDatabase.sharedInstance.Reload(DBName);
    ClearCache();	// reload完后，索引总是会失效，需要清理
    return result;
}

/// <summary>
/// 把数据库中所有数据都加入缓存
/// </summary>
public static int CacheAll() {
    ClearCache();

    var db = LuaDatabase.sharedInstance;
    var L = db.GetLuaState();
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
        // Restoring the saved top pops the dataset even if ReadOne throws.
        db.SetLuaTop(top);
    }
    return m_idCache.Count;
}
/// <summary>
/// 清空缓存
/// </summary>
public static void ClearCache() {
    // There is no key list to reset here, so clearing the object cache is enough.
    m_idCache.Clear();
}
/// <summary>
/// 把缓存中所有过期数据清理掉
/// </summary>
public static int Sweep(bool force = false) {
    return m_idCache.Sweep(force);
}
/// <summary>
/// 获取数据表中所有的key（id）列表
/// </summary>
public static List<int> GetKeys(bool sort = false, Comparison<int> pred = null) {
    // Nothing is cached here; sort and pred are passed straight to GetDatasetIKeys on each call.
    return LuaDatabase.sharedInstance.GetDatasetIKeys(DBName, sort, pred);
}

/// <summary>
/// 读取并构造一条记录
/// </summary>
private static PetEquipStuff ReadOne(LuaDatabase.Query q, int id) {
    if (q.IsTable()) {
        var item = new PetEquipStuff();
        item.m_id = id;
        item.m_Level = q.RawGetInt("Level");
        // item stays null when the hook is null.
        if(PetEquipStuffEx.onLoadComplexField_item != null) {
            PetEquipStuffEx.onLoadComplexField_item(item, q);
        }
        return item;
    }
    return null;
}

/// <summary>
/// 获取指定主键的数据
/// </summary>
public static PetEquipStuff Get(int id) {
    // Id 0 means no record.
    if (id == 0) { return null; }
    PetEquipStuff item = null;
    if (m_idCache.TryGetValue(id, out item, true)) { return item; }

    var db = LuaDatabase.sharedInstance;
    // The pushed value goes into the query without a table check; ReadOne's IsTable test returns
    // null for a non-table value, and Get then returns null.
    using(var q = db.CreateQuery(db.PushDatasetValue(DBName, id))) {
        item = ReadOne(q, id);
        if (item != null) {
            m_idCache.Add(id, item);
            return item;
        }
    }
    return null;
}

} // class PetEquipStuff
} // namespace Database
