-- VIP levels, keyed by level (-1: no VIP); exp is the reputation (recharged diamonds) a level needs. Made-up values.
return {
	[-1] = { exp = 0, icon = 0, is_effect = 0, show = "", txt = "No VIP", vip_buff_explain = "" },
	[1] = { exp = 60, icon = 1, is_effect = 0, show = "", txt = "VIP 1", vip_buff_explain = "Daily gift pack", reward = { { 5001, 10 } } },
	[2] = { exp = 300, icon = 2, is_effect = 1, show = "", txt = "VIP 2", vip_buff_explain = "Daily gift pack and more", reward = { { 5003, 2 } } },
}
