-- Battle attributes by AllBattleProp index: desc the name, display the number format (0 plain),
-- Propclass the career (0 all), RolePanelShow 0 to list it on the role's attribute page,
-- sequence the order. Made-up values.
return {
	[1] = { desc = "Max HP", display = 0, Propclass = 0, RolePanelShow = 0, sequence = 1, baseValue = 0, formulaIndex = 0, ownerType = 0, minitips = "" },
	[2] = { desc = "Mana", display = 0, Propclass = 0, RolePanelShow = 0, sequence = 2, baseValue = 0, formulaIndex = 0, ownerType = 0, minitips = "" },
	[3] = { desc = "Attack", display = 0, Propclass = 0, RolePanelShow = 0, sequence = 3, baseValue = 0, formulaIndex = 0, ownerType = 0, minitips = "" },
	[4] = { desc = "Magic", display = 0, Propclass = 0, RolePanelShow = 0, sequence = 4, baseValue = 0, formulaIndex = 0, ownerType = 0, minitips = "" },
}
