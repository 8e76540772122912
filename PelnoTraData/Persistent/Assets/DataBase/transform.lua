-- Transform cards, keyed by card id then level (0: not lit yet): the career (Class), texts, icon
-- (Textures/card/card<Icon>), the fragments a level takes (Fragment: item id, count), its skills
-- and properties. Made-up values.
return {
	[1] = {
		[0] = { Class = 1, Name = "Stone Guard", Des1 = "A guard of living stone.", Des2 = "Hardens the skin.", Icon = 1, Money = 0, CardPoint = 1, CardSkill = {}, Property = {} },
		[1] = { Class = 1, Name = "Stone Guard", Des1 = "A guard of living stone.", Des2 = "Hardens the skin.", Icon = 1, Money = 0, CardPoint = 1, Fragment = { 5002, 5 }, CardSkill = {}, Property = {} },
		[2] = { Class = 1, Name = "Stone Guard", Des1 = "A guard of living stone.", Des2 = "Hardens the skin more.", Icon = 1, Money = 0, CardPoint = 2, Fragment = { 5002, 10 }, CardSkill = {}, Property = {} },
	},
}
