-- Partner team daily tasks, keyed by id: text, times to do, activity given, order. Made-up values.
return {
	[1] = { describe = "Defeat monsters", num = 10, active = 20, sort = 1, useType = 0, useParam1 = 0, useParam2 = 0 },
}
