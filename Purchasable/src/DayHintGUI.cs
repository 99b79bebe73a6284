/*
 * A fadeable hint shown before a day starts. show sets the day label and stores the hide callback,
 * then schedules the real fade-in after one second and an automatic hide after the text delay plus
 * the Herp animation time. hide hides the first Herp and schedules GameControl.InitializeGame once
 * that animation ends. Scheduled IDs come back through OnCallback, which lets the base class
 * handle its own IDs first.
 */
using System;
using RalroRo.Attributes;
using UnityEngine;
using UnityEngine.UI;
using CallbackManagement;

[RalroRoSingleton(LoadFromPrefab = true, PrefabName = "GUI/Game/DayHintGUI")]
public class DayHintGUI : FadeableGUI<DayHintGUI>, ICallbackReceiver
{
    public Text DayText;
    public Text DayHint;
    public HerpElement Herp;
    public float TextDelay;

    protected override int Layer
    {
        get { return 5; }
    }

    protected override bool HeightMatch
    {
        get { return false; }
    }

    Action onHideAction;

    protected override bool show(Action onHide = null)
    {
        // The stored level index is zero-based, so one is added for display.
        DayText.text = string.Format(LanguageManager.Get("level_selector_day_format"), LanguageManager.Get("level_selector_day"), TinyData.Instance.SelectedLevelBySetting + 1);
        onHideAction = onHide;
        DelayedShowToken = CallbackManager.DelayedCallback(this, MID_DELAYED_SHOW, 1f);
        // For example, with TextDelay 2 and Herp.Speed 0.5, the hide fires after 2 + 1 + 2 = 5
        // seconds.
        DelayedHideToken = CallbackManager.DelayedCallback(this, MID_DELAYED_HIDE, TextDelay + 1f + (1f / Herp.Speed));  //after eat + eat delay
        return true;
    }

    protected override bool hide()
    {
        Herps[0].hide();
        // Game initialization waits 1 / Herp.Speed seconds, matching the Herp timing used in show.
        InitializeGameToken = CallbackManager.DelayedCallback(this, MID_INITIALIZE_GAME, 1f / Herp.Speed);
        return true;
    }

    public const int MID_DELAYED_SHOW = 4;
    public const int MID_DELAYED_HIDE = 5;
    public const int MID_INITIALIZE_GAME = 6;

    public JobCancellationToken DelayedShowToken;
    public JobCancellationToken DelayedHideToken;
    public JobCancellationToken InitializeGameToken;

    [CBMethod]
    public void DelayedShow()
    {
        base.show(onHideAction);
    }

    [CBMethod]
    public void DelayedHide()
    {
        Hide();
    }

    [CBMethod]
    public void InitializeGame()
    {
        GameControl.Instance.InitializeGame();
    }
    
    public void FreeTokensDayHintGUI()
    {
        DelayedShowToken.Cancel();
        DelayedHideToken.Cancel();
        InitializeGameToken.Cancel();
    }

    public override sealed void OnCallback(int methodID, float time)
    {
        // The base call comes first so the base class's own callbacks are handled; this class's
        // IDs follow.
        base.OnCallback(methodID, time);
        switch (methodID)
        {
            case MID_DELAYED_SHOW:
                DelayedShow();
                break;
            case MID_DELAYED_HIDE:
                DelayedHide();
                break;
            case MID_INITIALIZE_GAME:
                InitializeGame();
                break;
        }
    }

    public override sealed void FreeTokens()
    {
        base.FreeTokens();
        DelayedShowToken.Cancel();
        DelayedHideToken.Cancel();
        InitializeGameToken.Cancel();
    }

    public override sealed void OnDisable()
    {
        base.OnDisable();

        DelayedShowToken.Cancel();
        DelayedHideToken.Cancel();
        InitializeGameToken.Cancel();
    }
}
