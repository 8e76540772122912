-- Maps: one row per map id. Made-up values.
return {
	[1001] = { name = "Greenfield Village", show_name = "Greenfield", desc = "village", type = 0, subtype = 0,
		res = "map1001", res2 = "map_village_info", music = "bgm_village", ambient = "amb_birds", useminimap = "1001",
		cam_yaw = 45, cam_pitch = 30, cam_yawmove = 0, need_view = 0, finish_time = 0, playerEnter_MinLevel = 1,
		Belongto = 0, pkflag = 0, IsConvey = 1, Opencondition = 0, Sparameter = 0, WorldMapx = 120, WorldMapy = 80,
		drop_show = { {1, 2001} }, monster_element = { monster = {3001}, obj = {} } },
	[1002] = { name = "Old Mine", show_name = "Old Mine", desc = "copy", type = 1, subtype = 0,
		res = "map_mine", res2 = "", music = "bgm_mine", ambient = "", useminimap = "1002",
		cam_yaw = 90, cam_pitch = 35, cam_yawmove = 15, need_view = 0, finish_time = 600, playerEnter_MinLevel = 5,
		Belongto = 0, pkflag = 2, IsConvey = 0, Opencondition = 1, Sparameter = 5, WorldMapx = 200, WorldMapy = 40,
		scheduleConf = { {1, 3001}, {2, 10} } },
	[1003] = { name = "Village Plane", show_name = "Greenfield", desc = "plane", type = 2, subtype = 1,
		res = "map1001", Belongto = 1001, playerEnter_MinLevel = 1 },
}
