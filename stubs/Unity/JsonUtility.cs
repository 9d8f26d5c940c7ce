// Stand-in for Unity's UnityEngine.JsonUtility, written for this project: not Unity's code.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    // Unity's rules through Newtonsoft.Json: public and [SerializeField] fields only (no properties, no
    // dictionaries, nested classes only when [Serializable]); lists are replaced, not appended to.
    public static class JsonUtility
    {
        private static readonly JsonSerializerSettings s_Settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldsOnly(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            Formatting = Formatting.None,
        };

        public static string ToJson(object obj) => obj == null ? "" : JsonConvert.SerializeObject(obj, s_Settings);

        /// <summary>
        /// No check on T here, whereas Unity throws ArgumentException when T derives from
        /// MonoBehaviour or ScriptableObject.
        /// </summary>
        public static T FromJson<T>(string json) => string.IsNullOrWhiteSpace(json) ? default : (T)Parse(() => JsonConvert.DeserializeObject(json, typeof(T), s_Settings));

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrWhiteSpace(json)) return;
            Parse(() => { JsonConvert.PopulateObject(json, objectToOverwrite, s_Settings); return null; });
        }

        // Unity throws ArgumentException on text that is not JSON.
        private static object Parse(Func<object> parse)
        {
            try { return parse(); }
            catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message, e); }
        }

        private sealed class FieldsOnly : DefaultContractResolver
        {
            /// <summary>
            /// Fields whose type derives from Object are skipped both ways here, whereas Unity
            /// writes such a reference as its instance ID.
            /// </summary>
            protected override List<MemberInfo> GetSerializableMembers(Type objectType) =>
                SerializedFields.AllFields(objectType)
                    .Where(f => SerializedFields.IsSerialized(f) && !typeof(Object).IsAssignableFrom(f.FieldType))
                    .GroupBy(f => f.DeclaringType)
                    .Reverse()
                    .SelectMany(fields => fields)
                    .Cast<MemberInfo>()
                    .ToList();

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                property.Readable = true;
                property.Writable = true;
                return property;
            }
        }
    }
}
