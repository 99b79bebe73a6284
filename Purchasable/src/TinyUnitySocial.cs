using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hooks for the social web panel. Initialize runs once, after the first scene has loaded.
/// </summary>
public static class TinyUnitySocial
{
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.AfterSceneLoad)]
    public static void Initialize()
    {
        if (Loader<UnitySocialProxySettings>.Instance.Allowed)
        {
        }
    }

    private static void HandleInitialized(bool success)
    {
        Debug.Log("Unity Social Initialized, success: " + success);
    }

    private static void HandleGameShouldPause()
    {
        //This is called when the web-panel is about to be shown. You should do
        //whatever is needed to pause application state.
    }

    private static void HandleGameShouldResume()
    {
        //This is called when the web-panel is about to be closed. You should do
        //whatever is needed to resume application state. Unity will NOT be
        //paused when this method is called.
        RalroRoSingleton<PostEffectManager>.Instance.ClearBlur();
        // ClearBlur restores every source and disabled camera and switches RenderCamera off. The
        // depth set here takes effect the next time a blur enables that camera.
        RalroRoSingleton<PostEffectManager>.Instance.RenderCamera.depth = 5f;
    }

    private static void HandleRewardClaimed(Dictionary<string, object> metadata)
    {
        //This is called when a user has authorized your application to give
        //one or more rewards. The metadata will have the name and value of
        //whatever rewards were distributed for your audit purposes.
        Debug.Log("Got reward(s)!");
        foreach (KeyValuePair<string, object> keyValuePair in metadata)
        {
            Debug.Log("Reward: " + keyValuePair.Key + " \u00AD " + keyValuePair.Value + "!");
        }

        ChestTypeEnum ce = ChestTypeEnum.Normal;
        // The claimed metadata is only logged, and the reward shown is always the "gem" entry. If
        // RewardItems has no "gem" entry, FindIndex returns -1 and the indexer below throws.
        int num = Loader<TinySettings>.Instance.RewardItems.FindIndex(delegate(RewardItem t)
        {
            return t.ID == "gem";
        });
        RewardItem ri = Loader<TinySettings>.Instance.RewardItems[num];
        // num is passed on as the reward's position in RewardItems.
        RalroRoSingleton<RewardGUI>.Instance.Show(ce, ri, num, null, null);
    }

    private static void HandleChallengeStarted(Dictionary<string, object> challenge, Dictionary<string, object> metadata)
    {
        //This is called when a user has clicked a challenge and authorized
        //your application to accept it.
        Debug.Log("Got a challenge!");
        foreach (KeyValuePair<string, object> keyValuePair in challenge)
        {
            Debug.Log("Challenge: " + keyValuePair.Key + " \u00AD " + keyValuePair.Value + "!");
        }
        foreach (KeyValuePair<string, object> keyValuePair2 in metadata)
        {
            Debug.Log("ChallengeInfo: " + keyValuePair2.Key + " \u00AD " + keyValuePair2.Value + "!");
        }

        // This makes a dialog with no close or buy button, so Decline and Accept are the only ways
        // out. AlwaysActive is static and stays true after this call.
        RalroRoSingleton<PurchaseGUI>.Instance.Initialize();
        RalroRoSingleton<PurchaseGUI>.Instance.CanClose = false;
        RalroRoSingleton<PurchaseGUI>.Instance.CloseVisible = false;
        RalroRoSingleton<PurchaseGUI>.Instance.BuyVisible = false;
        PurchaseGUI.AlwaysActive = true;
        RalroRoSingleton<PurchaseGUI>.Instance.SetHeaderText("New challange");
        RalroRoSingleton<PurchaseGUI>.Instance.SetCancelText("Decline");
        RalroRoSingleton<PurchaseGUI>.Instance.SetYesText("Accept");
        RalroRoSingleton<PurchaseGUI>.Instance.SetDescription("New challange for Most headshots");
        RalroRoSingleton<PurchaseGUI>.Instance.CancelAction = delegate
        {
        };
        RalroRoSingleton<PurchaseGUI>.Instance.YesAction = delegate
        {

        };
        // Draw comes last, so the texts and actions are already set when the dialog shows.
        RalroRoSingleton<PurchaseGUI>.Instance.Draw();
    }
}
