-- Ready-made chat sentences. Made-up values.
return {
	[1] = { sentence = "Hello!" },
	[2] = { sentence = "Looking for a group." },
	[3] = { sentence = "Thanks!" },
}
