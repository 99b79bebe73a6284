using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Cloud side of the save: sign-in through the platform's game service, and backups of the saved
/// classes to the game's server (WebSocketProxy.SendClassBackup) under the player's user ID.
/// </summary>
public static class TinyCloud
{
    /// <summary>
    /// A player who signed in once from the options is signed in again at start.
    /// </summary>
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.AfterSceneLoad)]
    static void AutoSignIn()
    {
        if (TinyData.HasSave() && TinyData.Instance.GCAutoSignIn)
        {
            Login(null, false);
        }
    }

    /// <summary>
    /// Signs in, backs the save up after a successful sign-in, then calls onDone whatever the
    /// outcome. rememberSignIn marks the save so that later starts sign in by themselves.
    /// </summary>
    public static void Login(Action onDone, bool rememberSignIn)
    {
        GameCenterProxy.Authenticate(success =>
        {
            if (success)
            {
                if (rememberSignIn && !TinyData.Instance.GCAutoSignIn)
                {
                    TinyData.Instance.GCAutoSignIn = true;
                    TinyData.Save(false);
                }
                ClassBackup();
            }

            if (onDone != null)
            {
                onDone();
            }
        });
    }

    /// <summary>
    /// Sends every loaded save class that keeps time stamps (ISyncableObject) to the server, in the
    /// form its serializer writes locally. The server's reply sets the class's cloud time stamp.
    /// </summary>
    public static void ClassBackup()
    {
        if (string.IsNullOrEmpty(Global.UserId))
        {
            return;
        }

        // Copied first: a reply may come back before the loop ends and change the loaded classes.
        var entries = new List<KeyValuePair<Type, object>>(StorageManager.data);
        foreach (KeyValuePair<Type, object> entry in entries)
        {
            var syncable = entry.Value as ISyncableObject;
            if (syncable == null)
            {
                continue;
            }

            ISerializer serializer = StorageManager.GetSerializerForType(entry.Key);
            string className = entry.Key.ToString();
            string time = syncable.GetTimeStamp() ?? string.Empty;
            WebSocketProxy.SendClassBackup(result =>
            {
                if (result.Success)
                {
                    syncable.SetCloudTimeStamp(time);
                }
            }, Global.UserId, serializer.VersionNumber, className, serializer.SerializeObject(entry.Value), time);
        }
    }
}
