/*
 * Bomb-carrying goblin: it plays a spark loop attached to itself from each Reset until Die, skips
 * all tower-climb animations, and, when its bomb lands, spawns a particle effect at the bomb and
 * explodes through the base enemy.
 */
using UnityEngine;

public sealed class GoblinBomber : GoblinBase
{
    public Transform Bomb;

    private AudioSourceComp sparks;

    public override void Reset(int pathIndex, int enemyID, bool activate = true)
    {
        base.Reset(pathIndex, enemyID, activate);
        // Reset starts the loop and Die stops it.
        this.sparks = AudioManagerGenerated.Assets_Resources_BundleResources_Internal_Audio_spark_loop_wav.Play(base.cachedTransform);
    }

    public override void OnTowerEntry1()
    {
    }

    public override void OnTowerEntry2()
    {
    }

    public override void OnTowerEntry3()
    {
    }

    public override void Die(bool setLayer = true)
    {
        base.Die(setLayer);
        AudioSourceCompExtension.Stop(this.sparks);
    }

    internal void OnBombReachedGround()
    {
        PoolManagement.ObjectPool.Spawn(Loader<ArrowDatabase>.Instance.Arrows[1].ParticlePath, null, this.Bomb.position, Quaternion.identity);
        // Coroutines are stopped before exploding so that no running sequence acts on the goblin
        // afterwards.
        base.StopAllCoroutines();
        base.OnExplosion(true);
    }
}
