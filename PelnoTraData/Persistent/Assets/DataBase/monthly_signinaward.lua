-- Sign-in rewards by month, then by the number of days signed. Made-up values.
local days = {
	[1] = { item1 = 5001, num1 = 2, tpye1 = 0 },
	[3] = { item1 = 5002, num1 = 3, tpye1 = 0 },
}
return { days, days, days, days, days, days, days, days, days, days, days, days }
