-- Main menu entries keyed by TMenuType. type: unlock rule (1 level, 2 quest accepted, 3 quest
-- done) with Parameters its value; effect: 1 main bar entry, 30 sub-menu entry. Made-up values.
return {
	[1] = { Name = "Bag", PanelType = "BackpackPanel", type = 1, Parameters = 1, effect = 1, icon = 1, sort = 1 },
	[2] = { Name = "Quests", PanelType = "MissionLogPanel", type = 1, Parameters = 1, effect = 1, icon = 2, sort = 2 },
	[3] = { Name = "Shop", PanelType = "NPCShopPanel", type = 2, Parameters = 10003, effect = 30, icon = 3, sort = 3 },
	[5] = { Name = "Mount", PanelType = "MAndPPanel", type = 1, Parameters = 1, effect = 1, icon = 5, sort = 5 },
	[7] = { Name = "Skills", PanelType = "SkillPanel", type = 1, Parameters = 1, effect = 1, icon = 7, sort = 7 },
	[14] = { Name = "Pet", PanelType = "MAndPPanel", type = 1, Parameters = 1, effect = 1, icon = 14, sort = 14 },
	[18] = { Name = "Transform", PanelType = "TransformNewPanel", type = 1, Parameters = 1, effect = 1, icon = 18, sort = 18 },
	[20] = { Name = "Copies", PanelType = "CopyPanel", type = 1, Parameters = 1, effect = 1, icon = 20, sort = 20 },
	[28] = { Name = "Partner", PanelType = "PartnerPanel", type = 1, Parameters = 1, effect = 1, icon = 28, sort = 28 },
	[32] = { Name = "Pet Equipment", PanelType = "MAndPPanel", type = 1, Parameters = 1, effect = 1, icon = 32, sort = 32 },
	[37] = { Name = "Pet PVE", PanelType = "PetActivityPanel", type = 1, Parameters = 1, effect = 1, icon = 37, sort = 37 },
	[42] = { Name = "Wing", PanelType = "WingPanel", type = 1, Parameters = 1, effect = 1, icon = 42, sort = 42 },
	[46] = { Name = "Treasure Tower", PanelType = "LotterydrawPanel", type = 1, Parameters = 1, effect = 1, icon = 46, sort = 46 },
}
