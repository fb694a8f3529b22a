// Stand-in for FullSerializer (fsSerializer, fsData, fsResult, fsJsonParser, fsJsonPrinter): JSON by Newtonsoft.Json,
// over what FullSerializer writes by default: fields (public or [SerializeField]) and auto-properties; "$type" where the
// value's type differs from the declared one.
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace FullSerializer
{
    public class fsData
    {
        internal readonly JToken token;
        internal fsData(JToken token) { this.token = token; }
    }

    public struct fsResult
    {
        readonly string error;
        internal fsResult(string error) { this.error = error; }

        public bool Failed { get { return error != null; } }
        /// <summary>
        /// This stub keeps only errors, so this throws only when the call failed, whereas
        /// FullSerializer's fsResult also throws when warnings were recorded.
        /// </summary>
        public fsResult AssertSuccessWithoutWarnings()
        {
            if (Failed) throw new Exception(error);
            return this;
        }
    }

    public class fsSerializer
    {
        readonly JsonSerializer json = JsonSerializer.Create(new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.Auto,
            ContractResolver = new FieldsResolver(),
        });

        public fsResult TrySerialize(Type storageType, object instance, out fsData data)
        {
            data = null;
            try
            {
                using (var writer = new JTokenWriter())
                {
                    json.Serialize(writer, instance, storageType);
                    data = new fsData(writer.Token);
                }
                return new fsResult();
            }
            catch (Exception e) { return new fsResult(e.Message); }
        }

        public fsResult TryDeserialize(fsData data, Type storageType, ref object result)
        {
            try
            {
                result = data.token.ToObject(storageType, json);
                return new fsResult();
            }
            catch (Exception e) { return new fsResult(e.Message); }
        }

        sealed class FieldsResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
                var members = new List<MemberInfo>();
                for (Type t = objectType; t != null && t != typeof(object); t = t.BaseType)
                    foreach (MemberInfo m in t.GetMembers(flags | BindingFlags.DeclaredOnly))
                        if (m is FieldInfo f ? !f.IsDefined(typeof(NonSerializedAttribute)) && !f.Name.Contains("k__BackingField") && (f.IsPublic || f.IsDefined(typeof(UnityEngine.SerializeField)))
                            : m is PropertyInfo p && p.GetIndexParameters().Length == 0 && p.GetGetMethod() != null && p.CanWrite && t.GetField("<" + p.Name + ">k__BackingField", flags) != null)
                            members.Add(m);
                return members;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                property.Readable = property.Writable = true;
                return property;
            }
        }
    }

    public static class fsJsonParser
    {
        public static fsData Parse(string input) { return new fsData(JToken.Parse(input)); }
    }

    public static class fsJsonPrinter
    {
        public static string CompressedJson(fsData data) { return data.token.ToString(Formatting.None); }
    }
}
