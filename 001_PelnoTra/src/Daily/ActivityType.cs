namespace Daily
{
    public enum ActivityType
    {
        /// <summary>
        /// Values 1 to 10 are explicit; Count is 11, one past the last activity.
        /// </summary>
        Chaoticbattlefield = 1,//战场
		GuardSkyCity = 2,//护送艾格
		Pad = 3,// 目前给除了护送魔晶之外的所有跑环使用
        GuildPVP = 4,//公会PVP
        WorldWar = 5,//跨服战
        QuastionAndAnswer = 6,//每日问答
        WildEscort = 7,//野外护送
        DarkLand = 8,//黑暗领域
        PetAroundBattle = 9,// 寵物圆桌战
        GuildBattle = 10, //公会对决
        Count = 11
    }

    public enum TDailyCounter
    {
        /// <summary>
        /// Min shares value 1 with EnterCopyMap, so the counter range starts at the first real
        /// counter.
        /// </summary>
        Min = 1,
        EnterCopyMap = 1,
        /// <summary>
        /// From Task through CrosRewardNum each value is one more than the line before, so
        /// inserting a member renumbers every counter after it.
        /// </summary>
        Task,
        UseItem,
        ResourceExchange,
        SignIn,
        Everyday,
        GetRankAward,       // 程序用
        CheckedExtPlugIn,	// 检查了外挂
		LuckyCoin,			// 幸运币 
		LuckyDrawItemNum,	// 抽几率物品的次数
		LuckyDrawbroadcast,	// 几率物品获得event投入次数
		GuildDonate,		// 公会捐赠限制次数
		BuyItemNumber,		// 团购中心购置物品次数
		EnterCopyMap_Vip,// 进入副本次数(vip) 
		HDBattleGetHonor,	// 火炬战场领取荣誉次数
		AddImpresstion,		// 增加印象次数
		AddPraise,			// 点赞次数
		ReportPhoto,		// 提交图片次数
		CollectItemTimes,	// 提交采集物次数
		PhysicalPowerHF,    // 照顾体力活动次数
		MonthCardTimes,		// 惊喜卡牌
		CompanionTask,		// 多人任务次数
		MonthCard,			// 月卡次数
		WarriorTrial,		// 勇士试炼
		MallDaily,         // 限时抢购每日购物次数
		OldRecharge,		// 沧桑金卡
		Ladder1v1,          // 称号第一界面 连胜/ 连败
		HornNum,            // 喇叭计数 28 
        LoopTaskNum,        // 圆环任务计数
        GainReport,         // 母巢产蛋趁热打铁
        AddPraise4Marror,   // 给玩家照片投币次数
        PetPvePurc,         // 宠物PVE购买次数
		Lottery,			// 千里眼 摇奖励
        PetPvpPurc,         // 宠物PVP购买次数
		Answer,
		ChatCount,			// 每天发言币 
		MallDailySend,         // 限时抢购每日赠送场次
		BroadCastKv,        // 世界播报 魔晶石每日红包
		GuildBuff,			// 公会buff每日次数
		GuildHomeTask,		// 公会家园任务次数
		HolidayTask,        // 复活节红包任务获取
        LimitSalesBuy,      // 限时抢售购买次数 
        CrosRewardNum,       //跨服战排行奖励次数限制
        /// <summary>
        /// Recharge jumps to 80, leaving a gap after the implicit run of counters.
        /// </summary>
        Recharge = 80,         // 充值相关
        GuildExpeditionEveryDayReward = 81,	// 公会远征每日奖励领取标记
        LotteryForTowerID = 82,// 塔防副本 发奖励 10个一组
        /// <summary>
        /// Max equals 82, the same value as LotteryForTowerID, and marks the top of the range.
        /// </summary>
        Max = 82,           // 最大区间 不使用 82
    }
}
