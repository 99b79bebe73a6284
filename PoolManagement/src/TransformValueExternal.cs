/*
 * Extension that writes a TransformValue's stored values into a transform's local position,
 * rotation and scale, ignoring any cached target.
 */
using UnityEngine;

public static class TransformValueExternal
{
    public static void SetLocal(this Transform transform, TransformValue tValue)
    {
        transform.localPosition = tValue.Position;
        transform.localRotation = tValue.Rotation;
        transform.localScale = tValue.Scale;
    }
}
