-- Daily activities keyed by DailyType: num entries a day, from level; ispvp 0 on the PVE page;
-- openconditions is the unlock rule (1 level) with parameter its value; mapid: { level, map } pairs
-- (level -1: any). Made-up values.
return {
	[1] = { name = "Old Mine", txt = "Clear the old mine of rats.", sort = 1, stars = 3, ispvp = 0, level = 1, num = 3,
		openconditions = 1, parameter = 1, npcid = 2001, lookup_mapid = 1002, mapid = { {-1, 1002} }, coordinate = { 0, 0 } },
	[3] = { name = "Village Patrol", txt = "Walk the village and greet the elder.", sort = 2, stars = 2, ispvp = 0, level = 1, num = 2,
		openconditions = 1, parameter = 1, npcid = 2001, lookup_mapid = 1001, mapid = { 1001 }, coordinate = { 12, 8 } },
	[16] = { name = "Arena", txt = "Challenge the players ranked above you.", sort = 3, stars = 0, ispvp = 1, level = 1, num = 5,
		openconditions = 1, parameter = 1, npcid = 0, lookup_mapid = 1001, mapid = { 1001 }, coordinate = { 0, 0 } },
	[25] = { name = "Cross-Server Arena", txt = "Fight players of other servers.", sort = 4, stars = 0, ispvp = 1, level = 1, num = 5,
		openconditions = 1, parameter = 1, npcid = 0, lookup_mapid = 1001, mapid = { 1001 }, coordinate = { 0, 0 } },
}
