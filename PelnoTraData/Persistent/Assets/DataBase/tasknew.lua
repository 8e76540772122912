-- Quests. task_type 0 main, 1 branch; target_type as EnumOfMissTargetType (11 kill, 12 talk);
-- target_para per target kind (talk: {npc}; kill: {monster, count}); cutscene: the file under
-- Assets/Cutscene played on accept (Sequence_mapN_*: on level mapN only). The first quest is
-- TaskNew.beginMissId (10001). reward_num: credit, exp, bound gold, gold (in the order the client
-- names them). Made-up values.
return {
	[10001] = { task_name = "A Word with the Elder", task_content = "Speak to Elder Rowan.", task_type = 0, tasktype = 0,
		groupid = 1, maps = 1001, target_type = 12, target_para = { 2001 }, task_before = 0, task_after = 10002,
		is_pathfinding = 0, show_type1 = 2, show_type2 = 0, reward_num = { 0, 50, 100 }, reward_item = { {5001, 2} } },
	[10002] = { task_name = "Pests in the Mine", task_content = "Defeat 5 mine rats.", task_type = 0, tasktype = 0,
		groupid = 1, maps = 1001, target_type = 11, target_para = { 3001, 5 }, task_before = 10001, task_after = 10003,
		is_pathfinding = 1, cutscene = "Sequence_map1001_rats", reward_num = { 0, 120, 300 }, reward_item = { {5002, 5} }, reward_equip = { {30001, 1}, {30003, 2} } },
	[10003] = { task_name = "Supplies", task_content = "Visit Mara the merchant.", task_type = 0, tasktype = 0,
		groupid = 1, maps = 1001, target_type = 12, target_para = { 2002 }, task_before = 10002, task_after = 0,
		is_pathfinding = 1, reward_num = { 0, 80, 200 }, open_epic_group = "7,10101", show_type1 = 1 },
	[10101] = { task_name = "The Old Seal", task_content = "Ask the elder about the seal.", task_epic_content = "An old tale.",
		task_type = 1, tasktype = 0, groupid = 2, maps = 1001, epic_task_groupid = 7, target_type = 12, target_para = { 2001 } },
}
