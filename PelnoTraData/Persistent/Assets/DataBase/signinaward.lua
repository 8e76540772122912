-- Sign-in rewards by sign type (0 the day's sign-in, 1-7 the seven-day sign-in's days, 8 the
-- phone binding), then by item id. Made-up values.
return {
	[0] = { [5003] = { itemnum = 2, Size = 1, model = "", Angle = { 0, 0, 0 }, PosOffset = { 0, 0, 0 } } },
}
