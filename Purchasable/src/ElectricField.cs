/*
 * Electric ground effect built on the arrow data at index 2. Enemies passed to StartEffect are
 * electrified once and take the base periodic damage until StopEffect removes them. Reset also
 * plays the particles, schedules their stop, and starts a looping sound that Free fades out.
 */
using CallbackManagement;
using UnityEngine;

public sealed class ElectricField : BaseFieldEffect, ICallbackReceiver, IEffect
{
    public const int MID_PARTICLE_SYSTEM_STOP            = 2;
    public ParticleSystem PS;
    private AudioSourceComp sound;

    protected override ArrowData Effect => cachedEffect;
    protected override int Type => 2;

    public BaseEnemy.StatusEffect EffectType => BaseEnemy.StatusEffect.Electric;

    private static ArrowData s_effect;

    /// <summary>
    /// Loaded on first use and then kept for all instances.
    /// </summary>
    private static ArrowData cachedEffect => s_effect ?? (s_effect = Loader<ArrowDatabase>.Instance.Arrows[2]);

    public JobCancellationToken ParticleSystemStopToken;


    public void StartEffect(BaseEnemy enemy)
    {
        // Duplicates are ignored, so each enemy is electrified and damaged only once per field.
        if (!EnemiesUnderEffect.Contains(enemy))
        {
            EnemiesUnderEffect.Add(enemy);
            enemy.OnElectricEffectStart(false);
        }
    }

    /// <summary>
    ///     This is a special case, for when someone throws a throwable onto these tiles, this function will be called.
    ///     Electrified Enemies in the air must still be stopped.
    /// </summary>
    public void ForceEnableEffect(BaseEnemy enemy)
    {
        // The enemy is not added to EnemiesUnderEffect here, so it takes no periodic damage from
        // this field.
        enemy.OnElectricEffectStart(true);
    }

    public void StopEffect(BaseEnemy enemy)
    {
        EnemiesUnderEffect.Remove(enemy);
    }

    [CBMethod]
    private void ParticleSystemStop()
    {
        PS.Stop();
    }

    public override void Reset()
    {
        base.Reset();
        PS.Play();
        // Stops emission early enough for the particles to finish before despawn. An
        // EffectDuration of 5 and a duration of 1.5 give a stop at 3.5 s.
        ParticleSystemStopToken = CallbackManager.DelayedCallback(this, MID_PARTICLE_SYSTEM_STOP, Effect.EffectDuration - PS.duration, true);
        sound = AudioManagerGenerated.Assets_SoundSFX_ELECTRICITY_Fuzzy_Spikey_loop_mono_wav.Play();
    }

    public override void Free()
    {
        base.Free();
        if (this.sound != null)
            sound.Stop(1f);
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
        ParticleSystemStopToken.Cancel();
    }

    public void FreeTokensElectricField()
    {
        ParticleSystemStopToken.Cancel();
    }

    int IEffect.ID => ID;
}
