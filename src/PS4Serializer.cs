/*
 * Converts objects to and from compact JSON with FullSerializer, sharing one static serializer;
 * the passed Type selects how values are written and which object is rebuilt.
 */
using System;
using FullSerializer;

public static class PS4Serializer
{
    static readonly FullSerializer.fsSerializer _serializer = new FullSerializer.fsSerializer();

    public static string Serialize(Type type, object value)
    {
        fsData data;
        _serializer.TrySerialize(type, value, out data).AssertSuccessWithoutWarnings();
        return FullSerializer.fsJsonPrinter.CompressedJson(data);
    }

    public static object Deserialize(Type type, string serializedState)
    {
        var data = FullSerializer.fsJsonParser.Parse(serializedState);

        object deserialized = null;
        // Failures or warnings abort here instead of returning a partial object.
        _serializer.TryDeserialize(data, type, ref deserialized).AssertSuccessWithoutWarnings();

        return deserialized;
    }
}
