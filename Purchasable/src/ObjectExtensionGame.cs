using System.Collections;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's GameObject, Transform, Button and Animation helpers.
/// </summary>
public static partial class ObjectExtension
{
    /// <summary>
    /// Puts the object and all its children, active or not, on layer.
    /// </summary>
    public static void SetLayerRecursively(this GameObject gameObject, int layer)
    {
        gameObject.layer = layer;
        foreach (Transform child in gameObject.transform)
        {
            child.gameObject.SetLayerRecursively(layer);
        }
    }

    /// <summary>
    /// The first T on the object or on one of its parents, nearest first, active or not; null
    /// when there is none.
    /// </summary>
    public static T GetComponentInParents<T>(this GameObject gameObject) where T : Component
    {
        for (Transform t = gameObject.transform; t != null; t = t.parent)
        {
            T component = t.GetComponent<T>();
            if (component != null)
            {
                return component;
            }
        }
        return null;
    }

    /// <summary>
    /// Makes a click call method (one without parameters) on target.
    /// </summary>
    public static void SetButtonPersistentListener(this Button button, object target, MethodInfo method)
    {
        button.onClick.AddListener(() => method.Invoke(target, null));
    }

    /// <summary>
    /// Poses the object at the last frame of the named animation without playing it; nothing
    /// happens when there is no such animation.
    /// </summary>
    public static void SampleEnd(this Animation animation, string name)
    {
        AnimationState state = animation[name];
        if (state == null)
        {
            return;
        }
        state.enabled = true;
        state.weight = 1f;
        state.time = state.length;
        animation.Sample();
        state.enabled = false;
    }

    /// <summary>
    /// Coroutine that shakes the transform for duration seconds of unscaled time: count times it
    /// jumps to a random local offset of up to magnitude units, the offsets shrinking to nothing,
    /// then it is put back where it started.
    /// </summary>
    public static IEnumerator Shake(this Transform transform, float duration, int magnitude, int count)
    {
        Vector3 start = transform.localPosition;
        float step = count > 0 ? duration / count : duration;
        for (int i = 0; i < count; i++)
        {
            float strength = magnitude * (1f - (float)i / count);
            transform.localPosition = start + (Vector3)(Random.insideUnitCircle * strength);
            float waited = 0f;
            while (waited < step)
            {
                yield return null;
                waited += Time.unscaledDeltaTime;
            }
        }
        transform.localPosition = start;
    }
}
