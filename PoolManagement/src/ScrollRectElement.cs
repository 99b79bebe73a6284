/*
 * Base view component for one pooled list row, with Refresh and OnCreate hooks for subclasses to
 * override.
 */
using UnityEngine;
using UnityEngine.EventSystems;
#pragma warning disable 0649

public class ScrollRectElement : UIBehaviour
{
	public RectTransform rectTransform;

	/// <summary>
	/// Reads the scaled height but writes the unscaled size, so at scale 2, setting 100 makes it
	/// read 200.
	/// </summary>
	public float Height {
		get { 
			return rectTransform.sizeDelta.y * rectTransform.localScale.y; 
		}
		set {
			rectTransform.sizeDelta = rectTransform.sizeDelta.SetY (value);
		}
	}

	[HideInInspector]
	public int index = -1;

	public UnityEngine.UI.OptimizedVerticalScrollRect SRect;

	public ScrollRectItem ScrollRectItem;

	public virtual void Refresh ()
	{

	}
	public virtual void OnCreate ()
	{

	}
}
