-- Tips shown while a map loads (id 1 is the fallback). Made-up values.
return {
	[1] = { content = "Talk to the villagers to find quests." },
	[2] = { content = "Rest in a town to recover." },
}
