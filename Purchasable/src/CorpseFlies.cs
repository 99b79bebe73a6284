/*
 * Pooled fly effect for a dead enemy. GetFly spawns one at a position and calls Init, which
 * schedules two callbacks on the shared callback manager. The first stops emission and sound after
 * one particle duration; the second despawns the effect after the extra delay plus that duration.
 * Reset re-enables emission, and FreeTokens cancels the stop callback along with the base ones.
 */
using UnityEngine;
using CallbackManagement;
using PoolManagement;

public class CorpseFlies : BaseBehaviourPoolable, ICallbackReceiver {
	public ParticleSystem PS;
	public ParticleSystem.EmissionModule Emission;
	private AudioSourceComp sound;
	public const int MID_STOP = 1;
	public JobCancellationToken StopToken;
	public static void GetFly(Vector3 position, float delay) {
		GlobalPool.Instance.CorpseFlies.Spawn(position).Script.Init(delay);
	}
	public override void Reset () {
		Emission = PS.emission;
		Emission.enabled = true;
	}

	public void Init (float delay) {
		StopToken = CallbackManager.DelayedCallback(this, MID_STOP, PS.duration, true, false);
		// Example: a delay of 6 and a particle duration of 2 stop the flies at 2 s and despawn
		// them at 8 s.
		DespawnToken = CallbackManager.DelayedCallback(this, MID_DESPAWN, delay + PS.duration, true, false);
		// The fly sound is started on each spawn and dropped again when it is stopped.
		if (sound == null) {
			sound = AudioManagerGenerated.Assets_SoundSFX_corpses_fly_wav.Play();
		}
	}

	[CBMethod]
	public void Stop () {
		Emission.enabled = false;
		sound.Stop(0.5f);
		sound = null;
	}

	public sealed override void OnCallback (int methodID, float time) {
		base.OnCallback(methodID, time);
		if(methodID == MID_STOP) {
			Stop();
		}
	}

	public sealed override void FreeTokens () {
		base.FreeTokens();
		StopToken.Cancel();
	}

	public void FreeTokensCorpseFlies () {
		StopToken.Cancel();
	}
}
