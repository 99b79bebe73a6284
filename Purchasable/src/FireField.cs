/*
 * Fire ground effect built on the arrow data at index 3. Reset starts the particles and fades the
 * light in over one second with the collider off. SetPath then sets the lifetime: it enables the
 * collider after one second, and before despawn it stops the particles, disables the collider and
 * fades the light out. Enemies passed to StartEffect are set burning once and damaged by the base
 * tick until StopEffect removes them.
 */
using System.Linq;
using CallbackManagement;
using UnityEngine;

public sealed class FireField : BaseFieldEffect, ICallbackReceiver, IEffect
{
    /// <summary>
    /// Seconds used both as the collider's enable delay and as the length of each light fade.
    /// </summary>
    private const   float LightDelay       = 1;
    public const int MID_ENABLE_COLLIDER                 = 2;
    public const int MID_DISABLE_COLLIDER                = 3;
    public const int MID_SET_INTENSITY_ON                = 4;
    public const int MID_SET_INTENSITY_OFF               = 5;
    public Collider       Col;
    public ParticleSystem[] ParticleSystems;
    public Light FireLight;

    /// <summary>
    /// Peak light intensity, reached at the end of the fade-in and the start of the fade-out.
    /// </summary>
    private const          float startIntensity = 6.5f;

    public BaseEnemy.StatusEffect EffectType => BaseEnemy.StatusEffect.Fire;

    private static ArrowData s_effect;

    private static ArrowData cachedEffect => s_effect ?? (s_effect = Loader<ArrowDatabase>.Instance.Arrows[3]);

    protected override ArrowData Effect => cachedEffect;
    protected override int Type => 3;

    public JobCancellationToken EnableColliderToken;
    public JobCancellationToken DisableColliderToken;
    public JobCancellationToken SetIntensityOnToken;
    public JobCancellationToken SetIntensityOffToken;


    public void SetPath(int index, float delay)
    {
        // Replaces the DespawnToken set in base.Reset with one that fires after delay.
        DespawnToken = CallbackManager.DelayedCallback(this, MID_DESPAWN,delay, true);
        EnableColliderToken = CallbackManager.DelayedCallback(this, MID_ENABLE_COLLIDER,LightDelay, true);
        // Leaves the longest particle system time to die out before despawn: a delay of 6 with a
        // longest duration of 2 disables at 4 s. ParticleSystems must not be empty, because Max
        // throws on an empty sequence.
        DisableColliderToken = CallbackManager.DelayedCallback(this, MID_DISABLE_COLLIDER, delay-ParticleSystems.Max(p => p.duration), true);
    }

    public void StartEffect(BaseEnemy enemy)
    {
        if (!EnemiesUnderEffect.Contains(enemy))
        {
            EnemiesUnderEffect.Add(enemy);
            enemy.OnFireEffect();
        }
    }

    public override void Reset()
    {
        base.Reset();
        // Stays off until EnableCollider runs after LightDelay.
        Col.enabled = false;
        for (int i = 0, len = ParticleSystems.Length; i < len; i++)
            ParticleSystems[i].Play();
        SetIntensityOnToken = CallbackManager.PeriodicCallback(this, MID_SET_INTENSITY_ON,LightDelay, true);
    }

    [CBMethod]
    public void EnableCollider()
    {
        Col.enabled = true;
    }

    [CBMethod]
    public void DisableCollider()
    {
        for (int i = 0, len = ParticleSystems.Length; i < len; i++)
            ParticleSystems[i].Stop();
        Col.enabled = false;
        SetIntensityOffToken = CallbackManager.PeriodicCallback(this, MID_SET_INTENSITY_OFF, LightDelay, true);
    }

    [CBMethod]
    public void SetIntensityOn(float f)
    {
        // As f goes from 0 to 1, intensity goes from 0 to 6.5; f 0.5 gives 3.25.
        FireLight.intensity = Mathf.Lerp(0, startIntensity, f);
    }

    [CBMethod]
    public void SetIntensityOff(float f)
    {
        FireLight.intensity = Mathf.Lerp(startIntensity, 0, f);
    }

    public void StopEffect(BaseEnemy enemy)
    {
        EnemiesUnderEffect.Remove(enemy);
    }

    public void ForceEnableEffect(BaseEnemy enemy)
    {
    }




    public sealed override void OnCallback(int methodID, float time)
    {
        base.OnCallback(methodID, time);
        // base.OnCallback handles despawn and the periodic tick; this switch handles ids 2 to 5.
        switch (methodID)
        {
            case MID_ENABLE_COLLIDER:
                EnableCollider();
                break;
            case MID_DISABLE_COLLIDER:
                DisableCollider();
                break;
            case MID_SET_INTENSITY_ON:
                SetIntensityOn(time);
                break;
            case MID_SET_INTENSITY_OFF:
                SetIntensityOff(time);
                break;
        }
    }

    public sealed override void FreeTokens()
    {
        base.FreeTokens();
        EnableColliderToken.Cancel();
        DisableColliderToken.Cancel();
        SetIntensityOnToken.Cancel();
        SetIntensityOffToken.Cancel();
    }

    public void FreeTokensFireField()
    {
        EnableColliderToken.Cancel();
        DisableColliderToken.Cancel();
        SetIntensityOnToken.Cancel();
        SetIntensityOffToken.Cancel();
    }
    
    int IEffect.ID => ID;
}
