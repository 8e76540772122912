-- Skills, keyed by skill id. SkillClass: career (1 Knight); SkillType: 1 instant; TargetType 2
-- monsters; Ranger: cast range; SkillCoolDown in ms; DamFactor: damage a hit deals. Made-up values.
return {
	[1101] = { SkillName = "Slash", SkillInfo = "A quick cut at one foe.", SkillIcon = 1101, SkillClass = 1, SkillType = 1,
		BaseLevel = 1, MaxLevel = 3, Aggressivity = 1, TargetSearch = 0, TargetType = 2, Ranger = 30, SkillCoolDown = 3000,
		DamFactor = 50, SkillAction = "attack1" },
	[1102] = { SkillName = "Shield Bash", SkillInfo = "Strikes with the shield.", SkillIcon = 1102, SkillClass = 1, SkillType = 1,
		BaseLevel = 1, MaxLevel = 3, Aggressivity = 1, TargetSearch = 0, TargetType = 2, Ranger = 30, SkillCoolDown = 8000,
		DamFactor = 80, SkillAction = "attack2" },
}
