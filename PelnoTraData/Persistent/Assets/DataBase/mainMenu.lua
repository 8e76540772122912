-- Main menu entries keyed by TMenuType. type: unlock rule (1 level, 2 quest accepted, 3 quest
-- done) with Parameters its value; effect: 1 main bar entry, 30 sub-menu entry. Made-up values.
return {
<<<<<<< HEAD
	[1] = { Name = "Bag", PanelType = "BackpackPanel", type = 1, Parameters = 1, effect = 1, icon = 1, sort = 1 },
	[2] = { Name = "Quests", PanelType = "MissionLogPanel", type = 1, Parameters = 1, effect = 1, icon = 2, sort = 2 },
	[3] = { Name = "Friends", PanelType = "FriendsPanel", type = 1, Parameters = 1, effect = 1, icon = 3, sort = 3 },
	[6] = { Name = "Mail", PanelType = "MailPanel", type = 1, Parameters = 1, effect = 1, icon = 6, sort = 6 },
	[10] = { Name = "Team", PanelType = "TeamPanel", type = 1, Parameters = 1, effect = 1, icon = 10, sort = 10 },
	[15] = { Name = "Guild", PanelType = "GuildListPanel", type = 1, Parameters = 1, effect = 1, icon = 15, sort = 15 },
	[23] = { Name = "Ranks", PanelType = "RankPanel", type = 1, Parameters = 1, effect = 1, icon = 23, sort = 23 },
=======
	[1] = { Name = "Role", PanelType = "CharacterPanel", type = 1, Parameters = 1, effect = 1, icon = 1, sort = 1 },
	[2] = { Name = "Bag", PanelType = "CharacterPanel", type = 1, Parameters = 1, effect = 1, icon = 2, sort = 2 },
	[3] = { Name = "Shop", PanelType = "NPCShopPanel", type = 2, Parameters = 10003, effect = 30, icon = 3, sort = 3 },
	[11] = { Name = "Trade", PanelType = "BussyPanel", type = 1, Parameters = 1, effect = 1, icon = 11, sort = 11 },
	[13] = { Name = "Gems", PanelType = "DiamondPanel", type = 1, Parameters = 1, effect = 1, icon = 13, sort = 13 },
	[24] = { Name = "Mall", PanelType = "ShopPanel", type = 1, Parameters = 1, effect = 1, icon = 24, sort = 24 },
	[30] = { Name = "Recharge Events", PanelType = "RechargeActivityPanel", type = 1, Parameters = 1, effect = 1, icon = 30, sort = 30 },
	[31] = { Name = "Recharge Return", PanelType = "RechargeReturnPanel", type = 1, Parameters = 1, effect = 1, icon = 31, sort = 31 },
	[33] = { Name = "Secret Shop", PanelType = "SecretShop", type = 1, Parameters = 1, effect = 1, icon = 33, sort = 33 },
	[40] = { Name = "Lottery", PanelType = "ForServantsPanel", type = 1, Parameters = 1, effect = 1, icon = 40, sort = 40 },
	[46] = { Name = "Treasure Tower", PanelType = "LotterydrawPanel", type = 1, Parameters = 1, effect = 1, icon = 46, sort = 46 },
	[8] = { Name = "Storage", PanelType = "StoragePanel", type = 1, Parameters = 1, effect = 1, icon = 8, sort = 8 },
	[9] = { Name = "Refine", PanelType = "ImprovePanel", type = 1, Parameters = 1, effect = 1, icon = 9, sort = 9 },
	[12] = { Name = "Resolve", PanelType = "ResExchangePanel", type = 1, Parameters = 1, effect = 1, icon = 12, sort = 12 },
	[34] = { Name = "Weapon", PanelType = "WeaponImprovePanel", type = 1, Parameters = 1, effect = 1, icon = 34, sort = 34 },
	[35] = { Name = "Force", PanelType = "ImproveForcePanel", type = 1, Parameters = 1, effect = 1, icon = 35, sort = 35 },
	[36] = { Name = "Exchange", PanelType = "FixedEquipExchangePanel", type = 1, Parameters = 1, effect = 1, icon = 36, sort = 36 },
	[38] = { Name = "Up Star", PanelType = "ImprovePanel", type = 1, Parameters = 1, effect = 1, icon = 38, sort = 38 },
	[39] = { Name = "Replace", PanelType = "ImprovePanel", type = 1, Parameters = 1, effect = 1, icon = 39, sort = 39 },
	[43] = { Name = "Make", PanelType = "ResourceMakePanel", type = 1, Parameters = 1, effect = 1, icon = 43, sort = 43 },
>>>>>>> main
}
