-- Drops: one row an item of a drop (dropId, here the monster id it falls from); dropType 0 an
-- item (dataId), 1 a drop package; min to max of it. Made-up values.
return {
	[1] = { dropId = 3001, dataId = 5002, dropType = 0, min = 1, max = 1, probability = 10000, isbind = 0, dropclass = 0, dropcontrol = 0 },
}
