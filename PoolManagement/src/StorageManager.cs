/*
 * Keeps one in-memory object per type. Each object is loaded lazily from a file under
 * PathHelper.Documents named after the type, and written back through the first registered
 * serializer that accepts the type. Data creates or loads the object, Set replaces it, Save and
 * SaveAll write it, and Clear removes both the entry and the file. Along the way it calls the
 * object's lifecycle hooks (create, rebuild, upgrade, save, invalidate, loaded) where the object
 * implements them, and pausing the application triggers SaveAll.
 */
using System;
using System.Collections.Generic;
using System.IO;
using RalroRo.Helpers;
using UnityEngine;

public static class StorageManager
{
    static Action<bool> aeg;

    /// <summary>
    /// Readable stamp that Save writes into ISyncableObject data. Set, Save&lt;T&gt; and SaveAll
    /// refresh it before writing.
    /// </summary>
    public static string SaveTimeStamp;

    /// <summary>
    /// Holds one instance per type, and every caller of Data for that type shares the same object.
    /// </summary>
    public static readonly Dictionary<Type, object> data = new Dictionary<Type, object>();
    /// <summary>
    /// Caches the lookup result for each type, including null when no serializer accepts it.
    /// </summary>
    public static readonly Dictionary<Type, ISerializer> serializerByType = new Dictionary<Type, ISerializer>();
    static Dictionary<Type, string> TypeToFileName = new Dictionary<Type, string>();

    /// <summary>
    /// Order matters: the first serializer whose IsSerializable accepts a type is used for it, so
    /// Protobuf takes precedence over JSON.
    /// </summary>
    public static ISerializer[] Serializers = new ISerializer[] {
        ProtobufSerializer.Instance,
        JsonSerializer.Instance
    };


    /// <summary>
    /// Runs once at startup to subscribe the pause handler.
    /// </summary>
    [RuntimeInitializeOnLoadMethod]
    static void Init()
    {
        CoroutineHandler.OnApplicationPauseEvent += CoroutineHandler_OnApplicationPauseEvent;
    }

    static void CoroutineHandler_OnApplicationPauseEvent(bool pause)
    {
        // Only going into pause saves; resuming does nothing.
        if (pause)
        {
            Debug.Log("Saving from pause");
            SaveAll();
        }
    }

    public static ISerializer GetSerializerForType(Type t)
    {
        ISerializer serializer = null;
        if (serializerByType.TryGetValue(t, out serializer) == false)
        {
            bool foundSerializer = false;
            for (int i = 0; i < Serializers.Length && !foundSerializer; i++)
            {
                if (Serializers[i].IsSerializable(t))
                {
                    serializer = Serializers[i];
                    foundSerializer = true;
                }
            }
            // Added even when null, so a type with no serializer is not searched again.
            serializerByType.Add(t, serializer);
        }
        return serializer;
    }

	/// <summary>
	/// Finds the serializer whose VersionNumber matches. With no match, the JSON serializer is
	/// returned.
	/// </summary>
	public static ISerializer GetSerializerFromVersion(byte versionNumber)
    {
        for (int i = 0; i < Serializers.Length; i++)
        {
            if (Serializers[i].VersionNumber == versionNumber)
            {
                return Serializers[i];
            }
        }
        // This should never happen since we store the version in the file itself. Unless user mixes file type...
        return JsonSerializer.Instance;
	}

    public static bool HasLocalSave<T>()
    {
        return File.Exists(GetFileName(typeof(T)));
    }

    public static T Data<T>() where T :class, new()
    {
        return (T)Data(typeof(T));
    }

    /// <summary>
    /// The first call for a type loads it from disk or creates it. Later calls return the cached
    /// instance until Clear or ClearAll removes it.
    /// </summary>
    public static object Data(Type type)
    {
        object returnValue;
        if (data.TryGetValue(type, out returnValue) == false)
        {
            returnValue = Load(type);
            data.Add(type, returnValue);
        }

        return returnValue;
    }


    // Must pass in an object value explicityly otherwise generics will fail (void*?)
    public static void Set<T>(T val, bool forceSave = true) where T :class, new()
    {
        Set(typeof(T), val, forceSave);
    }

    /// <summary>
    /// On the first Set for a type, the value is just stored with no callbacks. On later calls, the
    /// old value gets OnInvalidate and the new one gets OnLoaded. With forceSave, the file is
    /// written at once.
    /// </summary>
    public static void Set(Type type, object val, bool forceSave = true)
    {
        SaveTimeStamp = GetReadableTimeStamp;

        if (!data.ContainsKey(type)) {
            data.Add(type, val);
        } else {
            IOnInvalidate invalidated = data[type] as IOnInvalidate;
            if (invalidated != null) {
                invalidated.OnInvalidate();
            }
            data[type] = val;

            IOnLoaded loaded = data[type] as IOnLoaded;
            if (loaded != null) {
                loaded.OnLoaded();
            }
        }

        if (forceSave) {
            Save(type, true);
        }
    }

    // Clears data and deletes the file
    public static void Clear<T>() where T :class, new()
    {
        Clear(typeof(T));
    }

    /// <summary>
    /// Set must run while the entry still exists so the invalidate callback and the save of null
    /// happen. Removing it and deleting the file afterwards makes the next Data call create anew.
    /// </summary>
    public static void Clear(Type type)
    {
        Set(type, null);
        data.Remove(type);
        File.Delete(GetFileName(type));
    }

    static object Load(Type t)
    {
        // TryLoad fills temp through the ref, and when it returns false a fresh instance replaces
        // it. Both paths pass through Rebuild, so new and loaded objects get the same rebuild and
        // upgrade hooks.
        object temp = null;
        if (GetSerializerForType(t).TryLoad(t, ref temp, GetFileName(t)) == false)
        {
            temp = NewClass(t);
        }

        Rebuild(temp);

        return temp;
    }

    public static object NewClass(Type type)
    {
        // Activator.CreateInstance needs a public parameterless constructor and throws otherwise.
        object temp = Activator.CreateInstance(type);

        IOnCreateNew data = temp as IOnCreateNew;
        if (data != null)
        {
            data.OnCreateNew();
        }

        return temp;
    }


    // We have to call this because of Unity serialization deserialization.
    public static void Rebuild(object t)
    {
        IOnReBuild data = t as IOnReBuild;
        if (data != null)
        {
            data.OnReBuild();
        }

        // We also want to upgrade this object if we need to.
        UpgradeClass(t);
    }

    public static void UpgradeClass(object t)
    {
        // Only SyncableObject instances receive OnUpgrade.
        SyncableObject syncData = t as SyncableObject;
        if (syncData != null)
        {
            syncData.OnUpgrade();
        }
    }

    // Clears data but doesn't delete file / Used for logout session
    public static void ClearAll()
    {
        // Invalidates every cached object without saving, then empties the cache. Files stay on
        // disk, so the next Data call reloads them.
        foreach (Type key in data.Keys)
        {
            IOnInvalidate d = data[key] as IOnInvalidate;
            if (d!= null) {
                d.OnInvalidate();
            }
        }

        data.Clear();
    }

    // Local
    public static bool SaveAll()
    {
        // All types saved here share one timestamp. With &=, a failed save marks the result false,
        // but the remaining types are still written. An empty cache returns true without touching
        // the timestamp.
        var keys = data.Keys;

        bool savedAll = true;

        if (keys.Count > 0) {
            SaveTimeStamp = GetReadableTimeStamp;

            foreach (Type key in keys)
            {
                savedAll &= Save(key, true);
            }
        }

        return savedAll;
    }

    public static bool Save<T>(bool cloud = true) where T :class, new()
    {
        SaveTimeStamp = GetReadableTimeStamp;
        // Loads or creates the entry first so Save finds data[t]; a type never accessed before
        // would otherwise make that lookup throw KeyNotFoundException.
        Data<T>();
        return Save(typeof(T), cloud);
    }

    static string GetTimeStamp { get { return DateHelper.GetRealTime(); } }
    static string GetReadableTimeStamp { get { return DateHelper.GetTimeStamp(); } }

    /// <summary>
    /// Steps run in order: stamp the time, let the object prepare with OnSave, then serialize it to
    /// its file. The type must already be present in data.
    /// </summary>
    static bool Save(Type t, bool cloud = true)
    {
        // Inherit from sycnable object.
        ISyncableObject syncData = data[t] as ISyncableObject;
        if (syncData != null)
        {
            syncData.SetTimeStamp(SaveTimeStamp);
        }

        IOnSave o = data[t] as IOnSave;
        if (o != null)
        {
            o.OnSave();
        }

        ISerializer serializer = GetSerializerForType(t);

        bool returnValue = serializer.Save(t, data[t], GetFileName(t));
        return returnValue;
    }
        
    public static string GetFileName(Type t)
    {
        string path;
        if (TypeToFileName.TryGetValue(t, out path) == false)
        {
            // The path is the Documents folder plus the full type name, e.g. a type Game.Profile
            // maps to a file named Game.Profile there. The result is cached per type.
            path = Path.Combine(PathHelper.Documents, t.UnderlyingSystemType.ToString());
            TypeToFileName.Add(t, path);
        }

        return path;
    }

    public static void SaveToCloud(ISerializer serializer, object o, Type t)
    {
    }

}
