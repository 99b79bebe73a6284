/*
 * Runs the timed survival pattern popup: one body part, head, chest or leg, is tinted as the
 * target, and a row of dots records each arrow's result. Initialize shows the Herp element, resets
 * the dots and schedules StartClock after Herp.Duration. StartClock sets SurvivalMode's pattern
 * flag and registers a per-update callback that spends SurvivalMode.PatternTimeLeft. A failed
 * mark, running out of time or StartAward leads to OnHide, which cancels pending work, hides the
 * element and schedules a request for a new pattern. Every scheduled call returns through
 * OnCallback by its MID_ id.
 */
using RalroRo.SS;
using UnityEngine;
using UnityEngine.UI;
using RalroRo;
using CallbackManagement;

public class SurvivalPatternGUI : RalroRoSingleton<SurvivalPatternGUI>, ICallbackReceiver {
    #region Method Ids
    public const int MID_ON_HIDE = 0;
    public const int MID_ON_UPDATE = 1;
    public const int MID_ON_REQUEST_NEW_PATTERN = 2;
    public const int MID_START_CLOCK = 3;
    #endregion
    #region Methods
    #region Unity
    public override void RalroRoAwake() {
        base.RalroRoAwake();
        // The dots start in the neutral color before any pattern is shown.
        ResetDots();
    }
    #endregion
    #region Control methods
    private void ResetDots() {
        // Loops over Signals but also indexes DotBgrs, so DotBgrs needs at least as many entries.
        // Both the background and the signal get DotBgrColor.
        for(int i = 0; i < Signals.Length; i++) {
            DotBgrs[i].color = DotBgrColor;
            Signals[i].color = DotBgrColor;
        }
    }

    public void StartAward() {
        GUIFireWork.PopRandom(2);
        // The reward goes to arrow slot 0 and IngameGUI is told about that index; hiding then
        // schedules the next pattern.
        GameControl.GameArrows[0].CurrentQuantity += SurvivalMode.PatternRewardQuantity;
        IngameGUI.Instance.OnQuantityChanged(0);
        OnHide();
    }

    public void Initialize( int newTarget ) {
        Herp.show();
        // The target is tinted with the Success color, then the dots from the previous pattern are
        // cleared.
        ColorizeTarget(newTarget, true);
        ResetDots();
        QuantityText.text = SurvivalMode.PatternRewardQuantity.ToStringFast();
        StartClockToken = CallbackManager.DelayedCallback(this, MID_START_CLOCK, Herp.Duration);
    }

    public void ColorizeTarget( int newTarget, bool success ) {
        // Target 0 is the head, 1 the chest and 2 the leg. Only the target gets Success or Fail,
        // and the others get Default; for example, target 1 with success false makes the chest
        // Fail and the head and leg Default. Any other value resets all three to Default.
        switch(newTarget) {
            case 0:
                Head.color = success ? Success : Fail;
                Chest.color = Default;
                Leg.color = Default;
                break;
            case 1:
                Head.color = Default;
                Chest.color = success ? Success : Fail;
                Leg.color = Default;
                break;
            case 2:
                Head.color = Default;
                Chest.color = Default;
                Leg.color = success ? Success : Fail;
                break;
            default:
                Head.color = Default;
                Chest.color = Default;
                Leg.color = Default;
                break;
        }
    }

    public void MarkSuccess( int currentPatternIndex ) {
        // The index must be within Signals. Only the signal dot changes, not its background.
        Signals[currentPatternIndex].color = Success;
    }

    public void MarkFail( int currentPatternIndex ) {
        Signals[currentPatternIndex].color = Fail;
        // A failure ends the pattern: OnHide follows after a delay of 1, in the same units as
        // Herp.Duration, and the failed dot stays visible meanwhile.
        OnHideToken = CallbackManager.DelayedCallback(this, MID_ON_HIDE, 1);
    }
    #endregion Control methods
    #region Callback Methods
    [CBMethod]
    public void OnHide() {
        // Pending hide, clock-start and update callbacks are all cancelled first. A clock
        // scheduled by Initialize then cannot start after the popup hides, and a pending MarkFail
        // delay cannot trigger a second OnHide.
        OnHideToken.Cancel();
        StartClockToken.Cancel();
        OnUpdateToken.Cancel();
        Herp.hide();
        // The request for a new pattern reuses StartClockToken, so cancelling that token in
        // FreeTokens or OnDisable drops the request too.
        StartClockToken = CallbackManager.DelayedCallback(this,
            MID_ON_REQUEST_NEW_PATTERN, Herp.Duration + 0.1f);
    }

    [CBMethod]
    public void OnUpdate( float deltaTime ) {
        SurvivalMode.PatternTimeLeft -= deltaTime;
        // Hides only once time is below zero, so exactly 0 shows 0. Ceiling rounding shows 1.4 as
        // 2 and 0.1 as 1.
        if(SurvivalMode.PatternTimeLeft < 0) {
            OnHide();
        }
        else {
            // ceil cause for final second we need show "1"
            TimeText.text = Mathf.CeilToInt(SurvivalMode.PatternTimeLeft).ToStringFast();
        }
    }

    [CBMethod]
    public void OnRequestNewPattern() {
        SurvivalMode.GenerateNewPattern();
    }

    [CBMethod]
    public void StartClock() {
        // The SurvivalMode flag is set as the timer begins; nothing in this class clears it.
        SurvivalMode.IsArrowsCountAsPattern = true;
        // Cancelling first keeps a single update callback even if StartClock runs again.
        OnUpdateToken.Cancel();
        OnUpdateToken = CallbackManager.OnUpdate(this, MID_ON_UPDATE, false);
    }


    /// <summary>
    /// Callback from unity thread
    /// </summary>
    public void OnCallback( int methodID, float time ) {
        // Only MID_ON_UPDATE uses the time argument, as elapsed time; unknown ids are ignored.
        switch(methodID) {
            case MID_ON_HIDE:
                OnHide();
                break;
            case MID_ON_UPDATE:
                OnUpdate(time);
                break;
            case MID_ON_REQUEST_NEW_PATTERN:
                OnRequestNewPattern();
                break;
            case MID_START_CLOCK:
                StartClock();
                break;
        }
    }

    public void FreeTokens() {
        OnHideToken.Cancel();
        OnUpdateToken.Cancel();
        OnRequestNewPatternToken.Cancel();
        StartClockToken.Cancel();
    }
    #endregion // ICallbackReceiver implementation

    /// <summary>
    /// Cancels all four tokens so no callback reaches a disabled popup.
    /// </summary>
    public void OnDisable() {
        OnHideToken.Cancel();
        OnUpdateToken.Cancel();
        OnRequestNewPatternToken.Cancel();
        StartClockToken.Cancel();
    }
    #endregion
    #region Variables
    /// <summary>
    /// Token to hide window
    /// </summary>
    /// <value>The on hide token.</value>
    public JobCancellationToken OnHideToken;

    /// <summary>
    /// Token used while counting down
    /// </summary>
    /// <value>The on update token.</value>
    public JobCancellationToken OnUpdateToken;

    /// <summary>
    /// Token to Request pattern
    /// </summary>
    /// <value>The on request new pattern token.</value>
    public JobCancellationToken OnRequestNewPatternToken;

    /// <summary>
    /// Start the clock
    /// </summary>
    public JobCancellationToken StartClockToken;

    #region References
    [HierarchyResolveAttribute(SearchType = HierarchySerachTypeEnum.Parents, FilterType = HierarchyFilterTypeEnum.None)]
    public HerpElement Herp;
    [HierarchyResolveAttribute]
    public RuntimeImage Head;
    [HierarchyResolveAttribute]
    public RuntimeImage Chest;
    [HierarchyResolveAttribute]
    public RuntimeImage Leg;
    [HierarchyResolveAttribute]
    public Text Description;
    [HierarchyResolveAttribute(FilterType = HierarchyFilterTypeEnum.All, Pattern = "DotBgr")]
    public RuntimeImage[] DotBgrs;
    [HierarchyResolveAttribute(FilterType = HierarchyFilterTypeEnum.All, Pattern = "DotSignal")]
    public RuntimeImage[] Signals;
    [HierarchyResolveAttribute]
    public RuntimeImage Reward;
    /// <summary>
    /// Reward quantity background
    /// </summary>
    [HierarchyResolveAttribute]
    public GameObject QuantityBgr;

    [HierarchyResolveAttribute]
    public Text QuantityText;

    [HierarchyResolveAttribute]
    public Text TimeText;
    #endregion
    #region Colors
    /// <summary>
    /// For succeded arrow.
    /// </summary>
    public Color Success;

    /// <summary>
    /// For failted arrow.
    /// </summary>
    public Color Fail;

    /// <summary>
    /// For body parts initially
    /// </summary>
    public Color Default;

    /// <summary>
    /// Bgr dot default color
    /// </summary>
    public Color DotBgrColor;
    #endregion
    #endregion
}
