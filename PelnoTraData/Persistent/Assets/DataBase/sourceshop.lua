-- Resource exchange offers: groupid 0 the exchange panel (type 1: ResExchangeType.Normal), 3 the
-- fixed equipment exchange (by Occupation, the career); payItem { {item id, count} } for one.
-- The server stand-in keeps the same offers. Made-up values.
return {
	[1] = { groupid = 0, groupname = "Materials", Sub_Groupid = 0, type = 1, itemid = 5005, name = "Star Stone", level = 1, openlv = 1,
		ordernum = 1, Quality = 2, Occupation = 0, maxchange = 5, maxchange_day = 5, payItem = { {5002, 5} } },
	[2] = { groupid = 3, groupname = "Equipment", Sub_Groupid = 1, type = 0, itemid = 30003, name = "Oak Wand", level = 1, openlv = 1,
		ordernum = 1, Quality = 1, Occupation = 1, maxchange = 1, maxchange_day = 1, payItem = { {5005, 1} } },
}
