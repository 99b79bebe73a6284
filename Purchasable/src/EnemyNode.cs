using UnityEngine;
using UnityEngine.UI;

public class EnemyNode : BaseBehaviourPoolable
{
    public RuntimeImage Img;
    public RectTransform RTransform;

    /// <summary>
    /// This static is shared by all instances and overwritten on each call.
    /// </summary>
    static Vector2 position = new Vector2(0f, 0.5f), zero = Vector2.zero;

    public void UpdateProgress(float currentProgress)
    {
        // Progress 0 places the node at the right edge (x = 1) and progress 1 at the left; 0.25
        // gives x = 0.75.
        position.x = Mathf.Lerp(1f, 0f, currentProgress);
        RTransform.anchorMin = position;
        RTransform.anchorMax = position;
        RTransform.anchoredPosition = zero;
    }
}
