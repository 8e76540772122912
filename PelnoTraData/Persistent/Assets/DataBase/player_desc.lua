-- Careers offered at character creation. Made-up values.
return {
	[1] = { jobname = "Knight", jobdesc = "Sword and shield.", sex = 1, model_1 = "p_knight_1", model_2 = "p_knight_2", model_3 = "p_knight_3",
		base_model_1 = "p_knight_1", base_model_2 = "p_knight_2", base_model_3 = "p_knight_3", MoveSpeed = 5, baseattack_rate = 1,
		Energy = 100, normalSkill = 101, player_switch = 1, prime_attribute = 1, prime_energy = 100, prime_energy_restore = 5, stamina = 100 },
	[2] = { jobname = "Magician", jobdesc = "Fire and frost.", sex = 2, model_1 = "p_mage_1", model_2 = "p_mage_2", model_3 = "p_mage_3",
		base_model_1 = "p_mage_1", base_model_2 = "p_mage_2", base_model_3 = "p_mage_3", MoveSpeed = 5, baseattack_rate = 1,
		Energy = 100, normalSkill = 201, player_switch = 1, prime_attribute = 2, prime_energy = 100, prime_energy_restore = 5, stamina = 100 },
}
