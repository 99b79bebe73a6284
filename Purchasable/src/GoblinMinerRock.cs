/*
 * Handles the rock thrown by the goblin miner, built on the archer arrow projectile. After being
 * shot, it sets the game's override path to its thrower's path. Each end of flight, whether a
 * shooter hit, deactivation or an arrow, goes through DestroySelf, which clears that override and
 * plays the impact only while the rock is active.
 */
using UnityEngine;

using CallbackManagement;
using PoolManagement;

public class GoblinMinerRock : GoblinArcherArrow, IDestroyableEnemyProjectile
{
    public string ParticleName;

    public Collider Collider;

    protected override void SetRotation()
    {
        // Yaw follows the camera, and roll follows currentAngle about normalizingQuaternion's
        // forward axis.
        cachedTransform.rotation = Quaternion.Euler(new Vector3(0, CameraRotator.Instance.cachedTransform.rotation.eulerAngles.y, Quaternion.AngleAxis(currentAngle, normalizingQuaternion * Vector3.forward).eulerAngles.z));
    }

    public void SpawnParticle(Vector3 position)
    {
        if (!string.IsNullOrEmpty(ParticleName))
        {
            ObjectPool.Spawn(ParticleName, position);
        }
    }

    public override void Reset()
    {
        base.Reset();
        // Re-enables the collider that DestroySelf disabled on an earlier use.
        Collider.enabled = true;
    }

    public override void OnShooterHit()
    {
        DestroySelf();
    }

    public override void Deactivate()
    {
        DestroySelf();
    }

    protected override string KillerName
    {
        get
        {
            return "GoblinMiner";
        }
    }

    public void DestroySelf()
    {
        // Cleared before the IsActive check, so it is reset even for a rock that is already
        // inactive.
        BaseSingleton<GameControl>.Instance.OverridePath = -1;
        if (IsActive)
        {
            AudioManagerGenerated.Assets_Resources_BundleResources_Internal_Audio_molotov_explosion_wav.Play();
            OnUpdateToken.Cancel();
            Collider.enabled = false;
            // Hidden by alpha rather than despawned at once, so the trail can fade over 0.5
            // seconds before the despawn callback.
            Renderer.color = Renderer.color.SetAlpha(0);
            SpawnParticle(cachedTransform.position);
            FadeOutTrailToken = CallbackManager.PeriodicCallback(this, MID_FADE_OUT_TRAIL, MID_DESPAWN, 0.5f, true);
            PrepareDespawn();
        }
    }

    public void DestroySelf(Arrow arrow)
    {
        // Any arrow counts toward the mission, unlike the fireball's arrow-type check.
        DailyMissionManager.Consume(AchievementCategoryType.Destroy_Molotov, 1);
        DestroySelf();
    }

    internal void Reset(int pathIndex)
    {
        BaseSingleton<GameControl>.Instance.OverridePath = pathIndex;
    }
}
