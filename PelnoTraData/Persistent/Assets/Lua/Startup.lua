-- Run once when the client's Lua starts (UniLuax.LuaStartup).
BattlePropCalculator = BattlePropCalculator or {}

-- A pet's base properties by property id (AllBattleProp) at its level, star and rebirth: the
-- pets carry no base properties of their own, so the table is empty (each reads 0).
function BattlePropCalculator.CalcPetBaseProp(calc, petID, level, star, raw)
	return {}
end
