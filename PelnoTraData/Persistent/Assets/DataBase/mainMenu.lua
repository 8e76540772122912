-- Main menu entries keyed by TMenuType. type: unlock rule (1 level, 2 quest accepted, 3 quest
-- done) with Parameters its value; effect: 1 main bar entry, 30 sub-menu entry. Made-up values.
return {
	[1] = { Name = "Bag", PanelType = "BackpackPanel", type = 1, Parameters = 1, effect = 1, icon = 1, sort = 1 },
	[2] = { Name = "Quests", PanelType = "MissionLogPanel", type = 1, Parameters = 1, effect = 1, icon = 2, sort = 2 },
	[3] = { Name = "Shop", PanelType = "NPCShopPanel", type = 2, Parameters = 10003, effect = 30, icon = 3, sort = 3 },
	[4] = { Name = "Mission", PanelType = "MissionLogPanel", type = 1, Parameters = 1, effect = 1, icon = 4, sort = 4 },
	[19] = { Name = "Help", PanelType = "HelpPanel", type = 1, Parameters = 1, effect = 1, icon = 19, sort = 19 },
	[21] = { Name = "Notice", PanelType = "NoticePanel", type = 1, Parameters = 1, effect = 1, icon = 21, sort = 21 },
	[22] = { Name = "Daily", PanelType = "DailyPanel", type = 1, Parameters = 1, effect = 1, icon = 22, sort = 22 },
	[26] = { Name = "Welfare", PanelType = "WelfarePanel", type = 1, Parameters = 1, effect = 1, icon = 26, sort = 26 },
	[29] = { Name = "Achievement", PanelType = "AchievementPanel", type = 1, Parameters = 1, effect = 1, icon = 29, sort = 29 },
	[41] = { Name = "DailyActive", PanelType = "DailyActivePanel", type = 1, Parameters = 1, effect = 1, icon = 41, sort = 41 },
}
