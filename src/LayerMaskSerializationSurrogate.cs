/*
 * Lets .NET serialization store a Unity LayerMask as its single int value under the key "v" and
 * rebuild it from that value.
 */
using System.Runtime.Serialization;
using UnityEngine;

internal sealed class LayerMaskSerializationSurrogate : ISerializationSurrogate
{
    public void GetObjectData(object obj, SerializationInfo info, StreamingContext context)
    {
        var layerMask = (LayerMask)obj;
        info.AddValue("v", layerMask.value);
    }

    public object SetObjectData(object obj, SerializationInfo info, StreamingContext context, ISurrogateSelector selector)
    {
        // LayerMask is a struct, so the cast gives a copy. The updated copy must be returned for
        // the new value to reach the caller.
        var layerMask = (LayerMask)obj;
        layerMask.value = (int)info.GetValue("v", typeof(int));
        obj = layerMask;
        return obj;
    }
}
