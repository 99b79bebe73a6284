/*
 * Shows the mission panel. Opening it fills three mission rows from TinyData's daily missions,
 * prints the reset countdown and starts a repeating callback. That callback refreshes the
 * countdown every half second until OnHideButton, FreeTokens or OnDisable cancels it. A mission
 * reset is bought through Store, and the panel is rebuilt only if the purchase succeeds.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using CallbackManagement;

public class MissionsGUI : FadeableGUI<MissionsGUI>,ICallbackReceiver
{
    public Text ResetText;
    [HierarchyResolve]
    public Text ResetButtonText;
    public MissionElementGUI[] MissionElements;

    public const int MID_PRINT_DATE = 4;
    public JobCancellationToken PrintDateToken;

    public void ResetMissions()
    {
        if (Store.TryPurchaseMissionReset())
            InitPanel();
    }

    public override void EditorSetup()
    {
        base.EditorSetup();
        MissionElements = GetComponentsInChildren<MissionElementGUI>(true);
    }

    protected override bool show(Action onHide = null)
    {
        base.show(onHide);
        InitPanel();
        return true;
    }

	private void InitPanel()
	{
		// Expects at least three MissionElements and three daily missions; with fewer, the
		// indexing throws.
		for (int i = 0; i < 3; i++)
		{
			MissionElements[i].Setup(TinyData.Instance.DailyMission.Missions[i]);
		}

		PrintDate();
		this.PrintDateToken = CallbackManager.RepeatCallback(this, MID_PRINT_DATE, .5f, true);
		ResetButtonText.text = string.Format(LanguageManagerGenerated.get_missions_panel_reset, Loader<TinySettings>.Instance.DailyRewardResetGem);
	}

    [CBMethod]
    private void PrintDate()
    {
        // Counts down to the next UTC midnight. For example, at 22:15:30 UTC the text shows
        // 01:44:30.
        var resetDate = DateTime.UtcNow.AddDays(1);
        resetDate = new DateTime(resetDate.Year, resetDate.Month, resetDate.Day, 0, 0, 0);
        ResetText.text = LanguageManager.GetFormat("resets_in", new DateTime(resetDate.Ticks - DateTime.UtcNow.Ticks).ToString("HH:mm:ss"));
    }

    public void OnHideButton()
    {
        PrintDateToken.Cancel();
        hide();
    }

	#region CallbackManagement Methods
	public sealed override void OnCallback(int methodID, float time)
	{
		base.OnCallback(methodID, time);
		if (methodID == MID_PRINT_DATE) PrintDate();
	}

	public sealed override void FreeTokens()
	{
		base.FreeTokens();
		PrintDateToken.Cancel();
	}

	public void FreeTokensMissionsGUI()
	{
		PrintDateToken.Cancel();
	}

	public sealed override void OnDisable()
	{
		base.OnDisable();
		PrintDateToken.Cancel();
    }
	#endregion
}
