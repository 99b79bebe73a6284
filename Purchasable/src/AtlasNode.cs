using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A node of the RuntimeAtlas packing tree (binary tree rectangle packer). A leaf is a free area
/// or, once handed out by Insert, the slot of one image; an inner node is split in two. A request
/// node (built by RuntimeAtlas.GetTexture) carries the image's key, bundle, material and elements
/// until it is placed; NewObj is the slot it got.
/// </summary>
public class AtlasNode
{
    public int depth;
    public AtlasNode[] child;
    /// <summary>
    /// Area of this node in atlas pixels (for a request before placing: its size).
    /// </summary>
    public Rect rc;
    /// <summary>
    /// True for a leaf handed out by Insert.
    /// </summary>
    public bool used;

    public string name;
    public RalroRoBundleObject BundleObject;
    public Material material;
    public float downSample = 1f;
    public List<IRuntimeAtlasElement> RuntimeAtlasElements = new List<IRuntimeAtlasElement>();
    public AtlasNode NewObj;
    public bool imageLoaded;
    /// <summary>
    /// rc in normalised atlas texture coordinates.
    /// </summary>
    public Rect uvRect;
    public Color color = Color.white;

    public AtlasNode(int depth)
    {
        this.depth = depth;
    }

    public AtlasNode(string key, RalroRoBundleObject bundleObject, Material material, IRuntimeAtlasElement atlasElement, float downSample)
    {
        name = key;
        BundleObject = bundleObject;
        this.material = material;
        this.downSample = downSample;
        RuntimeAtlasElements.Add(atlasElement);
    }

    /// <summary>
    /// Finds a free area for a width x height image, splitting a free leaf so that the image takes
    /// its corner: the leaf is cut along the longer leftover side first. Returns the slot, or null
    /// when the image does not fit.
    /// </summary>
    public AtlasNode Insert(int width, int height)
    {
        if (child != null)
        {
            AtlasNode node = child[0].Insert(width, height);
            return node ?? child[1].Insert(width, height);
        }

        if (used || width > rc.width || height > rc.height)
            return null;

        if (width == (int)rc.width && height == (int)rc.height)
        {
            used = true;
            return this;
        }

        child = new AtlasNode[] { new AtlasNode(depth + 1), new AtlasNode(depth + 1) };
        float restWidth = rc.width - width;
        float restHeight = rc.height - height;
        if (restWidth > restHeight)
        {
            child[0].rc = new Rect(rc.x, rc.y, width, rc.height);
            child[1].rc = new Rect(rc.x + width, rc.y, restWidth, rc.height);
        }
        else
        {
            child[0].rc = new Rect(rc.x, rc.y, rc.width, height);
            child[1].rc = new Rect(rc.x, rc.y + height, rc.width, restHeight);
        }
        return child[0].Insert(width, height);
    }

    public void RecalculateUvRect()
    {
        Vector2 size = RuntimeAtlas.Size;
        uvRect = new Rect(rc.x / size.x, rc.y / size.y, rc.width / size.x, rc.height / size.y);
    }

    /// <summary>
    /// The image's texture arrived: draws it into this slot (through material when the request
    /// had one) and tells the elements.
    /// </summary>
    public void AsyncFinished(Texture2D texture)
    {
        if (texture != null)
        {
            Draw(texture, RuntimeAtlas.FullRect, material != null ? material : RuntimeAtlas.copyMaterial);
            imageLoaded = true;
        }

        for (int i = 0; i < RuntimeAtlasElements.Count; i++)
        {
            if (RuntimeAtlasElements[i] != null)
                RuntimeAtlasElements[i].OnImageLoaded(BundleObject, material, uvRect, imageLoaded);
        }
    }

    /// <summary>
    /// Copies an image that was already loaded from the old atlas texture (at sourceUv) into this
    /// slot of the new one.
    /// </summary>
    public void Build(RenderTexture source, Rect sourceUv)
    {
        RecalculateUvRect();
        Draw(source, sourceUv, RuntimeAtlas.renderTexturecopyMaterial);
        imageLoaded = true;
    }

    /// <summary>
    /// Adds every leaf that holds an image to list.
    /// </summary>
    public void ValidObjects(List<AtlasNode> list)
    {
        if (child != null)
        {
            child[0].ValidObjects(list);
            child[1].ValidObjects(list);
        }
        else if (name != null)
        {
            list.Add(this);
        }
    }

    /// <summary>
    /// The atlas is cleared: the images are gone and the tree is dropped, so no element is told
    /// about them any more. Elements request their image again when it is set again.
    /// </summary>
    public void OnRuntimeAtlasReset()
    {
        if (child != null)
        {
            child[0].OnRuntimeAtlasReset();
            child[1].OnRuntimeAtlasReset();
        }
        imageLoaded = false;
        RuntimeAtlasElements.Clear();
    }

    /// <summary>
    /// This slot moved to a new, larger atlas texture: the elements get the new uv rect (when the
    /// image is there) and the new texture.
    /// </summary>
    public void OnRuntimeAtlasSizeChanged()
    {
        for (int i = 0; i < RuntimeAtlasElements.Count; i++)
        {
            IRuntimeAtlasElement element = RuntimeAtlasElements[i];
            if (element == null)
                continue;
            if (imageLoaded)
                element.OnImageLoaded(BundleObject, material, uvRect, true);
            element.OnRuntimeAtlasSizeChanged();
        }
    }

    private void Draw(Texture texture, Rect sourceUv, Material drawMaterial)
    {
        RenderTexture target = RuntimeAtlas.renderTexture;
        Graphics.SetRenderTarget(target);
        GL.PushMatrix();
        // Pixel coordinates with the origin at the bottom left, as the uv rects count.
        GL.LoadPixelMatrix(0, target.width, 0, target.height);
        Graphics.DrawTexture(rc, texture, sourceUv, 0, 0, 0, 0, drawMaterial);
        GL.PopMatrix();
        Graphics.SetRenderTarget((RenderTexture)null);
    }
}
