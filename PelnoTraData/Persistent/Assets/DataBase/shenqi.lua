-- God weapons by id, then level (0: not yet activated): upitem { {item id, count} } and upgrade
-- { {money type, amount} } reach the level (the server stand-in takes one god shard a level).
-- Made-up values.
return {
	[1] = {
		[0] = { name = "Dawn Blade", txt = "A blade of first light.", skill = 0, Resources = 1 },
		[1] = { name = "Dawn Blade", txt = "A blade of first light.", skill = 0, Resources = 1, upitem = { {5006, 1} }, upgrade = { {2, 0} },
			Paladin = { {1, 20, 0} }, Wizard = { {1, 20, 0} } },
		[2] = { name = "Dawn Blade", txt = "A blade of first light.", skill = 0, Resources = 1, upitem = { {5006, 1} }, upgrade = { {2, 0} },
			Paladin = { {1, 40, 0} }, Wizard = { {1, 40, 0} } },
		[3] = { name = "Dawn Blade", txt = "A blade of first light.", skill = 0, Resources = 1, upitem = { {5006, 1} }, upgrade = { {2, 0} },
			Paladin = { {1, 60, 0} }, Wizard = { {1, 60, 0} } },
	},
}
