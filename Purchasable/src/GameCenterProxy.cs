using System;
using UnityEngine;

/// <summary>
/// The platform's game service (Game Center on iOS, Google Play Games on Android) through
/// UnityEngine.Social.
/// </summary>
public static class GameCenterProxy
{
    public static bool IsAuthenticated
    {
        get { return Social.localUser.authenticated; }
    }

    /// <summary>
    /// The service's name as the player knows it, shown in the options' sign-in hint.
    /// </summary>
    public static string ProviderName
    {
        get { return Application.platform == RuntimePlatform.IPhonePlayer ? "Game Center" : "Google Play Games"; }
    }

    /// <summary>
    /// The kind of device the service runs on, shown in the options' sign-in hint.
    /// </summary>
    public static string DeviceType
    {
        get { return Application.platform == RuntimePlatform.IPhonePlayer ? "iOS" : "Android"; }
    }

    public static void Authenticate(Action<bool> onDone)
    {
        Social.localUser.Authenticate(onDone);
    }

    public static void ReportProgress(string achievementID, double progress, Action<bool> onDone)
    {
        Social.ReportProgress(achievementID, progress, onDone);
    }
}
