-- Level rewards, keyed by the level that opens them. Made-up values.
return {
	[1] = { item1 = 5001, num1 = 5, tpye1 = 0 },
	[10] = { item1 = 5002, num1 = 5, tpye1 = 0 },
}
