-- Main menu entries keyed by TMenuType. type: unlock rule (1 level, 2 quest accepted, 3 quest
-- done) with Parameters its value; effect: 1 main bar entry, 30 sub-menu entry. Made-up values.
return {
	[1] = { Name = "Bag", PanelType = "BackpackPanel", type = 1, Parameters = 1, effect = 1, icon = 1, sort = 1 },
	[2] = { Name = "Quests", PanelType = "MissionLogPanel", type = 1, Parameters = 1, effect = 1, icon = 2, sort = 2 },
	[3] = { Name = "Friends", PanelType = "FriendsPanel", type = 1, Parameters = 1, effect = 1, icon = 3, sort = 3 },
	[6] = { Name = "Mail", PanelType = "MailPanel", type = 1, Parameters = 1, effect = 1, icon = 6, sort = 6 },
	[10] = { Name = "Team", PanelType = "TeamPanel", type = 1, Parameters = 1, effect = 1, icon = 10, sort = 10 },
	[15] = { Name = "Guild", PanelType = "GuildListPanel", type = 1, Parameters = 1, effect = 1, icon = 15, sort = 15 },
	[23] = { Name = "Ranks", PanelType = "RankPanel", type = 1, Parameters = 1, effect = 1, icon = 23, sort = 23 },
}
