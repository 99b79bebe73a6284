/*
 * Generic base for compensation dialogs. Initialize shows the dialog, clears YesAction and marks
 * it active. The Yes button then runs the subclass's OnCompensation, then any YesAction, then
 * hides. After Inactivate the Yes button does nothing and the dialog stays visible.
 */
using UnityEngine;

public class CompensationGUIBase<T> : RalroRoSingleton<T> where T : CompensationGUIBase<T>
{
	public Canvas DefaultCanvas;
	public int CanvasLayer = 200;

	[System.NonSerialized]
	[HideInInspector]
	public Canvas CurrentCanvas;

	public System.Action YesAction;
	public bool IsActive;

	#region Unity Methods

	public override void OnSingletonInitComplete()
	{
		base.OnSingletonInitComplete();

		CurrentCanvas = DefaultCanvas;
		if (CurrentCanvas == null)
		{
			// Without an assigned canvas, an overlay canvas at CanvasLayer (200 by default) is
			// fetched instead.
			CurrentCanvas = OverlayCanvas.Get(CanvasLayer, false, true, 1366, 768);
		}

		cachedTransform.SetParent(CurrentCanvas.transform, false);
	}

	#endregion

	public void Initialize()
	{
		cachedGameObject.SetActive(true);
		// Initialize clears YesAction, so callers must assign it after calling Initialize.
		YesAction = null;
		IsActive = true;
	}

    public void Inactivate()
    {
        IsActive = false;
    }

	public virtual void Draw()
	{
	}

	public void OnYesButton()
	{
		if (!IsActive)
		{
			return;
		}

		OnCompensation();

		if (YesAction != null)
		{
			YesAction();
		}

		Hide();
	}

	public virtual void OnCompensation()
	{
	}

	public void Hide()
	{
		cachedGameObject.SetActive(false);
	}
}
