-- Localized texts, keyed by id (as a string key). Made-up values.
return {
	["1"] = { text = "OK" },
	["2"] = { text = "Cancel" },
	["100"] = { text = "Enter game" },
	["88712"] = { text = "Not enough diamonds. Recharge now?" },
	["122491"] = { text = "Buy {0} x{1}?" },
	["531022"] = { text = "Choose an item to sell first." },
	["531023"] = { text = "Enter a price first." },
	["531102"] = { text = "Recharge {0} diamonds" },
	["531105"] = { text = "This tier needs more recharged diamonds. Recharge now?" },
	["531304"] = { text = "{1}, you recharged {0} diamonds before the launch: take them back now." },
	["531061"] = { text = "Recharge {0} more diamonds for the next VIP level" },
	["531062"] = { text = "Privileges:" },
}
