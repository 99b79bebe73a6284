/*
 * A trap with setting ID 1. When triggered, it spawns a pooled particle effect at a position
 * cached from ExplosionPivot.
 */
using PoolManagement;
using UnityEngine;

public class MineTrap : BaseTrap
{
    protected sealed override int TrapSettingID { get { return 1; } }
    Vector3 ExplosionPosition;

    [HierarchyResolve]
    public Transform ExplosionPivot;

    [Button]
    public void OnActivate()
    {
        // The particle path comes from arrow entry 1 in the arrow database.
        var arrowData   = Loader<ArrowDatabase>.Instance.Arrows[1];
        ObjectPool.Spawn(arrowData.ParticlePath, null, ExplosionPosition, Quaternion.identity);
    }

    private void OnEnable()
    {
        // The position is captured only when the component is enabled, so later moves of the pivot
        // are not followed.
        ExplosionPosition = ExplosionPivot.position;
    }

    public sealed override void OnTrapped(BaseEnemy enemy)
    {
        OnActivate();
    }
}
