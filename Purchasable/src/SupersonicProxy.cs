/*
 * Wraps the Supersonic agent for interstitial and rewarded-video ads behind static calls that take
 * success and failure callbacks. At startup, when settings allow it, a persistent GameObject
 * carries the SDK event components, and RegisterEvents subscribes handlers to them. Each show call
 * stores one pending callback pair per ad kind, replacing any earlier pair. SDK event handlers
 * pass their work to WebSocketProxy.AsyncToSyncInvoke, where the matching callback runs at most
 * once and is then cleared. When AutoPrefetchInterstitial is set, a new interstitial is loaded
 * after init and after each close.
 */
using UnityEngine;
using System;

public static class SupersonicProxy {

    /// <summary>
    /// A later show call overwrites the pending pair, so only the most recent caller is notified.
    /// </summary>
    static Action OnInterstitialSuccess, OnInterstitialFailed, OnVideoSuccess, OnVideoFailed;

    /// <summary>
    /// Unity calls this on load; with Allowed false, nothing is created and no handler is
    /// subscribed.
    /// </summary>
    [RuntimeInitializeOnLoadMethod]
	public static void InitializePlugin() {
        if (Loader<SupersonicProxySettings>.Instance.Allowed) {
            var instance = new GameObject("SupersonicEvents");
            // Keeps the event components alive across scene loads, so SDK events still arrive
            // after a level change.
            GameObject.DontDestroyOnLoad(instance);
            instance.AddComponent<SupersonicEvents>();
            instance.AddComponent<SupersonicBehaviour>();
            RegisterEvents();
        }
    }

    static void RegisterEvents() {

        SupersonicEvents.onInterstitialInitSuccessEvent += InterstitialInitSuccessEvent;

        //Interstitial Events
        SupersonicEvents.onInterstitialInitFailedEvent += onInterstitialInitFailedEvent;
        SupersonicEvents.onInterstitialShowFailedEvent += InterstitialShowFailEvent;
        SupersonicEvents.onInterstitialCloseEvent += InterstitialAdClosedEvent;

        //Rewarded video events
        SupersonicEvents.onRewardedVideoShowFailEvent += onRewardedVideoShowFailEvent;
        SupersonicEvents.onRewardedVideoInitFailEvent += onRewardedVideoInitFailEvent;
        SupersonicEvents.onRewardedVideoAdRewardedEvent += onRewardedVideoAdRewardedEvent;
    }

    static void onInterstitialInitFailedEvent(SupersonicError se) {
        Debug.Log("onInterstitialInitFailedEvent: " + se.getCode() + " "+ se.getDescription() + " " + se.getErrorCode());
    }

    /// <summary>
    /// Prefetching waits for the init success event, and the settings check runs inside the invoked
    /// action.
    /// </summary>
    static void InterstitialInitSuccessEvent() {
        WebSocketProxy.AsyncToSyncInvoke(() => {
            if (Loader<SupersonicProxySettings>.Instance.AutoPrefetchInterstitial) {
                Supersonic.Agent.loadInterstitial();
            }
        });
    }

    public static void PrefetchInterstitial() {
        Supersonic.Agent.loadInterstitial();
    }
    static void InterstitialLoadFailedEvent(SupersonicError error) {
        Debug.Log("InterstitialLoadFailedEvent, code: " + error.getCode() + ", description : " + error.getDescription());
    }

    static void InterstitialShowFailEvent(SupersonicError error) {
        Debug.Log("InterstitialShowFailEvent, code :  " + error.getCode() + ", description : " + error.getDescription());
        WebSocketProxy.AsyncToSyncInvoke(() => {
            // Clearing after the call keeps a repeated failure event from invoking the same
            // callback twice.
            if (OnInterstitialFailed != null) {
                OnInterstitialFailed();
                OnInterstitialFailed = null;
            }
        });
    }

    /// <summary>
    /// A closed interstitial counts as success for the stored callback; then the next ad is
    /// prefetched if that is enabled.
    /// </summary>
    static void InterstitialAdClosedEvent() {
        Debug.Log("InterstitialAdClosedEvent");
        WebSocketProxy.AsyncToSyncInvoke(() => {
            if (OnInterstitialSuccess != null) {
                OnInterstitialSuccess();
                OnInterstitialSuccess = null;
            }
            if (Loader<SupersonicProxySettings>.Instance.AutoPrefetchInterstitial) {
                Supersonic.Agent.loadInterstitial();
            }
        });
    }

    /// <summary>
    /// Clearing both callbacks stops an earlier caller's pending callbacks from firing for this ad.
    /// </summary>
    public static void ShowInterstitial() {
        OnInterstitialSuccess = null;
        OnInterstitialFailed = null;
        Supersonic.Agent.showInterstitial();
    }

    public static void ShowInterstitial (Action onSuccess, Action onFail) {
        OnInterstitialSuccess = onSuccess;
        OnInterstitialFailed = onFail;
        Supersonic.Agent.showInterstitial();
    }

    /// <summary>
    /// Same as the parameterless overload, but shows the given placement.
    /// </summary>
    public static void ShowInterstitial(string placement) {
        OnInterstitialSuccess = null;
        OnInterstitialFailed = null;
        Supersonic.Agent.showInterstitial(placement);
    }

    public static void ShowInterstitial(string placement, Action onSuccess, Action onFail) {
        OnInterstitialSuccess = onSuccess;
        OnInterstitialFailed = onFail;
        Supersonic.Agent.showInterstitial(placement);
    }

    public static bool IsInterstitialReadyToShow {
        get {
            return Supersonic.Agent.isInterstitialReady();
        }
    }

    /* Start of Rewarded Video Section */

    public static void ShowRewardedVideo(Action onSuccess, Action onFail) {
        // Unlike interstitials, success here comes only from the rewarded event, not from closing
        // the ad.
        OnVideoSuccess = onSuccess;
        OnVideoFailed = onFail;
        Supersonic.Agent.showRewardedVideo();
    }

    public static void ShowRewardedVideo(string placement, Action onSuccess, Action onFail) {
        OnVideoSuccess = onSuccess;
        OnVideoFailed = onFail;
        Supersonic.Agent.showRewardedVideo(placement);
    }

    /// <summary>
    /// Init failure goes to whatever failure callback is pending when the event arrives, even one
    /// stored by a later show call.
    /// </summary>
    static void onRewardedVideoInitFailEvent(SupersonicError se) {
        WebSocketProxy.AsyncToSyncInvoke(() => {
            if (OnVideoFailed != null) {
                OnVideoFailed();
                OnVideoFailed = null;
            }
        });
    }

    static void onRewardedVideoShowFailEvent (SupersonicError se) {
        WebSocketProxy.AsyncToSyncInvoke(() => {
            if (OnVideoFailed != null) {
                OnVideoFailed();
                OnVideoFailed = null;
            }
        });
    }

    /// <summary>
    /// No handler here reports a video closed without a reward, so such a video triggers neither
    /// callback.
    /// </summary>
    static void onRewardedVideoAdRewardedEvent(SupersonicPlacement sp) {
        WebSocketProxy.AsyncToSyncInvoke(() => {
            if (OnVideoSuccess != null) {
                OnVideoSuccess();
                OnVideoSuccess = null;
            }
        });
    }

    public static bool IsRewardedVideoReadyToShow {
        get {
            // When offline this returns false without asking the agent, because && stops at the
            // first false operand.
            return Application.internetReachability != NetworkReachability.NotReachable && Supersonic.Agent.isRewardedVideoAvailable();
        }
    }
    /*End of Rewarded Video Section */
}
