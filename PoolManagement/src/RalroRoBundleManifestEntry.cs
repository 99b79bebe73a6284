using System;
using UnityEngine;

/// <summary>
/// One asset of a bundle: its key ("GUID_FileID", as RalroRoBundleObject.Key) and its path below
/// a Resources folder, without extension.
/// </summary>
[Serializable]
public class RalroRoBundleManifestEntry
{
    public string Key;
    public string Path;

    [NonSerialized]
    Sprite m_Sprite;

    /// <summary>
    /// The asset as a sprite (for its size), loaded on first use; null when there is none.
    /// </summary>
    public Sprite Sprite
    {
        get
        {
            if (m_Sprite == null && !string.IsNullOrEmpty(Path))
            {
                m_Sprite = Resources.Load<Sprite>(Path);
            }
            return m_Sprite;
        }
    }
}
