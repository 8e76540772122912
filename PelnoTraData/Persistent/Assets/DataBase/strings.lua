-- Localized texts, keyed by id (as a string key). Made-up values.
return {
	["1"] = { text = "OK" },
	["2"] = { text = "Cancel" },
	["100"] = { text = "Enter game" },
	-- Social: mail, friends, team, guild.
	["530594"] = { text = "Delete this mail?" },
	["530596"] = { text = "Take the attachment first." },
	["530599"] = { text = "You have new mail." },
	["530055"] = { text = "Friend request sent." },
	["530584"] = { text = "{0} wants to be your friend." },
	["530391"] = { text = " is no longer your friend." },
	["530363"] = { text = "Remove this friend" },
	["531046"] = { text = "{0} invites you to a team." },
	["530489"] = { text = "Enter a guild name." },
	["530446"] = { text = "Making a guild costs {0} gold." },
}
