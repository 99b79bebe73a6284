/*
 * Hands out screen-space canvases by sorting order and scaler match mode. It clones an inactive
 * template canvas under the singleton and reuses a clone while it lives. The static list outlives
 * singleton instances and is cleared whenever one finishes initializing.
 */
using RalroRo.Attributes;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RalroRoSingleton(DontDestroyOnLoad = false, LoadFromPrefab = true, PrefabName = "Canvases/ScreenSpaceCanvas")]
public class ScreenSpaceCanvas : RalroRoSingleton<ScreenSpaceCanvas>
{
    public Canvas CanvasPrefab;

    private static System.Collections.Generic.List<CanvasElement> canvases = new System.Collections.Generic.List<CanvasElement>();

    public override void OnSingletonInitComplete()
    {
        base.OnSingletonInitComplete();

        // UI input needs an EventSystem, so a shared one is created when the scene has none.
        EventSystem es = FindObjectOfType<EventSystem>();
        if (es == null)
        {
            RalroRoSingleton<SharedEventSystem>.Init();
        }

        canvases.Clear();
        // The template stays inactive; Get activates each clone explicitly.
        CanvasPrefab.gameObject.SetActive(false);
    }

    private static Canvas defaultCanvas;
    public static Canvas DefaultCanvas
    {
        get
        {
            if (defaultCanvas == null)
            {
                // Uses layer 1000, width-matched; it is created on first use and created again if
                // destroyed.
                defaultCanvas = Get(1000, true);
            }
            return defaultCanvas;
        }
    }

    /// <summary>
    /// Gets a screen space canvas for the layer, width matched like DefaultCanvas.
    /// </summary>
    public static Canvas Get(int layer)
    {
        return Get(layer, true);
    }

    public static Canvas Get(int layer, bool width)
    {
        RalroRoSingleton<ScreenSpaceCanvas>.Init();

        var count = canvases.Count;
        // Walking backwards keeps indices valid across RemoveAt. Pruning destroyed canvases means
        // the search below sees only live entries.
        for (int i = count - 1; i >= 0; i--)
        {
            if (canvases[i] == null || canvases[i].Canvas == null)
            {
                canvases.RemoveAt(i);
            }
        }

        CanvasElement ce;
        if (!canvases.TryGetValue((c) => c.Canvas.sortingOrder == layer && c.IsWidthMatch == width, out ce))
        {
            GameObject go = Instantiate(RalroRoSingleton<ScreenSpaceCanvas>.Instance.CanvasPrefab.gameObject);
            Canvas l = go.GetComponent<Canvas>();
            l.sortingOrder = layer;
            l.transform.SetParent(RalroRoSingleton<ScreenSpaceCanvas>.Instance.transform, true);
            l.gameObject.SetActive(true);
            var scaler = go.GetComponent<CanvasScaler>();
            // A match value of 0 follows width and 1 follows height. Toggling enabled off and on
            // runs the scaler's enable path again so the new setting applies at once.
            scaler.matchWidthOrHeight = width ? 0 : 1;
            scaler.enabled = false;
            scaler.enabled = true;

            ce = new CanvasElement
            {
                Canvas = l,
                IsWidthMatch = width
            };

            canvases.Add(ce);
        }

        return ce.Canvas;
    }
}
