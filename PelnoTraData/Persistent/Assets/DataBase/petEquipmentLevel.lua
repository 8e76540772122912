-- Pet equipment levels: the material a piece takes to reach the level ({ item id, count }) and the
-- growth of its properties ({ property id, rate, kind }). Made-up values.
return {
	[1] = { Level = 1, item = {}, PropertyIndex = { { 1, 1, 0 } } },
	[2] = { Level = 2, item = { { 5002, 10 } }, PropertyIndex = { { 1, 2, 0 } } },
	[3] = { Level = 3, item = { { 5008, 99 } }, PropertyIndex = { { 1, 3, 0 } } },
}
