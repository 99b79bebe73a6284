/*
 * Data-side record of one list entry that remembers its size and vertical scale, and mirrors them
 * onto whichever ScrollRectElement is bound through uiItem.
 */
using System;
using UnityEngine;

using UnityEngine.UI;

[Serializable]
public class ScrollRectItem
{

	public int poolIndex;

	[SerializeField]
	ScrollRectElement m_uiItem;

	/// <summary>
	/// Assigning an element writes the stored height and scale onto it, so a reused view takes this
	/// entry's size.
	/// </summary>
	public ScrollRectElement uiItem {
		get {
			return m_uiItem;
		}
		set {
			m_uiItem = value;
			height = m_height;
			scale = m_scale;
		}
	}

	public object item;

	public int index;

	public IOnElementHeightChanged ScrollRectInterface;
	float m_height;

	public float height {
		get {
			// Reading height refreshes the cached value from the bound element, notifies
			// ScrollRectInterface, and returns it times the scale, so 50 at scale 2 reads 100.
			if (uiItem != null) {
				m_height = uiItem.rectTransform.sizeDelta.y;
			}
			ScrollRectInterface.OnElementHeightChanged ();
			return m_height * m_scale;
		}
		set {
			m_height = value;
			if (uiItem != null) {
				uiItem.rectTransform.sizeDelta = uiItem.rectTransform.sizeDelta.SetY (m_height);
			}
		}
	}

	float m_width;

	public float width {
		get {
			if (uiItem != null) {
				m_width = uiItem.rectTransform.sizeDelta.x;
			}
			ScrollRectInterface.OnElementWidthChanged ();
			return m_width * m_scale;
		}
		set {
			m_width = value;
			if (uiItem != null) {
				uiItem.rectTransform.sizeDelta = uiItem.rectTransform.sizeDelta.SetX (m_width);
			}
		}
	}

	float m_scale = 1f;

	/// <summary>
	/// Only the y component of localScale is tracked.
	/// </summary>
	public float scale {
		get {
			if (uiItem != null) {
				m_scale = uiItem.rectTransform.localScale.y;
			}
			return m_scale;
		}
		set {
			m_scale = value;
			if (uiItem != null) {
				uiItem.rectTransform.localScale = uiItem.rectTransform.localScale.SetY (m_scale);
			}
		}
	}

	public override string ToString ()
	{
		return string.Format ("[ScrollRectItem: uiItem={0}, height={1}, poolIndex={2}, index={3}]", uiItem, height, poolIndex, index);
	}
}
