using UnityEngine;

/// <summary>
/// A canvas made by OverlayCanvas or ScreenSpaceCanvas, with the settings it was made for, so an
/// equal request gets the same canvas back.
/// </summary>
public class CanvasElement
{
    public Canvas Canvas;
    public bool IsWidthMatch;
    public bool UseRaycaster;
    public int Width;
    public int Height;
}
