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
public class MonthCardEx
{
	#region ===============================[ Field ]===============================
	private static MonthCardEx.LoadComplexField OnLoadComplexField_stage1;
	private static MonthCardEx.LoadComplexField OnLoadComplexField_stage2;
	private static MonthCardEx.LoadComplexField OnLoadComplexField_firstday;
	#endregion

	#region ===============================[ Ctor ]===============================
	static MonthCardEx()
	{
		OnLoadComplexField_stage1 = new MonthCardEx.LoadComplexField(MonthCard.LoadComplexField_stage1);
		OnLoadComplexField_stage2 = new MonthCardEx.LoadComplexField(MonthCard.LoadComplexField_stage2);
		OnLoadComplexField_firstday = new MonthCardEx.LoadComplexField(MonthCard.LoadComplexField_firstday);
	}
	#endregion

	#region ===============================[ Property ]===============================
	public static MonthCardEx.LoadComplexField onLoadComplexField_stage1 { get { return OnLoadComplexField_stage1; } }
	public static MonthCardEx.LoadComplexField onLoadComplexField_stage2 { get { return OnLoadComplexField_stage2; } }
	public static MonthCardEx.LoadComplexField onLoadComplexField_firstday { get { return OnLoadComplexField_firstday; } }
	#endregion

	public delegate void LoadComplexField(MonthCard data, LuaDatabase.Query q);
}

public class MonthCard
{
    #region ===============================[ Field ]===============================
    private const string DBName = "MonthCard";                        // [dataset] 数据集名称
    private int m_id;                                                 // [ro|PK] 档位
    private int m_level;                                              // [ro] 月卡档次
    private Reward[] m_rewardFirstDay;                                // [ro] 月卡奖励 [limit] [month] [width:4.0T] [height:4.0T]
    private Reward[] m_rewardStage1;                                  // [ro] 月卡奖励 [limit] [month] [width:4.0T] [height:4.0T]
    private Reward[] m_rewardStage2;                                  // [ro] 月卡奖励 [limit] [month] [width:4.0T] [height:4.0T]
    private static List<int> m_ids;                                   // [ilist] 键列表
    
    private static Lit.Dictionary<int, MonthCard> m_idCache;          // 按ID索引的缓存数据
    #endregion

    #region ===============================[ Ctor ]===============================
    static MonthCard()
    {
        m_ids = null;
        m_idCache = new Lit.Dictionary<int, MonthCard>() ;
        if (LuaDatabase.sharedInstance.Load(DBName)) { DBLoadedItems.MarkAutoLoaded(DBName, typeof(MonthCard)); }
    }

    #endregion

    #region ===============================[ Property ]===============================
    public int id { get { return m_id; } }                                 // 档位
    public int level { get { return m_level; } }                           // 月卡档次
    public static string DbName { get { return DBName; } }                 // 数据集名称

    // 按ID索引的缓存数据
    public static Lit.Dictionary<int, MonthCard> idCacheData { get { return m_idCache; } }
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
    private static MonthCard ReadOne(LuaDatabase.Query q, int id)
    {
        if (!q.IsTable()) { return null; }
        MonthCard rval = new MonthCard();
        rval.m_id = id;
        rval.m_level = q.RawGetInt("level");
        if (MonthCardEx.onLoadComplexField_stage1 != null) { MonthCardEx.onLoadComplexField_stage1(rval, q); }
        if (MonthCardEx.onLoadComplexField_stage2 != null) { MonthCardEx.onLoadComplexField_stage2(rval, q); }
        if (MonthCardEx.onLoadComplexField_firstday != null) { MonthCardEx.onLoadComplexField_firstday(rval, q); }
        return rval;
    }

    #endregion

    #region ===============================[ 接口 ]===============================
    // 按ID索引
    public static MonthCard Get(int id)
    {
        if (id == 0) { return null; }
        
        MonthCard data = null;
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
	
	public Reward[] GetReward(int day)
	{
		if(day == 0 || day == 1)
		{
			return m_rewardFirstDay;
		}
		else if(day <= 15)
		{
			return m_rewardStage1;
		}
		else
		{
			return m_rewardStage2;
		}
	}
    #endregion	

    #region ===============================[ reward-StaticSType[] ]===============================
    
    // 月卡奖励
    public class Reward
    {
        public int id;
        public int param;
        public int carrer;
        public bool effect;
    };
    
    // 对象复合字段 - [reward] 月卡奖励
    internal static void LoadComplexField_firstday(MonthCard data, LuaDatabase.Query q)
    {
        var L = q.LuaState;
        var top = L.GetTop();
        try
        {
            q.GetField("firstday");
            if (L.IsTable(-1))
            {
                Common.DataTable table = new Common.DataTable();
                Dataset.ReadLuaArray(L, table);
                data.m_rewardFirstDay = new Reward[table.GetArrayCount()];
                for (int i0 = 0; i0 < table.GetArrayCount(); i0++)
                {
                    data.m_rewardFirstDay[i0] = new Reward();
                    Common.DataTable tuple = table.GetTable(i0);
                    data.m_rewardFirstDay[i0].id = tuple.GetValue(0).ToInteger();
                    data.m_rewardFirstDay[i0].param = tuple.GetValue(1).ToInteger();
                    data.m_rewardFirstDay[i0].carrer = tuple.GetValue(2).ToInteger();
                    if (tuple.GetValue(3) != null)
                    {
                        data.m_rewardFirstDay[i0].effect = tuple.GetValue(3).ToBoolean();
                    }
                    else
                    {
                        data.m_rewardFirstDay[i0].effect = false;
                    }
                }    
            }    
        }
        finally
        {
            L.SetTop(top);
        }
    }
    #endregion

    #region ===============================[ reward-StaticSType[] ]===============================
    
    // 对象复合字段 - [reward] 月卡奖励
    internal static void LoadComplexField_stage1(MonthCard data, LuaDatabase.Query q)
    {
        var L = q.LuaState;
        var top = L.GetTop();
        try
        {
            q.GetField("stage1");
            if (L.IsTable(-1))
            {
                Common.DataTable table = new Common.DataTable();
                Dataset.ReadLuaArray(L, table);
                data.m_rewardStage1 = new Reward[table.GetArrayCount()];
                for (int i0 = 0; i0 < table.GetArrayCount(); i0++)
                {
                    data.m_rewardStage1[i0] = new Reward();
                    Common.DataTable tuple = table.GetTable(i0);
                    data.m_rewardStage1[i0].id = tuple.GetValue(0).ToInteger();
                    data.m_rewardStage1[i0].param = tuple.GetValue(1).ToInteger();
                    data.m_rewardStage1[i0].carrer = tuple.GetValue(2).ToInteger();
                    if (tuple.GetValue(3) != null)
                    {
                        data.m_rewardStage1[i0].effect = tuple.GetValue(3).ToBoolean();
                    }
                    else
                    {
                        data.m_rewardStage1[i0].effect = false;
                    }
                }    
            }    
        }
        finally
        {
            L.SetTop(top);
        }
    }
    #endregion

    #region ===============================[ reward-StaticSType[] ]===============================
    
    // 对象复合字段 - [reward] 月卡奖励
    internal static void LoadComplexField_stage2(MonthCard data, LuaDatabase.Query q)
    {
        var L = q.LuaState;
        var top = L.GetTop();
        try
        {
            q.GetField("stage2");
            if (L.IsTable(-1))
            {
                Common.DataTable table = new Common.DataTable();
                Dataset.ReadLuaArray(L, table);
                data.m_rewardStage2 = new Reward[table.GetArrayCount()];
                for (int i0 = 0; i0 < table.GetArrayCount(); i0++)
                {
                    data.m_rewardStage2[i0] = new Reward();
                    Common.DataTable tuple = table.GetTable(i0);
                    data.m_rewardStage2[i0].id = tuple.GetValue(0).ToInteger();
                    data.m_rewardStage2[i0].param = tuple.GetValue(1).ToInteger();
                    data.m_rewardStage2[i0].carrer = tuple.GetValue(2).ToInteger();
                    if (tuple.GetValue(3) != null)
                    {
                        data.m_rewardStage2[i0].effect = tuple.GetValue(3).ToBoolean();
                    }
                    else
                    {
                        data.m_rewardStage2[i0].effect = false;
                    }
                }    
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
