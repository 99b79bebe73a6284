/*
 * Packs sprite textures from bundle objects into one shared render texture at runtime and tells UI
 * elements which rectangle of it holds their image. GetTexture queues requests keyed by bundle key
 * plus material name. PerformUpdate, hooked to Canvas.willRenderCanvases, reserves a slot for each
 * queued request in the AtlasNode tree and then starts asynchronous texture loads into those
 * slots. When a request does not fit, IncreaseAtlasSize rebuilds the tree at a larger size, copies
 * already loaded images from the old texture and reloads the rest. Init resets all of this at
 * startup and before each level load.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;


public static class RuntimeAtlas
{
    /// <summary>
    /// Initial width and height of the atlas texture in pixels; Init resets Size to this value.
    /// </summary>
    private const int StartAtlasSize = 2048;

    /// <summary>
    /// A pooled temporary texture that Init and IncreaseAtlasSize replace, releasing the previous
    /// one each time.
    /// </summary>
    [NonSerialized]
    public static RenderTexture renderTexture;

    [NonSerialized]
    static Material m_copyMaterial;

    /// <summary>
    /// Built on first access from a shader found by name, then cached and reused.
    /// </summary>
    static public Material copyMaterial
    {
        get
        {
            if (m_copyMaterial == null)
            {
                m_copyMaterial = new Material(Shader.Find("RalroRo/RuntimeAtlasBuildImage"));
            }
            return m_copyMaterial;
        }
    }

    [NonSerialized]
    static Material m_renderTexturecopyMaterial;

    public static Material renderTexturecopyMaterial
    {
        get
        {
            if (m_renderTexturecopyMaterial== null)
            {
                m_renderTexturecopyMaterial = new Material(Shader.Find("RalroRo/RuntimeAtlasCopy"));
            }
            return m_renderTexturecopyMaterial;
        }
    }

    /// <summary>
    /// Entries that own a slot in the current tree, keyed by bundle key plus material name;
    /// recreated on Init and cleared and refilled on each resize.
    /// </summary>
    [NonSerialized]
    static Dictionary<string, AtlasNode> NodeDictionary = new Dictionary<string, AtlasNode>();

    /// <summary>
    /// Requests waiting for the next PerformUpdate, under the same keys; one entry collects every
    /// element asking for that key.
    /// </summary>
    [NonSerialized]
    static Dictionary<string, AtlasNode> RequestedTextures = new Dictionary<string, AtlasNode>();

    static public AtlasNode root;

    /// <summary>
    /// Serves both as the side of the first packing region after Init and as the growth step for
    /// each failed repack attempt.
    /// </summary>
    static public int SizeStep = 300;

    [NonSerialized]
    static Vector2 size;

    static readonly float DownSampling = 1f;

    static public AtlasNode WhiteObj;

    // Full rect using normalised coordinates.
    static public Rect FullRect = new Rect(0f, 0f, 1f, 1f);

    public static Vector2 Size
    {
        get
        {
            return size;
        }
    }

    /// <summary>
    /// Runs Init when the class is first used and again before each level load through the
    /// GameManager event.
    /// </summary>
    static RuntimeAtlas()
    {
        Debug.Log("InitAtlas");

        Init();
        GameManager.OnBeforeLevelLoaded += GameManager_OnBeforeLevelLoaded;
    }

    static void GameManager_OnBeforeLevelLoaded()
    {
        Debug.Log("GameManager_OnBeforeLevelLoaded");
        Init();
    }

    static void CoroutineHandler_OnApplicationQuitEvent()
    {
        Init();
    }


    static void Init()
    {
        // Removing before adding keeps PerformUpdate subscribed exactly once, however often Init
        // runs.
        UnityEngine.Canvas.willRenderCanvases -= PerformUpdate;
        UnityEngine.Canvas.willRenderCanvases += PerformUpdate;
        size = new Vector2(StartAtlasSize, StartAtlasSize);
        NodeDictionary = new Dictionary<string, AtlasNode>();
        if (root != null)
            root.OnRuntimeAtlasReset();
        root = new AtlasNode(0);
        // Packing starts in a SizeStep square at the texture origin, 300 by 300 by default,
        // although the texture itself is 2048 square.
        root.rc = new Rect(0, 0, SizeStep, SizeStep);

        if (renderTexture != null)
            RenderTexture.ReleaseTemporary(renderTexture);

        renderTexture = CreateNewAtlas(size);
    }

    /// <summary>
    /// Gives atlasElement an image rectangle through OnImageLoaded, now or later. With no valid
    /// bundle or sprite, it reports null and FullRect at once. Appending the material name means
    /// one bundle drawn with two materials gets two slots. An unknown key is queued, and a repeated
    /// request only adds its element. A slot that is still loading records the element. A loaded
    /// slot answers at once with its uvRect.
    /// </summary>
    public static void GetTexture(RalroRoBundleObject bundleObj, Material mat, IRuntimeAtlasElement atlasElement = null, float downSample = 1f)
    {
        AtlasNode node = null;

        if (!RalroRoBundleObjectHelper.IsValid(bundleObj) || bundleObj.Manifest.Sprite == null)
        {
            if (atlasElement != null)
                atlasElement.OnImageLoaded(null, mat, FullRect, true);
            return;
        }

        string key = bundleObj.Key;

        if (mat != null)
        {
            key += mat.name;
        }

        if (!NodeDictionary.TryGetValue(key, out node))
        {
            AtlasNode reqNode;
            if (!RequestedTextures.TryGetValue(key, out reqNode))
            {
                RequestedTextures.Add(key, new AtlasNode(key, bundleObj, mat, atlasElement, 1));
            }
            else
            {
                reqNode.RuntimeAtlasElements.Add(atlasElement);
            }
        }
        // Try agan later.
        else if (node != null && !node.imageLoaded)
        {
            if (atlasElement != null)
                node.RuntimeAtlasElements.Add(atlasElement);
        }
        else if (node != null && node.imageLoaded)
        {
            if (atlasElement != null)
                atlasElement.OnImageLoaded(bundleObj, mat, node.uvRect, true);
            node.RuntimeAtlasElements.Add(atlasElement);
        }
    }

    /// <summary>
    /// Works in two passes: it first reserves a slot for every queued request, and only if all of
    /// them fit does it register them and start their loads. If any reservation fails,
    /// IncreaseAtlasSize repacks the placed slots together with the whole batch. The queue is
    /// emptied in both cases.
    /// </summary>
    public static void PerformUpdate()
    {
        if (RequestedTextures.Count == 0)
            return;

        List<AtlasNode> sortedNodes = new List<AtlasNode>(RequestedTextures.Values);

        for (int i = 0; i < sortedNodes.Count; i++)
        {
            if (!PrepareTextureToAtlas(sortedNodes[i]))
            {
                IncreaseAtlasSize(sortedNodes);
                RequestedTextures.Clear();
                return;
            }
        }

        for (int i = 0; i < sortedNodes.Count; i++)
        {
            InsertTextureToAtlas(sortedNodes[i]);
        }

        RequestedTextures.Clear();

    }

    /// <summary>
    /// Reserves space and stores it in request.NewObj, returning false when the tree has no room.
    /// The downSample factor is capped at 1: a 512 by 256 sprite at 0.5 asks for 256 by 128, and at
    /// 2 it still asks for 512 by 256.
    /// </summary>
    public static bool PrepareTextureToAtlas(AtlasNode request)
    {
        Vector2 size;
        if (request.BundleObject == null)
        {
            size = new Vector2(8, 8);
        }
        else
            size = new Vector2((int)request.BundleObject.Manifest.Sprite.textureRect.width, (int)request.BundleObject.Manifest.Sprite.textureRect.height);
        size *= Mathf.Min(request.downSample, 1);
        request.NewObj = root.Insert((int)size.x, (int)size.y);
        return request.NewObj != null;
    }

    /// <summary>
    /// Registers the reserved slot under the request key and moves the request's data and waiting
    /// elements onto it. It fixes the slot's uvRect before the texture load starts, and the loaded
    /// texture goes to AsyncFinished. Dictionary.Add throws on a key that is already present;
    /// GetTexture only queues keys that NodeDictionary lacks.
    /// </summary>
    public static void InsertTextureToAtlas(AtlasNode request)
    {
        NodeDictionary.Add(request.name, request.NewObj);
        request.NewObj.name = request.name;
        request.NewObj.BundleObject = request.BundleObject;
        request.NewObj.material = request.material;
        request.NewObj.downSample = request.downSample;
        request.NewObj.RuntimeAtlasElements = request.RuntimeAtlasElements;



        request.NewObj.RecalculateUvRect();
        request.NewObj.BundleObject.LoadAssetAsync<Texture2D>((t) =>
        {
            request.NewObj.AsyncFinished(t);
        });
    }

    /// <summary>
    /// Contents of a pooled temporary texture are not guaranteed, so it is bound, cleared to
    /// transparent colour and depth, and the render target is then reset to the screen.
    /// </summary>
    static RenderTexture CreateNewAtlas(Vector2 atlasSize)
    {
        var rt = RenderTexture.GetTemporary(((int)atlasSize.x), ((int)atlasSize.y), 24, RenderTextureFormat.ARGB32);
        rt.filterMode = FilterMode.Bilinear;
        rt.Create();
        Graphics.SetRenderTarget(rt);
        GL.Clear(true, true, Color.clear);
        Graphics.SetRenderTarget((RenderTexture)null);
        return rt;
    }

    /// <summary>
    /// Slots whose image is loaded are rebuilt from the old texture at their previous uvRect; the
    /// rest are reloaded. The old texture is released only after every Build call has run.
    /// </summary>
    static void IncreaseAtlasSize(List<AtlasNode> requests)
    {
        var oldTexture = renderTexture;

        List<AtlasNode> objList = new List<AtlasNode>();
        root.ValidObjects(objList);

        foreach (var request in requests)
        {
            var size = new Vector2(request.BundleObject.Manifest.Sprite.textureRect.width, request.BundleObject.Manifest.Sprite.textureRect.height);
            size *= Mathf.Min(request.downSample, 1);
            request.rc = new Rect(0, 0, size.x, size.y);
        }


        List<AtlasNode> allNodes = new List<AtlasNode>(objList);
        allNodes.AddRange(requests);
        //обязательно
        allNodes.Sort((i, j) => j.rc.size.sqrMagnitude.CompareTo(i.rc.size.sqrMagnitude));

        NodeDictionary.Clear();
        bool repack = true;
        while (repack)
        {
            // The side grows by SizeStep per failed attempt, for example 2048, 2348, 2648; retries
            // stop once it reaches 4096, and nodes that still do not fit are left without a slot.
            repack = false;
            // The first attempt uses the current Size, not a grown one.
            root = new AtlasNode(0);
            root.rc = new Rect(0, 0, size.x, size.y);
            for (int i = 0; i < allNodes.Count; i++)
            {
                AtlasNode o = allNodes[i];
                var tmpSize = new Vector2(o.BundleObject.Manifest.Sprite.textureRect.width, o.BundleObject.Manifest.Sprite.textureRect.height);
                tmpSize *= Mathf.Min(o.downSample, 1);

                o.NewObj = root.Insert((int)tmpSize.x, (int)tmpSize.y);
                if (o.NewObj == null)
                {
                    if (size.x >= 4096)
                        continue;
                    repack = true;
                    size += new Vector2(SizeStep, SizeStep);
                    break;
                }
            }
        }

        renderTexture = CreateNewAtlas(size);

        for (int i = 0; i < allNodes.Count; i++)
        {
            AtlasNode o = allNodes[i];

            AtlasNode node = o.NewObj;
            // Entries that found no slot are left out of NodeDictionary and get no texture.
            if (node == null)
                continue;
            node.name = o.name;
            node.BundleObject = o.BundleObject;
            node.color = o.color;
            node.imageLoaded = o.imageLoaded;
            node.material = o.material;
            node.downSample = o.downSample;
            node.RuntimeAtlasElements = o.RuntimeAtlasElements;

            if (node.imageLoaded)
            {
                node.Build(oldTexture, o.uvRect);
            }
            else
            {
                node.NewObj = null;
                node.RecalculateUvRect();
                node.BundleObject.LoadAssetAsync<Texture2D>((t) =>
                {
                    node.AsyncFinished(t);
                });
            }
            NodeDictionary.Add(o.name, node);

        }

        // Only entries placed before this resize get OnRuntimeAtlasSizeChanged, on their new node;
        // the requests added in this batch are not notified here.
        for (int i = 0; i < objList.Count; i++)
        {
            if (objList[i].NewObj != null)
                objList[i].NewObj.OnRuntimeAtlasSizeChanged();
        }
        RenderTexture.ReleaseTemporary(oldTexture);
    }

    public static void DrawGizmos()
    {
    }

    static Comparison<AtlasNode> im;


}
