// Stand-in for the Unity engine (UnityEngine.JsonUtility, PlayerPrefs): written from the project's callers.
using System;
using System.Collections.Generic;
using System.IO;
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

        public static string ToJson(object obj)
        {
            return ToJson(obj, false);
        }

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null)
                return "";
            return JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, s_Settings);
        }

        public static T FromJson<T>(string json)
        {
            var o = FromJson(json, typeof(T));
            return o == null ? default(T) : (T)o;
        }

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json))
                return null;
            if (typeof(Object).IsAssignableFrom(type))
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            return JsonConvert.DeserializeObject(json, type, s_Settings);
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json) || objectToOverwrite == null)
                return;
            JsonConvert.PopulateObject(json, objectToOverwrite, s_Settings);
        }

        internal static void Populate(JObject json, object target)
        {
            JsonSerializer.Create(s_Settings).Populate(json.CreateReader(), target);
        }
    }

    // Kept in playerprefs.json under Application.persistentDataPath; written by Save() and on quit.
    public static class PlayerPrefs
    {
        static Dictionary<string, object> s_Values;
        static string s_File;

        static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); }
        }

        static Dictionary<string, object> Values
        {
            get
            {
                var file = FilePath;
                if (s_Values != null && s_File == file)
                    return s_Values;
                s_File = file;
                s_Values = new Dictionary<string, object>();
                if (File.Exists(file))
                {
                    try
                    {
                        foreach (var p in JObject.Parse(File.ReadAllText(file)).Properties())
                        {
                            if (p.Value.Type == JTokenType.Integer)
                                s_Values[p.Name] = (int)p.Value;
                            else if (p.Value.Type == JTokenType.Float)
                                s_Values[p.Name] = (float)p.Value;
                            else
                                s_Values[p.Name] = (string)p.Value;
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.LogWarning("PlayerPrefs: could not read " + file + ": " + e.Message);
                    }
                }
                return s_Values;
            }
        }

        public static void SetInt(string key, int value) { Values[key] = value; }
        public static void SetFloat(string key, float value) { Values[key] = value; }
        public static void SetString(string key, string value) { Values[key] = value ?? ""; }

        public static int GetInt(string key, int defaultValue = 0)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is int i ? i : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is float f ? f : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            object v;
            return Values.TryGetValue(key, out v) && v is string s ? s : defaultValue;
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            Values.Remove(key);
        }

        public static void DeleteAll()
        {
            Values.Clear();
        }

        public static void Save()
        {
            if (s_Values == null)
                return;
            var obj = new JObject();
            foreach (var pair in s_Values)
                obj[pair.Key] = JToken.FromObject(pair.Value);
            File.WriteAllText(FilePath, obj.ToString());
        }

        // Drops what is in memory (Player.Reset); the file is read again on next use.
        internal static void Forget()
        {
            s_Values = null;
            s_File = null;
        }
    }
}
