-- NPC dialogs (half-body images), grouped by groupid (a quest's show_type2). side 0 left, 1
-- right; name "0" is the player's name. Made-up values.
return {
	[1] = { groupid = 1, head = 2001, emotion = 0, side = 0, name = "Elder Rowan", content = "The seal is older than the village." },
	[2] = { groupid = 1, head = 0, emotion = 1, side = 1, name = "0", content = "Then it must be kept." },
}
