/*
 * Runs the timed survival hit popup. Initialize shows the Herp element with the reward and hit
 * count, and after Herp.Duration StartClock registers a per-update callback that subtracts elapsed
 * time from SurvivalMode.HitTimeLeft. When time runs out, or when StartAward grants the reward,
 * OnHide hides the element. Herp.Duration plus 0.1 later, it asks SurvivalMode for a new hit.
 * Every scheduled call returns through OnCallback by its MID_ id.
 */
using RalroRo.SS;
using RalroRo;
using UnityEngine;
using CallbackManagement;
using UnityEngine.UI;

public class SurvivalHitGUI : RalroRoSingleton<SurvivalHitGUI>, ICallbackReceiver {
    #region Method Ids
    public const int MID_ON_HIDE = 0;
    public const int MID_ON_UPDATE = 1;
    public const int MID_ON_REQUEST_NEW_PATTERN = 2;
    public const int MID_START_CLOCK = 3;
    #endregion
    #region Methods
    #region Control methods
    public void StartAward() {
        GUIFireWork.PopRandom(2);
        // The reward goes to arrow slot 0, and IngameGUI is told about that same index so the
        // on-screen count follows.
        GameControl.GameArrows[0].CurrentQuantity += SurvivalMode.HitRewardQuantity;
        IngameGUI.Instance.OnQuantityChanged(0);
        OnHide();
    }

    public void Initialize() {
        Herp.show();
        QuantityText.text = SurvivalMode.HitRewardQuantity.ToStringFast();
        Refresh();
        // The clock starts only after Herp.Duration, once the element has had its full show time.
        StartClockToken = CallbackManager.DelayedCallback(this, MID_START_CLOCK, Herp.Duration);
    }

    public void Refresh() {
        // Shown as current over max; for example, 3 of 5 hits reads 3/5.
        NumberText.text = SurvivalMode.HitCountCurrent + "/" + SurvivalMode.HitCountMax;
    }

    #endregion Control methods
    #region Callback Methods
    [CBMethod]
    public void OnHide() {
        // Stopping the clock first keeps OnUpdate from calling OnHide again on later frames.
        OnUpdateToken.Cancel();
        Herp.hide();
        // The new-hit request is held in StartClockToken, so FreeTokens or OnDisable cancelling
        // that token also drops a pending request.
        StartClockToken = CallbackManager.DelayedCallback(this,
            MID_ON_REQUEST_NEW_PATTERN, Herp.Duration + 0.1f);
    }

    [CBMethod]
    public void OnUpdate( float deltaTime ) {
        SurvivalMode.HitTimeLeft -= deltaTime;
        // Hides only once time is below zero, so exactly 0 still shows 0. Ceiling rounding shows
        // 2.3 seconds as 3 and 0.2 as 1.
        if(SurvivalMode.HitTimeLeft < 0) {
            OnHide();
        }
        else {
            // ceil cause for final second we need show "1"
            TimeText.text = Mathf.CeilToInt(SurvivalMode.HitTimeLeft).ToStringFast();
        }
    }

    [CBMethod]
    public void OnRequestNewPattern() {
        SurvivalMode.GenerateNewHit();
    }

    [CBMethod]
    public void StartClock() {
        // Cancelling before registering leaves a single update callback even if StartClock runs
        // twice.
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
    /// Cancels every token so no callback reaches a disabled popup.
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
    public RuntimeImage PortraitImage;
    [HierarchyResolveAttribute]
    public Text NumberText;
    [HierarchyResolveAttribute]
    public Text Description;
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
    #endregion
}
