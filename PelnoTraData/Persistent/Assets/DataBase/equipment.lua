-- Equipment (ids above 30000). Type is EquipmentDefine.EquipmentType (0 weapon, 2 breastplate),
-- Class the career that wears it (0 any). Made-up values.
return {
	[30001] = { Name = "Training Sword", Explain = "A blunt blade.", Description = "", Icon = 30001, Model = "e_sword_01",
		Type = 0, SubType = 1, Class = 1, EquipLevel = 1, ItemLevel = 1, QualityType = 1, PropType1 = 1, Min1 = 12,
		Skill1 = 0, Skill2 = 0, AtkDelay = 800, battlepower_add = 1, propsCount = { 1 }, Relation_UI = { {3, 1} } },
	[30002] = { Name = "Leather Vest", Explain = "Light armour.", Icon = 30002, Model = "e_vest_01",
		Type = 2, SubType = 0, Class = 1, EquipLevel = 1, ItemLevel = 1, QualityType = 1, PropType1 = 2, Min1 = 8, battlepower_add = 1,
		enchantitem1 = { 5007, 1 }, enchantitem2 = { 5007, 0 } },
	[30003] = { Name = "Oak Wand", Explain = "Hums faintly.", Icon = 30003, Model = "e_wand_01",
		Type = 0, SubType = 2, Class = 2, EquipLevel = 1, ItemLevel = 1, QualityType = 2, PropType1 = 3, Min1 = 14, AtkDelay = 1000, battlepower_add = 1 },
	[30004] = { Name = "Cloth Robe", Explain = "Woven with runes.", Icon = 30004, Model = "e_robe_01",
		Type = 2, SubType = 0, Class = 2, EquipLevel = 1, ItemLevel = 1, QualityType = 1, PropType1 = 2, Min1 = 5, battlepower_add = 1 },
	[30005] = { Name = "Iron Ring", Explain = "Fits any hand.", Icon = 30005, Model = "",
		Type = 4, SubType = 0, Class = 0, EquipLevel = 5, ItemLevel = 5, QualityType = 2, TierBonusID = 1, PropType1 = 4, Min1 = 20, battlepower_add = 1.2 },
}
