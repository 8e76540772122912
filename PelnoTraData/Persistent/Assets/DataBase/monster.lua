-- Monsters. Made-up values.
return {
	[3001] = { Name = "mine_rat", ShowName = "Mine Rat", Level = 2, MaxHP = 120, MaxMana = 0, MonsterType = 1, MonsterSubType = 0,
		MoveSpeed = 3.5, Radius = 0.6, ModelScal = 1, AttackDelay = 1200, Icon = 3001, Animation = 1, PveSpeed = 100,
		Hitaway = 0, DieSoundRate = 50, MonsterDieSound = "", forceshow = 0, multiblood = 1, needrecover = 0, score = 1 },
}
