-- One-line NPC boxes shown on quest hand-in, grouped by groupid (a quest's show_type1). head 0 is
-- the player, a negative head an NPC; showname_1 "0" is the player's name. Made-up values.
return {
	[1] = { groupid = 1, head = 2002, emotion = 0, showname_1 = "Mara", content = "Fresh supplies, just in!", show_wait = 2000, show_talk = "" },
	[2] = { groupid = 1, head = 0, emotion = 1, showname_1 = "0", content = "I'll take a look.", show_wait = 1500, show_talk = "" },
	[3] = { groupid = 2, head = 2001, emotion = 0, showname_1 = "Elder Rowan", content = "Well met. Take these potions for the road.", show_wait = 2000, show_talk = "" },
}
