/*
 * Shared constants and static helpers for gameplay code: bit-flag tags, reward-placement source
 * codes, a running effect-ID counter, the weighted pick of a chest reward that is then handed to
 * RewardGUI, and switches for the shared UI event system. CommonButtonActions holds the click
 * handlers for the menu, restart, smith and next-level buttons. Each handler returns early while
 * LoadingHandler reports a load in progress. Every scene change goes through LoadLevel, which
 * disables UI input before asking GameManager to load.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using RalroRo.Attributes;
using RalroRo;

public static class Common
{

    public const int TIME_ID_REWARD = 1;
    public const float RewardAnimationDuration = 1;

    // Tags
    public const int TAG_NONE = 0;
    /// <summary>
    /// Values from here on are distinct powers of two, so they can be combined and tested with
    /// bitwise operators.
    /// </summary>
    public const int TAG_GAME_CONTROL = 2;
    public const int TAG_ARROW = 4;
    public const int TAG_TUTORIAL = 8;
    public const int TAG_GAME_OVER = 16;
    public const int TAG_NOPE = 32;
    public const int TAG_ARROW_SPAWNER = 64;

    // Rewards and placment
    public const int REWARD_PLACEMENT_SOURCE_SHOP = 0;
    public const int REWARD_PLACEMENT_SOURCE_INGAME = 1;
    public const int REWARD_PLACEMENT_SOURCE_SMITH = 2;

    /// <summary>
    /// Pre-increments the counter, so the first call in a run returns 1 and each later call returns
    /// one more.
    /// </summary>
    public static int GetNextEffectID
    {
        get
        {
            EffectID++;
            return EffectID;
        }
    }

    private static int EffectID = 0;
    public static int CurrentRewardPlacement = 0;

    /// <summary>
    /// Picks one reward item by weighted random index and shows it through RewardGUI with the given
    /// callbacks. Items and chest priorities are indexed in parallel. An item's weight is its
    /// priority, times 6 if the item can be used in action, or 0 if it cannot be used for this
    /// chest type. For example, priority 5 gives 30 when usable in action and 5 otherwise.
    /// </summary>
    public static void RewardPopup(ChestTypeEnum type, Action onSuccess, Action onFailed)
    {
        var items = Loader<TinySettings>.Instance.RewardItems;
        var chestPriorties = TinyData.Instance.ChestPriorty;
        var weights = RalroRo.Helpers.ListPool<int>.Get();
        var canUse = false;
        var canUseInAction = false;
        for (int i = 0; i < items.Count; i++)
        {
            canUse = items[i].CanUse(type);
            canUseInAction = items[i].CanUseInAction();
            weights.Add(canUse ? chestPriorties[i] * (canUseInAction ? 6 : 1) : 0);
        }

        var selectedIndex = weights.RandomIndexByWeight();
        // The pooled list is returned as soon as the index is read, because only the index is used
        // after this.
        RalroRo.Helpers.ListPool<int>.Release(weights);
        var selected = items[selectedIndex];

        RewardGUI.Instance.Show(type, selected, selectedIndex, onSuccess, onFailed);
    }

    public static void ActivateUI()
    {
        SharedEventSystem.Instance.SetActive(true);
    }

    public static void DeactivateUI()
    {
        SharedEventSystem.Instance.SetActive(false);
    }
}

public static class CommonButtonActions
{
    public const float DarknessAlpha = 0.35f;

    public static void AdvanceLevel()
    {
        // Level is capped at 71, the last of the three settings' 72 levels. Setting uses integer
        // division: 23 gives 0, 24 gives 1, 71 gives 2.
        if (TinyData.Instance.SelectedLevel < 71)
            TinyData.Instance.SelectedLevel++;

        TinyData.Instance.SelectedSetting = TinyData.Instance.SelectedLevel / 24;

        Debug.Log("Selected Level: " + TinyData.Instance.SelectedLevel);
    }

    #region OnClick

    public static void OnMenuButton(bool save = true)
    {
        // Ignores taps while a scene load is in progress, so a second load is not started.
        if (LoadingHandler.IsLoading) return;

        // OnSmithButton sets this same flag to true before loading the same scene; that is the
        // only difference between the two handlers.
        MainMenuControl.FirstScreenSmith = false;
        TinyData.SelectLastLevel();
        LoadLevel("Main_menu");
    }

    public static void OnRestartButton()
    {
        if (LoadingHandler.IsLoading) return;

        GameControl.Restart();
    }

    public static void OnSmithButton()
    {
        if (LoadingHandler.IsLoading) return;
        MainMenuControl.FirstScreenSmith = true;
        TinyData.SelectLastLevel();
        LoadLevel("Main_menu");
    }

    public static void OnNextLevelButton()
    {
        if (LoadingHandler.IsLoading) return;

        SharedEventSystem.Instance.SetActive(false);
        // The level advances before the scene name is built, so the name uses the new setting.
        // Going from level 23 to 24 gives setting 1 and loads "Level2".
        AdvanceLevel();
        LoadLevel("Level" + (TinyData.Instance.SelectedSetting + 1));
    }
    #endregion

    #region Seeeecond methods

    /// <summary>
    /// Loads the scene by name.
    /// </summary>
    /// <param name="sceneName"></param>
    public static void LoadLevel(string sceneName)
    {
        // UI input is switched off before the load starts, so buttons stop receiving clicks while
        // the scene changes.
        SharedEventSystem.Instance.SetActive(false);
        GameManager.LoadLevel(sceneName);
    }
    #endregion

    /// <summary>
    /// Fills the arrow containers.
    /// </summary>
    /// <returns>False at client error, true at success</returns>
    public static bool OnTryToRefill()
    {
        return Store.TryPurchaseArrowRefill();
    }
}
