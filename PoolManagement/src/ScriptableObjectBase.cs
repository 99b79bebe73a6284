/*
 * Lazy per-type singleton for ScriptableObjects, loaded or created through ScriptableObjectHelper
 * on the first Instance read.
 */
using UnityEngine;

public class ScriptableObjectBase<T> : ScriptableObject where T : ScriptableObject
{
    private static bool hasInstance;

    protected static T instance;

    public static bool UnityObjectExists
    {
        get { return ScriptableObjectHelper.UnityObjectExists<T>(); }
    }

    public static T Instance
    {
        get
        {
            if (!ScriptableObjectBase<T>.hasInstance)
            {
                // The flag is set before loading, so a null result is kept and never retried. The
                // setter replaces instance without touching the flag.
                ScriptableObjectBase<T>.hasInstance = true;
                ScriptableObjectBase<T>.instance = ScriptableObjectHelper.CreateOrLoadInstance<T>();
            }
            return ScriptableObjectBase<T>.instance;
        }
        set { ScriptableObjectBase<T>.instance = value; }
    }


    /// <summary>
    /// Forces the load early; Instance is read only to run the getter.
    /// </summary>
    public static void Preload()
    {
        if (!ScriptableObjectBase<T>.hasInstance)
        {
            _ = ScriptableObjectBase<T>.Instance;
        }
    }
}
