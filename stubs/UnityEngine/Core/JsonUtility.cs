// Stand-in for the Unity engine (UnityEngine.JsonUtility): written from the project's callers.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using UnityEngine.Serialization;

namespace UnityEngine
{
    // Unity's rules: public fields and [SerializeField] private fields of serializable types, no properties,
    // no references to engine objects; ISerializationCallbackReceiver is called around (de)serialization.
    public static class JsonUtility
    {
        sealed class UnityContractResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var levels = new List<List<MemberInfo>>();
                for (var t = objectType; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component)
                     && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
                {
                    var level = new List<MemberInfo>();
                    foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    {
                        if (Engine.IsSerializedField(f) && !typeof(Object).IsAssignableFrom(f.FieldType))
                            level.Add(f);
                    }
                    levels.Insert(0, level);
                }
                var all = new List<MemberInfo>();
                foreach (var level in levels)
                    all.AddRange(level);
                return all;
            }

            protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
            {
                var props = new List<JsonProperty>();
                foreach (var member in GetSerializableMembers(type))
                {
                    var p = CreateProperty(member, memberSerialization);
                    p.PropertyName = member.Name;
                    p.Readable = true;
                    p.Writable = true;
                    props.Add(p);
                    foreach (FormerlySerializedAsAttribute old in member.GetCustomAttributes(typeof(FormerlySerializedAsAttribute), false))
                    {
                        if (props.Exists(x => x.PropertyName == old.oldName))
                            continue;
                        var alias = CreateProperty(member, memberSerialization);
                        alias.PropertyName = old.oldName;
                        alias.Readable = false;
                        alias.Writable = true;
                        props.Add(alias);
                    }
                }
                return props;
            }

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                var contract = base.CreateObjectContract(objectType);
                if (typeof(ISerializationCallbackReceiver).IsAssignableFrom(objectType))
                {
                    contract.OnSerializingCallbacks.Add((o, c) => ((ISerializationCallbackReceiver)o).OnBeforeSerialize());
                    contract.OnDeserializedCallbacks.Add((o, c) => ((ISerializationCallbackReceiver)o).OnAfterDeserialize());
                }
                return contract;
            }

            protected override JsonContract CreateContract(Type objectType)
            {
                // Engine value types (Vector3, Color...) and [Serializable] classes are plain field bags.
                if (!objectType.IsPrimitive && !objectType.IsEnum && objectType != typeof(string) && objectType != typeof(decimal)
                    && !objectType.IsArray && !typeof(System.Collections.IEnumerable).IsAssignableFrom(objectType)
                    && (objectType.IsValueType || objectType.IsClass) && Nullable.GetUnderlyingType(objectType) == null
                    && (objectType.Namespace == null || !objectType.Namespace.StartsWith("System")) && !typeof(JToken).IsAssignableFrom(objectType))
                    return CreateObjectContract(objectType);
                return base.CreateContract(objectType);
            }
        }

        static readonly JsonSerializerSettings s_Settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityContractResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            MissingMemberHandling = MissingMemberHandling.Ignore,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            MetadataPropertyHandling = MetadataPropertyHandling.Ignore,
            TypeNameHandling = TypeNameHandling.None,
            Culture = System.Globalization.CultureInfo.InvariantCulture
        };

        /// <summary>
        /// The only entry point in this stub is internal and takes an already parsed JObject, while
        /// Unity's JsonUtility offers public ToJson, FromJson and FromJsonOverwrite working on
        /// strings.
        /// </summary>
        internal static void Populate(JObject json, object target)
        {
            JsonSerializer.Create(s_Settings).Populate(json.CreateReader(), target);
        }
    }
}
