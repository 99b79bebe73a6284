// Stand-in for the Unity engine (UnityEngine.UI layout: LayoutElement, LayoutGroup, HorizontalLayoutGroup): written from the project's callers.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class LayoutElement : UIBehaviour
    {
        [SerializeField] private float m_PreferredWidth = -1;

        protected LayoutElement()
        {
        }

        /// <summary>
        /// Setting this only stores the value; Unity also marks the layout for rebuild when the
        /// value changes.
        /// </summary>
        public virtual float preferredWidth { get { return m_PreferredWidth; } set { m_PreferredWidth = value; } }
    }
    // Holds the layout settings. The stand-in has no layout pass: nothing calls CalculateLayoutInput*
    // or SetLayout*, so the base group lays nothing out.
    [DisallowMultipleComponent]
    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour
    {
        [SerializeField] protected RectOffset m_Padding = new RectOffset();

        [NonSerialized] private RectTransform m_Rect;
        /// <summary>
        /// Nothing fills this list here, so it stays empty; in Unity the group's horizontal layout
        /// input pass gathers the active children into it.
        /// </summary>
        [NonSerialized] private List<RectTransform> m_RectChildren = new List<RectTransform>();

        private Vector2 m_TotalMinSize = Vector2.zero;
        private Vector2 m_TotalPreferredSize = Vector2.zero;
        private Vector2 m_TotalFlexibleSize = Vector2.zero;

        protected LayoutGroup()
        {
            if (m_Padding == null)
                m_Padding = new RectOffset();
        }

        public RectOffset padding { get { return m_Padding; } }

        protected RectTransform rectTransform
        {
            get { return m_Rect != null ? m_Rect : (m_Rect = GetComponent<RectTransform>()); }
        }

        protected List<RectTransform> rectChildren
        {
            get { return m_RectChildren; }
        }

        public virtual void CalculateLayoutInputVertical() { }

        public virtual void SetLayoutHorizontal() { }

        public virtual void SetLayoutVertical() { }

        protected void SetLayoutInputForAxis(float totalMin, float totalPreferred, float totalFlexible, int axis)
        {
            m_TotalMinSize[axis] = totalMin;
            m_TotalPreferredSize[axis] = totalPreferred;
            m_TotalFlexibleSize[axis] = totalFlexible;
        }

        // Places a child at pos from the top-left edge along axis (x from the left, y from the top):
        // RectTransform.SetInsetAndSizeFromParentEdge from the left (x) or top (y) edge.
        protected void SetChildAlongAxis(RectTransform rect, int axis, float pos, float size)
        {
            if (rect == null)
                return;
            float anchor = axis == 0 ? 0f : 1f;
            Vector2 anchorMin = rect.anchorMin;
            Vector2 anchorMax = rect.anchorMax;
            anchorMin[axis] = anchor;
            anchorMax[axis] = anchor;
            rect.anchorMin = anchorMin;
            rect.anchorMax = anchorMax;

            Vector2 sizeDelta = rect.sizeDelta;
            sizeDelta[axis] = size;
            rect.sizeDelta = sizeDelta;

            Vector2 position = rect.anchoredPosition;
            position[axis] = axis == 0 ? pos + size * rect.pivot[axis] : -pos - size * (1f - rect.pivot[axis]);
            rect.anchoredPosition = position;
        }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        [SerializeField] protected float m_Spacing = 0;

        public float spacing { get { return m_Spacing; } set { m_Spacing = value; } }
    }

    /// <summary>
    /// Adds no layout overrides, so unlike Unity's group it never places or sizes its children.
    /// </summary>
    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        protected HorizontalLayoutGroup()
        {
        }
    }
}
