/*
 * A bridge object handed to Lua. Scripts log text through MessageFromLua and register a function
 * with BindMessageFunction, which MessageToLua later calls with "Hello".
 */
using UnityEngine;
using System;
using LuaInterface;

public class LuaBinding {

	public LuaFunction boundMessageFunction;

	public void BindMessageFunction(LuaFunction func)
	{
		boundMessageFunction = func;
	}

	//function called by lua
	public void MessageFromLua(String message) {
		Debug.Log(message);
	}

	//function call lua
	public void MessageToLua() {
		// BindMessageFunction must have run first, or boundMessageFunction is still null.
		boundMessageFunction.Call("Hello");
	}
}
