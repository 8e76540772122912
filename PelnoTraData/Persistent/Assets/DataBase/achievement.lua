-- Achievements (open 0: enabled); one entry a step in goal_kill (kind: 1 entering the world,
-- 2 a quest handed in; param; target) and reward (target, -1 goal_kill's, where show has a [0];
-- points; diamonds); show is the step's text. Made-up values.
return {
	[1] = { type = 1, subtype = 1, name = "First Steps", describe = "Enter the world.", open = 0, show = "Enter the world once.",
		titleid = { 0 }, goal_kill = { {1, 1, 1} }, reward = { {1, 10, 5} } },
	[2] = { type = 1, subtype = 2, name = "Quest Runner", describe = "Hand in 3 quests.", open = 0, show = "Hand in [0] quests.",
		titleid = { 0 }, goal_kill = { {2, 1, 3} }, reward = { {-1, 20, 10} } },
}
