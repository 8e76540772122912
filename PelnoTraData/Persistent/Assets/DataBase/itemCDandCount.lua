-- Cooldown (ms) of each item cooldown group. Made-up values.
return {
	[1] = { value = 3000 },
}
