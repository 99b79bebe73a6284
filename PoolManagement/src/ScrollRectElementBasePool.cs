/*
 * Pools ScrollRectElement components for a virtualized scroll list. NeedElemOnBottom binds a data
 * item to an element at an index and axis position. It reuses an element already showing that
 * index, or recycles one through GetNext. The edge and index properties scan the whole Container
 * on each read, and Fill copies item data into an element.
 */
using UnityEngine;
using System;
using System.Linq;

using UnityEngine.UI;

public class ScrollRectElementBasePool<T>: ComponentPool<T>, IScrollRectElementBasePool where T: ScrollRectElement
{
	/// <summary>
	/// Filled from the prefab size in Reset.
	/// </summary>
	public float m_DefaultHeight;

	public float m_DefaultWidth;

	/// <summary>
	/// Called when an element is newly bound, or on reposition when all is true.
	/// </summary>
	public Action<ScrollRectItem, T> Fill;

	public float TopLine {
		get {
			return Container.Max (t => t.rectTransform.anchoredPosition.y);
		}
	}

	/// <summary>
	/// Gives the lowest bottom edge, min(y - height), where inactive elements count only their y.
	/// For example, y -100 with height 40 gives -140.
	/// </summary>
	public float BottomLine {
		get {
			return -Container.Max (t => -t.rectTransform.anchoredPosition.y + (t.isActiveAndEnabled ? t.rectTransform.sizeDelta.y : 0));
		}
	}

	public float LeftLine {
		get {
			return Container.Max (t => t.rectTransform.anchoredPosition.x);
		}
	}

	public float RightLine {
		get {
			return -Container.Max (t => -t.rectTransform.anchoredPosition.x + (t.isActiveAndEnabled ? t.rectTransform.sizeDelta.x : 0));
		}
	}

	public float DefaultHeight {
		get {
			return m_DefaultHeight;
		}
	}

	public float DefaultWidth {
		get {
			return m_DefaultWidth;
		}
	}

	public virtual bool ForceCalculate {
		get {
			return false;
		}
	}

	/// <summary>
	/// Unused elements hold -1 and take part in this scan.
	/// </summary>
	public int TopIndex {
		get {
			return -Container.Max (t => -t.index); 
		}
	}

	public int BottomIndex {
		get {
			return Container.Max (t => t.index);
		}
	}

	protected override void Reset ()
	{
		base.Reset ();
		m_DefaultHeight = Prefab.rectTransform.sizeDelta.y;
		m_DefaultWidth = Prefab.rectTransform.sizeDelta.x;
	}

	/// <summary>
	/// Sets bottom element
	/// </summary>
	/// <returns><c>true</c>, if bottom element was refreshed, <c>false</c> if element with specified index is exist.</returns>
	/// <param name="i">element index</param>
	/// <param name="position">Anchored position along the scroll axis</param>
	public virtual bool NeedElemOnBottom (ScrollRectItem item, int i, float position, bool horizontal, bool all = false)
	{
		ScrollRectElement current = null;

		for (int j = 0, len = Container.Length; j < len; j++) {
			var t = Container [j];
			if (t.index == i) {
				current = t;
				break;
			}
		}
		// An element already showing index i is only moved, and false tells the caller that
		// nothing new was bound.
		if (current != null) {
			if (horizontal) {
				current.rectTransform.anchoredPosition = current.rectTransform.anchoredPosition.SetX (position);
			} else {
				current.rectTransform.anchoredPosition = current.rectTransform.anchoredPosition.SetY (position);
			}
			if (all) {
				if (Fill != null) {
					Fill (item, (T)current);
				}
			}
			return false;
		}

		current = GetNext (i);
		// Detaches the recycled element from its former item.
		if (current.ScrollRectItem != null) {
			current.ScrollRectItem.uiItem = null;
		}
		current.ScrollRectItem = item;
		// The uiItem setter pushes the item's stored height and scale onto this element.
		item.uiItem = current;
		if (Fill != null) {
			Fill (item, (T)current);
		}
		if (horizontal) {
			current.rectTransform.anchoredPosition = current.rectTransform.anchoredPosition.SetX (position);
		} else {
			current.rectTransform.anchoredPosition = current.rectTransform.anchoredPosition.SetY (position);
		}

		current.index = i;
		return true;
	}

	public void ResetPool ()
	{
		for (int i = 0; i < Container.Length; i++) {
			Container [i].index = -1;
			Container [i].gameObject.SetActive (false);
			Container [i].OnCreate ();
		}
		index.Set (0);
	}

	public void RefreshFills ()
	{
		for (int i = 0; i < Container.Length; i++) {
			Container [i].Refresh ();
		}
	}

	ScrollRectElement GetNext (int index)
	{
		// Prefers an unused element, or one collapsed under 1 unit tall.
		ScrollRectElement current = Container.Find (c =>c.index < 0 || c.Height < 1);
		if (current == null) {
			// Otherwise recycles from the far end. The integer mean of 3, 4 and 5 is 4, so
			// requesting 6 reuses the element at index 3, and requesting 2 reuses index 5.
			int val = Container.Sum (c => c.index) / Container.Length;
			if (val < index) {
				int i = Container.MaxIndex (c =>-c.index);
				current = Container [i];
			} else {
				current = Container [Container.MaxIndex (c =>c.index)];
			}
		}

		// OnCreate runs only when an inactive element is switched on.
		if (!current.gameObject.activeSelf) {
			current.gameObject.SetActive (true);
			current.OnCreate ();
		}

		if (!current.SRect) {
			current.SRect = GetComponentInParent<UnityEngine.UI.OptimizedVerticalScrollRect> ();
		}

		return current;
	
	}

	ScrollRectElement GetPrev ()
	{
		var current = (ScrollRectElement)previous;
		return current;
	}

	public virtual void OnScroll (UnityEngine.UI.OptimizedVerticalScrollRect SRect)
	{

	}

}
