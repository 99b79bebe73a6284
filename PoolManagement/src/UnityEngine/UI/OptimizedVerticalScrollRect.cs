using System.Collections.Generic;

namespace UnityEngine.UI
{
    /// <summary>
    /// Vertical list that keeps item views only for the visible rows, taking them from its pools
    /// and recycling them while scrolling; call Setup, add the pools, AddElement for each item,
    /// then Finish. Rows stack down from the top of the content, each as high as its item.
    /// </summary>
    public class OptimizedVerticalScrollRect : ScrollRect, IOnElementHeightChanged
    {
        public List<IScrollRectElementBasePool> pools = new List<IScrollRectElementBasePool>();

        public List<ScrollRectItem> items = new List<ScrollRectItem>();

        // Reading an item's height notifies this list; during a calculation that is ignored,
        // otherwise the next LateUpdate lays the rows out again.
        private bool calculating;
        private bool needsRecalc;

        /// <summary>
        /// Empties the list and its pools, so items and pools can be added again.
        /// </summary>
        public void Setup()
        {
            StopMovement();
            for (int i = 0; i < pools.Count; i++)
            {
                pools[i].ResetPool();
            }
            pools.Clear();
            items.Clear();
            needsRecalc = false;
        }

        /// <summary>
        /// Adds a row for element, shown by the pool at poolIndex, at the pool's default size.
        /// </summary>
        public ScrollRectItem AddElement(object element, int poolIndex = 0)
        {
            var item = new ScrollRectItem
            {
                item = element,
                index = items.Count,
                poolIndex = poolIndex,
                ScrollRectInterface = this
            };
            item.height = pools[poolIndex].DefaultHeight;
            item.width = pools[poolIndex].DefaultWidth;
            items.Add(item);
            return item;
        }

        public void Finish()
        {
            onValueChanged.RemoveListener(OnValueChanged);
            onValueChanged.AddListener(OnValueChanged);
            velocity = Vector2.zero;
            CalculateNeeds(true);
        }

        private void OnValueChanged(Vector2 position)
        {
            CalculateNeeds(false);
            for (int i = 0; i < pools.Count; i++)
            {
                pools[i].OnScroll(this);
            }
        }

        private float ViewHeight
        {
            get
            {
                RectTransform view = viewport != null ? viewport : transform.GetComponent<RectTransform>();
                return view.rect.height;
            }
        }

        /// <summary>
        /// Lays the rows out: each row that overlaps the view gets a view from its pool (refilled
        /// when all is set), the others give theirs back. The content is sized to all rows.
        /// </summary>
        public void CalculateNeeds(bool all)
        {
            if (calculating || content == null)
            {
                return;
            }
            calculating = true;
            needsRecalc = false;

            float viewTop = content.anchoredPosition.y;
            float viewBottom = viewTop + ViewHeight;
            float top = 0;
            for (int i = 0; i < items.Count; i++)
            {
                ScrollRectItem item = items[i];
                float height = item.height;
                bool visible = height > 0 && top + height > viewTop && top < viewBottom;
                if (visible)
                {
                    pools[item.poolIndex].NeedElemOnBottom(item, i, -top, false, all);
                }
                else if (item.uiItem != null)
                {
                    Release(item);
                }
                top += height;
            }
            content.sizeDelta = content.sizeDelta.SetY(top);
            calculating = false;
        }

        private static void Release(ScrollRectItem item)
        {
            ScrollRectElement element = item.uiItem;
            item.uiItem = null;
            element.ScrollRectItem = null;
            element.index = -1;
            element.gameObject.SetActive(false);
        }

        /// <summary>
        /// Scrolls so the item's whole row is in view: by the least distance, or with alignTop so
        /// the row starts at the top of the view.
        /// </summary>
        public void SetVisible(ScrollRectItem item, bool alignTop)
        {
            int index = items.IndexOf(item);
            if (index < 0 || content == null)
            {
                return;
            }
            calculating = true;
            float itemTop = 0;
            for (int i = 0; i < index; i++)
            {
                itemTop += items[i].height;
            }
            float itemHeight = item.height;
            float total = itemTop;
            for (int i = index; i < items.Count; i++)
            {
                total += items[i].height;
            }
            calculating = false;

            float viewHeight = ViewHeight;
            float target = content.anchoredPosition.y;
            if (alignTop || itemTop < target)
            {
                target = itemTop;
            }
            else if (itemTop + itemHeight > target + viewHeight)
            {
                target = itemTop + itemHeight - viewHeight;
            }
            target = Mathf.Clamp(target, 0, Mathf.Max(0, total - viewHeight));
            StopMovement();
            content.anchoredPosition = content.anchoredPosition.SetY(target);
        }

        public void OnElementHeightChanged()
        {
            if (!calculating)
            {
                needsRecalc = true;
            }
        }

        public void OnElementWidthChanged()
        {
        }

        protected override void LateUpdate()
        {
            base.LateUpdate();
            if (needsRecalc)
            {
                CalculateNeeds(false);
            }
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            onValueChanged.RemoveListener(OnValueChanged);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (items.Count > 0)
            {
                onValueChanged.RemoveListener(OnValueChanged);
                onValueChanged.AddListener(OnValueChanged);
            }
        }
    }
}
