using UnityEngine;

/// <summary>
/// Helpers for any object and for GameObjects and Transforms.
/// </summary>
public static partial class ObjectExtension
{
    /// <summary>
    /// "null" or "not null", for log lines; a destroyed engine object counts as null.
    /// </summary>
    public static string PrintIsNull(this object o)
    {
        var unityObject = o as UnityEngine.Object;
        bool isNull = o == null || (unityObject is not null && unityObject == null);
        return isNull ? "null" : "not null";
    }

    /// <summary>
    /// The object's T component, added when it has none.
    /// </summary>
    public static T CastOrGetOrAddComponent<T>(this GameObject gameObject) where T : Component
    {
        T component = gameObject.GetComponent<T>();
        if (component == null)
        {
            component = gameObject.AddComponent<T>();
        }
        return component;
    }

    /// <summary>
    /// False when an enabled CanvasGroup on this object or a parent blocks interaction; a group
    /// that ignores parent groups ends the search.
    /// </summary>
    public static bool IsCanvasGroupInteractable(this Transform transform)
    {
        for (Transform t = transform; t != null; t = t.parent)
        {
            CanvasGroup group = t.GetComponent<CanvasGroup>();
            if (group != null && group.enabled)
            {
                if (!group.interactable)
                {
                    return false;
                }
                if (group.ignoreParentGroups)
                {
                    return true;
                }
            }
        }
        return true;
    }
}
