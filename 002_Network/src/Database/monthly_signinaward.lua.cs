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

public class MonthlySigninaward
{
    #region ===============================[ Field ]===============================
    private const string DBName = "monthly_signinaward";              // [dataset] 数据集名称
    private int m_id;                                                 // [ro|PK] 签到编号
    private static List<int> m_ids;                                   // [ilist] 键列表
    
    private static Lit.Dictionary<int, MonthlySigninaward> m_idCache;  // 按ID索引的缓存数据
    private int m_item1;                                              // [ro|int] 普通玩家奖励
    private int m_item2;                                              // [ro] 战士奖励道具
    private int m_item3;                                              // [ro] 法师奖励道具
    private int m_item4;                                              // [ro] 刺客奖励道具
    private int m_item5;                                              // [ro] 弓箭手奖励道具
    private int m_num1;                                               // [ro] 道具数量
    private int m_num2;                                               // [ro] 道具数量
    private int m_num3;                                               // [ro] 道具数量
    private int m_num4;                                               // [ro] 道具数量
    private int m_num5;                                               // [ro] 道具数量
    private int m_total;                                              // [ro] 时间[绝对]
    private int m_tpye1;                                              // [ro] 奖励类型
    private int m_tpye2;                                              // [ro] 奖励类型
    private int m_tpye3;                                              // [ro] 奖励类型
    private int m_tpye4;                                              // [ro] 奖励类型
    private int m_tpye5;                                              // [ro] 奖励类型
    private int m_type;                                               // [ro] 类型[绝对]
    private static System.Collections.Generic.Dictionary<int, MonthlySigninaward[]> m_idCacheEx; // 按月索引的缓存数据
    #endregion

    #region ===============================[ Ctor ]===============================
    static MonthlySigninaward()
    {
        m_idCacheEx = new System.Collections.Generic.Dictionary<int, MonthlySigninaward[]>();
        m_ids = null;
        m_idCache = new Lit.Dictionary<int, MonthlySigninaward>() ;
        if (LuaDatabase.sharedInstance.Load(DBName)) { DBLoadedItems.MarkAutoLoaded(DBName, typeof(MonthlySigninaward)); }
    }

    #endregion

    #region ===============================[ Property ]===============================
    public int id { get { return m_id; } }                                 // 签到编号
    public static string DbName { get { return DBName; } }                 // 数据集名称

    // 按ID索引的缓存数据
    public static Lit.Dictionary<int, MonthlySigninaward> idCacheData { get { return m_idCache; } }
    public int item1 { get { return m_item1; } }                           // 普通玩家奖励
    public int item2 { get { return m_item2; } }                           // 战士奖励道具
    public int item3 { get { return m_item3; } }                           // 法师奖励道具
    public int item4 { get { return m_item4; } }                           // 刺客奖励道具
    public int item5 { get { return m_item5; } }                           // 弓箭手奖励道具
    public int num1 { get { return m_num1; } }                             // 道具数量
    public int num2 { get { return m_num2; } }                             // 道具数量
    public int num3 { get { return m_num3; } }                             // 道具数量
    public int num4 { get { return m_num4; } }                             // 道具数量
    public int num5 { get { return m_num5; } }                             // 道具数量
    public int total { get { return m_total; } }                           // 时间[绝对]
    public int tpye1 { get { return m_tpye1; } }                           // 奖励类型
    public int tpye2 { get { return m_tpye2; } }                           // 奖励类型
    public int tpye3 { get { return m_tpye3; } }                           // 奖励类型
    public int tpye4 { get { return m_tpye4; } }                           // 奖励类型
    public int tpye5 { get { return m_tpye5; } }                           // 奖励类型
    public int type { get { return m_type; } }                             // 类型[绝对]
    #endregion

    #region ===============================[ 数据管理 ]===============================
    public static void Touch() { }                                    // 触摸数据集(以避免暂未被使用的数据表被编译器优化掉)
    public static bool EnsureLoaded() { return LuaDatabase.sharedInstance.Load(DBName); }
    public static bool Load() { return LuaDatabase.sharedInstance.Load(DBName); }
    public static bool IsLoaded() { return LuaDatabase.sharedInstance.IsLoaded(DBName); }
    public static bool Unload() { return LuaDatabase.sharedInstance.Unload(DBName); }
    public static bool Reload() { bool rval = LuaDatabase.sharedInstance.Reload(DBName); ClearCacheEx(); return rval; }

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
    private static MonthlySigninaward ReadOne(LuaDatabase.Query q, int id)
    {
        if (!q.IsTable()) { return null; }
        MonthlySigninaward rval = new MonthlySigninaward();
        rval.m_id = id;
        return rval;
    }

    #endregion

    #region ===============================[ 接口 ]===============================
    // 按ID索引
    public static MonthlySigninaward Get(int id)
    {
        if (id == 0) { return null; }
        
        MonthlySigninaward data = null;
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
	
	public static MonthlySigninaward[] GetByMonth(int month)
	{
		if (month == 0) { return null; }
        
        MonthlySigninaward[] data = null;
        if (m_idCacheEx.TryGetValue(month, out data)) { return data; }

        var db = LuaDatabase.sharedInstance;
		List<int> keys=db.GetTableIKeys(string.Format("{0}[{1}]",DBName,month), false, null);
		if(keys!=null)
		{
			MonthlySigninaward[]  result =new MonthlySigninaward[keys.Count];
			for(int i=0;i<keys.Count;++i)
			{
				using (var q = db.CreateQuery(string.Format("{0}[{1}][{2}]",DBName,month,keys[i])))
				{
					result[i] = ReadOneEx(q, month, keys[i]);
				}
			}
			m_idCacheEx[month] = result;
			return result;
		}
        return null;
	}
	
	public static MonthlySigninaward GetByMOnthAndDay(int month,int day)
	{
		if (month == 0) { return null; }
        
        MonthlySigninaward[] data = GetByMonth(month);
		if(data!=null)
		{
			for(int i=0;i<data.Length;++i)
			{
				if(data[i]!=null && data[i].total == day)
				{
					return data[i];
				}
			}
		}
        return null;
		
	}
    #endregion	

    #region ===============================[ 私有成员 ]===============================
    private static MonthlySigninaward ReadOneEx(LuaDatabase.Query q, int month, int day)
    {
        if (!q.IsTable()) { return null; }
        MonthlySigninaward rval = new MonthlySigninaward();
        rval.m_type = month;
        rval.m_total = day;
        rval.m_item1 = q.RawGetInt("item1");
        rval.m_item2 = q.RawGetInt("item2");
        rval.m_item3 = q.RawGetInt("item3");
        rval.m_item4 = q.RawGetInt("item4");
        rval.m_item5 = q.RawGetInt("item5");
        rval.m_num1 = q.RawGetInt("num1");
        rval.m_num2 = q.RawGetInt("num2");
        rval.m_num3 = q.RawGetInt("num3");
        rval.m_num4 = q.RawGetInt("num4");
        rval.m_num5 = q.RawGetInt("num5");
        rval.m_tpye1 = q.RawGetInt("tpye1");
        rval.m_tpye2 = q.RawGetInt("tpye2");
        rval.m_tpye3 = q.RawGetInt("tpye3");
        rval.m_tpye4 = q.RawGetInt("tpye4");
        rval.m_tpye5 = q.RawGetInt("tpye5");
        return rval;
    }
    public static void ClearCacheEx()
    {
        ClearCache();
		m_idCacheEx.Clear();
    }

    #endregion

    
}

}
