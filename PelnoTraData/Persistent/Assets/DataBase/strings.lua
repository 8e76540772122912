-- Localized texts, keyed by id (as a string key). Made-up values.
return {
	["1"] = { text = "OK" },
	["2"] = { text = "Cancel" },
	["100"] = { text = "Enter game" },
	["530958"] = { text = "Activity reward received." },
	["530890"] = { text = "Sign in" },
	["530892"] = { text = "Signed {0} days this month, {1} to make up" },
	["530894"] = { text = "Signed" },
	["530895"] = { text = "{0} days" },
	["530896"] = { text = "Sign in {0} more days" },
	["530637"] = { text = "This NPC has nothing to say." },
	["GamePanelHUD_9670"] = { text = "Signed in." },
}
