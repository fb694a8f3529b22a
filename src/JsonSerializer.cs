/*
 * Wraps Json.NET conversion; Serialize calls GetType on the value, so null throws.
 */
using System;
using Newtonsoft.Json;

public static class JsonSerializer {
	public static string Serialize(object value)
	{
		return JsonConvert.SerializeObject(Convert.ChangeType(value, value.GetType()));
	}
	public static T Deserialize<T>(string serializedState)
	{
		return JsonConvert.DeserializeObject<T>(serializedState);
	}
}
