/*
 * Scrolls a texture by adding speed times frame time to an offset each frame. It writes the offset
 * to the named texture property on either the shared material or the renderer's own material
 * instance.
 */
using UnityEngine;

public class OffsetScroller : MonoBehaviour
{
    public string textureName = "_MainTex";
    public Vector2 speed;
    public Renderer TextureRenderer;
    public bool UseSharedMaterial;

    Vector2 offset;

    /// <summary>
    /// Falls back to this object's Renderer when none is assigned.
    /// </summary>
    public void Awake()
    {
        if (TextureRenderer == null)
        {
            TextureRenderer = GetComponent<Renderer>();
        }
    }

    void Update()
    {
        offset += speed * Time.deltaTime;

        // Wrapping by one keeps each component within -1..1. For example, 1.02 becomes 0.02 and
        // -1.05 becomes -0.05.
        if (Mathf.Abs(offset.x) > 1)
        {
            offset.x -= Mathf.Sign(offset.x) * 1;
        }
        if (Mathf.Abs(offset.y) > 1)
        {
            offset.y -= Mathf.Sign(offset.y) * 1;
        }

        if (UseSharedMaterial)
        {
            TextureRenderer.sharedMaterial.SetTextureOffset(textureName, offset);
        }
        else {
            TextureRenderer.material.SetTextureOffset(textureName, offset);
        }
    }
}
