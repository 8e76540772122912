/*
 * Maps rows of the Lua-held "pet" dataset to Pet objects and caches them by integer id. The static
 * constructor loads the dataset through LuaDatabase.sharedInstance when the class is first used.
 * Get checks m_idCache first; on a miss it pushes the row onto the Lua stack and builds it with
 * ReadOne. CacheAll walks every row through the same ReadOne. ReadOne copies scalar columns
 * directly and fills table-valued columns through loaders that PetEx exposes as hooks. Reload and
 * ClearCache drop both the object cache and the key list, so later Get calls rebuild rows from the
 * reloaded data.
 */
using System;
using System.Collections.Generic;
using UniLua;
using UniLuax;
using System.Runtime.CompilerServices;
using Common;

namespace Database
{
public class Pet
{
    const string DBName = "pet";
    
    public static string DbName { get { return DBName; } }

    /// <summary>
    /// Primary key, set from the id the row was read under rather than from a column inside the
    /// row.
    /// </summary>
    int  m_id;
    public int  id { get { return m_id; } }
    float  m_AnimSpeedScale;    // 动作播放速度倍率
    public float  AnimSpeedScale { get { return m_AnimSpeedScale; } }
    string m_ApperSfxSlots = string.Empty;    // 宠物出现特效挂载的插槽，旧式配置，已废弃
    public string ApperSfxSlots { get { return m_ApperSfxSlots; } }
    int  m_AtkDelay;    // 普通攻击延迟
    public int AtkDelay { get { return m_AtkDelay; } }
    float  m_Combatcoefficient;    // 对宠物战斗计算的系数
    public float  Combatcoefficient { get { return m_Combatcoefficient; } }
    string m_DeathSfxSlots = string.Empty;    // 宠物死亡特效挂载的插槽，暂时废弃
    public string DeathSfxSlots { get { return m_DeathSfxSlots; } }
    float  m_EleDamMulti;
    public float  EleDamMulti { get { return m_EleDamMulti; } }
    float  m_EleDefMulti;
    public float  EleDefMulti { get { return m_EleDefMulti; } }
    float  m_HolyDamMulti;
    public float  HolyDamMulti { get { return m_HolyDamMulti; } }
    float  m_HolyDefMulti;
    public float  HolyDefMulti { get { return m_HolyDefMulti; } }
    float  m_HpMulti;    //HP系数
    public float  HpMulti { get { return m_HpMulti; } }
    int  m_MainProp;    //主属性
    public int  MainProp { get { return m_MainProp; } }
    float  m_MasterAdd;
    public float  MasterAdd { get { return m_MasterAdd; } }
    int  m_MountModelID;    //坐骑模型ID
    public int  MountModelID { get { return m_MountModelID; } }
    float  m_MountSpeed;    //坐骑移动速度
    public float  MountSpeed { get { return m_MountSpeed; } }
    string m_PetApperEffect = string.Empty;    // 宠物出生特效
    public string PetApperEffect { get { return m_PetApperEffect; } }
    string m_PetDeathEffect = string.Empty;    // 宠物死亡特效
    public string PetDeathEffect { get { return m_PetDeathEffect; } }
    int  m_PetHeadIco;    //宠物头像
    public int  PetHeadIco { get { return m_PetHeadIco; } }
    /// <summary>
    /// PetInfo, PetName and PutoutInfo are decoded with Dataset.DecodeFromUtf8 in ReadOne, while
    /// ApperSfxSlots, DeathSfxSlots and the two effect strings are stored as read.
    /// </summary>
    string m_PetInfo = string.Empty;    //宠物描述
    public string PetInfo { get { return m_PetInfo; } }
    int  m_PetModelID;    //宠物模型ID
    public int  PetModelID { get { return m_PetModelID; } }
    float  m_PetModelScale;    //宠物模型缩放比
    public float  PetModelScale { get { return m_PetModelScale; } }
    string m_PetName = string.Empty;    //物件名称
    public string PetName { get { return m_PetName; } }
    int  m_Petquality;    //宠物品质
    public int  Petquality { get { return m_Petquality; } }
    float  m_PetToMaster;    //对主角的属性增益
    public float  PetToMaster { get { return m_PetToMaster; } }
    int  m_PetType;    //宠物种类
    public int  PetType { get { return m_PetType; } }
    float  m_petwarModelScale;
    public float  petwarModelScale { get { return m_petwarModelScale; } }
    float  m_PhycDamMulti;
    public float  PhycDamMulti { get { return m_PhycDamMulti; } }
    int  m_PhycDefMulti;
    public int  PhycDefMulti { get { return m_PhycDefMulti; } }
    int  m_prosType;    //和天赋值挂钩的序号
    public int  prosType { get { return m_prosType; } }
    string m_PutoutInfo = string.Empty;    //宠物形象获得描述
    public string PutoutInfo { get { return m_PutoutInfo; } }
    int  m_PveNormalAtk;    // 普通攻击
    public int  PveNormalAtk { get { return m_PveNormalAtk; } }
    int  m_PveSpeed;    // 移动速度
    public int  PveSpeed { get { return m_PveSpeed; } }
    float  m_RunSpeed;    //奔跑速度
    public float  RunSpeed { get { return m_RunSpeed; } }
    int  m_score;    //物件积分
    public int  score { get { return m_score; } }
    float  m_ShadDamMulti;
    public float  ShadDamMulti { get { return m_ShadDamMulti; } }
    int  m_ShadDefMulti;
    public int  ShadDefMulti { get { return m_ShadDefMulti; } }
    float  m_strongervalue;
    public float  strongervalue { get { return m_strongervalue; } }
    int  m_TalentSkill;    //天赋技能
    public int  TalentSkill { get { return m_TalentSkill; } }
    /// <summary>
    /// These table-valued columns start null and are filled by the LoadComplexField_ methods during
    /// ReadOne: GuardSkill is called directly and the rest are reached through PetEx hooks.
    /// </summary>
    private Common.DataTable m_BaseSkill;   // 基础技能
    private Common.DataTable m_AddSkill;
    private Common.DataTable m_RandomSkill;   //随机技能
    private Common.DataTable m_GuardSkill;   // 赐福技能
    private Common.DataTable m_TalentSkill2;   // 第2条天赋技能
    private Common.DataTable m_EnhCost;
    int  m_time;
    public int  time { get { return m_time; } }
    float  m_Tough;    //韧性
    public float  Tough { get { return m_Tough; } }
    float  m_UIModelScale;    //UI模型缩放比
    public float  UIModelScale { get { return m_UIModelScale; } }
    Common.DataTable m_avatar = null;    // 宠物皮肤id
    Common.DataTable m_stronger = null;
    /// <summary>
    /// Built from the SkillOpen column, with the second element of each entry as key and the first
    /// as value; created only when the SkillOpenDict getter is first used.
    /// </summary>
    Dictionary<int, int> m_SkillOpenDict = null;

    public Common.DataTable BaseSkill { get { return m_BaseSkill; } }
    public Common.DataTable AddSkill { get { return m_AddSkill; } }
    public Common.DataTable RandomSkill { get { return m_RandomSkill; } }		// 随机技能
    public Common.DataTable GuardSkill { get { return m_GuardSkill; } }		// 赐福技能
    public Common.DataTable TalentSkill2 { get { return m_TalentSkill2; } }		// 第2条天赋技能
    public Common.DataTable EnhCost { get { return m_EnhCost; } }
    public Common.DataTable avatar { get { return m_avatar; } }		// 宠物皮肤id
    public Common.DataTable stronger { get { return m_stronger; } }
    public Dictionary<int, int> SkillOpenDict { get {
        // Lazy creation means a Pet with no SkillOpen entries still hands out an empty dictionary
        // instead of null.
        if (m_SkillOpenDict == null) {
            m_SkillOpenDict = new Dictionary<int, int>();
        }
        return m_SkillOpenDict; } }
    

    /// <summary>
    /// Each loader copies one array column of the current row into its field via Dataset.LoadArray,
    /// looked up by the column name passed as the first argument.
    /// </summary>
    public static void LoadComplexField_BaseSkill(Pet data, LuaDatabase.Query q) {
        data.m_BaseSkill = Dataset.LoadArray("BaseSkill", q); }
    public static void LoadComplexField_AddSkill(Pet data, LuaDatabase.Query q) {
        data.m_AddSkill = Dataset.LoadArray("AddSkill", q); }
    public static void LoadComplexField_RandomSkill(Pet data, LuaDatabase.Query q) {
        data.m_RandomSkill = Dataset.LoadArray("RandomSkill", q); }
    public static void LoadComplexField_GuardSkill(Pet data, LuaDatabase.Query q) {
        data.m_GuardSkill = Dataset.LoadArray("GuardSkill", q); }
    public static void LoadComplexField_TalentSkill2(Pet data, LuaDatabase.Query q) {
        data.m_TalentSkill2 = Dataset.LoadArray("TalentSkill2", q); }
    public static void LoadComplexField_EnhCost(Pet data, LuaDatabase.Query q) {
        data.m_EnhCost = Dataset.LoadArray("EnhCost", q); }
    public static void LoadComplexField_avatar(Pet data, LuaDatabase.Query q) {
        data.m_avatar = Dataset.LoadArray("avatar", q); }
    /// <summary>
    /// Turns the SkillOpen array of pairs into SkillOpenDict; for example, entries {3, 101} and {5,
    /// 102} give SkillOpenDict[101] = 3 and SkillOpenDict[102] = 5.
    /// </summary>
    public static void LoadComplexField_SkillOpen(Pet data, LuaDatabase.Query q) {
        Common.DataTable skillOpenTable = Dataset.LoadArray("SkillOpen", q);
        if (skillOpenTable != null) {
            for (int i = 0; i < skillOpenTable.GetArrayCount(); i++) {
                Common.DataTable table = skillOpenTable.GetValue(i).ToTable();
                // Entries that are not tables are skipped.
                if (table != null) {
                    int count = table.GetArrayCount();
                    // Entries with fewer than two elements are ignored, and a later entry with the
                    // same second element overwrites the value from an earlier one.
                    if(count > 1 ) {
                        data.SkillOpenDict[table.GetValue(1).ToInteger()]
                            = table.GetValue(0).ToInteger();
                    }
                }
            }
        }
    }
    public static void LoadComplexField_stronger(Pet data, LuaDatabase.Query q) {
        data.m_stronger = Dataset.LoadArray("stronger", q); }

    /// <summary>
    /// Key list cached by GetKeys; null means not fetched yet, and ClearCache sets it back to null.
    /// </summary>
    static List<int> m_ids = null;
    /// <summary>
    /// Per-id object cache shared by Get and CacheAll; Sweep prunes it, and Reload and ClearCache
    /// empty it.
    /// </summary>
    static DataCacheLit<int, Pet> m_idCache = new DataCacheLit<int, Pet>();

    public static DataCacheLit<int, Pet> idCacheData { get { return m_idCache; } }

    /// <summary>
    /// Loading happens once, when the type is first used; the dataset is recorded in DBLoadedItems
    /// only when Load reports success.
    /// </summary>
    static Pet() {
        if (LuaDatabase.sharedInstance.Load(DBName)) {
            DBLoadedItems.MarkAutoLoaded(DBName, typeof(Pet));
        }
    }

/// <summary>
/// 触发静态构造
/// </summary>
public static void Touch() {}

/// <summary>
/// EnsureLoaded and Load make the same call, and neither touches the caches.
/// </summary>
public static bool EnsureLoaded() { return LuaDatabase.sharedInstance.Load(DBName); }
public static bool Load() { return LuaDatabase.sharedInstance.Load(DBName); }
public static bool IsLoaded() { return LuaDatabase.sharedInstance.IsLoaded(DBName); }
public static bool Unload() { return LuaDatabase.sharedInstance.Unload(DBName); }

/// <summary>
/// Returns the reload result, but the caches are cleared whether or not the reload succeeded.
/// </summary>
public static bool Reload() {
    var result = LuaDatabase.sharedInstance.Reload(DBName);
    ClearCache();	// reload完后，索引总是会失效，需要清理
    return result;
}

/// <summary>
/// 把数据库中所有数据都加入缓存
/// </summary>
public static int CacheAll() {
    // Clearing first makes the returned count equal to the rows built by this pass.
    ClearCache();

    var db = LuaDatabase.sharedInstance;
    var L = db.GetLuaState();
    // The saved stack top lets the finally block pop the pushed dataset and anything the iteration
    // left, even if ReadOne throws.
    var top = db.GetLuaTop();
    try {
        db.PushDataset(DBName);
        LuaDatabase.LuaTable_iForEach(L, (_L, id) => {
            // Index -1 addresses the Lua stack top, read here as the row for the current id; rows
            // that are not tables make ReadOne return null and are skipped.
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
    // Dropping m_ids makes the next GetKeys fetch the keys from the dataset again.
    m_ids = null;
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
    // The first call decides the cached order: its sort and pred go to GetDatasetIKeys, and later
    // calls reuse that list whatever arguments they pass.
    if (m_ids == null) {
        m_ids = LuaDatabase.sharedInstance.GetDatasetIKeys(DBName, sort, pred);
    }

    // 接口带排序，或返回临时备份列表
    var ret = m_ids;
    // Sorting works on a copy so the shared m_ids keeps its order; for example, a cached [5, 2, 9]
    // with sort gives [2, 5, 9] and m_ids stays [5, 2, 9]. Without sort the shared list itself is
    // returned, so changes made by the caller persist until ClearCache.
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
private static Pet ReadOne(LuaDatabase.Query q, int id) {
    // Anything other than a table yields null, which Get and CacheAll treat as no record.
    if (q.IsTable()) {
        var item = new Pet();
        item.m_id = id;
        // Each scalar column is looked up by its Lua key name, which must match the dataset's key
        // exactly.
        item.m_AnimSpeedScale = q.RawGetFloat("AnimSpeedScale");
        item.m_ApperSfxSlots = q.RawGetString("ApperSfxSlots");
        item.m_AtkDelay = q.RawGetInt("AtkDelay");
        item.m_Combatcoefficient = q.RawGetFloat("Combatcoefficient");
        item.m_DeathSfxSlots = q.RawGetString("DeathSfxSlots");
        item.m_EleDamMulti = q.RawGetFloat("EleDamMulti");
        item.m_EleDefMulti = q.RawGetFloat("EleDefMulti");
        item.m_HolyDamMulti = q.RawGetFloat("HolyDamMulti");
        item.m_HolyDefMulti = q.RawGetFloat("HolyDefMulti");
        item.m_HpMulti = q.RawGetFloat("HpMulti");
        item.m_MainProp = q.RawGetInt("MainProp");
        item.m_MasterAdd = q.RawGetFloat("MasterAdd");
        item.m_MountModelID = q.RawGetInt("MountModelID");
        item.m_MountSpeed = q.RawGetFloat("MountSpeed");
        item.m_PetApperEffect = q.RawGetString("PetApperEffect");
        item.m_PetDeathEffect = q.RawGetString("PetDeathEffect");
        item.m_PetHeadIco = q.RawGetInt("PetHeadIco");
        item.m_PetInfo = Dataset.DecodeFromUtf8(q.RawGetString("PetInfo"));
        item.m_PetModelID = q.RawGetInt("PetModelID");
        item.m_PetModelScale = q.RawGetFloat("PetModelScale");
        item.m_PetName = Dataset.DecodeFromUtf8(q.RawGetString("PetName"));
        item.m_Petquality = q.RawGetInt("Petquality");
        item.m_PetToMaster = q.RawGetFloat("PetToMaster");
        item.m_PetType = q.RawGetInt("PetType");
        item.m_petwarModelScale = q.RawGetFloat("petwarModelScale");
        item.m_PhycDamMulti = q.RawGetFloat("PhycDamMulti");
        item.m_PhycDefMulti = q.RawGetInt("PhycDefMulti");
        item.m_prosType = q.RawGetInt("prosType");
        item.m_PutoutInfo = Dataset.DecodeFromUtf8(q.RawGetString("PutoutInfo"));
        item.m_PveNormalAtk = q.RawGetInt("PveNormalAtk");
        item.m_PveSpeed = q.RawGetInt("PveSpeed");
        item.m_RunSpeed = q.RawGetFloat("RunSpeed");
        item.m_score = q.RawGetInt("score");
        item.m_ShadDamMulti = q.RawGetFloat("ShadDamMulti");
        item.m_ShadDefMulti = q.RawGetInt("ShadDefMulti");
        item.m_strongervalue = q.RawGetFloat("strongervalue");
        item.m_TalentSkill = q.RawGetInt("TalentSkill");
        item.m_time = q.RawGetInt("time");
        item.m_Tough = q.RawGetFloat("Tough");
        item.m_UIModelScale = q.RawGetFloat("UIModelScale");
        // GuardSkill is loaded directly. The other table columns go through PetEx hooks and are
        // skipped when a hook is null. Reading a PetEx getter first runs its static constructor,
        // which binds the hooks.
        LoadComplexField_GuardSkill(item, q);
        if(PetEx.onLoadComplexField_stronger != null) {
            PetEx.onLoadComplexField_stronger(item, q);
        }
        if(PetEx.onLoadComplexField_avatar != null) {
            PetEx.onLoadComplexField_avatar(item, q);
        }
        if(PetEx.onLoadComplexField_BaseSkill != null) {
            PetEx.onLoadComplexField_BaseSkill(item, q);
        }
        if(PetEx.onLoadComplexField_RandomSkill != null) {
            PetEx.onLoadComplexField_RandomSkill(item, q);
        }
        if(PetEx.onLoadComplexField_TalentSkill2 != null) {
            PetEx.onLoadComplexField_TalentSkill2(item, q);
        }
        if(PetEx.onLoadComplexField_PetBorn != null) {
            PetEx.onLoadComplexField_PetBorn(item, q);
        }
        if(PetEx.onLoadComplexField_AddSkill != null) {
            PetEx.onLoadComplexField_AddSkill(item, q);
        }
        if(PetEx.onLoadComplexField_SkillOpen != null) {
            PetEx.onLoadComplexField_SkillOpen(item, q);
        }
        if(PetEx.onLoadComplexField_EnhCost != null) {
            PetEx.onLoadComplexField_EnhCost(item, q);
        }
        return item;
    }
    return null;
}

/// <summary>
/// 获取指定主键的数据
/// </summary>
public static Pet Get(int id) {
    // Id 0 is treated as no record and is never looked up.
    if (id == 0) { return null; }
    Pet item = null;
    // A cache hit returns the instance stored earlier, so callers share it.
    if (m_idCache.TryGetValue(id, out item, true)) { return item; }

    var db = LuaDatabase.sharedInstance;
    // PushDatasetValue leaves the row on the Lua stack and returns its stack index.
    int table = db.PushDatasetValue(DBName, id);
    var L = db.GetLuaState();
    // A non-table value is removed here to keep the stack balanced; a table value is handed to the
    // query instead.
    if (! L.IsTable(table)) {
        L.Remove(table);
        return null;
    }

    using(var q = db.CreateQuery(table)) {
        item = ReadOne(q, id);
        // Only built rows are cached, so a missing id goes back to Lua on every call.
        if (item != null) {
            m_idCache.Add(id, item);
            return item;
        }
    }
    return null;
}

} // class Pet
} // namespace Database
