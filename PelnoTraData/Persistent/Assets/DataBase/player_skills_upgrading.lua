-- Skill levels, keyed by skill id then level: the player level it needs, its text, and the cost of
-- reaching it (currency: {money type, amount}; item: {item id, count}). Made-up values.
return {
	[1101] = {
		[1] = { player_level = 1, describe = "Deals 50 damage.", currency = {}, item = {} },
		[2] = { player_level = 1, describe = "Deals 75 damage.", currency = { { 1, 100 } }, item = {} },
		[3] = { player_level = 1, describe = "Deals 100 damage.", currency = { { 1, 200 } }, item = { { 5008, 1 } } },
	},
	[1102] = {
		[1] = { player_level = 1, describe = "Deals 80 damage.", currency = {}, item = {} },
		[2] = { player_level = 1, describe = "Deals 120 damage.", currency = { { 1, 100 } }, item = { { 5008, 1 } } },
	},
}
