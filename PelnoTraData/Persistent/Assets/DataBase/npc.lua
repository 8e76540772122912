-- NPCs. button_type: one decimal digit a button (1 shop, 2 storage, 4 the daily activity
-- button_para1 names). Made-up values.
return {
	[2001] = { name = "Elder Rowan", title = "Village Elder", refname = "elder", type = 0, mo_type = 10,
		npc_level = 30, npc_head = 1, npcface = 1, ndirection = 180, button_type = 14, button_para1 = 1,
		enter_map = 1001, npc_talk1 = "Welcome, traveller.", npc_talk2 = "", commonTalk = "Safe roads.",
		multiple = 1, ncp_miniicon = 1, npc_minimap = 1, param = "" },
	[2002] = { name = "Mara", title = "Merchant", refname = "shop", type = 2, mo_type = 11,
		npc_level = 20, enter_map = 1001, button_type = 2, button_para1 = 1, npc_talk1 = "Have a look." },
}
