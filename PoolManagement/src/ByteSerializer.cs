/*
 * Implements ISerializer file and in-memory operations through a BaseByteSerializer. That
 * serializer is found at first use by reflection, as the class whose name ends in "BSerializer",
 * unless one is assigned beforehand. Save writes the serializer's shared buffer up to its write
 * offset, or an empty file for null. TryLoad reads and deserializes the file, and treats a missing
 * or unreadable file, or one of at most one byte, as failure. Load errors are logged and reported
 * through the return value. The in-memory methods let exceptions pass through.
 */
using System.Linq;
using System;
using RalroRo.Helpers;

public class ByteSerializer : BasicSingleton<ByteSerializer>, ISerializer
{
    public const byte Version = 3;
    public byte VersionNumber
    {
        get
        {
            return Version;
        }
    }

    public static BaseByteSerializer s_Serializer;
    public static BaseByteSerializer Serializer
    {
        get
        {
            // If no matching type is found, the field stays null and the lookup runs again on the
            // next access.
            if(s_Serializer == null)
            {
                Type type = AssemblyTypeResolver.ResolveClassByNameEnding("BSerializer");
                if(type != null)
                {
                    s_Serializer = (BaseByteSerializer)Activator.CreateInstance(type);
                }
            }
            return s_Serializer;
        }
        set
        {
            s_Serializer = value;
        }
    }

    private byte[] LoadFile(Type t, string fileName)
    {
        try
        {
            // A read failure is logged and treated the same as a missing file.
            return System.IO.File.Exists(fileName) ? FileHelper.ReadAllBytes(fileName) : null;
        }
        catch
        {
            UnityEngine.Debug.Log("ERROR van a mentésben, új Class létrehozvan.");
            return null;
        }
    }

    public bool Save(Type t, object o, string fileName)
    {
        if (o != null)
        {
            // Serialize fills the shared static Buffer, so the write must follow immediately,
            // before any other serialization reuses it.
            Serializer.Serialize(o);
            return FileHelper.TryWriteAllBytes(fileName, BaseByteSerializer.Buffer, BaseByteSerializer.WriteOffset);
        }
        else
        {
            return FileHelper.TryWriteAllBytes(fileName, new byte[0]);
        }
    }

    public bool Save(Type t, byte[] serializedData, string fileName)
    {
        return FileHelper.TryWriteAllBytes(fileName, serializedData != null ? serializedData : new byte[0]);
    }

    public bool TryLoad(Type t, ref object returnType, string fileName)
    {
        byte[] b = LoadFile(t, fileName);
        // Files of zero or one byte count as no data, so a file that Save wrote for null loads as
        // false.
        if (b != null && b.Length > 1)
        {
            try
            {
                returnType = Serializer.Deserialize(b, t);
                return true;
            }
            catch (Exception e)
            {
                UnityEngine.Debug.Log("Error while loading type: " + t + " from: " + fileName + " " + Serializer.PrintIsNull());
                UnityEngine.Debug.LogError("Error message: " + e.Message + System.Environment.NewLine + "StackTrace:" + System.Environment.NewLine + e.StackTrace + System.Environment.NewLine + "Source:" + System.Environment.NewLine + e.Source);
                return false;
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
        return Serializer.SerializeReturn(o);
    }

    public object DeserializeObject(Type t, byte[] b)
    {
        return Serializer.Deserialize(b, t);
    }

    public T DeserializeObject<T>(byte[] b)
    {
        return (T)Serializer.Deserialize(b, typeof(T));
    }

    public object DeepClone(object o)
    {
        // Clones by serializing and then deserializing into the runtime type. o cannot be null
        // because GetType is called on it.
        return Serializer.Deserialize(Serializer.SerializeReturn(o), o.GetType());
    }

    public T DeserializeObject<T>(byte[] b, T defaultValue)
    {
        return (T)Serializer.Deserialize(b, typeof(T), defaultValue);
    }
}
