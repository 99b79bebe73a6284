/*
 * ParticleSystemList wraps a serializable List with an indexer and a Count.
 * ParticleSystemPoolBehaviour is a poolable object: Reset restarts its particle systems, or
 * re-enables their emission, and schedules a MID_DESPAWN callback after the longest effect time.
 * Free cancels that callback.
 */
using UnityEngine;
using System;
using CallbackManagement;
using System.Collections.Generic;
using System.Linq;

[Serializable]
public class ParticleSystemList
{
    [SerializeField]
    public List<ParticleSystem> List;

    public ParticleSystem this[int i]
    {
        get
        {
            return List[i];
        }
    }

    public int Count
    {
        get
        {
            return List.Count;
        }
    }
}

public class ParticleSystemPoolBehaviour : BaseBehaviourPoolable
{
    public bool UseEmission = false;
    public ParticleSystem[] ParticleSystems;
    private ParticleSystem[] cache;
    public float MinDelay = 0;

    public override void EditorSetup()
    {
        base.EditorSetup();
        this.ParticleSystems = GetComponentsInChildren<ParticleSystem>();
    }
    /// <summary>
    /// Uses the assigned ParticleSystems array when it has entries, and otherwise the child
    /// systems. The result is cached on first use, so later changes to ParticleSystems are ignored.
    /// </summary>
    protected ParticleSystem[] InternalParticleSystems
    {
        get
        {
            if (cache == null)
            {
                if (ParticleSystems.Length > 0)
                {
                    cache = this.ParticleSystems;
                }
                else
                {
                    cache = GetComponentsInChildren<ParticleSystem>();
                }
            }
            return cache;
        }
    }

    /// <summary>
    /// -100 means the value has not been computed yet. It is computed once and reused.
    /// </summary>
    float maxDuration = -100;
    protected float MaxDuration
    {
        get
        {
            if (maxDuration < -1)
            {
                // Example: startLifetime 2 and duration 1.5 give 2, and a MinDelay of 0.5 then
                // returns 2.5. With no particle systems, LINQ Max throws.
                maxDuration = Mathf.Max(InternalParticleSystems.Max(p => p.startLifetime), InternalParticleSystems.Max(p => p.duration));
            }
            return maxDuration + MinDelay;
        }
    }


    public override void Reset()
    {
        for (int i = 0, count = InternalParticleSystems.Length; i < count; i++)
        {
            // Emission mode only switches emission back on and keeps any live particles. Otherwise
            // each system is stopped, cleared and played from the start.
            if (UseEmission)
            {
                var emission = InternalParticleSystems[i].emission;
                emission.enabled = true;
            }
            else
            {
                InternalParticleSystems[i].Stop();
                InternalParticleSystems[i].Clear();
                InternalParticleSystems[i].Play();
            }
        }
        // The token is stored so that Free can cancel the pending despawn.
        DespawnToken = CallbackManager.DelayedCallback(this, MID_DESPAWN, MaxDuration);
    }

    public virtual void ClearAllParticles()
    {
        for (int i = 0, count = InternalParticleSystems.Length; i < count; i++)
        {
            InternalParticleSystems[i].Clear();
        }
    }

    public override void Free()
    {
        DespawnToken.Cancel();
    }
}
