/*
 * Defines the daily limit kinds and a predicate delegate that takes one of them.
 */
using Common;
using Daily;

namespace Daily
{
    /// <summary>
    /// Any method that takes a DailyType and returns bool fits this delegate. The meaning of true
    /// is set by the method passed in.
    /// </summary>
    public delegate bool CheckIsValid(DailyType type);

    /// <summary>
    /// Values 1 to 26 have no gaps. A second block runs from 80 to 84, and a separate guild block
    /// starts at 101.
    /// </summary>
    public enum DailyType
    {
        Undefine			= 0,
        Daily_1				= 1,
        Daily_2				= 2,
        Daily_3				= 3,
        Daily_4				= 4,
        Daily_5				= 5,
        Daily_6				= 6,
        Daily_7				= 7,
        Daily_8				= 8,
        Daily_9				= 9,
        Daily_10			= 10,
        Daily_11			= 11,
        Daily_12			= 12,
        Daily_13			= 13,
        Daily_14			= 14,
        Daily_15			= 15,
        Daily_16			= 16,
        Daily_17			= 17,
        QuastionAndAnswer	= 18,
        WildBoss			= 19,
        Daily_20			= 20,
        DarkLand			= 21,
        GuildBattle			= 22, //公会对决
        CrossServerBattle	= 23, // 跨服战
		GuildResident		= 24, // 公会母巢
		CrossServerArena    = 25,
        NewYearMission      = 26, //新年寻宝副本的限制
		
        EveryDayRecharge	= 80,		// 每日充值奖励次数	
        LadderKingWorshipCount = 81, // 王者膜拜次数
        ChatLabaSendCount = 82,		 // 发言- 讨论冷却-每天免费次数
		PetPVEBuyCount = 83,		// 每日pet pve 购买次数
		PetPVPBuyCount = 84,		// 每日pet pvp 购买次数
        /// <summary>
        /// Count (85) is one past PetPVPBuyCount, not the number of members, because 27 to 79 are
        /// unused.
        /// </summary>
        Count = 85,

		// 公会日常行为
		Daily_guildOne		= 101,	// 任意一个公会任务完成
		Daily_guildMore		= 102,	// 完全部公会任务完成
		/// <summary>
		/// Guild_Count is one past Daily_guildMore and closes the 101-based block the way Count
		/// closes the main one.
		/// </summary>
		Guild_Count			= 103,
    }
}
