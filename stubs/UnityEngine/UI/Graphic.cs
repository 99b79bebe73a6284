// Stand-in for the Unity engine (UnityEngine.UI.Graphic, MaskableGraphic, CanvasUpdateRegistry, GraphicRegistry): written from the project's callers.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Unity's enum also has Prelayout, Layout, LatePreRender and MaxUpdateValue; this stub keeps
    /// only these two stages.
    /// </summary>
    public enum CanvasUpdate
    {
        PostLayout = 2,
        PreRender = 3
    }

    public interface ICanvasElement
    {
        void Rebuild(CanvasUpdate executing);

        void GraphicUpdateComplete();

        bool IsDestroyed();
    }

    // Graphics marked dirty are rebuilt once a frame (CanvasUpdate.PreRender), right after
    // Canvas.willRenderCanvases is raised; nothing is drawn.
    public class CanvasUpdateRegistry
    {
        static readonly CanvasUpdateRegistry s_Instance = new CanvasUpdateRegistry();
        static bool s_Hooked;

        readonly List<ICanvasElement> m_GraphicRebuildQueue = new List<ICanvasElement>();
        bool m_PerformingGraphicUpdate;

        internal static void EnsureHooked()
        {
            if (s_Hooked)
                return;
            s_Hooked = true;
            // Rebuilds run on Player.EngineUpdate here, and PerformUpdate raises
            // willRenderCanvases itself; Unity instead subscribes PerformUpdate to
            // Canvas.willRenderCanvases.
            Player.EngineUpdate += PerformUpdate;
        }

        public static void RegisterCanvasElementForGraphicRebuild(ICanvasElement element)
        {
            EnsureHooked();
            // Adding an element during a rebuild is dropped silently here, while Unity logs an
            // error for it.
            if (s_Instance.m_PerformingGraphicUpdate || element == null)
                return;
            if (!s_Instance.m_GraphicRebuildQueue.Contains(element))
                s_Instance.m_GraphicRebuildQueue.Add(element);
        }

        public static void UnRegisterCanvasElementForRebuild(ICanvasElement element)
        {
            s_Instance.m_GraphicRebuildQueue.Remove(element);
        }

        /// <summary>
        /// Unity also runs the layout queue and clipping first, and it rebuilds graphics for
        /// LatePreRender as well; here only PreRender is sent.
        /// </summary>
        internal static void PerformUpdate()
        {
            Canvas.RaiseWillRenderCanvases();

            var queue = s_Instance.m_GraphicRebuildQueue.ToArray();
            s_Instance.m_GraphicRebuildQueue.Clear();
            s_Instance.m_PerformingGraphicUpdate = true;
            try
            {
                foreach (var element in queue)
                {
                    if (element == null || element.IsDestroyed())
                        continue;
                    try
                    {
                        element.Rebuild(CanvasUpdate.PreRender);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e, element as Object);
                    }
                }
                foreach (var element in queue)
                {
                    if (element != null && !element.IsDestroyed())
                        element.GraphicUpdateComplete();
                }
            }
            finally
            {
                s_Instance.m_PerformingGraphicUpdate = false;
            }
        }
    }

    // The engine lists each canvas's graphics here for its raycaster; nothing raycasts here.
    public class GraphicRegistry
    {
        public static void RegisterGraphicForCanvas(Canvas c, Graphic graphic)
        {
        }

        public static void UnregisterGraphicForCanvas(Canvas c, Graphic graphic)
        {
        }
    }

    [DisallowMultipleComponent]
    [RequireComponent(typeof(CanvasRenderer))]
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour, ICanvasElement
    {
        static Material s_DefaultUI;
        static Mesh s_Mesh;
        static readonly VertexHelper s_VertexHelper = new VertexHelper();

        [SerializeField] protected Material m_Material;
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private bool m_RaycastTarget = true;

        [NonSerialized] private RectTransform m_RectTransform;
        [NonSerialized] private CanvasRenderer m_CanvasRenderer;
        [NonSerialized] private Canvas m_Canvas;
        [NonSerialized] private bool m_VertsDirty;
        [NonSerialized] private bool m_MaterialDirty;

        protected Graphic()
        {
            useLegacyMeshGeneration = true;
        }

        /// <summary>
        /// This gives a blank material with a name; Unity returns the canvas's built-in default
        /// material.
        /// </summary>
        public static Material defaultGraphicMaterial
        {
            get
            {
                if (s_DefaultUI == null)
                {
                    s_DefaultUI = new Material();
                    s_DefaultUI.name = "Default UI Material";
                }
                return s_DefaultUI;
            }
        }

        public virtual Material defaultMaterial
        {
            get { return defaultGraphicMaterial; }
        }

        public virtual Color color
        {
            get { return m_Color; }
            set
            {
                if (m_Color == value)
                    return;
                m_Color = value;
                SetVerticesDirty();
            }
        }

        public virtual bool raycastTarget
        {
            get { return m_RaycastTarget; }
            set { m_RaycastTarget = value; }
        }

        protected bool useLegacyMeshGeneration { get; set; }

        public RectTransform rectTransform
        {
            get { return m_RectTransform != null ? m_RectTransform : (m_RectTransform = GetComponent<RectTransform>()); }
        }

        public Canvas canvas
        {
            get
            {
                if (m_Canvas == null)
                    CacheCanvas();
                return m_Canvas;
            }
        }

        void CacheCanvas()
        {
            m_Canvas = gameObject != null ? gameObject.GetComponentInParent<Canvas>() : null;
        }

        public CanvasRenderer canvasRenderer
        {
            get
            {
                if (m_CanvasRenderer == null)
                {
                    m_CanvasRenderer = GetComponent<CanvasRenderer>();
                    if (m_CanvasRenderer == null)
                        m_CanvasRenderer = gameObject.AddComponent<CanvasRenderer>();
                }
                return m_CanvasRenderer;
            }
        }

        public virtual Material material
        {
            get { return m_Material != null ? m_Material : defaultMaterial; }
            set
            {
                if (m_Material == value)
                    return;
                m_Material = value;
                SetMaterialDirty();
            }
        }

        /// <summary>
        /// The material is returned unchanged here; Unity passes it through each IMaterialModifier
        /// component on the object, which is how masks swap in stencil materials.
        /// </summary>
        public virtual Material materialForRendering
        {
            get { return material; }
        }

        public virtual Texture mainTexture
        {
            get { return Texture2D.whiteTexture; }
        }

        protected static Mesh workerMesh
        {
            get
            {
                if (s_Mesh == null)
                {
                    s_Mesh = new Mesh();
                    s_Mesh.name = "Shared UI Mesh";
                }
                return s_Mesh;
            }
        }

        public virtual void SetAllDirty()
        {
            SetLayoutDirty();
            SetVerticesDirty();
            SetMaterialDirty();
        }

        /// <summary>
        /// This is empty here, so layout groups and fitters are never told to rebuild; Unity marks
        /// the layout for rebuild.
        /// </summary>
        public virtual void SetLayoutDirty()
        {
        }

        public virtual void SetVerticesDirty()
        {
            if (!IsActive())
                return;
            m_VertsDirty = true;
            CanvasUpdateRegistry.RegisterCanvasElementForGraphicRebuild(this);
        }

        public virtual void SetMaterialDirty()
        {
            if (!IsActive())
                return;
            m_MaterialDirty = true;
            CanvasUpdateRegistry.RegisterCanvasElementForGraphicRebuild(this);
        }

        public virtual void Rebuild(CanvasUpdate update)
        {
            if (canvasRenderer.cull)
                return;
            if (update == CanvasUpdate.PreRender)
            {
                if (m_VertsDirty)
                {
                    UpdateGeometry();
                    m_VertsDirty = false;
                }
                if (m_MaterialDirty)
                {
                    UpdateMaterial();
                    m_MaterialDirty = false;
                }
            }
        }

        public virtual void GraphicUpdateComplete()
        {
        }

        protected virtual void UpdateMaterial()
        {
            if (!IsActive())
                return;
            canvasRenderer.materialCount = 1;
            canvasRenderer.SetMaterial(materialForRendering, 0);
            canvasRenderer.SetTexture(mainTexture);
        }

        protected virtual void UpdateGeometry()
        {
            if (useLegacyMeshGeneration)
                DoLegacyMeshGeneration();
            else
                DoMeshGeneration();
        }

        void DoMeshGeneration()
        {
            if (rectTransform != null && rectTransform.rect.width >= 0 && rectTransform.rect.height >= 0)
                OnPopulateMesh(s_VertexHelper);
            else
                s_VertexHelper.Clear();

            // Disabled modifier behaviours are skipped here and in the legacy path; Unity calls
            // every IMeshModifier component and leaves the enabled check to the modifier.
            foreach (var modifier in GetComponents<IMeshModifier>())
            {
                var b = modifier as Behaviour;
                if (b == null || b.enabled)
                    modifier.ModifyMesh(s_VertexHelper);
            }

            s_VertexHelper.FillMesh(workerMesh);
            canvasRenderer.SetMesh(workerMesh);
        }

        void DoLegacyMeshGeneration()
        {
            if (rectTransform != null && rectTransform.rect.width >= 0 && rectTransform.rect.height >= 0)
                OnPopulateMesh(workerMesh);
            else
                workerMesh.Clear();

            foreach (var modifier in GetComponents<IMeshModifier>())
            {
                var b = modifier as Behaviour;
                if (b == null || b.enabled)
                    modifier.ModifyMesh(workerMesh);
            }

            canvasRenderer.SetMesh(workerMesh);
        }

        [Obsolete("Use OnPopulateMesh(VertexHelper vh) instead.", false)]
        protected virtual void OnPopulateMesh(Mesh m)
        {
            OnPopulateMesh(s_VertexHelper);
            s_VertexHelper.FillMesh(m);
        }

        // A quad over the rect in the graphic's colour.
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            var r = GetPixelAdjustedRect();
            var v = new Vector4(r.x, r.y, r.x + r.width, r.y + r.height);

            Color32 color32 = color;
            vh.Clear();
            vh.AddVert(new Vector3(v.x, v.y), color32, new Vector2(0f, 0f));
            vh.AddVert(new Vector3(v.x, v.w), color32, new Vector2(0f, 1f));
            vh.AddVert(new Vector3(v.z, v.w), color32, new Vector2(1f, 1f));
            vh.AddVert(new Vector3(v.z, v.y), color32, new Vector2(1f, 0f));

            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(2, 3, 0);
        }

        public virtual void SetNativeSize()
        {
        }

        /// <summary>
        /// This is always the raw rect here; Unity snaps it to pixels when the canvas is
        /// pixel-perfect and not in world space.
        /// </summary>
        public Rect GetPixelAdjustedRect()
        {
            return rectTransform.rect;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            CacheCanvas();
            GraphicRegistry.RegisterGraphicForCanvas(canvas, this);
            SetAllDirty();
        }

        protected override void OnDisable()
        {
            GraphicRegistry.UnregisterGraphicForCanvas(m_Canvas, this);
            CanvasUpdateRegistry.UnRegisterCanvasElementForRebuild(this);
            if (m_CanvasRenderer != null)
                m_CanvasRenderer.Clear();
            base.OnDisable();
        }

        bool ICanvasElement.IsDestroyed()
        {
            return IsDestroyed();
        }
    }

    /// <summary>
    /// Only the stencil flag is kept; Unity's MaskableGraphic also clips to a RectMask2D and
    /// applies mask stencils, and neither happens here.
    /// </summary>
    public abstract class MaskableGraphic : Graphic
    {
        [NonSerialized] protected bool m_ShouldRecalculateStencil = true;

        protected override void OnEnable()
        {
            base.OnEnable();
            m_ShouldRecalculateStencil = true;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            m_ShouldRecalculateStencil = true;
        }
    }
}
