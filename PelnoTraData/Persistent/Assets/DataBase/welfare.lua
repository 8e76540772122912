-- Welfare entries keyed by WelfareType: openconditions is the unlock rule (1 level) with
-- parameter its value. Made-up values.
return {
	[1] = { name = "Daily sign-in", sort = 1, stars = 1, openconditions = 1, parameter = 1 },
	[10] = { name = "Online reward", sort = 2, stars = 0, openconditions = 1, parameter = 1 },
	[11] = { name = "Level reward", sort = 3, stars = 0, openconditions = 1, parameter = 1 },
	[12] = { name = "Seven-day goals", sort = 4, stars = 0, openconditions = 1, parameter = 1 },
}
