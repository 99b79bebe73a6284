/*
 * Looks up a ScriptableObject in Resources under the given name, or under the type name when name
 * is null or empty. An asset of another type counts as missing because of the as cast.
 */
using System;
using UnityEngine;

public static class ScriptableObjectHelper
{
    public static bool UnityObjectExists<T>(string name = null) where T : ScriptableObject
    {
        var type = typeof(T);
        string instanceName = string.IsNullOrEmpty(name) ? type.Name : name;
        T so = Resources.Load(instanceName) as T;
        return so != null;
    }

    public static T CreateOrLoadInstance<T>(string name = null) where T : ScriptableObject
    {
        var type = typeof(T);
        string instanceName = string.IsNullOrEmpty(name) ? type.Name : name;
        T so = Resources.Load(instanceName) as T;

        // The fallback is a new in-memory instance that is not saved as an asset, so each call
        // that finds no asset makes another one.
        if (so == null)
        {
            // NOTE: so = Activator.CreateInstance<T>() as T; will throw an exception...
            so = ScriptableObject.CreateInstance(type) as T;

            if (so != null)
            {
                Debug.Log(string.Format("Creating Instance {0} ScriptableObject", instanceName));
            }
        }

        return so;
    }
}
