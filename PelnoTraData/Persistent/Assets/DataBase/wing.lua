-- Wing levels: exp to the next level (-1 at the top), the gold a feather costs, the model, the
-- number shown, the feathers it takes (item ids), its skills and properties. Made-up values.
return {
	[1] = { exp = 100, cast_money = 10, model = 1, shownumber = 1, useItem = { 5002 }, skillIds = {}, addProperty = {} },
	[2] = { exp = 200, cast_money = 20, model = 1, shownumber = 2, useItem = { 5002 }, skillIds = {}, addProperty = {} },
	[3] = { exp = -1, cast_money = 0, model = 2, shownumber = 3, useItem = { 5002 }, skillIds = {}, addProperty = {} },
}
