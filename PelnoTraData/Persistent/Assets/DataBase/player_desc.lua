-- Careers offered at character creation (ids as Career: 1 Knight .. 5 Mechanic). model lists the
-- equipment shown on the creation model, Equip what a new character wears. Made-up values.
return {
	[1] = { jobname = "Knight", jobdesc = "Sword and shield.", sex = 1, model_1 = "p_knight_1", model_2 = "p_knight_2", model_3 = "p_knight_3",
		base_model_1 = "p_knight_1", base_model_2 = "p_knight_2", base_model_3 = "p_knight_3", MoveSpeed = 5, baseattack_rate = 1,
		Energy = 100, normalSkill = 101, player_switch = 1, prime_attribute = 1, prime_energy = 100, prime_energy_restore = 5, stamina = 100,
		model = { 30001, 30002 }, Equip = { 30001, 30002 } },
	[2] = { jobname = "Magician", jobdesc = "Fire and frost.", sex = 2, model_1 = "p_mage_1", model_2 = "p_mage_2", model_3 = "p_mage_3",
		base_model_1 = "p_mage_1", base_model_2 = "p_mage_2", base_model_3 = "p_mage_3", MoveSpeed = 5, baseattack_rate = 1,
		Energy = 100, normalSkill = 201, player_switch = 1, prime_attribute = 2, prime_energy = 100, prime_energy_restore = 5, stamina = 100,
		model = { 30003, 30004 }, Equip = { 30003, 30004 } },
	[3] = { jobname = "Bravo", jobdesc = "Twin blades.", sex = 1, model_1 = "p_bravo_1", model_2 = "p_bravo_2", model_3 = "p_bravo_3",
		base_model_1 = "p_bravo_1", base_model_2 = "p_bravo_2", base_model_3 = "p_bravo_3", MoveSpeed = 5.5, baseattack_rate = 1,
		Energy = 100, normalSkill = 301, player_switch = 1, prime_attribute = 3, prime_energy = 100, prime_energy_restore = 5, stamina = 100,
		model = {}, Equip = {} },
	[4] = { jobname = "Soul Reaper", jobdesc = "Scythe of shadows.", sex = 2, model_1 = "p_reaper_1", model_2 = "p_reaper_2", model_3 = "p_reaper_3",
		base_model_1 = "p_reaper_1", base_model_2 = "p_reaper_2", base_model_3 = "p_reaper_3", MoveSpeed = 5, baseattack_rate = 1,
		Energy = 100, normalSkill = 401, player_switch = 1, prime_attribute = 4, prime_energy = 100, prime_energy_restore = 5, stamina = 100,
		model = {}, Equip = {} },
	[5] = { jobname = "Mechanic", jobdesc = "Gears and guns.", sex = 1, model_1 = "p_mech_1", model_2 = "p_mech_2", model_3 = "p_mech_3",
		base_model_1 = "p_mech_1", base_model_2 = "p_mech_2", base_model_3 = "p_mech_3", MoveSpeed = 5, baseattack_rate = 1,
		Energy = 100, normalSkill = 501, player_switch = 1, prime_attribute = 5, prime_energy = 100, prime_energy_restore = 5, stamina = 100,
		model = {}, Equip = {} },
}
