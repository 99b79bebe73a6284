/*
 * Plays the boat animation when something on the fixed layer mask enters a sphere taken from
 * EffectCollider. The check runs every 0.25 s from enable until disable. isPlaying stops the
 * animation from restarting until PlayEnded is called.
 */
using CallbackManagement;
using UnityEngine;

public class Boat : BaseSingleton<Boat>, ICallbackReceiver
{
    private const    float WaitDelay = .25f;
    public const int MID_BOAT_EFFECT_CHECK = 0;
    
    public Animation BoatAnimation;
    public string    BoatAnimationName;
    
    private bool isPlaying;
    public  SphereCollider EffectCollider;

    private Vector3 center;
    private float   radius;

    public JobCancellationToken BoatEffectCheckToken;

    private void Awake()
    {
    }

    public void OnEnable()
    {
        center = EffectCollider.bounds.center;
        radius = EffectCollider.radius;
        
        // The collider only supplies the sphere's shape. The check uses the cached center and
        // radius, so the collider itself can stay disabled.
        EffectCollider.enabled = false;
        
        BoatEffectCheckToken = CallbackManager.RepeatCallback(this, MID_BOAT_EFFECT_CHECK,WaitDelay);
    }

    [CBMethod]
    private void BoatEffectCheck()
    {
        // QueryTriggerInteraction.Collide counts trigger colliders as hits too.
        if (Physics.CheckSphere(center, radius, 1024, QueryTriggerInteraction.Collide))
            Play();
    }

    public void OnDrawGizmos()
    {
        Gizmos.DrawSphere(center, radius);
    }

    public void Play()
    {
        if (isPlaying) return;
        isPlaying = true;
        BoatAnimation.Play(BoatAnimationName);
    }

    public void PlayEnded()
    {
        isPlaying = false;
    }

    public void OnCallback(int methodID, float time)
    {
        BoatEffectCheck();
    }

    public void FreeTokens()
    {
        BoatEffectCheckToken.Cancel();
    }

    public void OnDisable()
    {
        BoatEffectCheckToken.Cancel();
    }
}
