using UnityEngine;
using RalroRo.Attributes;
using Debug = UnityEngine.Debug;

/// <summary>
/// T must be the deriving class itself. Otherwise "this as T" in RalroRoAwake yields null and the
/// instance is never set from Awake.
/// </summary>
public class RalroRoSingleton<T> : RalroRoSingletonBehaviour, ISingleton where T : RalroRoSingletonBehaviour
{
    ///<summary>
    /// If set to <c>true</c>, will not instantiate this object in Start(), and call SetActive to set the GameObject
    /// active manually. Useful for managers that execute an action when a loading routine completes.
    ///</summary>
    public bool InactiveOnStart;


    /// <summary>
    /// Assigned to true when OnApplicationQuit() is called by Unity. This helps avoid null reference exceptions when
    /// a singleton is destroyed first by the editor, when the object is used (Get, Trigger, etc) even though it is already been destroyed
    /// </summary>
    public static bool Disposed = false;

    /// <summary>
    /// Reference to the singleton instance of this class
    /// </summary>
    private static T instance;

    /// <summary>
    /// Returns true if an object of this class type that serves as a singleton has been found
    /// </summary>
    public static bool Initialized
    {
        get
        {
            return instance != null;
        }
    }

    /// <summary>
    /// Setups the RalroRoSingleton using different approaches depending on the RalroRoSingletonAttribute assigned to this class
    /// Defaults to create a new gameObject and attaching this component if there is no specific setup
    /// </summary>
    public static T Instance
    {
        get
        {

            //This object is not assigned, proceed with either attachment to an existing object, instantation of a new one
            //or loading from a prefab
            if (instance == null)
            {
                //Retrieve the RalroRoSingletonAttribute
                object[] att = typeof(T).GetCustomAttributes(typeof(RalroRoSingletonAttribute), true);
                RalroRoSingletonAttribute attr = null;
                if (att.Length > 0)
                {
                    // Only the first RalroRoSingletonAttribute found is used.
                    attr = (RalroRoSingletonAttribute)att[0];
                }
                string singletonName = typeof(T).Name;

                //This is a sample implementation from the UnityDocs, which resolves many common mistakes
                //that arise when trying to create Singleton patterns in Unity
                T[] ts = FindObjectsOfType<T>();
                // FindObjectsOfType returns only active objects. The first match is kept, and
                // every other match has its whole GameObject destroyed, not just the component.
                if (ts.Length >= 1)
                {
                    instance = ts[0];

                    for (int i = 1; i < ts.Length; i++)
                    {
                        Destroy(ts[i].gameObject);
                    }

                }
                //If the singleton instance has not been assigned, try to create a new one
                if (instance == null)
                {
                    //If the attribute is not null, then it has been configured
                    if (attr != null)
                    {
                        // The prefab is loaded from Resources by PrefabName, or by the type name
                        // when PrefabName is empty.
                        if (attr.LoadFromPrefab)
                        {

                            instance = ((GameObject)Instantiate(Resources.Load(string.IsNullOrEmpty(attr.PrefabName) ? singletonName : attr.PrefabName))).GetComponent<T>();
                        }
                        else if (!attr.DontCreateNew)
                        {
                            // With DontCreateNew set and LoadFromPrefab off, nothing is created,
                            // and instance stays null when no object was found.
                            instance = new GameObject(singletonName, typeof(T)).GetComponent<T>();
                        }
                    }
                    else
                    {
                        instance = new GameObject(singletonName, typeof(T)).GetComponent<T>();
                    }
                }

                // DontDestroyOnLoad is applied only on this first resolve. It applies to found
                // objects as well as created ones.
                if (attr != null && attr.DontDestroyOnLoad && instance != null)
                {
                    DontDestroyOnLoad(instance.gameObject);
                }
            }
            return instance;
        }
    }

    /// <summary>
    /// Awakes the RalroRo Singleton, setting instance to this object so only one instance exists.
    /// </summary>
    public override void RalroRoAwake()
    {
        base.RalroRoAwake();
        // Every awakened instance overwrites the static reference, so the last one to awake wins,
        // and earlier ones are not destroyed here.
        instance = this as T;
        if (instance != null)
        {
            instance.OnSingletonInitComplete();
        }
    }

    /// <summary>
    /// Activates the gameobject if it was configured to be inactive on Start. For scene based singletons,
    /// this method is usually called after a loading Coroutine has been completed.
    /// </summary>
    public virtual void Start()
    {
        // SetActive also sets Disposed, so an object with InactiveOnStart is reported as Disposed
        // until activated.
        SetActive(!InactiveOnStart);
    }


    /// <summary>
    /// Called when Unity destroys the object on Editor stop or on its own will
    /// If the application is quitting, Disposed is assigned to true so it can be determined that this
    /// object is no longer accessible
    /// </summary>
    public virtual void OnApplicationQuit()
    {
        Disposed = true;
    }

    public virtual void OnApplicationPause(bool paused)
    {
        // Disposed is true while the application is paused and false again on resume.
        Disposed = paused;
    }

    /// <summary>
    /// Sets the gameObject active state to the provided boolean
    /// </summary>
    /// <param name="active">If set to <c>true</c> the object will be instatiated, and will receive Start() calls from Unity.</param>
    public void SetActive(bool active)
    {
        // This goes through Instance, so it acts on the singleton's GameObject even when called on
        // another component of type T.
        Instance.cachedGameObject.SetActive(active);
        Disposed = !active;
    }

    /// <summary>
    /// Called when this class is being disposed, having memory claimed by Unity
    /// </summary>
    public virtual void OnDestroy()
    {
        // After destruction, the next Instance access searches the scene again or creates a new
        // object. A destroyed duplicate leaves the kept instance alone.
        if (instance != this)
            return;
        instance = null;
        Disposed = true;
    }

    /// <summary>
    /// Simply calls the <see cref="Instance"/> property to prevent cleansing of this object
    /// when the Instance is not yet created. This future problem originates from how Unity destroys non rootable
    /// GameObjects that serve as singleton managers.
    /// 
    /// If some manager is required at application start Init should be called at the Awake method; This way
    /// the singleton will be attached to the object as a root element given the gameObject settings in the inspector. 
    /// </summary>
    public static void Init()
    {
        // Forces creation early, so the object exists as a root before Unity cleans up non-root
        // managers.
        if (instance == null)
        {
            instance = Instance;
        }
    }

    /// <summary>
    /// Exclusive editor method. Simply calls the <see cref="Instance"/> property to prevent cleansing of this object
    /// when the Instance is not yet created. This future problem originates from how Unity destroys non rootable
    /// GameObjects that serve as singleton managers.
    ///
    /// If some manager is required at application start Init should be called at the Awake method; This way
    /// the singleton will be attached to the object as a root element given the gameObject settings in the inspector. 
    /// </summary>
    [ContextMenu("Init")]
    public void InitEditor()
    {
        instance = Instance;
    }
}

public class RalroRoSingletonBehaviour : RalroRoBehaviour
{
#region RalroRoSingletonMethods
    /// <summary>
    /// Called from the derived RalroRoAwake, when Instance has been assigned successfully to a single instance
    /// </summary>
    public virtual void OnSingletonInitComplete()
    {
    }
    #endregion
}
