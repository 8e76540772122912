-- Main menu entries keyed by TMenuType. type: unlock rule (1 level, 2 quest accepted, 3 quest
-- done) with Parameters its value; effect: 1 main bar entry, 30 sub-menu entry. Made-up values.
return {
	[1] = { Name = "Role", PanelType = "CharacterPanel", type = 1, Parameters = 1, effect = 1, icon = 1, sort = 1 },
	[2] = { Name = "Bag", PanelType = "CharacterPanel", type = 1, Parameters = 1, effect = 1, icon = 2, sort = 2 },
	[3] = { Name = "Shop", PanelType = "NPCShopPanel", type = 2, Parameters = 10003, effect = 30, icon = 3, sort = 3 },
	[8] = { Name = "Storage", PanelType = "StoragePanel", type = 1, Parameters = 1, effect = 1, icon = 8, sort = 8 },
	[9] = { Name = "Refine", PanelType = "ImprovePanel", type = 1, Parameters = 1, effect = 1, icon = 9, sort = 9 },
	[12] = { Name = "Resolve", PanelType = "ResExchangePanel", type = 1, Parameters = 1, effect = 1, icon = 12, sort = 12 },
	[34] = { Name = "Weapon", PanelType = "WeaponImprovePanel", type = 1, Parameters = 1, effect = 1, icon = 34, sort = 34 },
	[35] = { Name = "Force", PanelType = "ImproveForcePanel", type = 1, Parameters = 1, effect = 1, icon = 35, sort = 35 },
	[36] = { Name = "Exchange", PanelType = "FixedEquipExchangePanel", type = 1, Parameters = 1, effect = 1, icon = 36, sort = 36 },
	[38] = { Name = "Up Star", PanelType = "ImprovePanel", type = 1, Parameters = 1, effect = 1, icon = 38, sort = 38 },
	[39] = { Name = "Replace", PanelType = "ImprovePanel", type = 1, Parameters = 1, effect = 1, icon = 39, sort = 39 },
	[43] = { Name = "Make", PanelType = "ResourceMakePanel", type = 1, Parameters = 1, effect = 1, icon = 43, sort = 43 },
	[16] = { Name = "Settings", PanelType = "GameSettingPanel", type = 1, Parameters = 1, effect = 1, icon = 16, sort = 16 },
	[17] = { Name = "Quit", PanelType = "", type = 1, Parameters = 1, effect = 1, icon = 17, sort = 17 },
}
