-- Achievements; goal_kill and reward hold one entry a step (reward: kind, item, diamonds).
-- Made-up values.
return {
	[1] = { type = 1, subtype = 1, name = "First Steps", describe = "Enter the world.", open = 1, show = "",
		titleid = { 0 }, goal_kill = { {1, 1, 1} }, reward = { {1, 5001, 5} } },
	[2] = { type = 1, subtype = 2, name = "Quest Runner", describe = "Hand in 3 quests.", open = 1, show = "",
		titleid = { 0 }, goal_kill = { {2, 1, 3} }, reward = { {1, 5002, 10} } },
}
