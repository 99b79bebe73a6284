/*
 * Shows the achievements list in a pooled vertical scroll rect. Each time the panel is shown it
 * sets up the scroll rect again and adds every achievement as an item. Fill is then called for
 * each pooled row to bind it to its item.
 */
using UnityEngine;
using UnityEngine.UI;
using RalroRo;
using RalroRo.GameCenter;
using RalroRo.Facebook;
using System;

public class AchievementsGUI : FadeableGUI<AchievementsGUI>
{
	public OptimizedVerticalScrollRect ScrollRect;
	public ScrollRectElementPool Pool;

	/// <summary>
	/// The base show is called first, and the list is rebuilt on every show.
	/// </summary>
	protected override bool show(Action onHide = null)
	{
		base.show(onHide);
		InitPanel();
		return true;
	}
	void InitPanel()
	{
		ScrollRect.enabled = true;
		ScrollRect.Setup();
        ScrollRect.pools.Add(Pool);
        Pool.Fill = Fill;
		foreach (var achievement in Achievements.Instance.AchievementList)
		{
            ScrollRect.AddElement(achievement);
		}
		ScrollRect.Finish();
	}

    /// <summary>
    /// Expects pooled rows of type AchievementElementGUI and items of type Achievement. With any
    /// other type, the as cast yields null and the call throws.
    /// </summary>
    void Fill(ScrollRectItem scrollRectItem, ScrollRectElement scrollRectElement)
    {
        (scrollRectElement as AchievementElementGUI).Setup(scrollRectItem.item as Achievement);
    }
    
    /// <summary>
    /// Disables the scroll rect before fading out.
    /// </summary>
    public void OnHideButton()
    {
        ScrollRect.enabled = false;
        this.hide();
    }
}
