/*
 * Snapshot of a transform's position, rotation and scale, optionally tied to a live target
 * transform. The static lerps move a given transform from one snapshot toward another. When the
 * destination has a target, they read its current pose, so a moving target can be followed. SetTo
 * jumps straight there.
 */
using UnityEngine;

[System.Serializable]
public struct TransformValue
{   
    public Vector3 Position;
    public Quaternion Rotation;
    public Vector3 Scale;
    /// <summary>
    /// When set, lerps toward this snapshot and SetTo use this transform's current world pose
    /// instead of the stored values.
    /// </summary>
    public Transform cachedTransform;

    public TransformValue(Transform trans, bool local = false)
    {                
        // Scale is localScale in both branches; only position and rotation switch between local
        // and world space.
        if (local) {            
            Position = trans.localPosition;
            Rotation = trans.localRotation;
            Scale = trans.localScale;
            cachedTransform = null;
        } else {            
            Position = trans.position;
            Rotation = trans.rotation;
            Scale = trans.localScale;
            cachedTransform = null;
        }
    }

    // Store another transform. In case we lerp to a another transform (movable target or something)
    public TransformValue(Transform trans, Transform cachedTrans)
    {        
        Position = trans.position;
        Rotation = trans.rotation;
        Scale = trans.localScale;

        cachedTransform = cachedTrans;
    }

    public static void Lerp(TransformValue from, TransformValue to, Transform trans, float t)
    {
        // Unity's bool check on a Transform is false once the object is destroyed, so a lost
        // target falls back to the stored values.
        if (to.cachedTransform) {
            trans.position = Vector3.Lerp(from.Position, to.cachedTransform.position, t);
            trans.rotation = Quaternion.Lerp(from.Rotation, to.cachedTransform.rotation, t);
            trans.localScale = Vector3.Lerp(from.Scale, to.cachedTransform.localScale, t);
        } else {
            // Vector3.Lerp and Quaternion.Lerp clamp t to 0..1, so t beyond 1 holds at the
            // destination.
            trans.position = Vector3.Lerp(from.Position, to.Position, t);
            trans.rotation = Quaternion.Lerp(from.Rotation, to.Rotation, t);
            trans.localScale = Vector3.Lerp(from.Scale, to.Scale, t);
        }
    }

    public static void LerpLocal(Transform from, TransformValue to, float t)
    {
        // Starts from the transform's current local values on each call, so repeating with a fixed
        // t closes a fraction of the gap each time, e.g. t 0.5 halves it. Destination values are
        // applied as local whatever space they were captured in, and the cached target is ignored.
        from.localPosition = Vector3.Lerp(from.localPosition, to.Position, t);
        from.localRotation = Quaternion.Lerp(from.localRotation, to.Rotation, t);
        from.localScale = Vector3.Lerp(from.localScale, to.Scale, t);
    }

    public static void LerpRotation(TransformValue from, TransformValue to, Transform trans, float t)
    {
        if (to.cachedTransform)
        {
            trans.rotation = Quaternion.Lerp(from.Rotation, to.cachedTransform.rotation, t);
        }
        else
        {
            trans.rotation = Quaternion.Lerp(from.Rotation, to.Rotation, t);
        }
    }

    public static void LerpPosition(TransformValue from, TransformValue to, Transform trans, float t)
    {
        if (to.cachedTransform)
        {
            trans.position = Vector3.Lerp(from.Position, to.cachedTransform.position, t);
        }
        else
        {
            trans.position = Vector3.Lerp(from.Position, to.Position, t);
        }
    }

    /// <summary>
    /// Writes world position and rotation, even for a snapshot captured with local true.
    /// </summary>
    public void SetTo(Transform transform)
    {
        if (cachedTransform) {
            transform.position = cachedTransform.position;
            transform.rotation = cachedTransform.rotation;
            transform.localScale = cachedTransform.localScale;
        } else {
            transform.position = Position;
            transform.rotation = Rotation;
            transform.localScale = Scale;
        }
    }

}
