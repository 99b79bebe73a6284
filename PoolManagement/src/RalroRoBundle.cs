using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A bundle of assets listed in the AssetBundles manifest. There are no engine asset bundles in
/// this build: an asset is loaded from Resources by the path its manifest entry gives, and an
/// asset without an entry loads as null.
/// </summary>
[Serializable]
public class RalroRoBundle
{
    public int ID;
    public List<RalroRoBundleManifestEntry> Entries = new List<RalroRoBundleManifestEntry>();

    [NonSerialized]
    Dictionary<string, RalroRoBundleManifestEntry> m_EntryByKey;

    [NonSerialized]
    readonly Dictionary<string, UnityEngine.Object> m_Loaded = new Dictionary<string, UnityEngine.Object>();

    /// <summary>
    /// The entry for a key ("GUID_FileID"), or null when the bundle does not hold it.
    /// </summary>
    public RalroRoBundleManifestEntry GetManifestEntry(string key)
    {
        if (m_EntryByKey == null)
        {
            m_EntryByKey = new Dictionary<string, RalroRoBundleManifestEntry>();
            foreach (RalroRoBundleManifestEntry entry in Entries)
            {
                if (entry != null && !string.IsNullOrEmpty(entry.Key))
                {
                    m_EntryByKey[entry.Key] = entry;
                }
            }
        }
        RalroRoBundleManifestEntry found;
        m_EntryByKey.TryGetValue(key ?? string.Empty, out found);
        return found;
    }

    public T LoadAsset<T>(RalroRoBundleObject obj) where T : UnityEngine.Object
    {
        UnityEngine.Object loaded;
        if (m_Loaded.TryGetValue(obj.Key, out loaded) && loaded is T)
        {
            return (T)loaded;
        }
        RalroRoBundleManifestEntry entry = GetManifestEntry(obj.Key);
        T asset = entry != null && !string.IsNullOrEmpty(entry.Path) ? Resources.Load<T>(entry.Path) : null;
        if (asset == null)
        {
            Debug.LogWarning("Asset not found in bundle " + ID + ": " + obj);
            return null;
        }
        m_Loaded[obj.Key] = asset;
        return asset;
    }

    /// <summary>
    /// Loading from Resources finishes at once, so the callback runs before this returns. It
    /// also runs, with null, when the asset is missing.
    /// </summary>
    public void LoadAssetAsync<T>(RalroRoBundleObject obj, Action<T> callback) where T : UnityEngine.Object
    {
        T asset = LoadAsset<T>(obj);
        if (callback != null)
        {
            callback(asset);
        }
    }

    /// <summary>
    /// Forgets the loaded asset, so the next load reads it again.
    /// </summary>
    public void Unload(RalroRoBundleObject obj)
    {
        m_Loaded.Remove(obj.Key);
    }
}
