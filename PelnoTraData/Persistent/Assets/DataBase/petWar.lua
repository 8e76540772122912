-- Pet PVE stages: chapter and point (stage) within it, the stamina cost, the monsters' power,
-- the reward, and the next stage. Made-up values.
return {
	[1] = { chapter = 1, chapterName = "Meadow", point = 1, cost = 5, monsterpower = 80, exp = 20, money = 50, roundoff = 10, nextid = 2,
		monster = { 3001 }, monstericon = { 3001 }, gift_1 = { 5001 }, dorpid = 0 },
	[2] = { chapter = 1, chapterName = "Meadow", point = 2, cost = 5, monsterpower = 150, exp = 30, money = 80, roundoff = 10, nextid = 0,
		monster = { 3001, 3001 }, monstericon = { 3001, 3001 }, gift_1 = { 5001 }, dorpid = 0 },
}
