using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The bundles the game knows, read once from the Resources text asset "AssetBundles":
/// {"Bundles":[{"ID":0,"Entries":[{"Key":"GUID_FileID","Path":"path/below/Resources"}]}]}.
/// Without that file, or without bundle 0 in it, an empty bundle 0 (the default BundleID) stands
/// in, so lookups find no asset instead of failing.
/// </summary>
[Serializable]
public class AssetBundles
{
    public const string ManifestResource = "AssetBundles";

    public List<RalroRoBundle> Bundles = new List<RalroRoBundle>();

    static AssetBundles s_Instance;

    public static AssetBundles Instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = Load();
            }
            return s_Instance;
        }
    }

    static AssetBundles Load()
    {
        AssetBundles bundles = new AssetBundles();
        TextAsset manifest = Resources.Load<TextAsset>(ManifestResource);
        if (manifest != null)
        {
            bundles = Newtonsoft.Json.JsonConvert.DeserializeObject<AssetBundles>(manifest.text);
        }
        if (!bundles.Bundles.Exists(b => b.ID == 0))
        {
            bundles.Bundles.Add(new RalroRoBundle());
        }
        return bundles;
    }
}
