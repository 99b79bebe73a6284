// Stand-in for the Unity engine (UnityEngine.UI.Image, RawImage, Text): written from the project's callers.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        /// <summary>
        /// Unity's enum also has Sliced and Tiled.
        /// </summary>
        public enum Type
        {
            Simple,
            Filled = 3
        }

        public enum FillMethod
        {
            Horizontal,
            Vertical,
            Radial360 = 4
        }

        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private Type m_Type = Type.Simple;
        [SerializeField] private bool m_PreserveAspect = false;
        [SerializeField] private FillMethod m_FillMethod = FillMethod.Radial360;
        [Range(0, 1)]
        [SerializeField] private float m_FillAmount = 1.0f;
        [SerializeField] private int m_FillOrigin;

        protected Image()
        {
            useLegacyMeshGeneration = false;
        }

        public Sprite sprite
        {
            get { return m_Sprite; }
            set
            {
                if (m_Sprite == value)
                    return;
                m_Sprite = value;
                SetAllDirty();
            }
        }

        /// <summary>
        /// This is always the sprite here; Unity returns a separately assigned override sprite when
        /// one is set.
        /// </summary>
        public Sprite overrideSprite
        {
            get { return sprite; }
        }

        public override Texture mainTexture
        {
            get
            {
                if (overrideSprite == null)
                {
                    if (material != null && material.mainTexture != null)
                        return material.mainTexture;
                    return Texture2D.whiteTexture;
                }
                return overrideSprite.texture;
            }
        }

        // A quad (shrunk to the sprite's ratio with preserveAspect), cut to fillAmount along x or y
        // when filled horizontally or vertically; other types draw the whole quad.
        protected override void OnPopulateMesh(VertexHelper toFill)
        {
            toFill.Clear();
            Rect r = GetPixelAdjustedRect();
            if (m_PreserveAspect && overrideSprite != null && overrideSprite.rect.height > 0 && r.height > 0)
            {
                float spriteRatio = overrideSprite.rect.width / overrideSprite.rect.height;
                float rectRatio = r.width / r.height;
                if (spriteRatio > rectRatio)
                {
                    float oldHeight = r.height;
                    r.height = r.width * (1.0f / spriteRatio);
                    r.y += (oldHeight - r.height) * rectTransform.pivot.y;
                }
                else
                {
                    float oldWidth = r.width;
                    r.width = r.height * spriteRatio;
                    r.x += (oldWidth - r.width) * rectTransform.pivot.x;
                }
            }

            Vector4 v = new Vector4(r.x, r.y, r.x + r.width, r.y + r.height);
            // The whole texture is mapped; Unity uses the sprite's outer UVs and padding, so an
            // atlased sprite would show only its own region there.
            Vector4 uv = new Vector4(0, 0, 1, 1);
            if (m_Type == Type.Filled)
            {
                if (m_FillAmount < 0.001f)
                    return;
                // Radial methods leave the quad whole here; Unity cuts it by angle around the
                // centre.
                if (m_FillMethod == FillMethod.Horizontal)
                {
                    float fill = (v.z - v.x) * m_FillAmount;
                    if (m_FillOrigin == 1) { v.x = v.z - fill; uv.x = 1 - m_FillAmount; }
                    else { v.z = v.x + fill; uv.z = m_FillAmount; }
                }
                else if (m_FillMethod == FillMethod.Vertical)
                {
                    float fill = (v.w - v.y) * m_FillAmount;
                    if (m_FillOrigin == 1) { v.y = v.w - fill; uv.y = 1 - m_FillAmount; }
                    else { v.w = v.y + fill; uv.w = m_FillAmount; }
                }
            }

            Color32 color32 = color;
            toFill.AddVert(new Vector3(v.x, v.y), color32, new Vector2(uv.x, uv.y));
            toFill.AddVert(new Vector3(v.x, v.w), color32, new Vector2(uv.x, uv.w));
            toFill.AddVert(new Vector3(v.z, v.w), color32, new Vector2(uv.z, uv.w));
            toFill.AddVert(new Vector3(v.z, v.y), color32, new Vector2(uv.z, uv.y));
            toFill.AddTriangle(0, 1, 2);
            toFill.AddTriangle(2, 3, 0);
        }
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField] Texture m_Texture;
        [SerializeField] Rect m_UVRect = new Rect(0f, 0f, 1f, 1f);

        protected RawImage()
        {
            useLegacyMeshGeneration = false;
        }

        public override Texture mainTexture
        {
            get
            {
                if (m_Texture == null)
                {
                    if (material != null && material.mainTexture != null)
                        return material.mainTexture;
                    return Texture2D.whiteTexture;
                }
                return m_Texture;
            }
        }

        public Texture texture
        {
            get { return m_Texture; }
            set
            {
                if (m_Texture == value)
                    return;
                m_Texture = value;
                SetVerticesDirty();
                SetMaterialDirty();
            }
        }

        protected override void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
            if (mainTexture == null)
                return;
            var r = GetPixelAdjustedRect();
            var v = new Vector4(r.x, r.y, r.x + r.width, r.y + r.height);
            Color32 color32 = color;
            vh.AddVert(new Vector3(v.x, v.y), color32, new Vector2(m_UVRect.xMin, m_UVRect.yMin));
            vh.AddVert(new Vector3(v.x, v.w), color32, new Vector2(m_UVRect.xMin, m_UVRect.yMax));
            vh.AddVert(new Vector3(v.z, v.w), color32, new Vector2(m_UVRect.xMax, m_UVRect.yMax));
            vh.AddVert(new Vector3(v.z, v.y), color32, new Vector2(m_UVRect.xMax, m_UVRect.yMin));
            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(2, 3, 0);
        }
    }

    // Holds its string; no glyphs are laid out or drawn.
    public class Text : MaskableGraphic
    {
        [SerializeField] protected string m_Text = string.Empty;

        protected Text()
        {
            useLegacyMeshGeneration = false;
        }

        public virtual string text
        {
            get { return m_Text; }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    if (string.IsNullOrEmpty(m_Text))
                        return;
                    m_Text = "";
                    SetVerticesDirty();
                }
                else if (m_Text != value)
                {
                    m_Text = value;
                    SetVerticesDirty();
                    SetLayoutDirty();
                }
            }
        }

        protected override void OnPopulateMesh(VertexHelper toFill)
        {
            toFill.Clear();
        }
    }
}
