using System;
using System.Collections.Generic;
using Common;
using Common.Collections;
using Common.Collections.Generic;
using Lit = Common.Collections.Generic.Lit;
using System.Collections.Generic;
using UniLua;
using UniLuax;

namespace Database
{

#line hidden


#if UNITY_EDITOR
[System.ComponentModel.Browsable(false)]
[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
#endif
public class MonsterEx
{
	#region ===============================[ Field ]===============================
	private static MonsterEx.LoadComplexField OnLoadComplexField_MonsterBorn;
	private static MonsterEx.LoadComplexField OnLoadComplexField_MonsterSkill;
	private static MonsterEx.LoadComplexField OnLoadComplexField_worldlevel;
	private static MonsterEx.LoadComplexField OnLoadComplexField_MonsterExSkill;
	#endregion

	#region ===============================[ Ctor ]===============================
	static MonsterEx()
	{
		OnLoadComplexField_MonsterSkill = new MonsterEx.LoadComplexField(Monster.LoadComplexField_MonsterSkill);
		OnLoadComplexField_MonsterExSkill = new MonsterEx.LoadComplexField(Monster.LoadComplexField_MonsterExSkill);
	}
	#endregion

	#region ===============================[ Property ]===============================
	public static MonsterEx.LoadComplexField onLoadComplexField_MonsterBorn { get { return OnLoadComplexField_MonsterBorn; } }
	public static MonsterEx.LoadComplexField onLoadComplexField_MonsterSkill { get { return OnLoadComplexField_MonsterSkill; } }
	public static MonsterEx.LoadComplexField onLoadComplexField_worldlevel { get { return OnLoadComplexField_worldlevel; } }
	public static MonsterEx.LoadComplexField onLoadComplexField_MonsterExSkill { get { return OnLoadComplexField_MonsterExSkill; } }
	#endregion

	public delegate void LoadComplexField(Monster data, LuaDatabase.Query q);
}

public class Monster
{
    #region ===============================[ Field ]===============================
    private const string DBName = "monster";                          // [dataset] 数据集名称
    private int m_id;                                                 // [ro|PK] 怪物ID
    private int m_Animation;                                          // [ro] 怪物模型
    private int m_AttackDelay;                                        // [ro] 出招延迟
    private int m_DieSoundRate;                                       // [ro] 怪物死亡音效概率
    private int m_forceshow;                                          // [ro] 是否强制显示
    private int m_Hitaway;                                            // [ro] 击飞值
    private int m_Icon;                                               // [ro] 头像编号
    private int m_Level;                                              // [ro] 级别
    private int m_MaxHP;                                              // [ro] 基础生命值
    private int m_MaxMana;                                            // [ro] 基础法力值
    private float m_ModelScal;                                        // [ro] 怪物模型放缩
    private string m_MonsterDieSound = string.Empty;                  // [ro] 怪物死亡音效
    private int m_MonsterSubType;                                     // [ro] 怪物子类型
    private int m_MonsterType;                                        // [ro] 怪物类型
    private float m_MoveSpeed;                                        // [ro] 移动速度
    private int m_multiblood;                                         // [ro] 是否成熟怪物血条
    private string m_Name = string.Empty;                             // [ro] 怪物名
    private int m_needrecover;                                        // [ro] 怪物无血量时是否需要血量恢复系统计算其血量
    private int m_PveSpeed;                                           // [ro] pve速度
    private float m_Radius;                                           // [ro|!int] 攻击范围
    private int m_score;                                              // [ro] 冲段积分
    private string m_ShowName = string.Empty;                         // [ro] 显示名
    private static List<int> m_ids;                                   // [ilist] 键列表
    
    private static Lit.Dictionary<int, Monster> m_idCache;            // 按ID索引的缓存数据
    #endregion

    #region ===============================[ Ctor ]===============================
    static Monster()
    {
        m_ids = null;
        m_idCache = new Lit.Dictionary<int, Monster>() ;
        if (LuaDatabase.sharedInstance.Load(DBName)) { DBLoadedItems.MarkAutoLoaded(DBName, typeof(Monster)); }
    }

    #endregion

    #region ===============================[ Property ]===============================
    public int id { get { return m_id; } }                                 // 怪物ID
    public int Animation { get { return m_Animation; } }                   // 怪物模型
    public int AttackDelay { get { return m_AttackDelay; } }               // 出招延迟
    public int DieSoundRate { get { return m_DieSoundRate; } }             // 怪物死亡音效概率
    public int forceshow { get { return m_forceshow; } }                   // 是否强制显示
    public int Hitaway { get { return m_Hitaway; } }                       // 击飞值
    public int Icon { get { return m_Icon; } }                             // 头像编号
    public int Level { get { return m_Level; } }                           // 级别
    public int MaxHP { get { return m_MaxHP; } }                           // 基础生命值
    public int MaxMana { get { return m_MaxMana; } }                       // 基础法力值
    public float ModelScal { get { return m_ModelScal; } }                 // 怪物模型放缩
    public string MonsterDieSound { get { return m_MonsterDieSound; } }    // 怪物死亡音效
    public int MonsterSubType { get { return m_MonsterSubType; } }         // 怪物子类型
    public int MonsterType { get { return m_MonsterType; } }               // 怪物类型
    public float MoveSpeed { get { return m_MoveSpeed; } }                 // 移动速度
    public int multiblood { get { return m_multiblood; } }                 // 是否成熟怪物血条
    public string Name { get { return m_Name; } }                          // 怪物名
    public int needrecover { get { return m_needrecover; } }               // 怪物无血量时是否需要血量恢复系统计算其血量
    public int PveSpeed { get { return m_PveSpeed; } }                     // pve速度
    public float Radius { get { return m_Radius; } }                       // 攻击范围
    public int score { get { return m_score; } }                           // 冲段积分
    public string ShowName { get { return m_ShowName; } }                  // 显示名
    public static string DbName { get { return DBName; } }                 // 数据集名称

    // 按ID索引的缓存数据
    public static Lit.Dictionary<int, Monster> idCacheData { get { return m_idCache; } }
    #endregion

    #region ===============================[ 数据管理 ]===============================
    public static void Touch() { }                                    // 触摸数据集(以避免暂未被使用的数据表被编译器优化掉)
    public static bool EnsureLoaded() { return LuaDatabase.sharedInstance.Load(DBName); }
    public static bool Load() { return LuaDatabase.sharedInstance.Load(DBName); }
    public static bool IsLoaded() { return LuaDatabase.sharedInstance.IsLoaded(DBName); }
    public static bool Unload() { return LuaDatabase.sharedInstance.Unload(DBName); }
    public static bool Reload() { bool rval = LuaDatabase.sharedInstance.Reload(DBName); ClearCache(); return rval; }

    // 缓存数据集中的所有记录
    public static int CacheAll()
    {
        ClearCache();

        var db = LuaDatabase.sharedInstance;
        var L = db.GetLuaState();
        var top = db.GetLuaTop();
        try
        {
            db.PushDataset(DBName);
            LuaDatabase.LuaTable_iForEach(L, ((_L, id) =>
            {
                using (var q = db.CreateQuery(-1))
                {
                    var data = ReadOne(q, id);
                    if (data != null) { m_idCache.Add(id, data); }
                }
            }));
        }
        finally
        {
            db.SetLuaTop(top);
        }

        return m_idCache.Count;
    }

    // 清除缓存
    public static void ClearCache()
    {
        m_idCache.Clear();
        m_ids = null;
    }

    public static int Sweep(bool force = false) { return 0; }

    // 构造ID列表
    public static List<int> GetKeys(bool sort = false, Comparison<int> pred = null)
    {
        if (m_ids == null) { m_ids = LuaDatabase.sharedInstance.GetDatasetIKeys(DBName, sort, pred); }

        var rval = m_ids;
        if (sort)
        {
            int count = m_ids.Count;
            rval = new List<int>(count);
            for (int i = 0; i < count; i++) { rval.Add(m_ids[i]); }
            if (pred == null) { rval.Sort(); } else { rval.Sort(pred); }
        }
        return rval;        
    }
    #endregion
    
    #region ===============================[ 私有成员 ]===============================
    private static Monster ReadOne(LuaDatabase.Query q, int id)
    {
        if (!q.IsTable()) { return null; }
        Monster rval = new Monster();
        rval.m_id = id;
        rval.m_Animation = q.RawGetInt("Animation");
        rval.m_AttackDelay = q.RawGetInt("AttackDelay");
        rval.m_DieSoundRate = q.RawGetInt("DieSoundRate");
        rval.m_forceshow = q.RawGetInt("forceshow");
        rval.m_Hitaway = q.RawGetInt("Hitaway");
        rval.m_Icon = q.RawGetInt("Icon");
        rval.m_Level = q.RawGetInt("Level");
        rval.m_MaxHP = q.RawGetInt("MaxHP");
        rval.m_MaxMana = q.RawGetInt("MaxMana");
        rval.m_ModelScal = q.RawGetFloat("ModelScal");
        rval.m_MonsterDieSound = q.RawGetString("MonsterDieSound");
        rval.m_MonsterSubType = q.RawGetInt("MonsterSubType");
        rval.m_MonsterType = q.RawGetInt("MonsterType");
        rval.m_MoveSpeed = q.RawGetFloat("MoveSpeed");
        rval.m_multiblood = q.RawGetInt("multiblood");
        rval.m_Name = Dataset.DecodeFromUtf8(q.RawGetString("Name"));
        rval.m_needrecover = q.RawGetInt("needrecover");
        rval.m_PveSpeed = q.RawGetInt("PveSpeed");
        rval.m_Radius = q.RawGetFloat("Radius");
        rval.m_score = q.RawGetInt("score");
        rval.m_ShowName = Dataset.DecodeFromUtf8(q.RawGetString("ShowName"));
        if (MonsterEx.onLoadComplexField_MonsterBorn != null) { MonsterEx.onLoadComplexField_MonsterBorn(rval, q); }
        if (MonsterEx.onLoadComplexField_MonsterSkill != null) { MonsterEx.onLoadComplexField_MonsterSkill(rval, q); }
        if (MonsterEx.onLoadComplexField_worldlevel != null) { MonsterEx.onLoadComplexField_worldlevel(rval, q); }
        if (MonsterEx.onLoadComplexField_MonsterExSkill != null) { MonsterEx.onLoadComplexField_MonsterExSkill(rval, q); }
        return rval;
    }

    #endregion

    #region ===============================[ 接口 ]===============================
    // 按ID索引
    public static Monster Get(int id)
    {
        if (id == 0) { return null; }
        
        Monster data = null;
        if (m_idCache.TryGetValue(id, out data)) { return data; }

        var db = LuaDatabase.sharedInstance;
        int objectIndex = db.PushDatasetValue(DBName, id);
        var L = db.GetLuaState();
        if (!L.IsTable(objectIndex)) { L.Remove(objectIndex); return null; }

        using (var q = db.CreateQuery(objectIndex))
        {
            var rval = ReadOne(q, id);
            if (rval != null) { m_idCache.Add(id, rval); return rval; }
        }
                
        return null;
    }
	
	public bool IsBoss()
	{
		int type = MonsterType;
		if(type == 1)
		{
			return true;
		}
		return false;
	}
    #endregion	
    #region ===============================[ monsterSkill-StaticSType[] ]===============================
    
    private Common.DataTable m_MonsterSkill;                          // [ro] 怪物技能
    
    // [monsterSkill] 怪物技能
    public Common.DataTable MonsterSkill { get { return m_MonsterSkill; } }
    
    // 对象复合字段 - [monsterSkill] 怪物技能
    internal static void LoadComplexField_MonsterSkill(Monster data, LuaDatabase.Query q)
    {
        var L = q.LuaState;
        var top = L.GetTop();
        try
        {
            q.GetField("MonsterSkill");
            if (L.IsTable(-1))
            {
                data.m_MonsterSkill = new Common.DataTable();
                Dataset.ReadLuaArray(L, data.m_MonsterSkill);
            }    
        }
        finally
        {
            L.SetTop(top);
        }
    }
    #endregion

    #region ===============================[ MonsterExSkill-StaticSType[] ]===============================
    
    private Common.DataTable m_MonsterExSkill;                        // [ro] 怪物技能2
    
    // [MonsterExSkill] 怪物技能2
    public Common.DataTable MonsterExSkill { get { return m_MonsterExSkill; } }
    
    // 对象复合字段 - [MonsterExSkill] 怪物技能2
    internal static void LoadComplexField_MonsterExSkill(Monster data, LuaDatabase.Query q)
    {
        var L = q.LuaState;
        var top = L.GetTop();
        try
        {
            q.GetField("MonsterExSkill");
            if (L.IsTable(-1))
            {
                data.m_MonsterExSkill = new Common.DataTable();
                Dataset.ReadLuaArray(L, data.m_MonsterExSkill);
            }    
        }
        finally
        {
            L.SetTop(top);
        }
    }
    #endregion


}

}
