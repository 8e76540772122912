-- Combo (normal attack) skill groups: the skills chained by repeated attacks. Made-up values.
return {
	[101] = { Skill1 = 1011, Skill2 = 1012, Skill3 = 1013 },
	[201] = { Skill1 = 2011, Skill2 = 2012, Skill3 = 0 },
}
