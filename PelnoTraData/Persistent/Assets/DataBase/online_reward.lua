-- Online rewards; time is the minutes online that open them. Made-up values.
return {
	[1] = { time = 5, item1 = 5001, num1 = 1, tpye1 = 0 },
	[2] = { time = 30, item1 = 5002, num1 = 2, tpye1 = 0 },
}
