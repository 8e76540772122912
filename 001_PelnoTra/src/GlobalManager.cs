/*
 * Declares the menu kinds and a small panel page range that TMenuType repeats at the same values.
 */
using UnityEngine;

public enum PanelPageType
{
    /// <summary>
    /// PanelPageTypeStart marks the base 100, with the page kinds at 101 and 102.
    /// </summary>
    PanelPageTypeStart = 100,
    DarkLand        = 101,
    PetLand	= 102,
}

public enum TMenuType
{
    RoleInfo = 1,
    Bag = 2,
    Friend = 3,
    Mission = 4,
    Mount = 5,
    Mail = 6,
    Skill = 7,
    Storage = 8,
    Equip = 9,
    Team = 10,
    Bussy = 11,
    Resolve = 12,
    Diamond = 13,
    Pet = 14,
    Guild = 15,
    Setting = 16,
    Quit = 17,
    TransformP = 18,
    Help = 19,
    Copy = 20,
    Notice = 21,
    Daily = 22,
    Rank = 23,
    Shop = 24,
    Social = 25,
    Welfare = 26,
    HangUp = 27,
    Partner = 28,
    Achievement = 29,
    RechargeActivity = 30,
    RechargeReturn = 31,
    PetEquip = 32,
    SecretShop = 33,
    WeaponImprove = 34,
    ImproveForcePanel = 35,
    FixedEquipExchange = 36,
    PetPVE = 37,
    EquipUpStar = 38,
    EquipReplace = 39,
    LotteryForm = 40,
    DailyActive = 41,
    Wing = 42,
    ResourceMake = 43,
    TreasureTower = 46,
    GuildGrab = 47,
    /// <summary>
    /// Count is 48 and the values 44 and 45 are skipped, so Count is one past GuildGrab rather than
    /// a member count. The entries from 100 up copy PanelPageType, and FaceBook at 200 stands
    /// alone.
    /// </summary>
    Count = 48,
    PanelPageTypeStart = 100,
    DarkLand = 101,
    PetLand = 102,
    FaceBook = 200,
}
