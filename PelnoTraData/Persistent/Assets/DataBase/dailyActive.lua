-- Daily activities counted for activity points (10 points each time). JumpId is the TMenuType
-- its button opens. Made-up values.
return {
	[1] = { name = "Hand in quests", sort = 1, Limit = 5, ActiveReward = 10, Itemshow = 5001, JumpId = 4, JumpSonId = 0 },
	[2] = { name = "Enter the world", sort = 2, Limit = 1, ActiveReward = 10, Itemshow = 5002, JumpId = 0, JumpSonId = 0 },
	[3] = { name = "Sign in", sort = 3, Limit = 1, ActiveReward = 10, Itemshow = 5003, JumpId = 26, JumpSonId = 0 },
}
