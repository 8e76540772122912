-- Items for the bag. Made-up values.
return {
	[5001] = { name = "Small Potion", desc = "Restores 100 HP.", txt = "", itemType = 1, level = 1, quality = 1,
		price = 10, maxAmount = 99, iconPath = 5001, useType = 3, useParam1 = 100, useParam2 = 0, useParam3 = 0,
		useParam4 = 0, useMaxCount = 0, usePlayerClass = 0, usefulLife = 0, cdGroup = 1, operate = 1,
		Selljudge = 1, UseJumpPage = 0, UseStraightway = 1, needwar = 0, baozhu = 0, usesound = "" },
	[5002] = { name = "Iron Ore", desc = "Material.", itemType = 2, level = 1, quality = 1, price = 2, maxAmount = 999, iconPath = 5002,
		Relation_UI = { { 24, 0 } } },
	[5004] = { name = "Great Potion", desc = "Restores 1000 HP.", txt = "", itemType = 1, level = 10, quality = 2,
		price = 50, maxAmount = 99, iconPath = 5001, useType = 3, useParam1 = 1000, cdGroup = 1, operate = 1 },
	[5005] = { name = "Star Stone", desc = "Raises an equipment slot's stars.", itemType = 2, level = 1, quality = 2, price = 20, maxAmount = 999, iconPath = 5002 },
	[5006] = { name = "God Shard", desc = "Wakes a god weapon.", itemType = 2, level = 1, quality = 3, price = 100, maxAmount = 99, iconPath = 5002,
		Relation_UI = { { 12, 0 } } },
	[5007] = { name = "Recast Scroll", desc = "Replaces an equipment affix.", itemType = 2, level = 1, quality = 2, price = 30, maxAmount = 99, iconPath = 5002 },
	[5003] = { name = "Horn", desc = "Shout to the whole world.", itemType = 1, level = 1, quality = 2, price = 5, maxAmount = 99, iconPath = 5003 },
	[5008] = { name = "Mine Crystal", desc = "Found in the Old Mine.", itemType = 2, level = 1, quality = 2, price = 10, maxAmount = 99, iconPath = 5002,
		Relation_UI = { { 20, 1002 } } },
}
