using UnityEngine;

/// <summary>
/// Opens the game's page in the store, for rating it or getting an update.
/// </summary>
public static class RateHelper
{
    public static string StoreURL
    {
        get
        {
            // The store app on Android; elsewhere the same Google Play page in the browser.
            if (Application.platform == RuntimePlatform.Android)
                return "market://details?id=" + Application.identifier;
            return "https://play.google.com/store/apps/details?id=" + Application.identifier;
        }
    }

    public static void GoToStore()
    {
        Application.OpenURL(StoreURL);
    }
}
