/*
 * Draws a single quad textured either from the shared RuntimeAtlas render texture (when UseAtlas
 * is on) or from a Texture2D loaded asynchronously out of a bundle object. The quad stays hidden,
 * with internalAlpha at 0, until the image is loaded, then fades in by scaling vertex alpha.
 * Assigning textureObj, the atlas callbacks and the async load callbacks all end in
 * OnTextureChanged, which hands mainTexture to the canvas renderer and rebuilds the geometry. On
 * world-space canvases, LateUpdate tests the rect against the camera's view and re-runs the enable
 * path the first time the rect comes into view. AsyncPreload reports completion for loading
 * screens.
 */
using RalroRo.Extensions;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace UnityEngine.UI
{
    [AddComponentMenu ("UI/Runtime Raw Image")]
    public partial class RuntimeRawImage : MaskableGraphic, IRuntimeAtlasElement, IPreload
    {
        /// <summary>
        /// Keeps data that was serialized under the field name m_Tex loading into this field.
        /// </summary>
        [FormerlySerializedAs("m_Tex")]
        [SerializeField] RalroRoBundleObject m_TextureObj;

        [SerializeField] bool m_UseAtlas = true;

        [SerializeField] bool m_PreserveAspect = false;

        /// <summary>
        /// Set only by the Texture2D load callbacks; ImageLoaded reads it when UseAtlas is off.
        /// </summary>
        bool nonAtlasImageLoaded = false;

        protected RuntimeRawImage()
        {
            // With legacy generation off, Graphic builds the mesh through
            // OnPopulateMesh(VertexHelper).
            useLegacyMeshGeneration = false;
        }

        /// <summary>
        /// Whether the image should be filled honoring the aspect ratio.
        /// </summary>
        public bool preserveAspect { get { return m_PreserveAspect; } set { if (global::SetPropertyUtility.SetStruct(ref m_PreserveAspect, value)) SetVerticesDirty(); } }

        public RalroRoBundleObject textureObj
        {
            get { return m_TextureObj; }
            // Clears the cached texture and the load flag so that the next mainTexture read
            // fetches again: the atlas render texture, or a fresh async load of the new object.
            set
            {
                m_TextureObj = value;

                if (UseAtlas)
                {
                    // Passes this element along with the texture object, so the atlas can call
                    // back into it through the methods below.
                    RuntimeAtlas.GetTexture(m_TextureObj, null, this);
                    // Until the atlas node is loaded, alpha is forced to 0; UpdateGeometry then
                    // skips the rebuild, so nothing is drawn.
                    if (node == null || !node.imageLoaded)
                        internalAlpha = 0;
                }

                m_mainTexture = null;
                nonAtlasImageLoaded = false;

                UpdateGeometry();
            }
        }

        public bool UseAtlas
        {
            get { return m_UseAtlas; }
            set { m_UseAtlas = value; }
        }

        /// <summary>
        /// Once LateUpdate has seen the rect overlap the camera view, this is true and LateUpdate
        /// stops checking; OnEnable resets it.
        /// </summary>
        bool visible = false;

        public bool ImageLoaded
        {
            get
            {
                // Atlas mode asks the node, and a missing node counts as not loaded; otherwise the
                // flag from the async load is used.
                return UseAtlas ? node != null && node.imageLoaded : nonAtlasImageLoaded;
            }
        }

        public override void SetVerticesDirty()
        {
            base.SetVerticesDirty();
        }

        Texture m_mainTexture;
        /// <summary>
        /// The cache is filled lazily. In non-atlas mode, a read with an empty cache starts
        /// LoadAssetAsync and returns null for now; the callback fills the cache later.
        /// </summary>
        public override Texture mainTexture
        {
            get
            {
                if (m_mainTexture == null)
                {
                    if (UseAtlas)
                    {
                        m_mainTexture = RuntimeAtlas.renderTexture;
                    }
                    else if (textureObj != null)
                    {
                        nonAtlasImageLoaded = false;
                        textureObj.LoadAssetAsync<Texture2D>((t) =>
                        {
                            // A null result leaves the cache empty, so the next read starts
                            // another load.
                            if (t == null)
                                return;
                            t.filterMode = FilterMode.Point;
                            m_mainTexture = t;
                            nonAtlasImageLoaded = true;
                            // ImageLoaded is now true, so the UpdateGeometry inside
                            // OnTextureChanged starts the fade-in.
                            OnTextureChanged();
                        });
                    }
                }

                return m_mainTexture;
            }
        }

        protected override void OnDisable()
        {
            base.OnDisable();
        }

        // http://forum.unity3d.com/threads/avoid-draw-call-recreate-vertices-or-mesh-for-rectangles-outside-of-camera-viewport-on-2d-projects.363146/
        public void OnBecameVisible()
        {
            OnCanvasGroupChanged();

            if (!this.raycastTarget)
                GraphicRegistry.UnregisterGraphicForCanvas(canvas, this);

            OnTextureChanged();
            base.OnEnable();
        }

        /// <summary>
        /// Reused buffer for the four world corners, so LateUpdate does not allocate each frame.
        /// </summary>
        Vector3[] v = new Vector3[4];

        void LateUpdate()
        {
            // Skips the test while the cached parent-group alpha is nearly transparent.
            if (m_GroupsAlpha < 0.1f)
                return;

            if (visible)
                return;

            if (canvas.renderMode != RenderMode.WorldSpace)
                return;

            rectTransform.GetWorldCorners(v);

            // This is slow, but the project did not meet the frame late with this.
            var cameraPos = canvas.worldCamera.transform.position.SetZ(0);
            // Frustum height at the z = 0 plane is 2·d·tan(fov/2), with d = −camera z. For
            // example, a camera at z −10 with a fov of 60 gives 20·0.577 ≈ 11.5 high, and at 16:9
            // about 20.5 wide.
            var height = 2 * -canvas.worldCamera.transform.position.z * Mathf.Tan(canvas.worldCamera.fieldOfView * .5f * Mathf.Deg2Rad);
            var width = height * canvas.worldCamera.aspect;
            // The view rectangle is centered on the camera's x and y.
            var worldRect = new Rect(cameraPos.x - width * .5f, cameraPos.y - height * .5f, width, height);

            // GetWorldCorners returns the corners in the order bottom-left, top-left, top-right,
            // bottom-right. Indices 0 and 2 therefore span an axis-aligned rect, which ignores
            // rotation.
            var transfromRect = new Rect(v[0].x, v[0].y, v[2].x - v[0].x, v[2].y - v[0].y);

            if (visible && !transfromRect.Overlaps(worldRect, true))
                visible = false;
            else if (!visible && transfromRect.Overlaps(worldRect, true)) {
                // The enable path runs before visible is set, so OnBecameVisible sees the old
                // state.
                OnBecameVisible();
                visible = true;
            }
        }

        protected override void OnEnable()
        {
            // Clearing the flag lets LateUpdate test visibility again. base.OnEnable runs at the
            // end of OnBecameVisible instead of here.
            visible = false;
            OnBecameVisible();
        }

        protected override void UpdateGeometry()
        {
            // A hidden image either starts to appear (once loaded) or stays hidden and skips the
            // mesh rebuild entirely.
            if (internalAlpha <= 0)
            {
                if (ImageLoaded)
                {
                    // In play mode, Fadein is handed to ActionTween with 0.33; in the editor, the
                    // image shows at full alpha at once.
                    if (Application.isPlaying)
                        ActionTween.Start(Fadein, .33f);
                    else
                        internalAlpha = 1;
                }
                else
                {
                    internalAlpha = 0;
                    return;
                }
            }

            // When a fade starts here, alpha is still 0 for this rebuild; later Fadein writes
            // dirty the vertices again.
            base.UpdateGeometry();
        }

        /// <summary>
        /// Fade progress p goes directly into internalAlpha, and each write rebuilds the mesh with
        /// the new alpha.
        /// </summary>
        public void Fadein(float p)
        {
            internalAlpha = p;
        }

        float m_internalAlpha = 0f;
        float internalAlpha // 0 to 1
        {
            get
            {
                return m_internalAlpha;
            }
            set
            {
                m_internalAlpha = value;
                // Every write marks the vertices dirty, because OnPopulateMesh multiplies the
                // vertex color alpha by this value.
                SetVerticesDirty();
            }
        }

        /// <summary>
        /// Filled by OnCanvasGroupChanged and read only by LateUpdate.
        /// </summary>
        float m_GroupsAlpha = 1f;
        readonly List<CanvasGroup> m_CanvasGroupCache = new List<CanvasGroup>();
        bool m_GroupsAllowInteraction = false;

        /// <summary>
        /// Walks up the hierarchy. Each CanvasGroup found overwrites the alpha, so the result is
        /// the alpha of the last group visited, not a product. For example, a child group at 1
        /// under a parent at 0.05 gives 0.05.
        /// </summary>
        protected override void OnCanvasGroupChanged()
        {
            // Figure out if parent groups allow interaction
            var groupAllowInteraction = true;
            m_GroupsAlpha = 1f;

            Transform t = transform;
            while (t != null)
            {
                t.GetComponents(m_CanvasGroupCache);
                bool shouldBreak = false;
                for (var i = 0; i < m_CanvasGroupCache.Count; i++)
                {
                    m_GroupsAlpha = m_CanvasGroupCache[i].alpha;
                    if (!m_CanvasGroupCache[i].interactable)
                    {
                        groupAllowInteraction = false;
                        // The walk stops after finishing the current object, so every group on
                        // that object is still read.
                        shouldBreak = true;
                    }
                    if (m_CanvasGroupCache[i].ignoreParentGroups)
                        shouldBreak = true;
                }
                if (shouldBreak) break;
                t = t.parent;
            }

            if (groupAllowInteraction != m_GroupsAllowInteraction)
            {
                m_GroupsAllowInteraction = groupAllowInteraction;
            }
        }

        /// <summary>
        /// Set by AsyncPreload in atlas mode; a second call made before the load completes replaces
        /// the first callback.
        /// </summary>
        System.Action AsyncPreloadFinishAction;
        /// <summary>
        /// Called when image loaded to atlas. (for internal use.)
        /// </summary>
        public void OnImageLoadedToAtlas()
        {
            SetVerticesDirty();

            if (AsyncPreloadFinishAction != null)
            {
                AsyncPreloadFinishAction();
                // Cleared after the call, so a later atlas load does not report the same preload
                // twice.
                AsyncPreloadFinishAction = null;
            }
        }
        
        /// <summary>
        /// Called by RuntimeAtlas to update render target (for internal use.)
        /// </summary>
        public void OnRuntimeAtlasSizeChanged()
        {
            // Both atlas notifications end in OnTextureChanged.
            OnSpriteChanged();
        }

        /// <summary>
        /// Redraw.
        /// </summary>
        public void OnSpriteChanged()
        {
            OnTextureChanged();
        }

        /// <summary>
        /// Redraw.
        /// </summary>
        public void OnTextureChanged()
        {
            // In atlas mode, dropping the cache makes mainTexture re-read
            // RuntimeAtlas.renderTexture, which picks up a render texture the atlas has replaced.
            // A loaded Texture2D is kept.
            if (UseAtlas)
                m_mainTexture = null;

            // Unity's overloaded == makes a destroyed component equal null, which stops late async
            // callbacks here.
            if (this == null)
                return;
            canvasRenderer.SetTexture(mainTexture);
            // With no texture object assigned, there is nothing to draw, so the geometry is left
            // as it is.
            if(textureObj != null) 
                UpdateGeometry();
        }

        public AtlasNode node { get; private set; }

        /// <summary>
        /// UV rectangle used by the texture.
        /// </summary>
        public Rect uvRect { get { return UseAtlas ? node.uvRect : new Rect(0, 0, 1, 1); } }

        /// <summary>
        /// The size is the texture size times the UV fraction. For example, a 2048-wide atlas with
        /// a UV width of 0.125 gives 256 px.
        /// </summary>
        public override void SetNativeSize()
        {
            Texture tex = mainTexture;
            if (tex != null)
            {
                int w = Mathf.RoundToInt(tex.width * uvRect.width);
                int h = Mathf.RoundToInt(tex.height * uvRect.height);
                // Collapsing the anchors makes sizeDelta the actual size.
                rectTransform.anchorMax = rectTransform.anchorMin;
                rectTransform.sizeDelta = new Vector2(w, h);
            }
        }

        protected override void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();

            // In atlas mode, nothing is drawn until the atlas has given this element a node.
            if (UseAtlas && node == null)
                return;

            if (mainTexture != null)
            {
                var r = GetDrawingDimensions();

                var color = this.color;
                // The fade works only through vertex alpha; the base color is left unchanged.
                color.a *= internalAlpha;

                // Vertices go bottom-left, top-left, top-right, bottom-right with matching UV
                // corners; triangles 0-1-2 and 2-3-0 cover the quad.
                vh.AddVert(new Vector3(r.x, r.y), color, new Vector2(uvRect.xMin, uvRect.yMin));
                vh.AddVert(new Vector3(r.x, r.w), color, new Vector2(uvRect.xMin, uvRect.yMax));
                vh.AddVert(new Vector3(r.z, r.w), color, new Vector2(uvRect.xMax, uvRect.yMax));
                vh.AddVert(new Vector3(r.z, r.y), color, new Vector2(uvRect.xMax, uvRect.yMin));
                vh.AddTriangle(0, 1, 2);
                vh.AddTriangle(2, 3, 0);
            }
        }

        /// <summary>
        /// Returns xMin, yMin, xMax, yMax. With preserveAspect on, the axis the sprite does not
        /// fill is shrunk and shifted by the pivot.
        /// </summary>
        private Vector4 GetDrawingDimensions()
        {
            var rect = GetPixelAdjustedRect();
            if (preserveAspect && textureObj != null && textureObj.Manifest != null && textureObj.Manifest.Sprite != null)
            {
                Rect spriteRect = textureObj.Manifest.Sprite.rect;
                float spriteRatio = spriteRect.width / spriteRect.height;
                var imageRatio = rect.width / rect.height;
                if (spriteRatio > imageRatio)
                {
                    float prev = rect.height;
                    rect.height = rect.width * (1.0f / spriteRatio);
                    rect.y += (prev - rect.height) * rectTransform.pivot.y;
                }
                else
                {
                    float prev = rect.width;
                    // For example, a 200×100 rect with a square sprite takes this branch. Width
                    // becomes 100, and x moves by 100·pivot.x, which is 50 at a centered pivot.
                    rect.width = rect.height * spriteRatio;
                    rect.x += (prev - rect.width) * rectTransform.pivot.x;
                }
            }

            return new Vector4(rect.x, rect.y, rect.x + rect.width, rect.y + rect.height);
        }

        public void OnDrawGizmosSelected()
        {
            RuntimeAtlas.DrawGizmos();
        }

        #region IPreload implementation
        public string Name
        {
            get
            {
                // The loading label comes from LanguageManager under the key "loading".
                return LanguageManager.Get("loading");
            }
        }

        public void Preload()
        {
        }

        public Vector2 RectTransformToScreenSpace(RectTransform transform)
        {
            var c = gameObject.GetComponentInParents<Canvas>();
            return RectTransformUtility.WorldToScreenPoint(c.worldCamera, rectTransform.rect.min.SetZ(-100));
        }

        public void AsyncPreload(Action onfinish)
        {
            // With no object or manifest there is nothing to load, so completion is reported
            // immediately.
            if (textureObj == null || textureObj.Manifest == null)
            {
                onfinish();
                return;
            }

            if (UseAtlas)
            {
                // Stored before the request, so OnImageLoadedToAtlas can run it when the atlas
                // calls back.
                AsyncPreloadFinishAction = onfinish;
                RuntimeAtlas.GetTexture(m_TextureObj, null, this);
            }
            else
            {
                textureObj.LoadAssetAsync<Texture2D>((t) =>
                {
                    // Completion is reported before the texture is cached, and it is also reported
                    // when the load returns null.
                    onfinish();
                    if (t != null)
                    {
                        t.filterMode = FilterMode.Point;
                        m_mainTexture = t;
                        nonAtlasImageLoaded = true;
                        OnTextureChanged();
                    }
                });

                return;
            }
        }
        #endregion

        #region IRuntimeAtlasElement implementation
        public bool IsTextureValid(RalroRoBundleObject textureObj)
        {
            // Returns false for any argument.
            return false;
        }
        #endregion
    }
}
