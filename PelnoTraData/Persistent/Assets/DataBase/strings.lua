-- Localized texts, keyed by id (as a string key). Made-up values.
return {
	["1"] = { text = "OK" },
	["2"] = { text = "Cancel" },
	["100"] = { text = "Enter game" },
}
