/*
 * Horizontal ScrollRect that binds only the visible data items to pooled RectTransforms. Calls go
 * Setup, then AddElement per item, then Finish: Setup returns in-use views to the pool and clears
 * the data, and Finish sizes the content to Container.Count times the item width and hooks
 * scrolling to CalculateNeeds. CalculateNeeds keeps the displayed window [CurrentleftItem,
 * CurrentrightItex) matched to the viewport, moving one item per pass through Fill and the pool
 * and repeating until stable. SelectedIndex and SelectedLastIndex tween the content to bring an
 * item to the left or right edge.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RalroRo.Helpers;
using UnityEngine.UI;

namespace UnityEngine.UI
{
    public class OptimizedHorizontalScrollRect : ScrollRect
    {
        /// <summary>
        /// Template view; the first Setup takes content's first child for it.
        /// </summary>
        public RectTransform Prefab;

        public int PreloadCount;

        /// <summary>
        /// Idle views; GetElement takes from the front and freed views go to the back.
        /// </summary>
        private List<RectTransform> UsableElements;

        /// <summary>
        /// Views bound to Container[CurrentleftItem] through Container[CurrentrightItex - 1], in
        /// left-to-right order.
        /// </summary>
        public List<RectTransform> InUseElements = new List<RectTransform>();

        public List<object> Container = new List<object>();

        public int CurrentleftItem;

        public int CurrentrightItex;



        /// <summary>
        /// Binds a data item to a view; must be set before Finish, which calls it.
        /// </summary>
        public Action<object, Component> Fill;

        protected override void OnDisable()
        {
            base.OnDisable();
            tweenRunner.Stop();
        }

        protected override void Awake()
        {
            base.Awake();
            // Requires content to have at least one child when Awake runs.
            ContentItemSize = content.GetChild(0).GetComponent<RectTransform>().rect;
            StartPosition = content.localPosition;
            // Anchored position of item 0 at the left edge, the reference point for SelectedIndex.
            RealStartPosition = content.anchoredPosition;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            OnCanvasGroupChanged();
        }

        protected override void OnCanvasGroupChanged()
        {
            enabled = transform.IsCanvasGroupInteractable();
        }

        public int SelectedIndex
        {
            set
            {
                value = Mathf.Clamp(value, 0, Container.Count - 1);
                // E.g. index 3 with 100-wide items targets 300 units left of the start; the index
                // is clamped to the data range first.
                TargetPosition = RealStartPosition - new Vector2(value * ContentItemSize.width, 0);
                StartPosition = content.anchoredPosition;
                StopMovement();
                ActionTween.Start(this, ref tweenRunner, ScrollAction);
            }
        }

        public int SelectedLastIndex
        {
            set
            {
                value = Mathf.Clamp(value, 0, Container.Count - 1);
                // Aligns the item's right edge with the viewport's right edge: index 5, item width
                // 100 and viewport 300 give -600 + 300 = -300 from the start, so items 3 to 5 fill
                // the view.
                TargetPosition = RealStartPosition - new Vector2((value+1) * ContentItemSize.width, 0)+new Vector2(Contentwidth,0);
                StartPosition = content.anchoredPosition;
                StopMovement();
                TargetPosition.x = Mathf.Min(0, TargetPosition.x);
                // Clamp between fully scrolled right (minus content width plus viewport) and 0, so
                // the tween stays within the content.
                TargetPosition.x = Mathf.Max(-content.sizeDelta.x+Contentwidth, TargetPosition.x);
                ActionTween.Start(this, ref tweenRunner, ScrollAction);
            }
        }

        private void ScrollAction(float perc)
        {
            // Zero the inertia every frame so ScrollRect's own movement does not fight the tween.
            StopMovement();
            content.anchoredPosition = ((Vector3) StartPosition).Lerp(TargetPosition, perc);
        }

        private bool needToRecalc;

        private Vector2 RealStartPosition;

        public void AddElement(object elem)
        {
            Container.Add(elem);
        }

        public void Setup()
        {
            if (UsableElements == null)
            {
                Prefab = content.GetChild(0).GetComponent<RectTransform>();
                UsableElements = new List<RectTransform>();
                UsableElements.Add(Prefab);
            }
            StopMovement();
            Container.Clear();
            // Previous views go to the front of the pool, so the next fill reuses them first.
            UsableElements.InsertRange(0, InUseElements);
            InUseElements.Clear();
        }

        private RectTransform GetElement()
        {
            RectTransform t;
            if (UsableElements.Count > 0)
            {
                t = UsableElements[0];
                UsableElements.RemoveAt(0);
            }
            else
            {
                t = Instantiate(Prefab);
                // worldPositionStays false keeps the prefab's local layout under content.
                t.GetComponent<RectTransform>().SetParent(content.transform, false);
            }
            if (!t.gameObject.activeSelf)
                t.gameObject.SetActive(true);
            return t;
        }

        private float Contentwidth;

        private Rect ContentItemSize;

        private void OnValueChanged(Vector2 arg0)
        {
            CalculateNeeds();
        }

        private void CalculateNeeds()
        {
            // Nothing to do with no data, or while overscrolled past either end beyond the
            // ApproximatelyScale tolerance.
            if (Container.Count < 1 || (horizontalNormalizedPosition < 0 || horizontalNormalizedPosition > 1) &&
                !MathfHelper.ApproximatelyScale(horizontalNormalizedPosition, 0, 2)
                && !MathfHelper.ApproximatelyScale(horizontalNormalizedPosition, 1, 2))
                return;

            // leftLine is the content's left offset, negative once scrolled right, and rigthLine
            // lies one viewport width further, so the visible span runs from -leftLine to
            // -rigthLine.
            leftLine = content.offsetMin.x;
            rigthLine = content.offsetMin.x - Contentwidth;

            // Each check moves at most one item and sets needToRecalc, and the recursion repeats
            // until none fire. E.g. offset 0, viewport 300, items 100 wide and an empty window at
            // 0: the right check adds item 0 (-300 < 0), item 1 (-300 < -100), item 2 (-300 <
            // -200), then stops at -300 < -300, leaving items 0 to 2.
            if (leftLine < (CurrentleftItem + 1)*-itemwidth && CurrentleftItem < Container.Count - 1 &&
                InUseElements.Count > 0)
            {
                CurrentleftItem += 1;
                FreeElemOnleft();
                needToRecalc = true;
            }
            if (rigthLine > (CurrentrightItex - 1)*-itemwidth && CurrentrightItex > 0 && InUseElements.Count > 0)
            {
                CurrentrightItex -= 1;
                FreeElemOnrigth();
                needToRecalc = true;
            }
            // NeedElemOnleft reads CurrentleftItem before it is decremented, so it fills the item
            // just left of the window.
            if (leftLine > CurrentleftItem*-itemwidth && CurrentleftItem > 0)
            {
                NeedElemOnleft();
                CurrentleftItem -= 1;
                needToRecalc = true;
            }
            if (rigthLine < CurrentrightItex*-itemwidth && CurrentrightItex < Container.Count)
            {
                // Incremented first, so NeedElemOnrigth fills Container[CurrentrightItex - 1], the
                // new rightmost item.
                CurrentrightItex += 1;
                NeedElemOnrigth();
                needToRecalc = true;
            }
            if (needToRecalc)
            {
                needToRecalc = false;
                CalculateNeeds();
            }
        }

        private float rigthLine;

        private float leftLine;

        private float itemwidth;

        public void Finish()
        {
            var top = content.offsetMin.x;
            // The window starts empty at the current scroll, e.g. offset -250 with 100-wide items
            // gives RoundToInt(2.5) = 2, as Unity rounds halves to even; CalculateNeeds then fills
            // it.
            CurrentleftItem = Mathf.Clamp(Mathf.RoundToInt(top / -itemwidth), 0, Container.Count - 1);
            CurrentrightItex = CurrentleftItem;
            // Contentwidth holds the viewport width (this rect), not the content's.
            Contentwidth = transform.GetComponent<RectTransform>().rect.width;
            itemwidth = Prefab.sizeDelta.x;
            SetContentwidth();
            // Clear listeners so repeated Finish calls do not stack handlers.
            onValueChanged.RemoveAllListeners();
            onValueChanged.AddListener(OnValueChanged);
            // Hide idle pooled views; GetElement reactivates them on reuse.
            UsableElements.ForEach(t => t.gameObject.SetActive(false));
            CalculateNeeds();
            velocity = Vector2.zero;
        }

        private void SetContentwidth()
        {
            // E.g. 20 items of width 100 make the content 2000 wide from its left edge.
            content.offsetMax = content.offsetMax.SetX(content.offsetMin.x + Container.Count*itemwidth);
        }

        private void NeedElemOnleft()
        {
            RectTransform temp = GetElement();
            Fill(Container[CurrentleftItem - 1], temp);
            // Placed at index times item width, e.g. item 4 at x 400.
            temp.anchoredPosition = temp.anchoredPosition.SetX((CurrentleftItem - 1)*itemwidth);
            InUseElements.Insert(0, temp);
        }

        private void FreeElemOnleft()
        {
            RectTransform temp = InUseElements[0];
            InUseElements.RemoveAt(0);
            UsableElements.Add(temp);
        }

        private void FreeElemOnrigth()
        {
            RectTransform temp = InUseElements.LastOrDefault();
            InUseElements.RemoveAt(InUseElements.Count - 1);
            UsableElements.Add(temp);
        }

        private void NeedElemOnrigth()
        {
            RectTransform temp = GetElement();
            Fill(Container[CurrentrightItex - 1], temp);
            temp.anchoredPosition = temp.anchoredPosition.SetX((CurrentrightItex - 1)*itemwidth);
            InUseElements.Add(temp);
        }

        private ActionTweenRunner tweenRunner = new ActionTweenRunner
        {
            continuous = false
        };

        private Vector2 TargetPosition;
        private Vector2 StartPosition;
    }
}
