/*
 * A description popup placed on the world-space canvas. The canvas is fetched once and cached, and
 * the popup's scale is derived from its own rect size.
 */
using RalroRo.Attributes;
using UnityEngine;

[RalroRoSingleton(LoadFromPrefab = true, PrefabName = "DescriptionGUI", DontDestroyOnLoad = false)]
public class DescriptionGUI : DescriptionGUIBase<DescriptionGUI>
{
    protected override Canvas MainCanvas
    {
        get
        {
            if (!mainCanvas)
            {
                mainCanvas = RalroRoSingleton<WorldSpaceCanvasGUI>.Instance.cachedCanvas;
            }

            return mainCanvas;
        }
    }

    protected override void CalculateScale(Vector3 viewPort)
    {
        Rect rect = GetComponent<RectTransform>().rect;
        // The larger reciprocal follows the smaller side: a 200 by 100 rect gives max(0.005, 0.01)
        // = 0.01.
        float scale = Mathf.Max(1f / rect.width, 1f / rect.height);
        currentScale = new Vector2(scale, scale);
        GetComponent<RectTransform>().anchoredPosition3D = viewPort;
    }
}
