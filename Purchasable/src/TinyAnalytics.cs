using UnityEngine;

/// <summary>
/// The game's analytics events. There is no analytics service in this build: each event is
/// written to the log.
/// </summary>
public static class TinyAnalytics
{
    public static void TrackLevelFinish(LevelStat stat)
    {
        Debug.Log("Analytics: level " + TinyData.Instance.SelectedLevel + " finished: " + stat.EndType + ", enemies killed: " + stat.EnemiesKilled.Count);
    }

    public static void TrackInAppPurchase(string itemID)
    {
        Debug.Log("Analytics: in-app purchase " + itemID);
    }

    public static void TrackPurchase(Item item)
    {
        Debug.Log("Analytics: purchase " + item.ID + " for " + item.PriceString + " " + item.PriceType + ", reward " + item.Reward + " " + item.RewardType);
    }

    public static void TrackTutorialComplete(string tutorialID)
    {
        Debug.Log("Analytics: tutorial " + tutorialID + " complete");
    }
}
