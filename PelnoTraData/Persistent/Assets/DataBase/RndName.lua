-- Random name slots offered at character creation. Made-up values.
return {
	[1] = { },
	[2] = { },
	[3] = { },
}
