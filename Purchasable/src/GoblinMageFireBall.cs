/*
 * Moves a fireball projectile thrown by the goblin mage. Spawn takes one from the pool, stores its
 * start and end points, and starts a periodic callback that carries it along an arc over Duration
 * seconds. The first trigger contact ends the flight, damaging the shooter if the collider has a
 * HitEvent. Certain arrow types can also destroy it in mid-air.
 */
using UnityEngine;

using PoolManagement;

using CallbackManagement;

public class GoblinMageFireBall : BaseBehaviourPoolable, ICallbackReceiver, IDestroyableEnemyProjectile
{
    #region Constants

    private const string RESOURCE_NAME = "GoblinMageFireBall";

    public const int MID_ON_MOVE = 1;

    #endregion

    #region fields

    public string ParticleName;

    private Vector3 currentDirection;
    private float currentAngle;
    public float Amplitude;
    public float Duration;
    public int Damage;
    #endregion

    private Vector3 m_position;

    public void CalculateRotation()
    {
        currentDirection = cachedTransform.position;
        // Takes the angle of the position vector itself in the XY plane, e.g. a position of (1, 1)
        // gives 45 degrees, and applies it as the Z rotation.
        currentAngle = Mathf.Atan2(currentDirection.y, currentDirection.x) * Mathf.Rad2Deg;
        cachedTransform.rotation = Quaternion.Euler(new Vector3(0, 0, Quaternion.AngleAxis(currentAngle, Vector3.forward).eulerAngles.z));
    }
    #region Spawning
    private Vector3 startPosition;
    private Vector3 endPosition;

    public static void Spawn(Vector3 startPosition, Vector3 endPosition, Quaternion rotation)
    {
        var go = PoolManagement.ObjectPool.Spawn(RESOURCE_NAME, startPosition);
        var toReturn = go.GetComponent<GoblinMageFireBall>();
        toReturn.startPosition = startPosition;
        toReturn.endPosition = endPosition;
        toReturn.cachedTransform.rotation = rotation;
        toReturn.StartMove();
    }
    #endregion

    #region Core
    /// <summary>
    /// Cleared in StartMove so a pooled fireball can hit again; it keeps a second trigger contact
    /// from dealing damage twice.
    /// </summary>
    private bool hitHandled;

    private void StartMove()
    {
        hitHandled = false;
        // OnCallback passes the periodic callback's time value to OnMove as f.
        OnMoveToken = CallbackManagement.CallbackManager.PeriodicCallback(this, MID_ON_MOVE, delay: Duration);
        AudioManagerGenerated.Assets_SoundSFX_mage_fireball_wav.Play();
    }

    [CBMethod]
    private void OnMove(float f)
    {
        // Lerps from start to end by f and lifts y by Sin(f·π)·Amplitude, which is 0 at f = 0 and
        // f = 1 and full at f = 0.5; e.g. Amplitude 2 gives a 2-unit peak mid-flight.
        Vector3Extension.Lerp(ref m_position, startPosition, endPosition, f);
        m_position.y += Mathf.Sin(f * Mathf.PI) * Amplitude;
        cachedTransform.position = m_position;
    }

    public void OnTriggerEnter(Collider collider)
    {
        if (!hitHandled)
        {
            // Snapped to the nearest point on the struck collider's bounds, so the particle in
            // DestroySelf spawns at the contact point.
            cachedTransform.position = collider.ClosestPointOnBounds(cachedTransform.position);
            cachedTransform.parent = collider.transform;
            if (collider.GetComponent<HitEvent>() != null)
            {
                BaseSingleton<Shooter>.Instance.OnHit(Damage, "GoblinMage");
            }
            DestroySelf();
            hitHandled = true;
        }
    }


    private void DestroySelf()
    {
        AudioManagerGenerated.Assets_Resources_BundleResources_Internal_Audio_fireball_hit_wav.Play();
        SpawnParticle(cachedTransform.position);
        Despawn();
    }

    public void DestroySelf(Arrow arrow)
    {
        // Only arrow types 5, 1 and 3 destroy the fireball; other arrows leave it flying, and only
        // a destroying hit counts toward the daily mission.
        if (arrow.Type == 5 || arrow.Type == 1 || arrow.Type == 3)
        {
            DestroySelf();
            DailyMissionManager.Consume(AchievementCategoryType.Destroy_Fireball, 1);
        }
    }

    public void SpawnParticle(Vector3 position)
    {
        if (!string.IsNullOrEmpty(ParticleName))
        {
            ObjectPool.Spawn(ParticleName, position);
        }
    }

    #endregion
    #region ICallbackReceiver implementation
    public JobCancellationToken OnMoveToken;
    public sealed override void OnCallback(int methodID, float time)
    {
        base.OnCallback(methodID, time);
        switch (methodID)
        {
            case MID_ON_MOVE:
                {
                    OnMove(time);
                    break;
                }
        }
    }

    public sealed override void FreeTokens()
    {
        base.FreeTokens();
        OnMoveToken.Cancel();
    }
    public void FreeTokensGoblinMageFireBall()
    {
        OnMoveToken.Cancel();
    }
    #endregion
}
