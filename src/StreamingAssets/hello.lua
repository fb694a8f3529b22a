-- Run by LuaManager with its LuaBinding as luabinding: reports through MessageFromLua, and binds the function that
-- MessageToLua calls, which reports what it was given.
luabinding:MessageFromLua("Lua file loaded")

luabinding:BindMessageFunction(function(message)
    luabinding:MessageFromLua("Lua got: " .. message)
end)
