using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using Newtonsoft.Json.Serialization;
using RalroRo.Helpers;
using UnityEngine;

/// <summary>
/// StorageManager's fallback serializer: UTF-8 JSON through Newtonsoft.Json. It takes the members
/// the engine's serializer would take (public fields, and fields marked [SerializeField] or
/// [JsonSerialize], not [NonSerialized]), properties only when marked [JsonSerialize] or
/// [JsonIgnore(JsonIgnoreWhen.AlwaysSerialize)], and leaves out what the [JsonIgnore] flags name.
/// </summary>
public class JsonSerializer : ISerializer
{
    public const byte Version = 1;

    public static readonly JsonSerializer Instance = new JsonSerializer();

    static readonly Newtonsoft.Json.JsonSerializerSettings Settings = new Newtonsoft.Json.JsonSerializerSettings
    {
        ContractResolver = new MemberResolver(),
        ReferenceLoopHandling = Newtonsoft.Json.ReferenceLoopHandling.Ignore,
        ObjectCreationHandling = Newtonsoft.Json.ObjectCreationHandling.Replace
    };

    public byte VersionNumber
    {
        get { return Version; }
    }

    /// <summary>
    /// Any type can be written as JSON, so this is the last serializer asked.
    /// </summary>
    public bool IsSerializable(Type t)
    {
        return t != null;
    }

    public bool Save(Type t, object o, string fileName)
    {
        return FileHelper.TryWriteAllBytes(fileName, o != null ? SerializeObject(o) : new byte[0]);
    }

    /// <summary>
    /// A missing file, or one of zero or one byte (a saved null), loads nothing and returns false.
    /// </summary>
    public bool TryLoad(Type t, ref object returnType, string fileName)
    {
        try
        {
            if (!File.Exists(fileName))
            {
                return false;
            }
            byte[] bytes = FileHelper.ReadAllBytes(fileName);
            if (bytes.Length <= 1)
            {
                return false;
            }
            object loaded = DeserializeObject(t, bytes);
            if (loaded == null)
            {
                return false;
            }
            returnType = loaded;
            return true;
        }
        catch (Exception e)
        {
            Debug.LogError("Error while loading type: " + t + " from: " + fileName + ": " + e.Message);
            return false;
        }
    }

    public byte[] SerializeObject(object o)
    {
        return Encoding.UTF8.GetBytes(ToJson(o));
    }

    public object DeserializeObject(Type t, byte[] b)
    {
        return FromJson(Encoding.UTF8.GetString(b), t);
    }

    public T DeserializeObject<T>(byte[] b)
    {
        return (T)DeserializeObject(typeof(T), b);
    }

    /// <summary>
    /// Empty data gives defaultValue. Otherwise a default object is filled in from the data and
    /// returned; a value type or null default is replaced by the read value.
    /// </summary>
    public T DeserializeObject<T>(byte[] b, T defaultValue)
    {
        if (b == null || b.Length == 0)
        {
            return defaultValue;
        }
        if (defaultValue != null && !typeof(T).IsValueType)
        {
            Newtonsoft.Json.JsonConvert.PopulateObject(Encoding.UTF8.GetString(b), defaultValue, Settings);
            return defaultValue;
        }
        return DeserializeObject<T>(b);
    }

    public static string ToJson(object o)
    {
        return Newtonsoft.Json.JsonConvert.SerializeObject(o, Settings);
    }

    public static object FromJson(string json, Type t)
    {
        return Newtonsoft.Json.JsonConvert.DeserializeObject(json, t, Settings);
    }

    class MemberResolver : DefaultContractResolver
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        protected override List<MemberInfo> GetSerializableMembers(Type objectType)
        {
            var members = new List<MemberInfo>();
            var names = new HashSet<string>();
            // Most derived first, so a hiding member wins over the one it hides.
            for (Type t = objectType; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(Flags))
                {
                    if (field.IsDefined(typeof(NonSerializedAttribute), false) || field.IsDefined(typeof(CompilerGeneratedAttribute), false) || field.IsInitOnly)
                    {
                        continue;
                    }
                    if ((field.IsPublic || field.IsDefined(typeof(SerializeField), true) || field.IsDefined(typeof(JsonSerializeAttribute), true)) && names.Add(field.Name))
                    {
                        members.Add(field);
                    }
                }
                foreach (PropertyInfo property in t.GetProperties(Flags))
                {
                    if (property.GetIndexParameters().Length > 0 || property.GetMethod == null)
                    {
                        continue;
                    }
                    JsonIgnoreAttribute ignore = property.GetCustomAttribute<JsonIgnoreAttribute>(true);
                    bool always = ignore != null && (ignore.When & JsonIgnoreWhen.AlwaysSerialize) != 0;
                    if ((always || property.IsDefined(typeof(JsonSerializeAttribute), true)) && names.Add(property.Name))
                    {
                        members.Add(property);
                    }
                }
            }
            return members;
        }

        protected override JsonProperty CreateProperty(MemberInfo member, Newtonsoft.Json.MemberSerialization memberSerialization)
        {
            JsonProperty property = base.CreateProperty(member, memberSerialization);
            var field = member as FieldInfo;
            var prop = member as PropertyInfo;
            property.Readable = field != null || prop.GetMethod != null;
            property.Writable = field != null || prop.SetMethod != null;

            JsonIgnoreAttribute ignore = member.GetCustomAttribute<JsonIgnoreAttribute>(true);
            if (ignore != null)
            {
                if ((ignore.When & JsonIgnoreWhen.Serializing) != 0)
                {
                    property.Readable = false;
                }
                if ((ignore.When & (JsonIgnoreWhen.Deserializing | JsonIgnoreWhen.AlwaysSerialize)) != 0)
                {
                    property.Writable = false;
                }
            }
            property.Ignored = !property.Readable && !property.Writable;
            return property;
        }
    }
}
