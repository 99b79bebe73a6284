#region Namespaces
using UnityEngine;
using RalroRo.Helpers;
using RalroRo.Attributes;
using RalroRo;
#endregion //Name Spaces

public static class GameManagerInternal
{
    /// <summary>
    /// Runs once after the first scene loads: the saved volumes and language are applied. The pool
    /// cache is cleared before every later level load.
    /// </summary>
    [RuntimeInitializeOnLoadMethod]
    static void Init()
    {
        AudioManager.MusicVolume = TinyData.Instance.Music;
        AudioManager.SoundEffectsVolume = TinyData.Instance.Sound;
        DeviceData.Instance.SetDefaultLanguage();
        GameManager.OnBeforeLevelLoaded += PoolManagement.ObjectPool.ClearCache;
    }
}
