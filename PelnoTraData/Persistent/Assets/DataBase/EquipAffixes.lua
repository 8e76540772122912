-- Equipment affixes by id, then item level: PropType the battle attribute (battlePropInfo.lua),
-- AffixType the kind an affix can be replaced within, EquipClass / EquipType who wears it (0
-- any). The server stand-in replaces one with the other. Made-up values.
return {
	[101] = { [1] = { Name = "Vigour", AffixLevel = 1, AffixType = 1, Conflict = 0, Min = 10, Max1 = 15, Max2 = 20, MulityOrPlus = 0,
		PropType = 1, Weight = 10, EquipClass = { 0 }, EquipType = { 0, 2, 4 } } },
	[102] = { [1] = { Name = "Might", AffixLevel = 1, AffixType = 1, Conflict = 0, Min = 5, Max1 = 8, Max2 = 10, MulityOrPlus = 0,
		PropType = 3, Weight = 10, EquipClass = { 0 }, EquipType = { 0, 2, 4 } } },
}
