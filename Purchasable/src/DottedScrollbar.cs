/*
 * Builds one dot per child of Container inside the scrollbar's sliding area, each given an equal
 * share of the scrollbar's width. It also resets the handle size to one over the child count on
 * every value change. The child count is read once in Awake, so Container must already hold its
 * children by then.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DottedScrollbar : Scrollbar
{
	private RectTransform slidingArea;

	public RectTransform Container;

	public GameObject Dot;

	private List<GameObject> childs = new List<GameObject>();

	private RectTransform SlidingArea
	{
		get
		{
			if (this.slidingArea == null)
			{
                // Looked up lazily among all child RectTransforms, inactive ones included, by the
                // name "Sliding Area", then cached.
                this.slidingArea = this.GetComponentsInChildren<RectTransform>(true).Find(p => p.name == "Sliding Area", 0);
			}
			return this.slidingArea;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		int childCount = this.Container.childCount;
		float num = base.GetComponent<RectTransform>().rect.width / childCount;
		base.onValueChanged.RemoveAllListeners();
		base.onValueChanged.AddListener(delegate(float f)
		{
			this.size = 1f / this.Container.childCount;
		});
		this.Dot.SetActive(false);
		for (int i = 0; i < childCount; i++)
		{
			GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.Dot);
			gameObject.SetActive(true);
			this.childs.Add(gameObject);
			RectTransform component = gameObject.GetComponent<RectTransform>();
			component.SetParent(this.SlidingArea, false);
			LayoutElement component2 = gameObject.GetComponent<LayoutElement>();
			component2.preferredWidth = num;
		}
		// Moving the handle to the last sibling draws it above the dots just added.
		this.handleRect.SetAsLastSibling();
	}
}
