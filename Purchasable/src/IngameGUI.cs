/*
 * In-game HUD singleton for the arrow slots, a low-ammo warning, the two special-ability slots and
 * a reward chest. MapArrows fills each slot through InitSlot. Quantity changes go through
 * OnQuantityChanged, and its slot-0 case drives HandleDangerZone. Pressing a slot selects it, or,
 * when the slot is empty, pauses time, starts a blur and opens PurchaseGUI. A finished purchase or
 * a cancel ends in OnDissmissDialog, which restores time and ends the blur. SpawnChest shows the
 * reward and starts a CallbackManager periodic job; its OnCallback drives LerpChest until the
 * token is cancelled.
 */
using UnityEngine;
using UnityEngine.UI;
using RalroRo;
using RalroRo.Attributes;

public class IngameGUI : RalroRoSingleton<IngameGUI>, CallbackManagement.ICallbackReceiver
{
    /// <summary>
    /// Scale grows twice as fast as position progress, so the chest reaches full size halfway
    /// through the lerp.
    /// </summary>
    public const float ScaleSpeedUpFactor = 2f;

    /// <summary>
    /// Method id handed to PeriodicCallback; OnCallback ignores the id and always calls LerpChest.
    /// </summary>
    public const int MID_LERP_CHEST = 0;
    
    private Vector2 startChestPosition;
    private Vector2 endChestPosition;
    public RuntimeImage[] ArrowSprites;
    public RuntimeImage[] ArrowSpritesSelection;
    [HierarchyResolve(Pattern = "Special_Slot", FilterType = HierarchyFilterTypeEnum.ByParent)]
    public GUIInverter[] ArrowInverters;
    public Text[] ArrowQuantities;
    public GameObject[] ArrowQuantityBackgrounds;
    [HierarchyResolve(Pattern = "Special_Slot_Quantity_Background", FilterType = HierarchyFilterTypeEnum.ByParent)]
    public RuntimeImage[] ArrowQuantityBackgroundImages;
    public Button[] ArrowButtons;
    public UIPulsing[] ArrowPulseScripts;
    public GameObject[] BuyIcons;

    public SpecialSlotItemGUI TarAbility;
    public SpecialSlotItemGUI SpecialAbility;
    private Vector2 currentChestPosition = Vector2.zero;

    public UIAlphaPulsing Pulsing;
    public GameObject WarningText;

    [HierarchyResolve]
    public GameObject IngameReward;
    [HierarchyResolve(Pattern = "IngameReward", FilterType = HierarchyFilterTypeEnum.ByParent)]
    public RectTransform IngameRewardRT;
    [HierarchyResolve(Pattern = "IngameReward", FilterType = HierarchyFilterTypeEnum.ByParent)]
    public new Transform IngameRewardT;
    [HierarchyResolve]
    public new RuntimeImage IngameRewardImage;
    [HierarchyResolve(Pattern = "IngameRewardImage", FilterType = HierarchyFilterTypeEnum.ByParent)]
    public UIPulsing IngameRewardPulse;
    /// <summary>
    /// Anchor the chest flies to. It is read from IngameRewardRT after init and again after each
    /// camera inversion.
    /// </summary>
    Vector2 DefaultRewardPosition;

    public Color BackgroundColorRefill;
    public Color BackgroundColorDefault;

    public float ChestLerpDuration;

    /// <summary>
    /// percentage is the job's progress from 0 to 1. SmoothStep eases the position at both ends.
    /// Scale is percentage times 2, clamped to 1: 0.25 gives 0.5, and anything from 0.5 on gives 1.
    /// Giving anchorMin and anchorMax the same point pins the reward to that normalized position.
    /// </summary>
    [CallbackManagement.CBMethod]
    public void LerpChest(float percentage)
    {
        currentChestPosition.x = Mathf.SmoothStep(startChestPosition.x, endChestPosition.x, percentage);
        currentChestPosition.y = Mathf.SmoothStep(startChestPosition.y, endChestPosition.y, percentage);
        
        float scale = Mathf.Clamp01(percentage  * ScaleSpeedUpFactor);
        IngameRewardT.localScale = new Vector2(scale, scale);
        IngameRewardRT.anchorMin = currentChestPosition;
        IngameRewardRT.anchorMax = currentChestPosition;
        
    }


    [HierarchyResolve(FilterType = HierarchyFilterTypeEnum.None)]
    public GUIInverter[] InvertComponents;

    public CallbackManagement.JobCancellationToken LerpChestToken;
    public void StartLerpChest(Vector2 start,Vector2 end, float duration)
    {
        startChestPosition = start;
        endChestPosition = end;
        // The token is kept so that FreeTokens and OnDisable can stop the job.
        LerpChestToken = CallbackManagement.CallbackManager.PeriodicCallback(this, MID_LERP_CHEST, duration);
    }

    #region  virtual methods
    public override void OnSingletonInitComplete()
    {
        base.OnSingletonInitComplete();

        for (int i = 0, count = ArrowButtons.Length; i < count; i++)
        {
            // Copy of the loop index. A lambda that captured i directly would see its final value,
            // and every button would press the same slot.
            int index = i;
            // Clearing first stops a repeated init from stacking duplicate listeners.
            ArrowButtons[i].onClick.RemoveAllListeners();
            ArrowButtons[i].onClick.AddListener(() => Instance.OnSlotPressed(index));
        }

        DefaultRewardPosition = IngameRewardRT.anchorMax;
    }

    public void OnInvertCameraChange(bool value)
    {
        for (int i = 0; i< InvertComponents.Length; i++)
        {
            InvertComponents[i].Invert(value);
        }
        // Re-read after the inverters run, so the chest target matches the current layout.
        DefaultRewardPosition = IngameRewardRT.anchorMax;
    }

    public void OnQuantityChanged(int index) {
        GameArrow currentArrow = GameControl.GameArrows[index];
        int quantity = currentArrow.CurrentQuantity;
        // An empty slot swaps its count background for a buy icon; both branches write the count
        // text.
        if (quantity == 0)
        {
            ArrowQuantities[index].text = quantity.ToStringFast();
            ArrowQuantityBackgrounds[index].SetActive(false);
            BuyIcons[index].SetActive(true);
        }
        else
        {
            ArrowQuantities[index].text = quantity.ToStringFast();
            ArrowQuantityBackgrounds[index].SetActive(true);
            BuyIcons[index].SetActive(false);
        }

        // Only slot 0's arrow feeds the danger-zone warning.
        if(index == 0)
        {
            HandleDangerZone(currentArrow);
        }
    }

    public void HandleDangerZone(GameArrow arrow)
    {
        // Inside the zone the pulse runs, and the warning shows only while the arrow is out of
        // stock. The activeInHierarchy checks skip redundant SetActive calls.
        if (arrow.IsInDangerZone)
        {
            Pulsing.enabled = true;
            if (arrow.CurrentQuantity == 0 && !WarningText.activeInHierarchy)
            {

                WarningText.SetActive(true);
            }
            else if (arrow.CurrentQuantity > 0 && WarningText.activeInHierarchy)
            {
                WarningText.SetActive(false);
            }
        }
        else
        {
            Pulsing.enabled = false;
            // Alpha is reset to 0 so that disabling the pulse does not leave the overlay frozen
            // partly visible.
            Pulsing.SetAlpha(0);

            if (WarningText.activeInHierarchy)
            {
                WarningText.SetActive(false);
            }
        }
    }

    private void OnEnable()
    {
        // Returns early if no arrows have been mapped yet.
        if (GameControl.GameArrows == null || GameControl.GameArrows.Count == 0) return;
        if (!GameControl.GameArrows[0].IsInDangerZone)
        {
            Pulsing.SetAlpha(0);
        }
    }

    public override void RalroRoAwake()
    {
        base.RalroRoAwake();
        OnInvertCameraChange(TinyData.Instance.InvertCamera);
    }
    #endregion

    public void InitSlot(int index, GameArrow arrow, bool pulse, int shift)
    {
        ArrowSpritesSelection[index].gameObject.SetActive(true);
        // shift is above 0 when there are more slots than arrows. For example, 4 slots and 2
        // arrows give a shift of 2, so the selection frames and inverters of slots 0 and 1 move to
        // the positions of slots 2 and 3. index + shift has to stay within ArrowSpritesSelection.
        if(shift > 0)
        {
            RectTransform shiftedRT = ArrowSpritesSelection[index + shift].GetComponent<RectTransform>();
            ArrowSpritesSelection[index].GetComponent<RectTransform>().position = shiftedRT.position;
            ArrowInverters[index].SetPosition(shiftedRT.anchoredPosition);
        }
        if(index == 0)
        {
            HandleDangerZone(arrow);
        }
        ArrowSprites[index].gameObject.SetActive(true);
        ArrowPulseScripts[index].enabled = pulse;
        IngameGUI.Instance.ArrowSprites[index].textureObj = Loader<ArrowDatabase>.Instance.Arrows[arrow.InternalType].Image;

        BuyIcons[index].SetActive(false);

        if (arrow.Quantity > 9999)
        {
            ArrowQuantityBackgrounds[index].SetActive(false);
        }
        else
        {
            ArrowQuantityBackgrounds[index].SetActive(true);
            ArrowQuantities[index].text = arrow.Quantity.ToString();
        }

        // Sets the final text, background and buy icon from CurrentQuantity, after the
        // Quantity-based setup above.
        OnQuantityChanged(index);
    }

    public void OnSelectedSlotChanged(int selected)
    {
        for (int i = 0, count = ArrowSpritesSelection.Length; i < count; i++)
        {
            // Every selection frame is made transparent first; a selected value of -1 leaves none
            // highlighted.
            ArrowSpritesSelection[i].color = Color.white.SetAlpha(0);
        }
        if (selected > -1)
        {
            ArrowSpritesSelection[selected].color = Color.white;
        }
    }

    public void OnSlotPressed(int i)
    {
        // A slot with arrows left becomes selected; an empty slot opens the restock dialog
        // instead.
        if (GameControl.GameArrows[i].CurrentQuantity > 0)
        {
            GameControl.SlotSelected = i;
        }
        else
        {
            MenuStatGUI.ShowRight();
            MenuStatGUI.HideLeft();
            ShowArrowPurchase(i);
        }
    }

    public void ShowArrowPurchase(int i)
    {
        GameArrow arrow = GameControl.GameArrows[i];
        // Time is paused and the blur started here; OnDissmissDialog undoes both.
        GameControl.PauseTime(0f);
        PostEffectManager.Instance.StartBlur();

        PurchaseGUI dg = PurchaseGUI.Instance;
        dg.Initialize();
        dg.SetImageSprite(arrow.ImageSprite);
        dg.SetPrice(arrow.PriceForMaxQuantity);
        dg.SetPriceSprite(Images.Instance.UIGemBundleObject);
        dg.SetDescription(LanguageManager.GetFormat("purchase_arrow_restock", arrow.MaxQuantityByCurrentBow, arrow.Info.Name));
        dg.CancelAction = OnCancel;
        // The slot index is captured so the buy action restocks the slot that opened the dialog.
        dg.BuyAction = () => OnBuyArrow(i);
        dg.Draw();
    }

    public void OnBuyArrow(int index)
    {
        GameArrow arrow = GameControl.GameArrows[index];
        // On success the slot refreshes and becomes selected. The second callback clears CanClose,
        // and OnDissmissDialog sets it back to true.
        Store.TryPurchase(arrow, () => OnPurchaseFinish(index), () => PurchaseGUI.Instance.CanClose = false);
    }

    public void OnPurchaseFinish(int index)
    {
        OnQuantityChanged(index);
        OnDissmissDialog();
        GameControl.SlotSelected = index;
        
    }

    public void OnCancel()
    {
       
        OnDissmissDialog();
    }

    public void OnDissmissDialog()
    {
        MenuStatGUI.HideRight();
        GameControl.RestoreTime(0.2f);

        PurchaseGUI.Instance.CanClose = true;

        PostEffectManager.Instance.EndBlur();
        
    }

    internal void MapArrows(bool pulse = false, bool needFinger = false)
    {
        // Slot count minus arrow count, passed to InitSlot so the arrows fill the last slots.
        int shift = ArrowSprites.Length - GameControl.GameArrows.Count;
        for (int i = 0, count = GameControl.GameArrows.Count; i < count; i++)
        {
            InitSlot(i, GameControl.GameArrows[i], pulse, shift);
        }
    }

    internal static void MapSpecialAbilities()
    {
        MapTowerAbility();
        MapNonTowerAbility();
    }

    public static void MapNonTowerAbility()
    {
        // The GameControl flag makes this setup run only once until the flag is reset. This
        // ability's availability check always returns true.
        if (!GameControl.Instance.NonTowerAbilityInitialized)
        {
            GameControl.Instance.NonTowerAbilityInitialized = true;

            Instance.SpecialAbility.SetUp(Shooters.Instance.ShooterInfos[TinyData.Instance.SelectedSetting], false,
                             GameControl.SpecialAbility, () => true);
        }
    }

    public void SpawnChest(Vector3 position)
    {
        // Raised by one unit, then converted to a viewport point for the chest's start anchor.
        position.y += 1;

        ShowReward();
        
        StartLerpChest(GameCamera.Instance.Camera.WorldToViewportPoint(position),DefaultRewardPosition,ChestLerpDuration);
    }

    public static void MapTowerAbility()
    {
        if (!GameControl.Instance.TowerAbilityInitialized)
        {
            GameControl.Instance.TowerAbilityInitialized = true;
            // The tar ability is usable only while Tar is not the current special ability and at
            // least one enemy is on the tower.
            Instance.TarAbility.SetUp(Shooters.Instance.TarAbilities[TinyData.Instance.SelectedSetting], true,
                                      GameControl.TarAbility,() => GameControl.Instance.CurrentSpecialAbility != GameControl.SpecialAbilityEnum.Tar && GameControl.Instance.EnemiesOnTower.Count > 0 );
        }
    }

    public void ShowReward()
    {
        // Starting at zero scale lets LerpChest grow the chest from nothing.
        IngameRewardRT.transform.localScale = Vector2.zero;
        IngameReward.SetActive(true);
    }

    public void OnRewardButton()
    {
        HideReward();
        GameControl.RewardPopup();
    }

    public void HideReward()
    {
        IngameReward.SetActive(false);
    }

    public void ShowRewardAnimation()
    {
        // A TowerCDRefill reward refills the tar slot; any other reward type refills the other
        // special ability.
        if (RewardGUI.CurrentReward.RewardType == CurrencyType.TowerCDRefill)
        {
            TarAbility.Refill();
        }
        else
        {
            SpecialAbility.Refill();
        }
    }

    public void SwitchToNormalMode(int i)
    {
        ArrowQuantityBackgroundImages[i].color = BackgroundColorDefault;
    }

    public void SwitchToRefillMode(int i)
    {
        ArrowQuantityBackgroundImages[i].color = BackgroundColorRefill;
    }

    public void OnCallback(int methodID, float time)
    {
        LerpChest(time);
    }

    public void FreeTokens()
    {
        LerpChestToken.Cancel();
    }

    public void OnDisable()
    {
        // Cancelling on disable stops the lerp job from moving a hidden chest.
        LerpChestToken.Cancel();
    }
}
