/*
 * Declares the camera kinds and a dense index of UI panels in the Common namespace.
 */
using UnityEngine;
using Common;

namespace Common
{
    /// <summary>
    /// UnDefine is 0, so a CameraType field left at its default reads as undefined.
    /// </summary>
    public enum CameraType
    {
        UnDefine = 0,
        UI = 1,
        UITop = 2,
        ThreeD = 3,
    }

    /// <summary>
    /// Panel values run without gaps from 0 to 69. Num (70) therefore equals the number of real
    /// panels, and None at -1 falls outside that range.
    /// </summary>
    public enum UIPanelName
    {
        None = -1,
        CharacterPanel = 0,
        FriendsPanel = 1,
        MissionLogPanel = 2,
        MountPanel = 3,
        MailPanel = 4,
        SkillPanel = 5,
        StoragePanel = 6,
        ImprovePanel = 7,
        TeamPanel = 8,
        BussyPanel = 9,
        ResolvePanel = 10,
        GameSetting = 11,
        NewNpcDialoguePanel = 12,
        NpcShowOnePanel = 13,
        NpcShowTwoPanel = 14,
        NPCShopPanel = 15,
        MainMenuPanel = 16,
        WorldMap = 17,
        CopyPanel = 18,
        EquipTips = 19,
        ItemTips = 20,
        GuidePanel = 21,
        RPAttribute = 22,
        BlockedGuidePanel = 23,
        DiamondPanel = 24,
        GuildPanel = 25,
        GuildListPanel = 26,
        NoticePanel = 27,
        EpicMissPanel = 28,
        HelpPanel = 29,
        DailyPanel = 30,
        AchievementPanel = 31,
        WelfarePanel = 32,
        TransformPanel = 33,
        ResExchangePanel = 34,
        ShopPanel = 35,
        PartnerPanel = 36,
        MAndPPanel = 37,
        RankPanel = 38,
        FashionPanel = 39,
        BuyFashionPanel = 40,
        RevivalPanel = 41,
        RechargeActivityPanel = 42,
        RechargeReturnPanel = 43,
        TransformNewPanel = 44,
        TransformCardPanel = 45,
        SecretShop = 46,
        CopyResultPanel = 47,
        WeaponImprovePanel = 48,
        ImproveForcePanel = 49,
        VipPanel = 50,
        FixedEquipExchangePanel = 51,
        PetActivityPanel = 52,
        ItemShowPanel = 53,
        ItemJumpPanel = 54,
        WeaponUpPanel = 55,
        RideablePetSkillUpPanel = 56,
        BraveTrialsPanel = 57,
        SlaveDrawPanel = 58,
        KingAttributePanel = 59,
        BattleRankPanel = 60,
        DailyActivePanel = 61,
        WingPanel = 62,
        CrossServerBattleTipsPanel = 63,
        CrossServerRankPanel = 64,
        CrossServerExploitPanel = 65,
        ResourceMakePanel = 66,
        ArenaPreparePanel = 67,
        ArenaInfoPanel = 68,
        ArenaResultPanel = 69,
        /// <summary>
        /// Num is a count, not a panel. A new panel must go before it, and Num must rise by one, or
        /// the values stop being contiguous and Num no longer matches the panel count.
        /// </summary>
        Num = 70,
    }
}
