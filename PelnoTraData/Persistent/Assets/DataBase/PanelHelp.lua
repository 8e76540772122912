-- Help entries by panel name (lower case): help names the help folder shown. Made-up values.
return {
	["missionlogpanel"] = { help = "missions", tesk = "Quests" },
	["welfarepanel"] = { help = "welfare", tesk = "Welfare" },
}
