-- Resource make recipes: itemid made from payItem { {item id (money: -WealthType), count} };
-- Occupation the career (0 any). The server stand-in keeps the same recipes. Made-up values.
return {
	[1] = { groupid = 1, groupname = "Potions", Sub_Groupid = 0, type = 1, itemid = 5001, name = "Small Potion", level = 1, openlv = 1,
		ordernum = 1, Quality = 1, Occupation = 0, maxchange = 0, maxchange_day = 0, material_ui = 0, payItem = { {5002, 5} } },
}
