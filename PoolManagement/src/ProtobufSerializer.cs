#define ENABLE_PROTOBUF
using System;
using System.IO;
using System.Reflection;
using ProtoBuf;
using ProtoBuf.Meta;
using RalroRo.Helpers;
using UnityEngine;

public static class ProtobufExtension
{
#if ENABLE_PROTOBUF

    public static byte[] SerializeProtoObject(this TypeModel serializer, object obj)
	{
		using (var ms = new MemoryStream())
		{
			if (serializer != null)
			{
				serializer.Serialize(ms, obj);
			}
			return ms.ToArray();
		}
	}

	public static T DeserializeProtoObject<T>(this TypeModel serializer, byte[] bytes)
	{
		using (var ms = new MemoryStream(bytes))
		{
			return (T)serializer.Deserialize(ms, null, typeof(T));
		}
	}

	public static T DeserializeProtoObject<T>(this TypeModel serializer, byte[] bytes, object obj)
	{
		using (var ms = new MemoryStream(bytes))
		{
			return (T)serializer.Deserialize(ms, obj, typeof(T));
		}
	}

	public static object DeserializeProtoObject(this TypeModel serializer, Type t, byte[] bytes)
	{
		using (var ms = new MemoryStream(bytes))
		{
			return serializer.Deserialize(ms, null, t);
		}
	}

#endif

}

public class ProtobufSerializer : BasicSingleton<ProtobufSerializer>, ISerializer
{
	public const byte Version = 2;

	public byte VersionNumber
	{
		get
		{
			byte result = 2;
			return result;
		}
	}

    public static TypeModel s_Serializer;

    public static TypeModel Serializer
    {
        get
        {
            if (s_Serializer == null)
            {
                var type = AssemblyTypeResolver.ResolveClassByNameEnding("ProtoSerializer");
                if (type != null)
                {
                    s_Serializer = (TypeModel) Activator.CreateInstance(type);
                }
                else
                {
                    s_Serializer = CreateRuntimeModel();
                }
				if (s_Serializer == null)
				{
					Debug.LogError("!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
					Debug.LogError("!!!!!!!!!!!!! ERROR !!!!!!!!!!!!");
					Debug.LogError("!Serializer is not initialized!!");
					Debug.LogError("!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
				}
            }
            return s_Serializer;
        }
        set {  s_Serializer = value; }
    }


    /// <summary>
    /// No generated "*ProtoSerializer" model ships with this build, so protobuf-net's runtime model
    /// does the work. Engine structs used in contracts get their fields listed, and [ProtoMember]
    /// fields declared on a base class without [ProtoContract] (ProxySettingsBase) are added to
    /// each contract that derives from it.
    /// </summary>
    private static TypeModel CreateRuntimeModel()
    {
        RuntimeTypeModel model = RuntimeTypeModel.Default;
        model.Add(typeof(Vector2), false).Add("x", "y");
        model.Add(typeof(Vector3), false).Add("x", "y", "z");
        model.Add(typeof(Vector4), false).Add("x", "y", "z", "w");
        model.Add(typeof(Color), false).Add("r", "g", "b", "a");
        foreach (Type type in typeof(ProtobufSerializer).Assembly.GetTypes())
        {
            if (type.IsGenericTypeDefinition || !type.IsDefined(typeof(ProtoContractAttribute), false))
            {
                continue;
            }
            for (Type baseType = type.BaseType; baseType != null && !baseType.IsDefined(typeof(ProtoContractAttribute), false); baseType = baseType.BaseType)
            {
                foreach (FieldInfo field in baseType.GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                {
                    ProtoMemberAttribute member = (ProtoMemberAttribute)Attribute.GetCustomAttribute(field, typeof(ProtoMemberAttribute));
                    if (member != null)
                    {
                        model[type].Add(member.Tag, field.Name);
                    }
                }
            }
        }
        return model;
    }

    private byte[] LoadFile(Type t, string fileName)
	{
		byte[] result;
		try
		{
			result = (!File.Exists(fileName)) ? null : FileHelper.ReadAllBytes(fileName);
		}
		catch
		{
			Debug.Log("ERROR van a mentésben, új Class létrehozvan.");
			result = null;
		}
		return result;
	}

	public bool Save(Type t, object o, string fileName)
	{
		return FileHelper.TryWriteAllBytes(fileName, (o != null) ? Serializer.SerializeProtoObject(o) : new byte[0]);
	}

	public bool Save(Type t, byte[] serializedData, string fileName)
	{
		return FileHelper.TryWriteAllBytes(fileName, (serializedData != null) ? serializedData : new byte[0]);
	}

	public bool TryLoad(Type t, ref object returnType, string fileName)
	{
		var array = LoadFile(t, fileName);
		if (array != null && array.Length > 1)
		{
			try
			{
				returnType = Serializer.DeserializeProtoObject(t, array);
				return true;
			}
			catch (Exception e)
			{
				Debug.Log ("Error while loading type: " + t + " from: " + fileName + " " + Serializer.PrintIsNull());
				Debug.LogError("Error message: " + e.Message + Environment.NewLine + "StackTrace:" + Environment.NewLine + e.StackTrace + Environment.NewLine + "Source:" + Environment.NewLine + e.Source);
			}
		}
		return false;
	}

	public bool IsSerializable(Type t)
	{
		return Serializer.CanSerialize(t);
	}

	public byte[] SerializeObject(object o)
	{
		return Serializer.SerializeProtoObject(o);
	}

	public object DeserializeObject(Type t, byte[] b)
	{
		return Serializer.DeserializeProtoObject(t, b);
	}

	public T DeserializeObject<T>(byte[] b)
	{
		return Serializer.DeserializeProtoObject<T>(b);
	}

	public object DeepClone(object o)
	{
		return Serializer.DeepClone(o);
	}

	public T DeserializeObject<T>(byte[] b, T defaultValue)
	{
		return Serializer.DeserializeProtoObject<T>(b, defaultValue);
	}
}
