/*
 * Drives one ability slot button. SetUp binds an AbilityInfo, and the slot is then either on,
 * where a tap calls Use, or grayed out with a plus sign, where a tap calls Buy. While the slot is
 * off, a per-update callback fills the circle from the ability's Percentage and switches the slot
 * on when it reaches 1. Buy opens the shared PurchaseGUI with time paused and the screen blurred;
 * a finished purchase dismisses it and, for buy-and-use, calls Use at once. Refill runs a periodic
 * callback that moves the ability's EndTime toward RefilledTime and releases RewardGUI when it
 * ends. All scheduled work returns through OnCallback, keyed by the MID_ constants and held by two
 * cancellation tokens.
 */
using UnityEngine;
using System;
using RalroRo.Helpers;
using CallbackManagement;
using UnityEngine.UI;
using RalroRo;
using RalroRo.SS;

public class SpecialSlotItemGUI : BaseBehaviour, ICallbackReceiver
{
    #region Method Ids
    /// <summary>
    /// These ids are passed to CallbackManager and switched on in OnCallback, so they must stay
    /// distinct within this class.
    /// </summary>
    public const int MID_ON_COUNT_DOWN = 0;
    public const int MID_ON_REFILL = 1;
    public const int MID_ON_REFILL_END = 2;
    #endregion
    #region Members
    /// <summary>
    /// Holds the ability's EndTime captured when Refill starts, which is the start point of the
    /// refill interpolation.
    /// </summary>
    private long startEndTime;
    #endregion
    #region Coroutine Methods
    private void StartCountDown() {
        // Cancelling first keeps a single countdown registration alive, so repeated starts never
        // double the per-update work.
        StopCountDown();
        OnCountDownToken = CallbackManager.OnUpdate(this, MID_ON_COUNT_DOWN, true);
    }

    private void StopCountDown() {
        OnCountDownToken.Cancel();
    }

    [CBMethod]
    private void OnCountDown() {
        // if countdown is finished and should NOT disallow refill
        float value = currentAbility.Percentage;
        // Every value below full is applied, but a full value is applied only when refill is not
        // disallowed. With DisallowRefill set, the slot stays grayed at its last value below 1
        // until a purchase clears the flag.
        if(value < 1f || !GameControl.Instance.DisallowRefill) {
            Percentage = value;
        }
    }
    //--------------------------------------------------------------
    // Refill animation. Assuming that on end refill called, 
    // ability will be ready.
    //--------------------------------------------------------------
    [CBMethod]
    private void OnRefill( float percentage ) {
        // The time argument from OnCallback arrives here as refill progress, and EndTime is
        // interpolated by it between the captured start and RefilledTime.
        currentAbility.EndTime = MathfHelper.LerpUnClamped( startEndTime, currentAbility.RefilledTime, percentage );
    }
    //--------------------------------------------------------------
    // End refill animation. Trigger RewardGUI
    //--------------------------------------------------------------
    [CBMethod( false )]
    private void OnRefillEnd() {
        // Undoes the green tint set by Refill before handing control back to RewardGUI.
        Circle.color = Color.white;
        RewardGUI.Instance.OnRewardAnimationFinished();
    }

    //--------------------------------------------------------------
    // Action to apply reward
    //--------------------------------------------------------------
    public void Refill() {
        // With no bound ability there is nothing to animate, so RewardGUI is released at once
        // instead of waiting for OnRefillEnd.
        if(currentAbility == null) {
            RewardGUI.Instance.OnRewardAnimationFinished();
            return;
        }
        Circle.color = Color.green;
        // This must be captured before the periodic callback starts, because OnRefill overwrites
        // EndTime on each tick.
        startEndTime = currentAbility.EndTime;
        OnRefillToken = CallbackManager.PeriodicCallback(this,
            MID_ON_REFILL, MID_ON_REFILL_END, 1f, true);
    }
    #endregion
    #region Properties
    public bool IsOn {
        set {
            Image.material = value ? null : ScriptableObjectBase<Images>.Instance.GrayscaleMaterial;
            PlusSign.gameObject.SetActive(!value);
            // Clearing first means exactly one of Use or Buy is wired by this setter after each
            // set, however often IsOn is toggled.
            OnClickHandler.onClick.RemoveAllListeners();
            if(value) {
                OnClickHandler.onClick.AddListener(Use);
                // Turning on ends the countdown, while turning off leaves it untouched; that is
                // why callers restart the countdown themselves after setting IsOn to false.
                OnCountDownToken.Cancel();
            }
            else {
                OnClickHandler.onClick.AddListener(Buy);
            }
        }
    }

    public float Percentage {
        set {
            Circle.fillAmount = value;
            // Reaching full switches the slot on and, through IsOn, cancels the countdown token,
            // so the positive sound belongs to a completed countdown.
            if(value >= 1f) {
                IsOn = true;
                AudioManagerGenerated.Assets_Resources_BundleResources_Internal_Audio_MUSIC_EFFECT_Solo_Harp_Positive_01_MUSIC_EFFECT_Solo_Harp_Positive_01_stereo_wav.Play();
            }
        }
    }

    public bool CanBeRefilled {
        get {
            // True only while an ability is bound and not yet ready.
            return currentAbility != null && !currentAbility.IsReady;
        }
    }
    #endregion
    #region Methods
    //--------------------------------------------------------------
    // Setup ability data
    // Makes:
    // 1. Sets up image icon and handlers
    // 2. Starts countdown if not ready and on if ready
    //--------------------------------------------------------------
    public void SetUp( AbilityInfo ability, bool isTar, Action onUse, Func<bool> canuse ) {
        // Stored before the enabled check, so it is updated even when a disabled ability hides the
        // slot.
        IsTarAbility = isTar;
        if(ability.IsEnabled) {
            cachedGameObject.SetActive(true);
            Image.gameObject.SetActive(true);
            currentAbility = ability;
            onUseAction = onUse;
            canUse = canuse;
            Image.textureObj = ability.Image;
            if(ability.IsReady) {
                IsOn = true;
            }
            // Start CountDowm only if need
            else {
                // Order matters here: IsOn = false does not cancel the countdown, so the countdown
                // is stopped, the slot grayed out, and then the countdown started fresh.
                StopCountDown();
                IsOn = false;
                StartCountDown();
            }
        }
        else {
            cachedGameObject.SetActive(false);
            Image.gameObject.SetActive(false);
        }
    }
    #endregion
    #region Coroutines
    //--------------------------------------------------------------
    //  Count down ability availability
    //--------------------------------------------------------------
    private System.Collections.IEnumerator CountDown( ) {
        // Applies the same rule as OnCountDown, once per frame as a coroutine. The loop never
        // exits by itself, so it runs until the coroutine is stopped or its object is deactivated.
        while(true) {
            float curr = currentAbility.Percentage;
            // if countdown is finished and should NOT disallow refill
            if(curr < 1f || !GameControl.Instance.DisallowRefill) {
                Percentage = curr;
            }
            yield return null;
        }
    }
    #endregion
    #region Control Methods
    public void ForceStart( ) {
        // Restarts only for a bound ability that is still recharging; a ready or missing ability
        // keeps the countdown off.
        if(currentAbility != null && !currentAbility.IsReady) {
            StartCountDown();
        }
    }

    public void ForceStop( ) {
        StopCountDown();
    }

    public void Use( ) {
        // canUse and onUseAction come from SetUp, so Use assumes SetUp has run with an enabled
        // ability. After the ability's own Use, the slot goes gray and counts down again before
        // the caller's action runs.
        if(canUse()) {
            currentAbility.Use();
            StopCountDown();
            IsOn = false;
            StartCountDown();
            onUseAction();
        }
    }

    public void Buy( ) {
        MenuStatGUI.ShowRight();
        MenuStatGUI.HideLeft();
        // Time stays paused while the dialog is open, until OnDissmissDialog restores it and ends
        // the blur.
        GameControl.PauseTime(0f);
        PostEffectManager.Instance.StartBlur();
        var purchase = PurchaseGUI.Instance;
        purchase.Initialize();
        purchase.SetImageSprite(currentAbility.Image);
        purchase.SetPrice(currentAbility.PriceInt);
        purchase.SetPriceSprite(currentAbility.PriceSprite);
        purchase.SetDescription(LanguageManager.GetFormat("purchase_ability_recharge", currentAbility.Name));

        purchase.CancelAction = OnCancel;
        purchase.BuyAction = delegate {
            OnBuy(this);
        };
        // Buy-and-use is offered unless this is the Tar slot while Tar is already the current
        // special ability. Without a UseAction, only plain buy and cancel are wired.
        if(!IsTarAbility || GameControl.Instance.CurrentSpecialAbility != GameControl.SpecialAbilityEnum.Tar) {
            purchase.UseAction = delegate {
                OnBuyAndUse(this);
            };
        }
        purchase.Draw();
    }

    public void OnBuy(SpecialSlotItemGUI instance) {
        // Both buy paths write the shared useAfterBuy field, which OnPurchaseFinish reads later to
        // decide whether to call Use.
        useAfterBuy = false;
        // TryPurchase gets two delegates. The first completes the purchase through
        // OnPurchaseFinish; the second sets CanClose to false so the dialog stays open.
        Store.TryPurchase(instance.currentAbility, delegate {
            OnPurchaseFinish(instance);
        }, delegate {
            PurchaseGUI.Instance.CanClose = false;
        });
    }

    public void OnBuyAndUse(SpecialSlotItemGUI instance) {
        useAfterBuy = true;
        Store.TryPurchase(instance.currentAbility, delegate {
            OnPurchaseFinish(instance);
        }, delegate {
            PurchaseGUI.Instance.CanClose = false;
        });
    }

    public void OnPurchaseFinish(SpecialSlotItemGUI instance) {
        // Clearing DisallowRefill lets OnCountDown apply a full value, so the slot can switch on.
        GameControl.Instance.DisallowRefill = false;
        OnDissmissDialog();
        if(useAfterBuy) {
            // Use still checks canUse, so a buy-and-use may end up only buying.
            Use();
        }
    }

    public void OnCancel( ) {
        OnDissmissDialog();
    }

    public void OnDissmissDialog( ) {
        MenuStatGUI.HideRight();
        GameControl.RestoreTime(0.2f);
        // Resets the CanClose flag that a purchase attempt may have set to false.
        PurchaseGUI.Instance.CanClose = true;
        PostEffectManager.Instance.EndBlur();
    }
    #endregion
    #region Callback Methods
    public void OnCallback( int methodID, float time ) {
        // Only MID_ON_REFILL uses the time argument, as refill progress; unknown ids are ignored.
        switch(methodID) {
            case MID_ON_COUNT_DOWN:
                OnCountDown();
                break;
            case MID_ON_REFILL:
                OnRefill(time);
                break;
            case MID_ON_REFILL_END:
                OnRefillEnd();
                break;
        }
    }

    public void FreeTokens( ) {
        OnCountDownToken.Cancel();
        OnRefillToken.Cancel();
    }
    #endregion ICallbackReceiver implementaion

    #region Cleanup
    public void OnDisable( ) {
        // Disabling the slot drops both scheduled callbacks, so none arrive while the object is
        // inactive.
        OnCountDownToken.Cancel();
        OnRefillToken.Cancel();
    }
    #endregion
    #region Variables
    public RuntimeImage Image;
    public RuntimeImage PlusSign;
    public RuntimeImage Circle;
    public Button OnClickHandler;
    private AbilityInfo currentAbility;
    private Action onUseAction;
    private Func<bool> canUse;
    private bool IsTarAbility;
    // To use ability after purchase.
    private bool useAfterBuy;
    /// <summary>
    /// Public tokens for the countdown and refill callbacks, cancelled together by FreeTokens and
    /// OnDisable.
    /// </summary>
    public JobCancellationToken OnCountDownToken;
    public JobCancellationToken OnRefillToken;
    #endregion
}
