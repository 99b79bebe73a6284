// Stand-in for the Unity engine (UnityEngine.Canvas, CanvasGroup, CanvasRenderer, RectTransformUtility, RectOffset): written from the project's callers.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay = 0,
        ScreenSpaceCamera = 1,
        WorldSpace = 2
    }

    [RequireComponent(typeof(RectTransform))]
    [DisallowMultipleComponent]
    public sealed class Canvas : Behaviour
    {
        public delegate void WillRenderCanvases();

        static event WillRenderCanvases s_WillRenderCanvases;

        // Raised once a frame before the dirty graphics are rebuilt.
        public static event WillRenderCanvases willRenderCanvases
        {
            add
            {
                CanvasUpdateRegistry.EnsureHooked();
                s_WillRenderCanvases += value;
            }
            remove { s_WillRenderCanvases -= value; }
        }

        internal static void RaiseWillRenderCanvases()
        {
            var handlers = s_WillRenderCanvases;
            if (handlers == null)
                return;
            foreach (WillRenderCanvases h in handlers.GetInvocationList())
            {
                try
                {
                    h();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        public static void ForceUpdateCanvases()
        {
            CanvasUpdateRegistry.PerformUpdate();
        }

        RenderMode m_RenderMode = RenderMode.ScreenSpaceOverlay;
        Camera m_Camera;
        float m_PlaneDistance = 100f;
        float m_ScaleFactor = 1f;

        public RenderMode renderMode
        {
            get { return m_RenderMode; }
            set
            {
                m_RenderMode = value;
                FitToScreen();
            }
        }

        public Camera worldCamera
        {
            get { return m_Camera; }
            set { m_Camera = value; }
        }

        public float planeDistance
        {
            get { return m_PlaneDistance; }
            set { m_PlaneDistance = value; }
        }

        // For a root screen-space canvas the engine sizes the rect to the screen divided by
        // this factor and scales it up by it.
        public float scaleFactor
        {
            get { return m_ScaleFactor; }
            set
            {
                m_ScaleFactor = Mathf.Max(0.0001f, value);
                FitToScreen();
            }
        }

        public int sortingOrder { get; set; }

        public float referencePixelsPerUnit { get; set; } = 100f;

        public bool isRootCanvas
        {
            get
            {
                var parent = transform.parent;
                return parent == null || parent.GetComponentInParent<Canvas>() == null;
            }
        }

        public Rect pixelRect
        {
            get
            {
                if (m_RenderMode == RenderMode.ScreenSpaceCamera && m_Camera != null)
                    return m_Camera.pixelRect;
                return new Rect(0f, 0f, Screen.width, Screen.height);
            }
        }

        internal void FitToScreen()
        {
            if (m_RenderMode == RenderMode.WorldSpace || gameObject == null || !isRootCanvas)
                return;
            var rt = transform as RectTransform;
            if (rt == null)
                return;
            Rect screen = pixelRect;
            rt.anchorMin = Vector2.zero;
            rt.anchorMax = Vector2.zero;
            rt.pivot = new Vector2(0.5f, 0.5f);
            rt.sizeDelta = new Vector2(screen.width / m_ScaleFactor, screen.height / m_ScaleFactor);
            // For ScreenSpaceCamera only the size is set here, so the rect is neither moved
            // planeDistance in front of worldCamera nor scaled as Unity does. With
            // ScreenSpaceCamera and no camera it is not laid out as an overlay either, though
            // Unity then renders it as one.
            if (m_RenderMode == RenderMode.ScreenSpaceOverlay)
            {
                rt.localScale = new Vector3(m_ScaleFactor, m_ScaleFactor, m_ScaleFactor);
                rt.position = new Vector3(screen.width * 0.5f, screen.height * 0.5f, 0f);
            }
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        float m_Alpha = 1f;
        bool m_Interactable = true;
        bool m_BlocksRaycasts = true;
        bool m_IgnoreParentGroups;

        public float alpha
        {
            get { return m_Alpha; }
            set
            {
                value = Mathf.Clamp01(value);
                if (m_Alpha == value)
                    return;
                m_Alpha = value;
                NotifyChanged();
            }
        }

        public bool interactable
        {
            get { return m_Interactable; }
            set
            {
                if (m_Interactable == value)
                    return;
                m_Interactable = value;
                NotifyChanged();
            }
        }

        public bool blocksRaycasts
        {
            get { return m_BlocksRaycasts; }
            set
            {
                if (m_BlocksRaycasts == value)
                    return;
                m_BlocksRaycasts = value;
                NotifyChanged();
            }
        }

        public bool ignoreParentGroups
        {
            get { return m_IgnoreParentGroups; }
            set
            {
                if (m_IgnoreParentGroups == value)
                    return;
                m_IgnoreParentGroups = value;
                NotifyChanged();
            }
        }

        // The engine sends OnCanvasGroupChanged to every UIBehaviour at and below the group.
        void NotifyChanged()
        {
            if (gameObject == null)
                return;
            foreach (var ui in gameObject.GetComponentsInChildren<UIBehaviour>(true))
            {
                if (!ui.isActiveAndEnabled)
                    continue;
                try
                {
                    ui.SendCanvasGroupChanged();
                }
                catch (Exception e)
                {
                    Debug.LogException(e, ui);
                }
            }
        }
    }

    // Holds what a Graphic hands to the renderer; nothing is drawn.
    public sealed class CanvasRenderer : Component
    {
        Color m_Color = Color.white;
        Material[] m_Materials = new Material[0];
        Texture m_Texture;
        Mesh m_Mesh;

        public bool cull { get; set; }

        public int materialCount
        {
            get { return m_Materials.Length; }
            set
            {
                value = Mathf.Max(0, value);
                if (value != m_Materials.Length)
                    Array.Resize(ref m_Materials, value);
            }
        }

        public void SetAlpha(float alpha)
        {
            m_Color.a = alpha;
        }

        public void SetMaterial(Material material, int index)
        {
            if (index >= m_Materials.Length)
                materialCount = index + 1;
            m_Materials[index] = material;
        }

        public void SetTexture(Texture texture)
        {
            m_Texture = texture;
        }

        public void SetMesh(Mesh mesh)
        {
            m_Mesh = mesh;
        }

        public void Clear()
        {
            m_Mesh = null;
            m_Texture = null;
            m_Materials = new Material[0];
        }
    }

    // Screen/world/rect conversions by plain geometry: with no camera the screen is the world
    // plane z = 0 in pixels (a screen-space overlay canvas).
    public sealed class RectTransformUtility
    {
        RectTransformUtility()
        {
        }

        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            if (cam == null)
                return new Vector2(worldPoint.x, worldPoint.y);
            Vector3 p = cam.WorldToScreenPoint(worldPoint);
            return new Vector2(p.x, p.y);
        }

        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = Vector2.zero;
            Vector3 origin;
            Vector3 direction;
            if (cam == null)
            {
                origin = new Vector3(screenPoint.x, screenPoint.y, -100f);
                direction = Vector3.forward;
            }
            else
            {
                Ray ray = cam.ScreenPointToRay(screenPoint);
                origin = ray.origin;
                direction = ray.direction;
            }
            Vector3 normal = rect.rotation * Vector3.back;
            float denom = Vector3.Dot(direction, normal);
            if (Mathf.Abs(denom) < 1e-6f)
                return false;
            float distance = Vector3.Dot(rect.position - origin, normal) / denom;
            if (distance < 0f)
                return false;
            worldPoint = origin + direction * distance;
            return true;
        }
    }

    [Serializable]
    public class RectOffset
    {
        [SerializeField] int m_Left;
        [SerializeField] int m_Right;
        [SerializeField] int m_Top;
        [SerializeField] int m_Bottom;

        public RectOffset()
        {
        }

        public int left { get { return m_Left; } set { m_Left = value; } }

        /// <summary>
        /// Read-only here, and right and bottom have no accessors, while Unity lets all four sides
        /// be read and set.
        /// </summary>
        public int top { get { return m_Top; } }

        public int horizontal
        {
            get { return m_Left + m_Right; }
        }

        public int vertical
        {
            get { return m_Top + m_Bottom; }
        }

        public override string ToString()
        {
            return string.Format("RectOffset (l:{0} r:{1} t:{2} b:{3})", m_Left, m_Right, m_Top, m_Bottom);
        }
    }
}
