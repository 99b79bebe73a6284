using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A text box pinned next to a viewport point (for example beside the tutorial finger). Open puts
/// it on a canvas at the point, pushed OffsetRadius (viewport units) towards the given side
/// (UnityEngine.UI.Direction: Up, Down, Left, Right; anything else centres it on the point).
/// Subclasses choose the default canvas and the scale.
/// </summary>
public class DescriptionGUIBase<T> : RalroRoSingleton<T> where T : DescriptionGUIBase<T>
{
    public static float OffsetRadius;

    public Text DescriptionText;

    protected Canvas mainCanvas;
    protected Vector2 currentScale = Vector2.one;
    private Direction side;

    protected virtual Canvas MainCanvas
    {
        get
        {
            if (!mainCanvas)
            {
                mainCanvas = OverlayCanvas.DefaultCanvas;
            }
            return mainCanvas;
        }
    }

    protected virtual void CalculateScale(Vector3 viewPort)
    {
        currentScale = Vector2.one;
    }

    public static void Open(Vector2 viewPort, int direction, LanguageKey text, Canvas canvas)
    {
        T gui = Instance;
        gui.side = (Direction)direction;
        gui.cachedTransform.SetParent((canvas != null ? canvas : gui.MainCanvas).transform, false);
        if (gui.DescriptionText != null)
        {
            gui.DescriptionText.text = text != null ? text.Value : string.Empty;
        }
        gui.cachedGameObject.SetActive(true);
        Move(viewPort);
    }

    public static void Close()
    {
        Instance.cachedGameObject.SetActive(false);
    }

    public static void Move(Vector2 viewPort)
    {
        T gui = Instance;
        Vector2 offset = Vector2.zero;
        Vector2 pivot = new Vector2(0.5f, 0.5f);
        switch (gui.side)
        {
            case Direction.Up:
                offset.y = OffsetRadius;
                pivot.y = 0f;
                break;
            case Direction.Down:
                offset.y = -OffsetRadius;
                pivot.y = 1f;
                break;
            case Direction.Left:
                offset.x = -OffsetRadius;
                pivot.x = 1f;
                break;
            case Direction.Right:
                offset.x = OffsetRadius;
                pivot.x = 0f;
                break;
        }
        Vector2 anchor = viewPort + offset;
        RectTransform rt = gui.cachedRectTransform;
        rt.pivot = pivot;
        rt.anchorMin = anchor;
        rt.anchorMax = anchor;
        rt.anchoredPosition = Vector2.zero;
        gui.CalculateScale(anchor);
        rt.localScale = new Vector3(gui.currentScale.x, gui.currentScale.y, 1f);
    }
}
