using UnityEngine;

/// <summary>
/// Settings and database singleton read from Resources. Instance loads the TextAsset named after
/// the type (Resources/&lt;TypeName&gt;.bytes) and decodes its bytes with Serializer; when the
/// asset is absent, a default T is used.
/// </summary>
public abstract class Loader<T> : ILoader where T : Loader<T>, new()
{
    /// <summary>
    /// Set by the static constructor of the subclass family (ProtoLoader, ByteLoader).
    /// </summary>
    public static ISerializer Serializer;

    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = Load();
            }
            return instance;
        }
    }

    private static T Load()
    {
        // Making the default first also runs the subclass family's static constructor, which sets
        // Serializer.
        T result = new T();
        TextAsset asset = Resources.Load<TextAsset>(typeof(T).Name);
        if (asset == null)
        {
            Debug.Log(typeof(T).Name + " is not in Resources, using defaults.");
            return result;
        }
        if (Serializer == null)
        {
            Debug.LogError("No serializer set for " + typeof(T).Name + ", using defaults.");
            return result;
        }
        return (T)Serializer.DeserializeObject(typeof(T), asset.bytes);
    }

    /// <summary>
    /// True for settings whose values the server may change.
    /// </summary>
    public virtual bool ServerSide
    {
        get { return false; }
    }

    /// <summary>
    /// Data version; subclasses that store one override this.
    /// </summary>
    public virtual int Version { get; set; }
}
