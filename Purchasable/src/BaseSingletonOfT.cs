using UnityEngine;

/// <summary>
/// Singleton for a component that lives in a scene. Unlike RalroRoSingleton it never creates an
/// object: Instance is the component that last awoke, or the first active one found in the scene,
/// or null when the scene holds none (HasInstance). T must be the deriving class itself.
/// </summary>
public class BaseSingleton<T> : BaseBehaviour where T : BaseSingleton<T>
{
    private static T instance;

    public static T Instance
    {
        get
        {
            // Unity's == reports a destroyed component as null, so a singleton from an unloaded
            // scene is looked up again.
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
            }
            return instance;
        }
    }

    public static bool HasInstance
    {
        get { return Instance != null; }
    }

    public override void RalroRoAwake()
    {
        base.RalroRoAwake();
        instance = (T)this;
    }
}
