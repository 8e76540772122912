-- Help button names by key (lower case), the part of a help folder's name after its number.
-- Made-up values.
return {
	["missions"] = { chinese = "Missions" },
	["quests"] = { chinese = "Quests" },
	["autopath"] = { chinese = "Auto-path" },
	["welfare"] = { chinese = "Welfare" },
	["signin"] = { chinese = "Sign-in" },
}
