using UnityEngine;

/// <summary>
/// Keeps a UI element over a world object: every frame after the world has moved, the followed
/// transform's position is projected through the main camera onto the element's canvas.
/// </summary>
public class UIWorldFollower : RalroRoBehaviour
{
    public Transform FollowTransform;

    public void LateUpdate()
    {
        Camera camera = Camera.main;
        if (FollowTransform == null || camera == null)
            return;

        Vector3 screenPoint = camera.WorldToScreenPoint(FollowTransform.position);
        Canvas canvas = GetComponentInParent<Canvas>();
        if (canvas == null || canvas.renderMode == RenderMode.ScreenSpaceOverlay)
        {
            cachedTransform.position = screenPoint;
            return;
        }

        Vector3 worldPoint;
        RectTransform parent = cachedTransform.parent as RectTransform;
        if (parent != null && RectTransformUtility.ScreenPointToWorldPointInRectangle(parent, screenPoint, canvas.worldCamera, out worldPoint))
        {
            cachedTransform.position = worldPoint;
        }
    }
}
