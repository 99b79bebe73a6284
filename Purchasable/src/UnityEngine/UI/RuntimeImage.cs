using System;

namespace UnityEngine.UI
{
    /// <summary>
    /// A UI image that draws a RalroRoBundleObject from the RuntimeAtlas. Setting textureObj or
    /// material asks the atlas for the image (baked with that material, e.g. the grayscale one),
    /// and the image is drawn once the atlas reports it loaded. Without a usable image it draws a
    /// plain quad in its color, as an Image without sprite does. fillAmount cuts the quad from the
    /// right (progress bars).
    /// </summary>
    [AddComponentMenu("UI/Runtime Image")]
    public class RuntimeImage : MaskableGraphic, IRuntimeAtlasElement
    {
        [SerializeField] RalroRoBundleObject m_TextureObj;

        [SerializeField] bool m_PreserveAspect = false;

        [SerializeField] [Range(0f, 1f)] float m_FillAmount = 1f;

        [NonSerialized] Material m_AtlasMaterial;

        [NonSerialized] bool imageLoaded;

        [NonSerialized] bool hasImage;

        [NonSerialized] Rect m_UvRect = new Rect(0f, 0f, 1f, 1f);

        protected RuntimeImage()
        {
            useLegacyMeshGeneration = false;
        }

        public RalroRoBundleObject textureObj
        {
            get { return m_TextureObj; }
            set
            {
                m_TextureObj = value;
                RequestImage();
            }
        }

        /// <summary>
        /// The material the image is baked into the atlas with; the image itself is drawn with
        /// the graphic's default material.
        /// </summary>
        public override Material material
        {
            get { return base.material; }
            set
            {
                if (m_AtlasMaterial == value)
                    return;
                m_AtlasMaterial = value;
                RequestImage();
            }
        }

        public bool preserveAspect
        {
            get { return m_PreserveAspect; }
            set
            {
                if (m_PreserveAspect == value)
                    return;
                m_PreserveAspect = value;
                SetVerticesDirty();
            }
        }

        /// <summary>
        /// 0 to 1: the part of the image drawn, from the left.
        /// </summary>
        public float fillAmount
        {
            get { return m_FillAmount; }
            set
            {
                value = Mathf.Clamp01(value);
                if (m_FillAmount == value)
                    return;
                m_FillAmount = value;
                SetVerticesDirty();
            }
        }

        public override Texture mainTexture
        {
            get { return hasImage ? RuntimeAtlas.renderTexture : base.mainTexture; }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (!imageLoaded)
                RequestImage();
        }

        private void RequestImage()
        {
            imageLoaded = false;
            hasImage = false;
            SetVerticesDirty();
            RuntimeAtlas.GetTexture(m_TextureObj, m_AtlasMaterial, this);
        }

        public void OnImageLoaded(RalroRoBundleObject bundleObject, Material imageMaterial, Rect uvRect, bool loaded)
        {
            // Destroyed meanwhile.
            if (this == null)
                return;
            // An answer for an image or material this graphic no longer shows.
            if (bundleObject != null && (m_TextureObj == null || bundleObject.Key != m_TextureObj.Key || imageMaterial != m_AtlasMaterial))
                return;

            hasImage = bundleObject != null;
            imageLoaded = loaded;
            m_UvRect = uvRect;
            SetMaterialDirty();
            SetVerticesDirty();
        }

        public void OnRuntimeAtlasSizeChanged()
        {
            if (this == null)
                return;
            SetMaterialDirty();
            SetVerticesDirty();
        }

        protected override void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
            if (!imageLoaded || m_FillAmount <= 0f)
                return;

            Rect r = GetDrawingRect();
            Rect uv = hasImage ? m_UvRect : new Rect(0f, 0f, 1f, 1f);
            r.width *= m_FillAmount;
            uv.width *= m_FillAmount;

            Color c = color;
            vh.AddVert(new Vector3(r.xMin, r.yMin), c, new Vector2(uv.xMin, uv.yMin));
            vh.AddVert(new Vector3(r.xMin, r.yMax), c, new Vector2(uv.xMin, uv.yMax));
            vh.AddVert(new Vector3(r.xMax, r.yMax), c, new Vector2(uv.xMax, uv.yMax));
            vh.AddVert(new Vector3(r.xMax, r.yMin), c, new Vector2(uv.xMax, uv.yMin));
            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(2, 3, 0);
        }

        /// <summary>
        /// The pixel-adjusted rect; with preserveAspect one side shrinks to the sprite's ratio,
        /// placed by the pivot.
        /// </summary>
        private Rect GetDrawingRect()
        {
            Rect rect = GetPixelAdjustedRect();
            if (preserveAspect && hasImage && m_TextureObj.Manifest != null && m_TextureObj.Manifest.Sprite != null)
            {
                Rect spriteRect = m_TextureObj.Manifest.Sprite.rect;
                float spriteRatio = spriteRect.width / spriteRect.height;
                float rectRatio = rect.width / rect.height;
                if (spriteRatio > rectRatio)
                {
                    float height = rect.width / spriteRatio;
                    rect.y += (rect.height - height) * rectTransform.pivot.y;
                    rect.height = height;
                }
                else
                {
                    float width = rect.height * spriteRatio;
                    rect.x += (rect.width - width) * rectTransform.pivot.x;
                    rect.width = width;
                }
            }
            return rect;
        }
    }
}
