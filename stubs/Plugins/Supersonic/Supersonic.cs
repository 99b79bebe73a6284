// Stand-in for the Supersonic ads SDK for Unity (Supersonic, SupersonicEvents, SupersonicError, SupersonicPlacement): written from SupersonicProxy.cs. No ad is ever available: a show request answers with the SDK's show-failed event.
using System;
using UnityEngine;

public class SupersonicError
{
    readonly int code;
    readonly string description;

    public SupersonicError(int code, string description)
    {
        this.code = code;
        this.description = description;
    }

    public int getCode()
    {
        return code;
    }

    public int getErrorCode()
    {
        return code;
    }

    public string getDescription()
    {
        return description;
    }

    public override string ToString()
    {
        return code + " : " + description;
    }
}

public class SupersonicPlacement
{
}

// The SDK's event receiver; its static events are what the SDK raises.
public class SupersonicEvents : MonoBehaviour
{
    // Init, close and reward events come from the native SDK, which is absent: they are never raised here.
#pragma warning disable CS0067
    public static event Action onInterstitialInitSuccessEvent;
    public static event Action<SupersonicError> onInterstitialInitFailedEvent;
    public static event Action<SupersonicError> onInterstitialShowFailedEvent;
    public static event Action onInterstitialCloseEvent;
    public static event Action<SupersonicError> onRewardedVideoInitFailEvent;
    public static event Action<SupersonicError> onRewardedVideoShowFailEvent;
    public static event Action<SupersonicPlacement> onRewardedVideoAdRewardedEvent;
#pragma warning restore CS0067

    internal static void InterstitialShowFailed(SupersonicError error)
    {
        var handler = onInterstitialShowFailedEvent;
        if (handler != null)
            handler(error);
    }

    internal static void RewardedVideoShowFailed(SupersonicError error)
    {
        var handler = onRewardedVideoShowFailEvent;
        if (handler != null)
            handler(error);
    }
}

public class Supersonic
{
    // The SDK's error code for "no ads to show".
    const int NoAdsToShow = 509;

    static readonly Supersonic s_Agent = new Supersonic();

    public static Supersonic Agent
    {
        get { return s_Agent; }
    }

    public void onPause()
    {
    }

    public void onResume()
    {
    }

    // Nothing is ever loaded, so no interstitial becomes ready.
    public void loadInterstitial()
    {
    }

    public bool isInterstitialReady()
    {
        return false;
    }

    public void showInterstitial()
    {
        showInterstitial(null);
    }

    public void showInterstitial(string placementName)
    {
        SupersonicEvents.InterstitialShowFailed(new SupersonicError(NoAdsToShow, "No ads to show"));
    }

    public bool isRewardedVideoAvailable()
    {
        return false;
    }

    public void showRewardedVideo()
    {
        showRewardedVideo(null);
    }

    public void showRewardedVideo(string placementName)
    {
        SupersonicEvents.RewardedVideoShowFailed(new SupersonicError(NoAdsToShow, "No ads to show"));
    }
}
