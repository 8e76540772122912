-- Refine levels of an equipment slot: materialcost { {item id, count} } to reach the level (the
-- server stand-in takes 10 iron ore a level). Made-up values.
return {
	[1] = { vfxLv = 0, materialcost = { {5002, 10} } },
	[2] = { vfxLv = 0, materialcost = { {5002, 10} } },
	[3] = { vfxLv = 1, materialcost = { {5002, 10} } },
}
