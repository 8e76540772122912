-- Main menu entries keyed by TMenuType. type: unlock rule (1 level, 2 quest accepted, 3 quest
-- done) with Parameters its value; effect: 1 main bar entry, 30 sub-menu entry. Made-up values.
return {
	[1] = { Name = "Bag", PanelType = "BackpackPanel", type = 1, Parameters = 1, effect = 1, icon = 1, sort = 1 },
	[2] = { Name = "Quests", PanelType = "MissionLogPanel", type = 1, Parameters = 1, effect = 1, icon = 2, sort = 2 },
	[3] = { Name = "Shop", PanelType = "NPCShopPanel", type = 2, Parameters = 10003, effect = 30, icon = 3, sort = 3 },
	[16] = { Name = "Settings", PanelType = "GameSettingPanel", type = 1, Parameters = 1, effect = 1, icon = 16, sort = 16 },
	[17] = { Name = "Quit", PanelType = "", type = 1, Parameters = 1, effect = 1, icon = 17, sort = 17 },
}
