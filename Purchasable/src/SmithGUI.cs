/*
 * Drives the smith screen: the arrow production queue, store capacity, the bow and trap panels,
 * and the reward animations. Player actions such as TryAddToQueue, RemoveFromQueue, speed-ups and
 * purchases change Smith or TinyData state and then call Recalculate, which rebuilds the
 * production slots, refill panel, arrow items, flag and slot items from that state. The static
 * CurrentGUI picks which left-panel section ShowSelectedGUI displays, and SwitchGUI and
 * SwitchToTrapGUI change it before redrawing. Reward animations run as a chain of CallbackManager
 * callbacks routed through OnCallback by the MID_ constants, and each stage stores its job in
 * ShowStorageRewardAnimationToken so FreeTokens and OnDisable can cancel it.
 */
using RalroRo.Attributes;
using RalroRo.Extensions;
using RalroRo.Helpers;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RalroRoSingleton(LoadFromPrefab = true, PrefabName = "GUI/Menu/SmithGUI")]
public class SmithGUI : FadeableGUI<SmithGUI>, CallbackManagement.ICallbackReceiver
{
    #region Constants
    /// <summary>
    /// Values of CurrentGUI; ShowSelectedGUI and SwitchGUI switch on them.
    /// </summary>
    private const int GUI_ARROWS = 0;
    private const int GUI_BOWS = 1;
    private const int GUI_TRAPS = 2;
    public const float PeriodicStartDelay = 0.2f;
    public const float PeriodicEndDelay = 0.01f;
    public const float PeriodicDecrease = 0.01f;
    /// <summary>
    /// Peak scale of StoreLimitPanel during the storage reward; the scale-up callback lerps from 1
    /// to this value and the scale-down lerps back, each over scaleDuration seconds.
    /// </summary>
    private const float rewardEndScale = 1.2f;
    private const float scaleDuration = 0.3f;
    /// <summary>
    /// Method IDs handed to CallbackManager and dispatched back in OnCallback; each ID must stay
    /// unique and match a case there.
    /// </summary>
    public const int MID_STORE_LIMIT_PANEL_SCALE_UP = 4;
    public const int MID_STORE_LIMIT_PANEL_SCALE_DOWN = 5;
    public const int MID_SHOW_STORAGE_REWARD_ANIMATION = 6;
    public const int MID_START_STORAGE_REWARD_ANIMATION = 7;
    public const int MID_STORAGE_UPGRADE_REWARD = 8;
    public const int MID_STORAGE_UPGRADE_REWARD_END = 9;
    public const int MID_ON_REFILL = 10;
    #endregion

    #region Fields
    /// <summary>
    /// Static, so the selected section is shared across instances; show resets it to the arrows
    /// section each time the screen opens.
    /// </summary>
    private static int CurrentGUI;
    public Text StoreLimitQuantity;
    public SmithArrowItemGUI[] ArrowItems;
    public GameObject MiddlePanelTransform;
    public SmithProductionItemGUI[] ProductionItems;
    public Text ProductionStatisticText;
    public GameObject[] ProductionElements;
    public Text SpeedButtonText;
    public RalroRoBundleObject OffSpriteBundleObject;
    public Text BottomFlagText;
    public RuntimeImage BottomFlagLeft, BottomFlagRight;
    public SmithSlotItemGUI[] SlotItems;
    public RuntimeImage LeftPanelTopImage;
    public Text LeftPanelTopText;
    public GameObject LeftPanelTrapButton;
    public RalroRoBundleObject ArrowsSpriteBundleObject;
    public RalroRoBundleObject BowsSpriteBundleObject;
    public GameObject SideGreenIcon;
    public Transform TutorialInput_2_7;
    /// <summary>
    /// Frame-count stamp of the last store-limit notice, compared with
    /// SmithArrowItemGUI.ReferenceFrameCount so repeated TryAddToQueue calls at the same count show
    /// and play the notice only once.
    /// </summary>
    private static int notificationFrameCount;
    /// <summary>
    /// Chest picked in show and read by OnSurpriseBoxClick when the surprise box is tapped.
    /// </summary>
    private ChestTypeEnum chestToShow;
    public HerpElement BottomHerp;
    public HerpElement StoreUpgradeHerp;
    public HerpElement TopHerp;
    public HerpElement MiddleHerp;
    public GameObject SmithNode;
    public GameObject SpeedUpButtonNode;
    public GameObject StorePlusSignNode;
    public HerpElement[] SmithHerps;
    public HerpElement[] BowHerps;
    public TrapGUI Traps;
    /// <summary>
    /// First bow index of the current setting, set by SetupBows as setting * 5.
    /// </summary>
    public int SelectedBow;
    public BowInformationGUI BowInformation;
    public BowItemGUI[] BowItems;
    public Transform RefillAllPanel;
    public Text RefillText;
    [HierarchyResolve]
    public GameObject SurpriseBox;
    public Transform StoreLimitPanel;
    /// <summary>
    /// startCount and endCount drive both reward animations: the storage reward lerps the displayed
    /// limit between them, and the arrow reward counts startCount up to endCount, one arrow per
    /// tick.
    /// </summary>
    private int startCount;
    private int endCount;
    /// <summary>
    /// Cached "current/" prefix, so the current job count stays fixed while only the limit
    /// animates.
    /// </summary>
    private string leftSide;
    public Color DefaultArrowBackgroundColor;
    public Color RefillArrowBackgroundColor;
    private int addedCount;
    /// <summary>
    /// Holds only the most recent stage of whichever reward animation is running; each stage
    /// overwrites it, so cancelling it stops the chain at its current step.
    /// </summary>
    public CallbackManagement.JobCancellationToken ShowStorageRewardAnimationToken;
    public float OffAlpha = 0.7f;
    #endregion

    #region Properties
    protected override bool HeightMatch { get { return false; } }
    #endregion

    #region GUI specific
    /// <summary>
    /// The side button stays hidden until the player's level reaches the second bow's requirement.
    /// It shows the section the player can switch to: the arrows view gets the bows sprite and
    /// label, and the other views get the arrows ones. The green icon lights only in the arrows
    /// view, when any of the current setting's five bows has enough XP and is unseen; for setting 1
    /// the loop checks bows 5 to 9.
    /// </summary>
    public void RefreshSidePanel()
    {
        if (TinyData.CurrentLevel < ScriptableObjectBase<Bows>.Instance.BowInfos[1].LevelRequirement)
        {
            LeftPanelTopImage.gameObject.SetActive(false);
            return;
        }

        LeftPanelTopImage.gameObject.SetActive(true);
        LeftPanelTopImage.textureObj = CurrentGUI != GUI_ARROWS ? ArrowsSpriteBundleObject : BowsSpriteBundleObject;
        LeftPanelTopText.text = CurrentGUI != GUI_ARROWS ? LanguageManagerGenerated.get_arrows : LanguageManagerGenerated.get_bows;

        if (CurrentGUI == GUI_ARROWS)
        {
            bool hasNewBow = false;
            int setting = TinyData.Instance.SelectedSetting;
            for (int i = setting * 5; i < (setting + 1) * 5; i++)
            {
                hasNewBow |= ScriptableObjectBase<Bows>.Instance.BowInfos[i].HasEnoughXP && !TinyData.Instance.BowList[i].Seen;
            }
            SideGreenIcon.SetActive(hasNewBow);
        }
        else
        {
            SideGreenIcon.SetActive(false);
        }
    }

    /// <summary>
    /// Asks Smith how many of this arrow type can be queued. The -2 and -1 results stop with their
    /// notices, and a lack of currency opens the arrow's price panel. Otherwise the quantity is
    /// queued and the screen is redrawn.
    /// </summary>
    public void TryAddToQueue(int type)
    {
        int quantity = Smith.MaxQuantityThatCanBeProduced(type);
        if (quantity == -2)
        {
            if (notificationFrameCount != SmithArrowItemGUI.ReferenceFrameCount)
            {
                notificationFrameCount = SmithArrowItemGUI.ReferenceFrameCount;
                NotificationGUI.DisplayText(LanguageManager.Get("store_limit_reached"), false);
                AudioManagerGenerated.Assets_Resources_BundleResources_Internal_Audio_smith_full_smith_full_wav.Play();
            }
            return;
        }

        if (quantity == -1)
        {
            NotificationGUI.DisplayText(LanguageManager.Get("too_many_arrows_to_produce"), false);
            return;
        }

        if (!Smith.HasEnoughCurrency(type, quantity))
        {
            Loader<ArrowDatabase>.Instance.Arrows[type].OpenPricePanel();
            NotificationGUI.DisplayText(LanguageManagerGenerated.get_purchase_failed_gold, false);
            return;
        }

        Smith.AddToQueue(type, quantity);
        Recalculate();
    }

    /// <summary>
    /// Resets to the arrows section on every open. During the smith greeting tutorial, Herps is
    /// cleared around base.show so the base class has no herps to show, then restored whether or
    /// not the show succeeded.
    /// </summary>
    protected override bool show(Action onHide = null)
    {
        CurrentGUI = GUI_ARROWS;
        HerpElement[] savedHerps = null;
        if (TutorialManager.Tutorial_Smith_Say_Hi)
        {
            savedHerps = Herps;
            Herps = null;
        }

        FadeUpEndCallback = Common.ActivateUI;
        Common.DeactivateUI();
        bool shown = base.show(onHide);

        if (TutorialManager.Tutorial_Smith_Say_Hi)
        {
            Herps = savedHerps;
        }

        if (shown)
        {
            // The surprise box is offered only after tutorial 5 is completed, when the
            // RewardedChestPercentage roll passes and a reward video is ready; otherwise
            // chestToShow stays None and the box is not shown.
            if (TinyData.IsTutorialCompleted(5))
            {
                chestToShow = ChestTypeEnum.None;
                if (RandomExtension.Percentage(Loader<TinySettings>.Instance.RewardedChestPercentage) && TinyAds.IsRewardVideoReadyToShow)
                {
                    chestToShow = ChestTypeEnum.Rewarded;
                }

                if (chestToShow != ChestTypeEnum.None)
                {
                    ShowRewardBox();
                }
            }

            ShowSelectedGUI();
            RalroRoSingleton<MainMenuControl>.Instance.StartBlurEffect();
            if (CurrentGUI != GUI_BOWS)
            {
                Recalculate();
            }
            SetupBows();
        }

        return shown;
    }

    /// <summary>
    /// For example, 12 queued items and a level limit of 50 show "12/50".
    /// </summary>
    public void RefreshRightPanel()
    {
        StoreLimitQuantity.text = Smith.CurrentJobItems.ToStringFast() + "/" + Smith.MaxQuantityBasedOnLevel.ToStringFast();
    }

    protected override bool hide()
    {
        // Blur stop and herp cleanup run only when the base class actually hid the screen.
        bool hidden = base.hide();
        if (hidden)
        {
            RalroRoSingleton<MainMenuControl>.Instance.StopBlurEffect();
            for (int i = 0, ni = BowHerps.Length; i < ni; i++)
            {
                BowHerps[i].hide();
            }
            for (int i = 0, ni = SmithHerps.Length; i < ni; i++)
            {
                SmithHerps[i].hide();
            }
        }
        return hidden;
    }

    /// <summary>
    /// Central redraw, called after every state change. Finished jobs are claimed first unless a
    /// production tutorial is running, so the job list read below is current. Consecutive jobs of
    /// the same InternalType merge into one production slot: types [A, A, B] give
    /// ShowProductionJob(0, 0, 2) and then (2, 1, 3), and slots past the shown count are hidden.
    /// ArrowItems needs at least as many entries as TinyData.Instance.Arrows.
    /// </summary>
    public void Recalculate()
    {
        if (!TutorialManager.Tutorial_Smith_Produce && !TutorialManager.Tutorial_Bow_Produce)
        {
            Smith.ClaimArrows(false);
        }

        List<SpecialArrow> jobs = TinyData.Instance.SmithJobs;
        RecalculateDuration();
        int shownJobs = 0;
        MiddlePanelTransform.SetActive(jobs.Count > 0);

        if (jobs.Count > 0)
        {
            int currentType = jobs[0].InternalType;
            int firstIndex = 0;
            int productionIndex = 0;
            // i marks the first job of a new run: the run ending at i is flushed before the new
            // type is tracked, and the last run is flushed after the loop.
            for (int i = 1, ni = jobs.Count; i < ni; i++)
            {
                if (currentType != jobs[i].InternalType)
                {
                    ShowProductionJob(firstIndex, productionIndex, i);
                    shownJobs++;
                    productionIndex++;
                    currentType = jobs[i].InternalType;
                    firstIndex = i;
                }
            }
            ShowProductionJob(firstIndex, productionIndex, jobs.Count);
            shownJobs++;
            // The refill panel is hidden whenever jobs are queued. With an empty queue it appears
            // only outside the first two smith tutorials and only when Store.CanRefill is true.
            RefillAllPanel.localScale = Vector3.zero;
        }
        else if (!TutorialManager.Tutorial_Smith_First && !TutorialManager.Tutorial_Smith_Second)
        {
            bool canRefill = Store.CanRefill;
            if (canRefill)
            {
                RefillText.text = Store.RefillPrice.ToStringFast();
            }
            RefillAllPanel.localScale = canRefill ? Vector3.one : Vector3.zero;
        }
        else
        {
            RefillAllPanel.localScale = Vector3.zero;
        }

        for (int i = 0, ni = ProductionElements.Length; i < ni; i++)
        {
            ProductionElements[i].SetActive(jobs.Count > 0);
        }

        for (int i = shownJobs; i < ProductionItems.Length; i++)
        {
            HideProductionJob(i);
        }

        for (int i = 0, ni = TinyData.Instance.Arrows.Count; i < ni; i++)
        {
            ArrowItems[i].Setup(TinyData.Instance.Arrows[i]);
        }

        RefreshRightPanel();

        // Flag colour and label follow the selected setting; for example, setting 2 uses Colors[2]
        // and the arrows_label_2 text.
        Color flagColor = ScriptableObjectBase<Shooters>.Instance.Colors[TinyData.Instance.SelectedSetting];
        BottomFlagLeft.color = BottomFlagRight.color = flagColor;
        BottomFlagText.text = LanguageManager.Get("arrows_label_" + TinyData.Instance.SelectedSetting);

        for (int i = 0, ni = SlotItems.Length; i < ni; i++)
        {
            SlotItems[i].Setup();
        }
    }

    internal void ShowBottomGUI()
    {
        BottomHerp.show();
    }

    internal void ShowMiddleGUI()
    {
        MiddleHerp.show();
    }

    internal void ShowTopGUI()
    {
        TopHerp.show();
    }

    internal void ShowStoreUpgradeGUI()
    {
        StoreUpgradeHerp.show();
    }

    /// <summary>
    /// i is the exclusive end of the run, so jobs[i - 1] is its last job and i - firstIndex is its
    /// length. The quantity is that length times the first job's Quantity, so three jobs of 5 show
    /// 15. Only slot 0 runs a countdown, for jobs[0], with RecalculateDuration as its per-frame
    /// progress action and Recalculate as its finish.
    /// </summary>
    private void ShowProductionJob(int firstIndex, int productionIndex, int i)
    {
        int type = TinyData.Instance.SmithJobs[i - 1].InternalType;
        SmithProductionItemGUI item = ProductionItems[productionIndex];
        item.ItemImage.color = item.ItemImage.color.SetAlpha(1);
        item.ItemImage.textureObj = Loader<ArrowDatabase>.Instance.Arrows[TinyData.Instance.SmithJobs[i - 1].InternalType].Image;
        item.SetActiveChildren(true);
        item.QuantityText.text = ((i - firstIndex) * TinyData.Instance.SmithJobs[firstIndex].Quantity).ToStringFast();
        item.OnClickCallback = () => RemoveFromQueue(type);

        if (productionIndex == 0)
        {
            item.StartCountDown(TinyData.Instance.SmithJobs[0], RecalculateDuration, Recalculate);
        }
    }

    /// <summary>
    /// Turns a slot into a dimmed placeholder at OffAlpha with the off sprite and no click action,
    /// so tapping it does nothing.
    /// </summary>
    private void HideProductionJob(int productionIndex)
    {
        SmithProductionItemGUI item = ProductionItems[productionIndex];
        item.ItemImage.color = item.ItemImage.color.SetAlpha(OffAlpha);
        item.ItemImage.textureObj = OffSpriteBundleObject;
        item.SetActiveChildren(false);
        item.OnClickCallback = null;
    }

    public void RemoveFromQueue(int type)
    {
        Smith.RemoveFromQueue(type);
        Recalculate();
    }

    /// <summary>
    /// The last job's EndTick is the queue's finish time. During production tutorials it is pushed
    /// to now plus the sum of all durations on every call, so the shown remaining time stays fixed
    /// instead of counting down; two jobs of 30 s always show 60 s remaining.
    /// </summary>
    private void RecalculateDuration()
    {
        List<SpecialArrow> jobs = TinyData.Instance.SmithJobs;
        if (jobs.Count > 0)
        {
            if (TutorialManager.Tutorial_Smith_Produce || TutorialManager.Tutorial_Bow_Produce)
            {
                long totalDuration = 0L;
                for (int i = 0; i < jobs.Count; i++)
                {
                    totalDuration += jobs[i].Duration;
                }
                ListExtension.LastOrDefault(jobs).EndTick = DateTime.UtcNow.Ticks + totalDuration;
            }

            long remainingTicks = ListExtension.LastOrDefault(jobs).EndTick - DateTime.UtcNow.Ticks;
            TimeSpan remaining = new TimeSpan(remainingTicks);
            ProductionStatisticText.text = DateHelper.GetFormattedTime(remaining);
            SpeedButtonText.text = Smith.SpeedUpGemCost.ToStringFast();
        }
        else
        {
            ProductionStatisticText.text = string.Empty;
        }
    }

    /// <summary>
    /// When Smith.CanSpeedUp is true, finishes the queue through ClaimArrows(true); otherwise opens
    /// the gem shop.
    /// </summary>
    public void OnSpeedUp()
    {
        if (Smith.CanSpeedUp)
        {
            Smith.ClaimArrows(true);
            Recalculate();
        }
        else
        {
            RalroRoSingleton<ShopGUI>.Instance.ShowGem();
        }
    }

    /// <summary>
    /// Same as a successful OnSpeedUp, without the CanSpeedUp check.
    /// </summary>
    public void ForceSpeedUp()
    {
        Smith.ClaimArrows(true);
        Recalculate();
    }

    public void OnHideButton()
    {
        Hide();
    }

    /// <summary>
    /// Fills the shared PurchaseGUI with the store upgrade's price and a description showing the
    /// current and next limits. While tutorial 2 is active, buying goes to OnStoreUpgradeFree and
    /// the buy button gets a TutorialElement for sequence 2, step 11.
    /// </summary>
    public void OnStoreLimitUpgrade()
    {
        PurchaseGUI purchase = RalroRoSingleton<PurchaseGUI>.Instance;
        purchase.Initialize();
        purchase.SetPrice(Smith.StoreUpgradeItem.PriceInt);
        purchase.SetPriceSprite(Smith.StoreUpgradeItem.PriceSprite);
        purchase.SetDescription(LanguageManager.GetFormat("purchase_store_upgrade", new object[] { Smith.MaxQuantityBasedOnLevel, Smith.MaxQuantityBasedOnNextLevel }));

        if (TutorialManager.ActiveTutorialID != 2)
        {
            purchase.CancelAction = OnStoreUpgradeCancel;
            purchase.BuyAction = OnStoreUpgradeBuy;
        }
        else
        {
            purchase.CancelAction = OnStoreUpgradeCancel;
            purchase.BuyAction = OnStoreUpgradeFree;
        }

        if (TutorialManager.ActiveTutorialID == 2)
        {
            TutorialElement tutorialElement = purchase.BuyButton.AddComponent<TutorialElement>();
            tutorialElement.SequenceID = 2;
            tutorialElement.Step = 11;
        }

        purchase.Draw();
    }

    /// <summary>
    /// OnPurchaseFinish is passed as TryPurchase's completion action. The other action sets
    /// PurchaseGUI.CanClose to false, and OnPurchaseFinish and OnStoreUpgradeCancel set it back to
    /// true.
    /// </summary>
    public void OnStoreUpgradeBuy()
    {
        Store.TryPurchase(Smith.StoreUpgradeItem, OnPurchaseFinish, () =>
        {
            RalroRoSingleton<PurchaseGUI>.Instance.CanClose = false;
        });
    }

    public void OnStoreUpgradeFree()
    {
        OnPurchaseFinish();
    }

    /// <summary>
    /// Raises SmithLevel by one and redraws, so RefreshRightPanel reads the limit again.
    /// </summary>
    public void OnPurchaseFinish()
    {
        TinyData.Instance.SmithLevel++;
        RalroRoSingleton<PurchaseGUI>.Instance.CanClose = true;
        Recalculate();
    }

    public void OnStoreUpgradeCancel()
    {
        RalroRoSingleton<PurchaseGUI>.Instance.CanClose = true;
    }

    /// <summary>
    /// Swaps the herp sets (smith herps hide, bow herps show), then refreshes the bow items.
    /// </summary>
    public void ShowBowGUI()
    {
        CurrentGUI = GUI_BOWS;
        for (int i = 0, ni = SmithHerps.Length; i < ni; i++)
        {
            SmithHerps[i].hide();
        }
        for (int i = 0, ni = BowHerps.Length; i < ni; i++)
        {
            BowHerps[i].show();
        }
        RefreshBowsGUI();
    }

    /// <summary>
    /// Calls TinyData.RemoveInvalidEquippedItems before Recalculate, so the slot items are set up
    /// from the cleaned selection.
    /// </summary>
    public void ShowSmithGUI()
    {
        CurrentGUI = GUI_ARROWS;
        for (int i = 0, ni = BowHerps.Length; i < ni; i++)
        {
            BowHerps[i].hide();
        }
        for (int i = 0, ni = SmithHerps.Length; i < ni; i++)
        {
            SmithHerps[i].show();
        }
        TinyData.RemoveInvalidEquippedItems();
        Recalculate();
    }

    /// <summary>
    /// Does nothing during the smith greeting tutorial, leaving the sections and side panel
    /// untouched.
    /// </summary>
    public void ShowSelectedGUI()
    {
        if (TutorialManager.Tutorial_Smith_Say_Hi)
        {
            return;
        }

        switch (CurrentGUI)
        {
            case GUI_ARROWS:
                ShowSmithGUI();
                break;
            case GUI_BOWS:
                ShowBowGUI();
                break;
            case GUI_TRAPS:
                ShowTrapsGUI();
                break;
        }
        RefreshSidePanel();
    }

    /// <summary>
    /// Does not set CurrentGUI; SwitchToTrapGUI sets it before getting here.
    /// </summary>
    public void ShowTrapsGUI()
    {
        Traps.Show();
        for (int i = 0, ni = SmithHerps.Length; i < ni; i++)
        {
            SmithHerps[i].hide();
        }
    }

    /// <summary>
    /// Toggles between arrows and bows; from traps it returns to arrows and hides the trap panel
    /// first.
    /// </summary>
    public void SwitchGUI()
    {
        switch (CurrentGUI)
        {
            case GUI_ARROWS:
                CurrentGUI = GUI_BOWS;
                break;
            case GUI_BOWS:
                CurrentGUI = GUI_ARROWS;
                break;
            case GUI_TRAPS:
                CurrentGUI = GUI_ARROWS;
                Traps.Hide();
                break;
        }
        ProcessLeftPanel();
    }

    public void ProcessLeftPanel()
    {
        ShowSelectedGUI();
    }

    public void SwitchToTrapGUI()
    {
        CurrentGUI = GUI_TRAPS;
        ProcessLeftPanel();
    }

    /// <summary>
    /// Binds the bow items to the current setting's block of bows: item i gets bow SelectedBow + i,
    /// so setting 2 starts at bow 10.
    /// </summary>
    private void SetupBows()
    {
        SelectedBow = TinyData.Instance.SelectedSetting * 5;
        for (int i = 0, ni = BowItems.Length; i < ni; i++)
        {
            BowItems[i].Setup(i + SelectedBow);
        }
        RefreshBowsGUI();
    }

    internal void RefreshBowsGUI()
    {
        for (int i = 0, ni = BowItems.Length; i < ni; i++)
        {
            BowItems[i].Refresh();
        }
        BowInformation.Refresh();
    }

    /// <summary>
    /// Redraws only when CommonButtonActions reports that the refill went through.
    /// </summary>
    public void OnRefillAll()
    {
        if (CommonButtonActions.OnTryToRefill())
        {
            Recalculate();
        }
    }

    /// <summary>
    /// Hides the box before the popup opens, and both popup callbacks hide it again. Reward
    /// placement 2 is set on Common before the popup.
    /// </summary>
    public void OnSurpriseBoxClick()
    {
        HideRewardBox();
        Common.CurrentRewardPlacement = 2;
        Common.RewardPopup(chestToShow, HideRewardBox, HideRewardBox);
    }

    public void ShowRewardBox()
    {
        SurpriseBox.SetActive(true);
    }

    public void HideRewardBox()
    {
        SurpriseBox.SetActive(false);
    }
    #endregion

    #region Callbacks
    /// <summary>
    /// percentage moves the scale from 1 to rewardEndScale; for example, 0.5 gives 1.1.
    /// </summary>
    [CallbackManagement.CBMethod(false)]
    public void StoreLimitPanelScaleUp(float percentage)
    {
        StoreLimitPanel.localScale = Vector3.Lerp(Vector3.one, new Vector3(rewardEndScale, rewardEndScale, rewardEndScale), percentage);
    }

    /// <summary>
    /// Reverse of the scale-up: 0.5 gives 1.1 and 1 gives 1.
    /// </summary>
    [CallbackManagement.CBMethod(false)]
    public void StoreLimitPanelScaleDown(float percentage)
    {
        StoreLimitPanel.localScale = Vector3.Lerp(new Vector3(rewardEndScale, rewardEndScale, rewardEndScale), Vector3.one, percentage);
    }

    /// <summary>
    /// First stage of the storage reward chain. It tells RewardGUI its animation has finished, then
    /// schedules the scale-up over scaleDuration, passing MID_START_STORAGE_REWARD_ANIMATION as the
    /// second ID, which OnCallback routes to StartStorageRewardAnimation. The chain continues with
    /// StorageUpgradeReward, StorageUpgradeRewardEnd and the scale-down.
    /// </summary>
    [CallbackManagement.CBMethod]
    public void ShowStorageRewardAnimation()
    {
        RalroRoSingleton<RewardGUI>.Instance.OnRewardAnimationFinished();
        ShowStorageRewardAnimationToken = CallbackManagement.CallbackManager.PeriodicCallback(this, MID_STORE_LIMIT_PANEL_SCALE_UP, MID_START_STORAGE_REWARD_ANIMATION, scaleDuration, true, false, 0);
    }

    /// <summary>
    /// Captures the values for the count-up: over 1 second the limit animates from the current
    /// MaxQuantityBasedOnLevel to that value plus RewardInt. SmithLevel is not changed yet, so the
    /// target is computed rather than read.
    /// </summary>
    [CallbackManagement.CBMethod(false)]
    private void StartStorageRewardAnimation()
    {
        leftSide = Smith.CurrentJobItems.ToStringFast() + "/";
        startCount = Smith.MaxQuantityBasedOnLevel;
        endCount = Smith.MaxQuantityBasedOnLevel + RewardGUI.CurrentReward.RewardInt;
        ShowStorageRewardAnimationToken = CallbackManagement.CallbackManager.PeriodicCallback(this, MID_STORAGE_UPGRADE_REWARD, MID_STORAGE_UPGRADE_REWARD_END, 1f, true, false, 0);
    }

    /// <summary>
    /// For example, 12 jobs, a limit of 50, a reward of 10 and a percentage of 0.5 show "12/55".
    /// </summary>
    [CallbackManagement.CBMethod(false)]
    public void StorageUpgradeReward(float percentage)
    {
        StoreLimitQuantity.text = leftSide + MathfHelper.Lerp(startCount, endCount, percentage).ToString();
    }

    /// <summary>
    /// Applies the reward to SmithLevel, saves and redraws, which replaces the animated text with
    /// the real limit, then starts the scale-down.
    /// </summary>
    [CallbackManagement.CBMethod(false)]
    public void StorageUpgradeRewardEnd()
    {
        TinyData.Instance.SmithLevel += RewardGUI.CurrentReward.BaseAmount;
        TinyData.Save(false);
        Recalculate();
        ShowStorageRewardAnimationToken = CallbackManagement.CallbackManager.PeriodicCallback(this, MID_STORE_LIMIT_PANEL_SCALE_DOWN, scaleDuration, true, false, 0);
    }

    /// <summary>
    /// Adds RewardInt arrows of type AdditionalField one at a time, every 0.02 s through
    /// MID_ON_REFILL; a reward of 3 runs three OnRefill ticks.
    /// </summary>
    public void StartRandomArrowRewardAnimation()
    {
        RalroRoSingleton<RewardGUI>.Instance.OnRewardAnimationFinished();
        startCount = 0;
        endCount = RewardGUI.CurrentReward.RewardInt;
        ShowStorageRewardAnimationToken = CallbackManagement.CallbackManager.RepeatCallback(this, MID_ON_REFILL, 0.02f, true, false, 0);
    }

    /// <summary>
    /// Each tick adds one arrow, redraws and tints the item's quantity background. When the counter
    /// reaches endCount, FreeTokens cancels the repeat and OnRefillEnd restores the colour and
    /// saves.
    /// </summary>
    [CallbackManagement.CBMethod(false)]
    public void OnRefill()
    {
        TinyData.Instance.Arrows[RewardGUI.CurrentReward.AdditionalField].Quantity++;
        startCount++;
        Recalculate();
        ArrowItems[RewardGUI.CurrentReward.AdditionalField].QuantityBackground.color = RefillArrowBackgroundColor;
        if (startCount == endCount)
        {
            FreeTokens();
            OnRefillEnd();
        }
    }

    public void OnRefillEnd()
    {
        ArrowItems[RewardGUI.CurrentReward.AdditionalField].QuantityBackground.color = DefaultArrowBackgroundColor;
        TinyData.Save(false);
    }

    /// <summary>
    /// The base call runs first; then each listed ID runs its method, and the scaling and count-up
    /// methods receive the callback's time as their percentage.
    /// </summary>
    public sealed override void OnCallback(int methodID, float time)
    {
        base.OnCallback(methodID, time);
        switch (methodID)
        {
            case MID_STORE_LIMIT_PANEL_SCALE_UP:
                StoreLimitPanelScaleUp(time);
                break;
            case MID_STORE_LIMIT_PANEL_SCALE_DOWN:
                StoreLimitPanelScaleDown(time);
                break;
            case MID_SHOW_STORAGE_REWARD_ANIMATION:
                ShowStorageRewardAnimation();
                break;
            case MID_START_STORAGE_REWARD_ANIMATION:
                StartStorageRewardAnimation();
                break;
            case MID_STORAGE_UPGRADE_REWARD:
                StorageUpgradeReward(time);
                break;
            case MID_STORAGE_UPGRADE_REWARD_END:
                StorageUpgradeRewardEnd();
                break;
            case MID_ON_REFILL:
                OnRefill();
                break;
        }
    }

    /// <summary>
    /// Cancels the base tokens and the reward chain's latest job; FreeTokensSmithGUI cancels only
    /// the latter.
    /// </summary>
    public sealed override void FreeTokens()
    {
        base.FreeTokens();
        ShowStorageRewardAnimationToken.Cancel();
    }

    public void FreeTokensSmithGUI()
    {
        ShowStorageRewardAnimationToken.Cancel();
    }

    /// <summary>
    /// Disabling the screen stops any running reward stage along with the base cleanup.
    /// </summary>
    public sealed override void OnDisable()
    {
        base.OnDisable();
        ShowStorageRewardAnimationToken.Cancel();
    }
    #endregion
}
