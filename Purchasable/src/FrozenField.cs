/*
 * Frozen ground effect built on the arrow data at index 5. Enemies passed to StartEffect are
 * frozen once, with a sound, and take the base periodic damage until they are removed. Reset
 * enables the collider, stores this instance in TutorialInstance, and starts the particles, their
 * delayed stop and an impact sound. Stop ends the effect early, but despawn still comes from the
 * base timer.
 */
using CallbackManagement;
using UnityEngine;

public sealed class FrozenField : BaseFieldEffect, ICallbackReceiver, IEffect
{
    public const int MID_PARTICLE_SYSTEM_STOP            = 2;

    /// <summary>
    /// Holds whichever frozen field was reset most recently.
    /// </summary>
    public static FrozenField TutorialInstance;
    public ParticleSystem PS;
    private AudioSourceComp sound;
    public Collider EffectCollider;

    protected override ArrowData Effect => cachedEffect;
    protected override int Type => 5;

    public BaseEnemy.StatusEffect EffectType => BaseEnemy.StatusEffect.Frozen;

    private static ArrowData s_effect;

    private static ArrowData cachedEffect => s_effect ?? (s_effect = Loader<ArrowDatabase>.Instance.Arrows[5]);

    public JobCancellationToken ParticleSystemStopToken;


    public void StartEffect(BaseEnemy enemy)
    {
        if (!EnemiesUnderEffect.Contains(enemy))
        {
            EnemiesUnderEffect.Add(enemy);
            enemy.OnFrozenEffectStart();
            AudioManagerGenerated.Assets_SoundSFX_frozen_wav.Play();
        }
    }

    public override void Reset()
    {
        base.Reset();
        this.EffectCollider.enabled = true;
        TutorialInstance = this;
        PS.Play();
        // The stop falls at EffectDuration minus the particle duration, so the particles can
        // finish by despawn.
        ParticleSystemStopToken = CallbackManager.DelayedCallback(this, MID_PARTICLE_SYSTEM_STOP, Effect.EffectDuration - PS.duration);
        sound = AudioManagerGenerated.Assets_SoundSFX_frozen_impact_wav.Play();
    }

    [CBMethod]
    private void ParticleSystemStop()
    {
        PS.Stop();
    }


    public void Stop()
    {
        PS.Stop();
        // Cancelling the token prevents future ticks, and setting isActive to false makes any
        // already-queued tick return without damage.
        this.PeriodicEffectToken.Cancel();
        isActive = false;
        this.EffectCollider.enabled = false;
    }

    public override void Free()
    {
        base.Free();
        
        ParticleSystemStopToken.Cancel();
        // sound stays null until the first Reset, so this check skips the fade before then.
        if (this.sound != null)
            sound.Stop(1f);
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

        if (methodID == MID_PARTICLE_SYSTEM_STOP)
            ParticleSystemStop();
    }

    public sealed override void FreeTokens()
    {
        base.FreeTokens();
        this.ParticleSystemStopToken.Cancel();
    }

    public void FreeTokensFrozenField()
    {
        ParticleSystemStopToken.Cancel();
    }

    int IEffect.ID => ID;
}
