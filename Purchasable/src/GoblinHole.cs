/*
 * Runs the ground-hole effect for a miner goblin. StartEffect turns on emission for every listed
 * particle system, remembers the miner and starts the hole sound; Callback later enables the
 * goblin and stops that sound. StartDespawn registers a periodic callback with this object as
 * receiver, and OnCallback sends fade ticks to OnFadeDown and any other id to Despawn. Despawn
 * cancels the tokens and destroys the object, and OnDisable also stops the sound and cancels
 * tokens.
 */
using System;
using UnityEngine;

public class GoblinHole : BaseBehaviour, CallbackManagement.ICallbackReceiver
{
    public const int MID_ON_FADE_DOWN = 0;

    public const int MID_DESPAWN = 1;

    private GoblinMiner miner;

    private AudioSourceComp sound;

    public ParticleSystem[] ParticleSystems;

    public float DespawnDuration;

    private Vector3 scale;

    public CallbackManagement.JobCancellationToken OnFadeDownToken;

    public CallbackManagement.JobCancellationToken DespawnToken;

    public void StartEffect(GoblinMiner enemy)
    {
        int i = 0;
        int num = this.ParticleSystems.Length;
        while (i < num)
        {
            // Emission modules are structs that write through to their particle system, so setting
            // enabled on the local copy takes effect.
            ParticleSystem.EmissionModule emission = this.ParticleSystems[i].emission;
            emission.enabled = true;
            i++;
        }
        // Callback uses this miner, so StartEffect must run first.
        this.miner = enemy;
        this.sound = AudioManagerGenerated.Assets_SoundSFX_goblin_hole_wav.Play();
    }

    public override void EditorSetup()
    {
        base.EditorSetup();
        this.ParticleSystems = base.GetComponentsInChildren<ParticleSystem>();
    }

    public void Callback()
    {
        this.miner.EnableGoblin();
        if (this.sound != null)
        {
            AudioSourceCompExtension.Stop(this.sound);
        }
    }

    [CallbackManagement.CBMethodAttribute]
    private void OnFadeDown(float f)
    {
        // Shrinks uniformly from full size; for example f = 0.25 gives a scale of 0.75 on every
        // axis.
        this.scale.x = 1f - f;
        this.scale.y = 1f - f;
        this.scale.z = 1f - f;
        base.cachedTransform.localScale = this.scale;
    }

    [CallbackManagement.CBMethodAttribute]
    private void Despawn()
    {
        // Tokens are cancelled before destruction so no further callback reaches this object.
        this.FreeTokens();
        UnityEngine.Object.Destroy(base.cachedGameObject);
    }

    public void StartDespawn()
    {
        // MID_DESPAWN is passed as a second method id alongside the fade id, with DespawnDuration
        // as the callback length.
        this.OnFadeDownToken = CallbackManagement.CallbackManager.PeriodicCallback(this, MID_ON_FADE_DOWN, MID_DESPAWN, this.DespawnDuration, false, false, 0);
    }

    private void OnDisable()
    {
        if (this.sound != null)
        {
            AudioSourceCompExtension.Stop(this.sound);
        }
        // Cancels pending callbacks whenever the object is disabled, including before Destroy.
        this.FreeTokens();
    }

    public void OnCallback(int methodID, float time)
    {
        // Any id other than MID_ON_FADE_DOWN is treated as despawn.
        if (methodID == MID_ON_FADE_DOWN)
        {
            this.OnFadeDown(time);
        }
        else
        {
            this.Despawn();
        }
    }

    public void FreeTokens()
    {
        this.OnFadeDownToken.Cancel();
        this.DespawnToken.Cancel();
    }
}
