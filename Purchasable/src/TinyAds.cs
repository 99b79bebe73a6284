using System;

/// <summary>
/// The game's advert calls, answered through SupersonicProxy.
/// </summary>
public static class TinyAds
{
    public static bool IsRewardVideoReadyToShow
    {
        get { return SupersonicProxy.IsRewardedVideoReadyToShow; }
    }

    /// <summary>
    /// onDone(true) once the video has rewarded the player; onDone(false) when no video can be shown
    /// or showing it failed.
    /// </summary>
    public static void ShowRewardedAds(string placement, Action<bool> onDone)
    {
        if (!IsRewardVideoReadyToShow)
        {
            if (onDone != null)
                onDone(false);
            return;
        }

        SupersonicProxy.ShowRewardedVideo(placement,
            () =>
            {
                if (onDone != null)
                    onDone(true);
            },
            () =>
            {
                if (onDone != null)
                    onDone(false);
            });
    }

    /// <summary>
    /// Called at the end of a level. Nothing is shown to players who paid (AdDisabled) or before
    /// the number of games without an advert (TinySettings.MaximumGamesWithoutAd) is reached; a
    /// shown advert starts the count again.
    /// </summary>
    public static void ShowInterstitial()
    {
        if (TinyData.Instance.AdDisabled || !TinyData.GetAdRandom)
            return;

        if (SupersonicProxy.IsInterstitialReadyToShow)
        {
            SupersonicProxy.ShowInterstitial(TinyData.ConsumeAdCount, null);
        }
        else
        {
            // Nothing ready: ask for one, so it may be there after the next level.
            SupersonicProxy.PrefetchInterstitial();
        }
    }
}
