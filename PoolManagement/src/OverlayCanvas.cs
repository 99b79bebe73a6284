using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using RalroRo.Attributes;

/// <summary>
/// The object is loaded from Resources/Canvases/OverlayCanvas and kept across scene loads. All
/// canvases from Get are parented under it.
/// </summary>
[RalroRoSingleton(DontDestroyOnLoad = true, LoadFromPrefab = true, PrefabName = "Canvases/OverlayCanvas")]
public class OverlayCanvas : RalroRoSingleton<OverlayCanvas>
{
    public const int DEFAULT_WIDTH = 1024;
    public const int DEFAULT_HEIGHT = 768;

    public Canvas CanvasPrefab;

    public override void OnSingletonInitComplete()
    {
        base.OnSingletonInitComplete();
        var eventSystem = FindObjectOfType<EventSystem>();
        if (!eventSystem)
        {
            // An EventSystem is created only when none exists, so UI input works on these
            // canvases.
            SharedEventSystem.Init();
        }
        // The static cache is cleared whenever a singleton initializes, so canvases cached for an
        // earlier instance are no longer reused.
        canvases.Clear();

        // The template stays inactive. Clones are activated explicitly after setup.
        CanvasPrefab.gameObject.SetActive(false);
    }

    static Canvas defaultCanvas;

    /// <summary>
    /// Gets the default canvas: Width matched, raycaster enabled, dimentions from DEFAULT_WIDTH and DEFAULT_HEIGHT
    /// </summary>
    /// <value>The default canvas.</value>
    public static Canvas DefaultCanvas
    {
        get
        {
            if (defaultCanvas == null)
            {
                // The default is layer 0, width-matched, with a raycaster, at 1024 x 768.
                defaultCanvas = Get(0, true, true);
            }
            return defaultCanvas;
        }
    }

    static List<CanvasElement> canvases = new List<CanvasElement>();
    /// <summary>
    /// Gets an overlay canvas for the layer with the defaults of DefaultCanvas: width matched, raycaster on.
    /// </summary>
    public static Canvas Get(int layer)
    {
        return Get(layer, true, true);
    }

    /// <summary>
    /// Gets an overlay canvas given a layer, using the default width and height.
    /// This creates and clone a prefab in: Resources/Canvases/OverlayCanvas
    /// The sorting order is set to <field name="layer"/>
    /// </summary>
    /// <param name="width">Width.</param>
    public static Canvas Get(int layer, bool width, bool useRaycaster = true)
    {
        // Here "width" is the width-match flag, not a pixel size.
        return Get(layer, width, useRaycaster,  DEFAULT_WIDTH, DEFAULT_HEIGHT);
    }

    /// <summary>
    /// Gets an overlay canvas given a layer, using the provided width and height.
    /// This creates and clone a prefab in: Resources/Canvases/OverlayCanvas
    /// The sorting order is set to <field name="layer"/>
    /// </summary>
    public static Canvas Get(int layer, bool isWidthMatch, bool useRaycaster, int width, int height)
    {
        RalroRoSingleton<OverlayCanvas>.Init();
        CanvasElement canvas;
        // All five values form the cache key. Equal arguments return the same Canvas instead of
        // cloning a new one.
        if (!canvases.TryGetValue(c => c.Canvas.sortingOrder == layer && c.IsWidthMatch == isWidthMatch && c.UseRaycaster == useRaycaster && c.Width == width && c.Height == height, out canvas))
        {
            var goInstance = Instantiate(RalroRoSingleton<OverlayCanvas>.Instance.CanvasPrefab.gameObject);
            // 5 is Unity's built-in UI layer. It is set on the root object only.
            goInstance.layer = 5;//SetLayerRecursively will not work here.. manually set the layer
            Canvas canvasInstance = goInstance.GetComponent<Canvas>();
            canvasInstance.renderMode = RenderMode.ScreenSpaceOverlay;
            canvasInstance.transform.SetParent(RalroRoSingleton<OverlayCanvas>.Instance.transform, worldPositionStays: true);
            canvasInstance.sortingOrder = layer;
            goInstance.SetActive(true);
            CanvasScaler scaler = goInstance.GetComponent<CanvasScaler>();
            scaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
            scaler.screenMatchMode = CanvasScaler.ScreenMatchMode.MatchWidthOrHeight;
            scaler.referenceResolution = new Vector2(width, height);

            // A value of 0 scales by width, 1 by height. For example, a 2048-pixel-wide screen
            // with a 1024 reference width scales UI by 2.
            scaler.matchWidthOrHeight = isWidthMatch ? 0 : 1;

            if (useRaycaster)
            {
                goInstance.AddComponent<GraphicRaycaster>();
            }
            else if (goInstance.GetComponent<GraphicRaycaster>())
            {
                Destroy(goInstance.GetComponent<GraphicRaycaster>());
            }
            canvasInstance.enabled = false;
            canvasInstance.enabled = true;
            canvas = new CanvasElement() { Canvas = canvasInstance, IsWidthMatch = isWidthMatch, UseRaycaster = useRaycaster, Width = width, Height = height };
            canvases.Add(canvas);
        }

        return canvas.Canvas;
    }
}
