/*
 * Checks whether the local role's level and career allow using an item or equipment. Both values
 * are cached from the persistent role properties on first use, and UnInitialize clears the cache
 * so the next access reloads them.
 */
using UnityEngine;
using Goods;

public class ItemCheck
{
    private static int m_level; //装备使用等级
    private static int m_career; //装备使用职业   

    public static bool CheckLevel(int level)
    {
        return level <= GetLevel;
    }

    public static bool CheckItemCareer(int career)
    {
        if (career == 0) return true;
        // Career is treated as a bit mask here: an item career of 6 accepts a role career of 2 or
        // 4, and 0 accepts every career.
        return (GetCareer & career) != 0;
    }

    public static bool CheckItem(int level, int career)
    {
        if (level > GetLevel) return false;
        return career == 0 || (GetCareer & career) != 0;
    }

    /// <summary>
    /// 不检查等级的原因是在装备比较时要对高等级装备预览，等级需要由UI表现客户端选择表现
    /// </summary>
    /// <param name="career"></param>
    /// <returns></returns>
    public static bool CheckEquipCareer(int career)
    {
        if (career == 0) return true;
        // Equipment, unlike items, needs an exact career match.
        return GetCareer == career;
    }

   /// <summary>
    /// 检查装备等级和职业
    /// </summary>
    /// <param name="level"></param>
    /// <param name="career"></param>
    /// <returns></returns>
    public static bool CheckEquip(int level, int career)
    {
        if (level > GetLevel) return false;
        return career == 0 || GetCareer == career;
    }

    /// <summary>
    /// （包裹功能物品）当前玩家该等级可用物品数量
    /// </summary>
    /// <returns></returns>
    public static uint GetUseNum()
    {
        uint count = 0;
        // Sums the counts of the returned items; a null list gives 0.
        var item = BackpackInfoManager.Instance.GetItemList(3, 1, GetLevel);
        if (item != null)
        {
            for (int i = 0; i < item.Count; i++)
            {
                count += item[i].m_count;
            }
        }
        return count;
    }

    #region 属性

    public static int GetLevel
    {
        get
        {
            // Zero marks "not loaded", so if role properties are unavailable the value stays 0 and
            // every access retries Initialize.
            if (m_level == 0) Initialize();
            return m_level;
        }
    }

    public static int GetCareer
    {
        get
        {
            if (m_career == 0) Initialize();
            return m_career;
        }
    }

    public static void UnInitialize()
    {
        m_level = 0;
        m_career = 0;
    }

    static ItemCheck()
    {
    }

    private static void Initialize()
    {
        PelnoTra.RolePropertyComponent rp = PelnoTra.LPersistentData.props;
        if (rp != null)
        {
            m_level = rp.GetBaseProp<int>(RolebaseAttribute.Level);
            m_career = rp.GetBaseProp<int>(RolebaseAttribute.Career);
        }
    }

    #endregion
}
