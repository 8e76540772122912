-- Star levels of an equipment slot: the cost of the next star from this level (the server
-- stand-in takes 5 star stones and 100 bound gold a level). Made-up values.
return {
	[0] = { desc = "No Star", progress = 1, bless_max = 100, odd = 1, ratio = 0, cost_item = 5005, cost_num = 0, cost_coin = 0 },
	[1] = { desc = "1 Star", progress = 1, bless_max = 100, odd = 1, ratio = 0.05, cost_item = 5005, cost_num = 5, cost_coin = 100 },
	[2] = { desc = "2 Stars", progress = 1, bless_max = 100, odd = 1, ratio = 0.1, cost_item = 5005, cost_num = 10, cost_coin = 200 },
	[3] = { desc = "3 Stars", progress = 1, bless_max = 100, odd = 1, ratio = 0.15, cost_item = 5005, cost_num = 15, cost_coin = 300 },
}
