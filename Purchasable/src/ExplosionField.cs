/*
 * Pooled blast effect whose collider hits enemies only for a short window. Reset re-arms the
 * collider, plays the blast sound, clears the hit list and schedules the collider to switch off
 * after Delay seconds. Enemies that touch it in that window are passed through StartEffect.
 */
using UnityEngine;
using System.Collections.Generic;
using CallbackManagement;
using PoolManagement;
using System.Linq;

public class ExplosionField : ParticleSystemPoolBehaviour, ICallbackReceiver, IEffect {
	public Collider Col;
	public float Delay;
	public const int MID_DISABLE_COLLIDER = 1;
	private List<BaseEnemy> EnemiesUnderEffect = new List<BaseEnemy>();
	
	public JobCancellationToken DisableColliderToken;

	public override void Reset () {
		base.Reset();
		Col.enabled = true;
		AudioManagerGenerated.Assets_SoundSFX_EXPLOSION_Medium_Smooth_with_Faint_Echo_Rumble_stereo_wav.Play();
		EnemiesUnderEffect.Clear();
		DisableColliderToken = CallbackManager.DelayedCallback(this, MID_DISABLE_COLLIDER, Delay, false, false);
	}

	[CBMethod]
	private void DisableCollider () {
		Col.enabled = false;
	}

	#region IEffect implementation
	public void StartEffect (BaseEnemy enemy)	{
		// The list keeps each enemy from being exploded more than once per spawn; it is cleared on
		// every Reset.
		if(!EnemiesUnderEffect.Contains(enemy)) {
			EnemiesUnderEffect.Add(enemy);
			enemy.OnExplosion(false);
		}
	}
	public void StopEffect (BaseEnemy enemy)	{
		
	}
	public void ForceEnableEffect (BaseEnemy enemy)	{
		
	}
	public int ID {
		get {
			return -1;
		}
	}
	public BaseEnemy.StatusEffect EffectType
	{
		get
		{
			return BaseEnemy.StatusEffect.Explosion;
		}
	}

    public sealed override void OnCallback(int methodID, float time)
    {
        base.OnCallback(methodID, time);
        // The base class handles its own callback ids first; only MID_DISABLE_COLLIDER is handled
        // here.
        if (methodID == MID_DISABLE_COLLIDER)
        {
            DisableCollider();
        }
    }

    public sealed override void FreeTokens()
    {
        base.FreeTokens();
        DisableColliderToken.Cancel();
    }
    public void FreeTokensExplosionField()
    {

        DisableColliderToken.Cancel();
    }
    #endregion
}
