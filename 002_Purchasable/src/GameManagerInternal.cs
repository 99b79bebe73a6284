#region Namespaces
using UnityEngine;
using RalroRo.Helpers;
using RalroRo.Attributes;
using RalroRo;
#endregion //Name Spaces

public static class GameManagerInternal
{
    /// <summary>
    /// Runs once after the first scene loads. The pool cache is cleared before every later level
    /// load.
    /// </summary>
    [RuntimeInitializeOnLoadMethod]
    static void Init()
    {
        GameManager.OnBeforeLevelLoaded += PoolManagement.ObjectPool.ClearCache;
    }
}
