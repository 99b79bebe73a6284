using PoolManagement;
using UnityEngine;

/// <summary>
/// Spawns the pooled impact effect of a hit. The prefab of a type is the Resources object
/// "&lt;type&gt;HitEffect" (for example "ShieldHitEffect"), as "ScareCrowHitEffect" is for the
/// scarecrow; a type without a prefab shows nothing.
/// </summary>
public static class HitEffect
{
    public const string ResourceSuffix = "HitEffect";

    public static void OnHit(HitEffectTypeEnum type, Vector3 position)
    {
        if (type == HitEffectTypeEnum.None)
        {
            return;
        }
        string name = type.ToString() + ResourceSuffix;
        if (ObjectPool.GetGameObject(name) == null)
        {
            return;
        }
        ObjectPool.Spawn(name, position);
    }

    /// <summary>
    /// The shield spark, e.g. when a ballista bolt hits a goblin mage's shield.
    /// </summary>
    public static void InstantiateShield(Vector3 position)
    {
        OnHit(HitEffectTypeEnum.Shield, position);
    }
}
