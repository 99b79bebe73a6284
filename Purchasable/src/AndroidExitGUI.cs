/*
 * Exit-confirmation dialog singleton, loaded from a prefab and placed under a canvas once init
 * completes. Show pauses the game by saving Time.timeScale and setting it to zero, and Hide
 * restores the saved value, so Hide relies on an earlier Show having filled TimeScaleBefore. The
 * Yes button quits the application and then hides the dialog.
 */
using RalroRo.Attributes;
using System;
using UnityEngine;

[RalroRoSingleton(LoadFromPrefab = true, PrefabName = "GUI/AndroidExitGUI")]
public class AndroidExitGUI : RalroRoSingleton<AndroidExitGUI>
{
	public Canvas DefaultCanvas;
	public int CanvasLayer = 20000;

	[NonSerialized]
    [HideInInspector]
	public Canvas CurrentCanvas;

	public Action CancelAction;
	public Action YesAction;

	float TimeScaleBefore;

	public override void OnSingletonInitComplete()
	{
		base.OnSingletonInitComplete();

		CurrentCanvas = DefaultCanvas;
		if (CurrentCanvas == null)
		{
			// With no canvas assigned in the inspector, an overlay canvas at CanvasLayer (20000 by
			// default) is fetched instead.
			CurrentCanvas = OverlayCanvas.Get(CanvasLayer, false, true);
		}

		cachedTransform.SetParent(CurrentCanvas.transform, false);
	}

	public void Show()
	{
		TimeScaleBefore = Time.timeScale;
		Time.timeScale = 0.0f;

		cachedGameObject.SetActive(true);
		var CanvasGroup = CurrentCanvas.GetComponent<CanvasGroup>();

		if (CanvasGroup != null)
		{
			// The canvas group is made interactable and set to ignore parent groups, so enclosing
			// groups that block input don't disable the dialog.
			CanvasGroup.interactable = true;
			CanvasGroup.ignoreParentGroups = true;
		}
	}

	public void OnCancelButton()
	{
		Hide();
	}

	public void OnYesButton()
	{
		Application.Quit();

		Hide();
	}

	public void Hide()
	{
		cachedGameObject.SetActive(false);

		Time.timeScale = TimeScaleBefore;
	}
}
