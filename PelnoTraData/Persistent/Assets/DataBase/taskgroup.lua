-- Quest groups (the quest log lists group n at position n - 1; a quest's groupid, an epic
-- quest's epic_task_groupid). Rewards are given when every quest of the group is done. Made-up values.
return {
	[1] = { groupname = "Greenfield", groupmap = "Greenfield Village", groupcontent = "Troubles around the village.",
		reward_item = { {5001, 5} }, reward_equip = { {30005, 0} } },
	[2] = { groupname = "Side Paths", groupmap = "Greenfield Village", groupcontent = "Errands for the villagers." },
	[7] = { groupname = "The Old Seal", groupmap = "Greenfield Village", groupcontent = "What lies under the village?" },
}
