/*
 * Runs the reward chest popup. Show loads a reward. Rewarded chests start in a watch state that
 * needs an ad, and all other chests go straight to the claim state. Claiming records the reward
 * through Store and starts the animation that belongs to the reward type. onSuccess runs through
 * OnRewardAnimationFinished. Hiding scales the popup to zero and, for rewarded chests, reports the
 * collection to TinyData.
 */
using RalroRo.Attributes;
using System;
using UnityEngine;
using UnityEngine.UI;

[RalroRoSingleton(LoadFromPrefab = true, PrefabName = "GUI/Menu/RewardGUI")]
public class RewardGUI : RalroRoSingleton<RewardGUI>
{

    const int DEFAULT_CANVAS_LAYER = 75;

    [HierarchyResolve]
    public Text FlagText;
    [HierarchyResolve]
    public Text MiddleText;
    [HierarchyResolve]
    public Text BottomText;
    [HierarchyResolve]
    public Text ContentText;
    [HierarchyResolve]
    public Text ButtonText;
    [HierarchyResolve]
    public RuntimeImage Image;
    [HierarchyResolve(Pattern = "Image", FilterType = HierarchyFilterTypeEnum.Child)]
    public RectTransform ImageRT;
    public Vector3[] ImagePositions;
    public GameObject CloseButton;
    public int CanvasLayer = DEFAULT_CANVAS_LAYER;

    public Canvas DefaultCanvas;
    private Canvas CurrentCanvas;
    private Vector2 oldImagePosition;
    /// <summary>
    /// Static, like the flags below it, so the reward state is shared by all instances.
    /// </summary>
    public static RewardItem CurrentReward;

    private static bool isRewarded;
    private static int RewardIndex;
    private static bool isClaimed;
    private bool claimState;
    private Action onSuccess, onFail;

    private void RefreshGUIBasedOnReward()
    {
        Image.textureObj = CurrentReward.RewardSprite;
        // RewardIndex chooses the image position, so ImagePositions needs an entry for every index
        // passed to Show.
        Image.rectTransform.anchoredPosition3D = ImagePositions[RewardIndex];
        MiddleText.text = CurrentReward.MiddleText.Value;
        // The reward's bottom text is a format string, and RewardInt fills the {0} slot.
        BottomText.text = string.Format(CurrentReward.BottomText.Value, CurrentReward.RewardInt);
    }

    public override void OnSingletonInitComplete()
    {
        base.OnSingletonInitComplete();
        CurrentCanvas = DefaultCanvas;
        // Without an assigned canvas, the popup falls back to a screen-space canvas at
        // CanvasLayer, 75 by default.
        if (CurrentCanvas == null) { CurrentCanvas = ScreenSpaceCanvas.Get(CanvasLayer); }
        cachedTransform.SetParent(CurrentCanvas.transform.transform, false);
        oldImagePosition = ImageRT.anchoredPosition;
    }

    public void Show(ChestTypeEnum type, RewardItem item, int index, Action success, Action fail)
    {
        // Scale is restored here because Hide shrinks the popup to zero rather than deactivating
        // it.
        cachedTransform.localScale = Vector3.one;
        isRewarded = type == ChestTypeEnum.Rewarded;
        item.ChestType = type;
        isClaimed = false;
        RewardIndex = index;
        CurrentReward = item;
        CurrentReward.Prepare(isRewarded);
        onSuccess = success;
        onFail = fail;
        // Non-rewarded chests skip the ad step. SwitchToClaimState below also sets their labels.
        claimState = !isRewarded;
        FlagText.text = LanguageManagerGenerated.get_reward_header;
        RefreshGUIBasedOnReward();
        ButtonText.text = LanguageManagerGenerated.get_watch;
        ContentText.text = LanguageManagerGenerated.get_reward_description;
        if (!isRewarded) { SwitchToClaimState(); }
    }

    public void OnCloseButton()
    {
        // In the claim state, closing still claims the reward. Otherwise closing counts as a
        // failure.
        if (claimState)
        {
            StartClaimAction();
        }
        else if (onFail != null)
        {
            onFail();
        }
        Hide();
    }


    public void OnMiddleButton()
    {
        if (claimState)
        {
            StartClaimAction();
            Hide();
        }
        else
        {
            // A successful ad only switches to the claim state. The player must press again to
            // claim, and only then does the popup hide.
            TinyAds.ShowRewardedAds(CurrentReward.AdvertText, delegate(bool success)
            {
                if (success)
                {
                    SwitchToClaimState();
                }
                else
                {
                    if (onFail != null) onFail();
                    Hide();
                }
            });
        }
    }

    private void SwitchToClaimState()
    {
        ButtonText.text = LanguageManagerGenerated.get_claim;
        ContentText.text = LanguageManagerGenerated.get_reward_claim;
        // Rewarded chests keep the normal header after the ad. Other chests get the claim header.
        FlagText.text = isRewarded ? LanguageManagerGenerated.get_reward_header : LanguageManagerGenerated.get_reward_header_claim;
        claimState = true;
        if (CurrentReward.RewardType == CurrencyType.RandomArrow)
        {
            // For a random arrow, the image and amount text change to show the arrow picked by
            // AdditionalField.
            ShowExtraContent();
        }
    }

    private void StartClaimAction()
    {
        // Set before the popup hides, so Hide passes isClaimed as true to NotifyChestCollect.
        isClaimed = true;
        Store.OnPurchaseComplete(CurrentReward, null, true);
        // Each case hands control to the GUI that plays the reward's animation. Reward types
        // outside these cases start no animation here.
        switch (CurrentReward.RewardType)
        {
            case CurrencyType.Gold:
            case CurrencyType.Gem:
            case CurrencyType.XP:
                MenuStatGUI.Instance.ShowRewardAnimation(CurrentReward.RewardType, CurrentReward.RewardInt, true);
                break;
            case CurrencyType.TowerCDRefill:
            case CurrencyType.NonTowerCDRefill:
                IngameGUI.Instance.ShowRewardAnimation();
                break;
            case CurrencyType.HPRefill:
                Shooter.Instance.ShowRewardAnimation();
                break;
            case CurrencyType.IngameArrowRefill:
                GameControl.Instance.ShowRewardAnimation();
                break;
            case CurrencyType.Storage:
                SmithGUI.Instance.ShowStorageRewardAnimation();
                break;
            case CurrencyType.SpeedUp:
                // SpeedUp has no animation, so success is reported at once.
                OnRewardAnimationFinished();
                break;
            case CurrencyType.RandomArrow:
                SmithGUI.Instance.StartRandomArrowRewardAnimation();
                break;
        }
    }

    public void OnRewardAnimationFinished()
    {
        if (onSuccess != null) { onSuccess(); }
    }

    private void ShowExtraContent()
    {
        // AdditionalField is used as an index into TinyData.Instance.Arrows.
        Image.textureObj = TinyData.Instance.Arrows[CurrentReward.AdditionalField].ImageSprite;
        BottomText.text = string.Format(LanguageManagerGenerated.get_reward_amount, CurrentReward.RewardInt);
    }

    private void Hide()
    {
        cachedTransform.localScale = Vector3.zero;
        if (isRewarded)
        {
            // The collection is reported only when RewardIndex is within the ChestPriorty list.
            if (RewardIndex < TinyData.Instance.ChestPriorty.Count)
            {
                TinyData.Instance.NotifyChestCollect(RewardIndex, isClaimed);
            }
        }
    }
}
