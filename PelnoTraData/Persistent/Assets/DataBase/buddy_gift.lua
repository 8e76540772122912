-- Partner team gift boxes, keyed by id: the week's team activity that opens each (the last row
-- is the week's top), the gifts for the leader and the mates, the box icon. Made-up values.
return {
	[1] = { active_team = 100, leader_gift = 5001, mate_gift = 5001, pic = 5001 },
	[2] = { active_team = 300, leader_gift = 5004, mate_gift = 5004, pic = 5004 },
}
