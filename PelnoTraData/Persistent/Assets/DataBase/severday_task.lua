-- Seven-day goals (type 1 reaching a level, 2 handing in quests); Relation_UI is the TMenuType
-- (and sub-type) its button opens. Made-up values.
return {
	[1] = { type = 1, show = "Reach level 1", task_num = 1, item1 = 5001, num1 = 3, item2 = 0, num2 = 0, Relation_UI = { 1, 0 } },
	[2] = { type = 2, show = "Hand in 3 quests", task_num = 3, item1 = 5002, num1 = 3, item2 = 0, num2 = 0, Relation_UI = { 4, 0 } },
}
