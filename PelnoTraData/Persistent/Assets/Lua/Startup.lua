-- Run by UniLuax.LuaStartup at boot. DatabaseTool: the Lua side UniLuax.LuaDatabase calls.
DatabaseTool = {}

-- The table that a serialized table's text (a table constructor) makes.
function DatabaseTool.DeserializeTable(text)
	return load("return " .. text)()
end

-- BattlePropCalculator (Game.RolePropCalculator): a pet's base properties by property id
-- (AllBattleProp) at its level, star and rebirth; the pets carry none of their own, so each reads 0.
BattlePropCalculator = {}

function BattlePropCalculator.CalcPetBaseProp(calc, petID, level, star, raw)
	return {}
end
