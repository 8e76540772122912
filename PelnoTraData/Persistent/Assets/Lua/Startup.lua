-- Run by UniLuax.LuaStartup at boot. DatabaseTool: the Lua side UniLuax.LuaDatabase calls.
DatabaseTool = {}

-- The table that a serialized table's text (a table constructor) makes.
function DatabaseTool.DeserializeTable(text)
	return load("return " .. text)()
end
