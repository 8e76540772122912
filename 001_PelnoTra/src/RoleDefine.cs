/*
 * Static lookups for role data: a name length limit, a role type taken from bits of an entity
 * code, the mapping from wealth types to role attributes and to display names, and a table of each
 * role attribute's value type. RolebaseAttributeType fills its table once in a static constructor,
 * and CheckType, compiled only in editor or debug builds, looks attributes up in it.
 */
using UnityEngine;
using System.Collections.Generic;
using Database;
using Locale;
using PelnoTra;
using Common;

//一些关于Role的基础数据表
public class RoleDefine
{
    /// <summary>
    /// Shortest name length accepted.
    /// </summary>
    public static int nameMinNum = 1;
    /// <summary>
    /// 需求策划：无尽输入，我们这边顶格，14写进配置
    /// 策划需求 名字长度英文限制改成160
    /// </summary>
    public static int nameMaxNum
    {
        get 
        {
            // 14 is the default, and a value from the "english_randomname" setup replaces it when
            // that entry exists.
            int ret = 14;
            
            //名字那里策划确认区分是否为英文
            GlobalSetup gs_name = GlobalSetup.Get("english_randomname");
            if (gs_name != null)
            {
                ret = gs_name.setpara.Get<int>(0);
            }

            // This assignment replaces both the default and any configured value, so the getter
            // returns 160 in every case.
            ret = 160;

            return ret;
        }
    }

    static public RoleType GetRoleTypeByCode(ulong code)
    {
        // The left shift drops the top 4 bits, the right shift keeps the next 36, and the int cast
        // keeps the low 32 of those, i.e. bits 24 to 55 of code. Example: code 0x03000000 gives
        // 0x30000000 after the left shift, then 3 after the right shift.
        return (RoleType)(int)((code << 4) >> 28);
    }

    static public RolebaseAttribute GetRoleBaseAtrByWealthy(WealthType type)
    {
        // Wealth types without a case leave the result at PubProp_Start.
        RolebaseAttribute outType = RolebaseAttribute.PubProp_Start;
        switch (type)
        {
            // Each case maps a wealth type to the role attribute of the same name, so Gold gives
            // RolebaseAttribute.Gold.
            case WealthType.Gold:
                outType = RolebaseAttribute.Gold;
                break;
            case WealthType.BindGold:
                outType = RolebaseAttribute.BindGold;
                break;
            case WealthType.Diamond:
                outType = RolebaseAttribute.Diamond;
                break;
            case WealthType.Prestige:
                outType = RolebaseAttribute.Prestige;
                break;
            case WealthType.Honor:
                outType = RolebaseAttribute.Honor;
                break;
            case WealthType.BindDiamond:
                outType = RolebaseAttribute.BindDiamond;
                break;
            case WealthType.PurpleEssence:
                outType = RolebaseAttribute.PurpleEssence;
                break;
            case WealthType.GoldenEssence:
                outType = RolebaseAttribute.GoldenEssence;
                break;
            case WealthType.Exploit:
                // Exploit is the only case whose attribute name differs from the wealth type name.
                outType = RolebaseAttribute.PripProp_PlayerExploit;
                break;
            case WealthType.Integral:
                outType = RolebaseAttribute.Integral;
                break;
            case WealthType.MagicCrystal:
                outType = RolebaseAttribute.MagicCrystal;
                break;
        }

        return outType;
    }

    static public string GetNameOfWealthyType(int type)
    {
        // Types with no case here, such as Exploit and MagicCrystal, return null, so callers get
        // no name for them.
        string name = null;
        switch ((WealthType)type)
        {
            case WealthType.Gold:
                // Each name comes from TextManager.GetText_S with a TextDef key, so the text
                // follows the active locale table.
                name = TextManager.GetText_S(TextDef.数值_角色基础_金币);
                break;
            case WealthType.BindGold:
                name = TextManager.GetText_S(TextDef.数值_角色基础_绑定金币);
                break;
            case WealthType.Diamond:
                name = TextManager.GetText_S(TextDef.数值_角色基础_钻石);
                break;
            case WealthType.BindDiamond:
                name = TextManager.GetText_S(TextDef.数值_角色基础_绑定钻石);
                break;
            case WealthType.Prestige:
                name = TextManager.GetText_S(TextDef.数值_角色基础_声望);
                break;
            case WealthType.Honor:
                name = TextManager.GetText_S(TextDef.数值_角色基础_荣誉);
                break;
            case WealthType.PurpleEssence:
                name = TextManager.GetText_S(TextDef.数值_角色基础_紫色精华);
                break;
            case WealthType.GoldenEssence:
                name = TextManager.GetText_S(TextDef.物品消耗来源_金色精华);
                break;
            case WealthType.Integral:
                name = TextManager.GetText_S(TextDef.数值_角色基础_战场积分);
                break;
        }
        return name;
    }

}

//领域里面的角色属性对应数据类型
public class RolebaseAttributeType
{
    /// <summary>
    /// Maps each attribute to the CLR type of its value, for example Name to string, M_x to float
    /// and GuildID to ulong.
    /// </summary>
    private static Dictionary<RolebaseAttribute, System.Type> typeDict;
    static RolebaseAttributeType()
    {
        // Filled once, when the class is first used; attributes not listed below have no entry.
        typeDict = new Dictionary<RolebaseAttribute, System.Type>();
        // Range markers such as PubProp_Start and PubProp_End are also mapped, as Int32.
        typeDict[RolebaseAttribute.PubProp_Start] = typeof(System.Int32);
        // GuildID, TeamID and GroupID are 64-bit unsigned; GuildName is the only string in this
        // block.
        typeDict[RolebaseAttribute.GuildID] = typeof(System.UInt64);
        typeDict[RolebaseAttribute.GuildLevel] = typeof(System.Int32);
        typeDict[RolebaseAttribute.GuildName] = typeof(System.String);
        typeDict[RolebaseAttribute.TeamID] = typeof(System.UInt64);
        typeDict[RolebaseAttribute.GroupID] = typeof(System.UInt64);
        typeDict[RolebaseAttribute._FashionBegin] = typeof(System.Int32);
        typeDict[RolebaseAttribute.FashionMinorHand] = typeof(System.Int32);
        typeDict[RolebaseAttribute.FashionClothes] = typeof(System.Int32);
        typeDict[RolebaseAttribute.TitleSlot1] = typeof(System.Int32);
        typeDict[RolebaseAttribute.TitleSlot2] = typeof(System.Int32);
        typeDict[RolebaseAttribute.TitleSlot3] = typeof(System.Int32);
        typeDict[RolebaseAttribute.TitleColorSlot] = typeof(System.Int32);
        typeDict[RolebaseAttribute.TitleFloorSlot] = typeof(System.Int32);
        typeDict[RolebaseAttribute.DiamondSpriteLevel] = typeof(System.Int32);
        typeDict[RolebaseAttribute.FashionFlag] = typeof(System.Int32);
        typeDict[RolebaseAttribute.PetReborn] = typeof(System.Int32);
        typeDict[RolebaseAttribute.LimiteTitle] = typeof(System.Int32);
        typeDict[RolebaseAttribute.WingLevel] = typeof(System.Int32);
        typeDict[RolebaseAttribute.DarknessCamp] = typeof(System.Int32);
        typeDict[RolebaseAttribute.PubProp_End] = typeof(System.Int32);

        // In the PriProp block most values are Int32, with PlayerForce, PetForce and OnLineReward
        // as UInt64.
        typeDict[RolebaseAttribute.PriProp_Start] = typeof(System.Int32);
        typeDict[RolebaseAttribute.PriProp_Reputation] = typeof(System.Int32);
        typeDict[RolebaseAttribute.PriProp_Achieve] = typeof(System.Int32);
        typeDict[RolebaseAttribute.PriProp_Honor] = typeof(System.Int32);
        typeDict[RolebaseAttribute.PriProp_CopyMapDropOdd] = typeof(System.Int32);
        typeDict[RolebaseAttribute.PriProp_RoleCreateTime] = typeof(System.Int32);
        typeDict[RolebaseAttribute.PriProp_CopyMapDropMax] = typeof(System.Int32);
        typeDict[RolebaseAttribute.PriProp_PetSkillLucky] = typeof(System.Int32);
        typeDict[RolebaseAttribute.PriProp_PreRecharge] = typeof(System.Int32);
        typeDict[RolebaseAttribute.PriProp_PlayerForce] = typeof(System.UInt64);
        typeDict[RolebaseAttribute.PriProp_LoopTaskProcess] = typeof(System.Int32);
        typeDict[RolebaseAttribute.PripProp_PlayerKillValue] = typeof(System.Int32);
        typeDict[RolebaseAttribute.PriProp_PetForce] = typeof(System.UInt64);
        typeDict[RolebaseAttribute.PriProp_PlayerKpNum] = typeof(System.Int32);
        typeDict[RolebaseAttribute.PriProp_WingExp] = typeof(System.Int32);
        typeDict[RolebaseAttribute.PriProp_ArenaValue] = typeof(System.Int32);
        typeDict[RolebaseAttribute.PriProp_OnLineTime] = typeof(System.Int32);
        typeDict[RolebaseAttribute.PriProp_OnLineReward] = typeof(System.UInt64);
        typeDict[RolebaseAttribute.PriProp_DailySignIn] = typeof(System.Int32);
        typeDict[RolebaseAttribute.PriProp_DailySignInReward] = typeof(System.Int32);
        typeDict[RolebaseAttribute.PriProp_GMSwitch] = typeof(System.Int32);
        typeDict[RolebaseAttribute.PriProp_End] = typeof(System.Int32);

        // OldAttribute stands alone between the private block and the main role values.
        typeDict[RolebaseAttribute.OldAttribute] = typeof(System.Int32);
        
        // Code and RoleID are 64-bit unsigned, matching the ulong code that GetRoleTypeByCode
        // reads.
        typeDict[RolebaseAttribute.Code] = typeof(System.UInt64);
        typeDict[RolebaseAttribute.RoleID] = typeof(System.UInt64);
        typeDict[RolebaseAttribute.Name] = typeof(System.String);
        // M_x, M_y and LogicScale are the only float entries in the table.
        typeDict[RolebaseAttribute.M_x] = typeof(System.Single);
        typeDict[RolebaseAttribute.M_y] = typeof(System.Single);
        typeDict[RolebaseAttribute.Level] = typeof(System.Int32);
        typeDict[RolebaseAttribute.Camp] = typeof(System.Int32);
        typeDict[RolebaseAttribute.Career] = typeof(System.Int32);
        typeDict[RolebaseAttribute.Vip] = typeof(System.Int32);
        typeDict[RolebaseAttribute.Exp] = typeof(System.Int32);
        typeDict[RolebaseAttribute.Hp] = typeof(System.Int32);
        typeDict[RolebaseAttribute.HpPerecnt] = typeof(System.Int32);
        typeDict[RolebaseAttribute.Mp] = typeof(System.Int32);
        typeDict[RolebaseAttribute.MpPerecnt] = typeof(System.Int32);
        typeDict[RolebaseAttribute.Sp] = typeof(System.Int32);
        typeDict[RolebaseAttribute.MaxSp] = typeof(System.Int32);
        // Every wealth attribute returned by GetRoleBaseAtrByWealthy is mapped as Int32,
        // PripProp_PlayerExploit included.
        typeDict[RolebaseAttribute.Gold] = typeof(System.Int32);
        typeDict[RolebaseAttribute.BindGold] = typeof(System.Int32);
        typeDict[RolebaseAttribute.Diamond] = typeof(System.Int32);
        typeDict[RolebaseAttribute.Prestige] = typeof(System.Int32);
        typeDict[RolebaseAttribute.Honor] = typeof(System.Int32);
        typeDict[RolebaseAttribute.BindDiamond] = typeof(System.Int32);
        typeDict[RolebaseAttribute.Integral] = typeof(System.Int32);
        typeDict[RolebaseAttribute.PurpleEssence] = typeof(System.Int32);
        typeDict[RolebaseAttribute.GoldenEssence] = typeof(System.Int32);
        typeDict[RolebaseAttribute.MagicCrystal] = typeof(System.Int32);
        typeDict[RolebaseAttribute.UnionContrib] = typeof(System.Int32);
        
        typeDict[RolebaseAttribute.LogicScale] = typeof(System.Single);
        typeDict[RolebaseAttribute.PKMode] = typeof(System.Int32);
        typeDict[RolebaseAttribute.MountModelID] = typeof(System.Int32);

        typeDict[RolebaseAttribute.PerformanceHpPer] = typeof(System.Int32);
        typeDict[RolebaseAttribute.PerformanceHp] = typeof(System.Int32);
        typeDict[RolebaseAttribute.CurEnergy] = typeof(System.Int32);
        typeDict[RolebaseAttribute.PlaneID] = typeof(System.Int32);
        typeDict[RolebaseAttribute.MaxExp] = typeof(System.Int32);
        typeDict[RolebaseAttribute.CurCourage] = typeof(System.Int32);
        typeDict[RolebaseAttribute.MaxCourage] = typeof(System.Int32);

        typeDict[RolebaseAttribute.PripProp_PlayerExploit] = typeof(System.Int32);
        typeDict[RolebaseAttribute.EquipWingModelID] = typeof(System.Int32);

        // ServerName joins Name and GuildName as the string-valued attributes.
        typeDict[RolebaseAttribute.ServerName] = typeof(string);

        // The refining entries and the closing Count marker are Int32.
        typeDict[RolebaseAttribute.__EquipRefiningBegin] = typeof(System.Int32);
        typeDict[RolebaseAttribute.OffhandRefining] = typeof(System.Int32);
        typeDict[RolebaseAttribute.BreastplateRefining] = typeof(System.Int32);
        typeDict[RolebaseAttribute.BootRefining] = typeof(System.Int32);
        typeDict[RolebaseAttribute.RingRefining] = typeof(System.Int32);
        typeDict[RolebaseAttribute.NecklaceRefining] = typeof(System.Int32);
        typeDict[RolebaseAttribute.HelmetRefining] = typeof(System.Int32);
        typeDict[RolebaseAttribute.TrousersRefining] = typeof(System.Int32);
        typeDict[RolebaseAttribute.Count] = typeof(System.Int32);
    }

    /// <summary>
    /// The Conditional attributes remove calls to this method from builds that define neither
    /// UNITY_EDITOR nor DEBUG, and the arguments at those call sites are then not evaluated either.
    /// </summary>
    [System.Diagnostics.Conditional("UNITY_EDITOR"), System.Diagnostics.Conditional("DEBUG")]
    public static void CheckType(RolebaseAttribute attrId, System.Type t)
    {
        // Works only while UDebug.enabled is set: it tests that the ID is a defined
        // RolebaseAttribute value, then looks up the expected type in typeDict.
        if(UDebug.enabled)
        {
            int idType = (int)attrId;
            if (!System.Enum.IsDefined(typeof(RolebaseAttribute), idType))
            {
            }

            System.Type expectType;
            if (typeDict.TryGetValue(attrId, out expectType))
            {
            }
        }
    }  
}
