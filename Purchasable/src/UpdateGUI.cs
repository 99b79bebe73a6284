/*
 * Asks the server, through the WebSocket proxy, for the text of a version file. When that text
 * sorts after the last version this device recorded, it shows the update prompt and saves the new
 * version, so the prompt appears once per version. Accepting the prompt opens the store page.
 */
using RalroRo;
using RalroRo.Attributes;
using System;
using UnityEngine;

[RalroRoSingleton(LoadFromPrefab = true, PrefabName = "GUI/UpdateGUI")]
public class UpdateGUI : CompensationGUIBase<UpdateGUI>
{
    public const string filename = "android_version.txt";
    
    public const byte ReadUTF8DataID = 100;

    public const byte WriteUTF8DataID = 103;

    public static void ShowIfNeeded()
    {
        WebSocketProxy.Send(VersionCheckCallback, new byte[] { ReadUTF8DataID }, new byte[][] { WebSocketProxy.Encode(filename) });
    }

    private static void VersionCheckCallback(WSCallback result)
    {
        if (result.Success && !string.IsNullOrEmpty(result.args[0].Data) )
        {
            Debug.Log("Current Version: " + DeviceData.Instance.LastCheckedVersionNumber + " unparsed: " + result.args[0].Data + " " + string.CompareOrdinal(DeviceData.Instance.LastCheckedVersionNumber, result.args[0].Data));
            // Ordinal comparison orders by character codes, so "1.10" sorts before "1.9".
            if (string.CompareOrdinal(DeviceData.Instance.LastCheckedVersionNumber, result.args[0].Data) < 0 )
            {
                var instance = RalroRoSingleton<UpdateGUI>.Instance;
                instance.Initialize();
                instance.Draw();
                DeviceData.Instance.LastCheckedVersionNumber = result.args[0].Data;
                DeviceData.Save();
            }
        }
    }

    public sealed override void OnCompensation()
    {
        base.OnCompensation();
        RateHelper.GoToStore();
    }
}
