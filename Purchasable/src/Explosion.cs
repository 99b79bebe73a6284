/*
 * Turns a dead enemy into flying rigid pieces. StartExplosion swaps the intact model for the
 * parts, pushes every part away from the blast point and schedules a periodic callback. After
 * DisappearDelay the parts shrink over DisappearDuration, and when that ends the enemy is
 * despawned. Disabling the object cancels the schedule.
 */
using UnityEngine;
using System.Linq;
using CallbackManagement;
public class Explosion : BaseBehaviour, ICallbackReceiver {
	public Rigidbody[] Parts;
	public Transform[] PartTransforms;
	public BaseEnemy Enemy;
	public GameObject MainObject;
	public GameObject BloodObject;
	public SkinnedMeshRenderer TextureRenderer;
	public const float DisappearDelay = 5f;
	public const float DisappearDuration = 1f;
	public const float FrozenStart = 20f;
	public const float FrozenEnd = -FrozenStart;
	public override void EditorSetup () {
		base.EditorSetup();
		// PartTransforms must line up index by index with Parts, because DisappearAction loops
		// over Parts.Length and indexes this array.
		PartTransforms = Parts.ToList().Select(p => p.transform).ToArray();
	}

	public void StartExplosion (Vector3 point, float force, float radius = 30) {
		MainObject.SetActive(false);
		cachedGameObject.SetActive(true);

		// Frozen enemies get no blood; they get the ice explosion material and the breaking sound
		// instead.
		BloodObject.SetActive(TinyData.Instance.BloodMode && Enemy.Status != BaseEnemy.StatusEffect.Frozen);
		if (Enemy.Status == BaseEnemy.StatusEffect.Frozen) {
			TextureRenderer.sharedMaterial = Enemies.Instance.FrozenExplosionMaterial;
			AudioManagerGenerated.Assets_Resources_BundleResources_Internal_Audio_frozen_ice_broken_wav.Play();
		}

        for(int i = 0, imax = Parts.Length; i < imax; ++i) {
            Parts[i].AddExplosionForce(force, point, radius);
        }
		DisappearActionToken = CallbackManager.PeriodicCallback(this, MID_DISAPPEAR_ACTION, MID_DISAPPEAR_END_ACTION, DisappearDuration, DisappearDelay, true, false);
    }
	
	public JobCancellationToken DisappearActionToken;

	public const int MID_DISAPPEAR_ACTION = 0;
	public const int MID_DISAPPEAR_END_ACTION = 1;

	
	[CBMethod]
	private void DisappearAction (float f) {
        // f is the callback's time value, and each part is scaled uniformly to 1 - f, so 0.25
        // gives 0.75.
        currentScale.x = 1f - f;
        currentScale.y = 1f - f;
        currentScale.z = 1f - f;
        for(int i = 0, imax = Parts.Length; i < imax; ++i) {
            PartTransforms[i].localScale = currentScale;
        }
    }
	
	[CBMethod(false)]
	private void DisappearEndAction () {
		Enemy.Despawn(false);
	}
	private Vector3 currentScale;
	public void OnCallback (int methodID, float time) {
		if(methodID == MID_DISAPPEAR_ACTION) {
			DisappearAction(time);
		} else {
			DisappearEndAction();
		}
	}
	
	public void FreeTokens () {
		DisappearActionToken.Cancel();
	}
	
	public void OnDisable () {
		DisappearActionToken.Cancel();
	}
}
