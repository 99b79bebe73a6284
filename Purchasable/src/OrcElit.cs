/*
 * Armored orc enemy. A leg hit stops it for StunDuration with a draining timer bar. Chest and head
 * hits while standing are blended onto the upper body only, and hits while stunned play leg-state
 * reactions. On death the matching death animation plays before the decomposition sequence starts.
 * Ballista and lightning hits deal a fixed fraction of max HP and either kill it or stun it.
 */
using System.Collections;
using Stores;
using UnityEngine;
using Purchasable;
public sealed class OrcElit : BaseEnemy {
	public Transform TimerTransform;

	private HPBarGUI timerGUI;
	public OrcAnimation AnimationController;

	internal float RestTimeDelta;
	internal bool IsSuffering;
	private IEnumerator WaitEnumerator;

	public Transform UpperBodyNode;
	public bool UseDefend;

	private AnimationState lastState;
	private AnimationEntry lastEntry;

	public int NonTowerDMG;
	public Transform  NonTowerAbilityTransform;

	public override void HitLeg () {
		AudioManagerGenerated.Assets_SoundSFX_MONSTER_Grunt_Hurt_mono_wav.Play();
		// A second leg hit during a stun only plays the grunt; it neither restarts nor extends the
		// stun.
		if (IsSuffering) {
			return;
		}
		base.HitLeg ();
		StopMovement();
		// The timer bar is spawned once and then reused by showing it again; Die despawns it and
		// clears the field.
		if (timerGUI == null) {
			timerGUI = HPBarGUI.Spawn(TimerTransform, this.Properties.StunDuration, Color.blue);	
		} else {
			timerGUI.Show();
		}
		IsSuffering = true;
		AnimationController.LegEntry.PlayAnimation(true, false, true);
		AnimationController.LegLoopEntry.PlayAnimation(true, true, true);
		StopCurrentEnumerator();
		StartCoroutine(WaitEnumerator = WaitForRiseEnumerator());
    }

	private IEnumerator WaitForRiseEnumerator () {
		RestTimeDelta = 0f;
		while(RestTimeDelta < Properties.StunDuration) {
			RestTimeDelta += Time.deltaTime;
			// The bar drains from MaxHP as stun time passes, so 1 s into a stun it shows MaxHP -
			// 1.
			timerGUI.CurrentHP = timerGUI.MaxHP - RestTimeDelta;
			yield return null;
		}
		IsSuffering = false;
		timerGUI.Hide();
		StartMove();
	}

	public override void StartMoveAnim (bool crossFade = true, bool queued = true) {
		// Cross-fading and queuing are forced on, whatever the caller passes.
		base.StartMoveAnim (true, true);
		AnimationController.RunEntry.PlayAnimation(true, false, true);
	}

	public void OnAttackedWhileSuffering (TinyAnimationEntry entry) {
		entry.PlayAnimation(true, false, true);
		AnimationController.LegLoopEntry.PlayAnimation(true, true, true);
	}

	public override void HitChest () {
		base.HitChest ();
		if (IsSuffering) {
			OnAttackedWhileSuffering(AnimationController.LegChestHitEntry);
			AudioManagerGenerated.Assets_SoundSFX_MONSTER_Grunt_Hurt_mono_wav.Play();
		} else {
			lastEntry = UseDefend ? AnimationController.DefendChest : AnimationController.ChestHitEntry;
			lastState = lastEntry.CurrentAnimState;
			// Layer 1, with UpperBodyNode as the mixing transform, limits the hit to the upper
			// body, so the lower body keeps running. lastEntry and lastState are kept so
			// OnReachedTower can undo this.
			lastState.layer = 1;
			lastState.AddMixingTransform(UpperBodyNode);
			AnimationController.cachedAnimation.Blend(lastEntry.CurrentAnimName);
		}
    }

	private IEnumerator ChestHitEnumerator () {
		StopMovement();
		AnimationController.ChestHitEntry.PlayAnimation(true, false, true);
		AnimationController.RunEntry.PlayAnimation(true, true, true);
		yield return new WaitForSeconds(AnimationController.ChestHitEntry.Length);
		ResetMovement();
	}

	public override void HitHead () {
		base.HitHead ();
		if (IsSuffering) {
			AudioManagerGenerated.Assets_SoundSFX_MONSTER_Grunt_Hurt_mono_wav.Play();
			OnAttackedWhileSuffering(AnimationController.LegHeadHitEntry);
		} else {
			lastEntry = UseDefend ? AnimationController.DefendHead : AnimationController.HeadHitEntry;
			lastState = lastEntry.CurrentAnimState;
			lastState.layer = 1;
			lastState.AddMixingTransform(UpperBodyNode);
			AnimationController.cachedAnimation.Blend(lastEntry.CurrentAnimName);
		}
	}

	private IEnumerator HeadHitEnumerator () {
		StopMovement();
		AnimationController.HeadHitEntry.PlayAnimation(true, false, true);
		AnimationController.RunEntry.PlayAnimation(true, true, true);
		yield return new WaitForSeconds(AnimationController.HeadHitEntry.Length);
		ResetMovement();
	}

	public void StopAllEnumerators () {
		StopCurrentEnumerator();
		if (WaitEnumerator != null) {
			StopCoroutine(WaitEnumerator);
		}
	}

	public override void DieHead () {
		base.DieHead();
		Die(AnimationController.HeadEntry);
	}

	public override void DieChest () {
		base.DieChest ();
		Die(AnimationController.ChestEntry);
	}

	public void Die (AnimationEntry deathAnim) {
		StopAllEnumerators();
		if (IsSuffering) {
			AnimationController.LegDeathEntry.PlayAnimation(true, false, true);
			StartCoroutine(BeginDecomposition(AnimationController.LegDeathEntry));
		} else {
			deathAnim.PlayAnimation(true, false, true);
			StartCoroutine(BeginDecomposition(deathAnim));
		}
		AudioManagerGenerated.Assets_SoundSFX_MONSTER_Hurt_mono_wav.Play();
	}
	
	#region Coroutines

	public IEnumerator BeginDecomposition (AnimationEntry entry) {
		// Only in Normal status does it mark itself dead and wait for the death animation; in any
		// other status it goes straight to decomposition.
		if (Status == StatusEffect.Normal) {
			Die(true);
			yield return StartCoroutine(entry.WaitForFinish());
		}
		// Stops every coroutine on this enemy, including a running stun wait, before decomposition
		// takes over.
		StopAllCoroutines();
		if (DecompositionScript != null) {
			DecompositionScript.StartDecomposition(entry.CurrentAnimName);
		}
	}

	#endregion

	public override void Die (bool setLayer = true) {
		base.Die(setLayer);
		if (timerGUI != null) {
			HPBarGUI.Despawn(timerGUI);
			timerGUI = null;
		}
	}

	public override void OnReachedTower (bool playAnim = true) {
		base.OnReachedTower ();
		GameControl.Instance.AddTowerEnemy(this, true);
		if (lastEntry != null) {
			// Removes the upper-body blend left by the last chest or head hit before the attack
			// animation plays.
			lastState.RemoveMixingTransform(UpperBodyNode);
			lastEntry.cachedAnimation.Stop(lastEntry.CurrentAnimName);
		}
		AnimationController.AttackEntry.PlayAnimation(true, false, true);
	}

	public override void ExplodeTower () {
		base.ExplodeTower ();
		GameControl.Instance.Explode(TowerDestroyType);
	}

	public override void OnExplosion (Vector3 point, float explosionRadius = 500, bool force = false) {
		base.OnExplosion (point, explosionRadius, force);
	}

	protected override int DamageModificator (int arrowType) {
        // Arrow types 1 and 3 get a modifier of 3; all other types get 1.
        if (arrowType == 3 || arrowType == 1)
            return 3;
        else
            return 1;
    }

	public override void OnFootStep () {
		AudioManagerGenerated.Assets_Resources_BundleResources_Internal_Audio_orc_orc_footstep_wav.Play(cachedTransform);
	}

	public override void OnHitTheGround () {
		AudioManagerGenerated.Assets_Resources_BundleResources_Internal_Audio_orc_orc_hit_the_ground_wav.Play();
	}

	public override void OnSlide () {
        base.OnSlide();
        OnReachedTower();
    }

    protected override void OnEffectDamage(HitTypeEnum hitType, int arrowType, int damage)
    {
        if (Damage(damage))
        {
            DieHead();
        }
    }

	public override Transform GetNonTowerAbilityTransform {
		get {
			return NonTowerAbilityTransform;
		}
	}

	private int BallistaDMG {
		get {
			// Fixed share of max HP per hit, truncated toward zero: HP 300 and NonTowerDMG 4 give
			// 75.
			return (int)(this.Properties.HP * (1f / NonTowerDMG));
		}
	}

	public override bool WillNonTowerHitKillEnemy {
        get {
            // The test is strictly below zero, so Health 75 against 75 damage leaves 0 and reports
            // false.
            return Health - BallistaDMG < 0; 
        }
    }

	public override bool DieBallista (Ballista ballista) {
		// A hit for which Damage returns true plays the chest death; otherwise the orc is stunned
		// through HitLeg.
		if (Damage(BallistaDMG)) {
			DieChest();
		} else {
			HitLeg();
		}
		return base.DieBallista(ballista);
	}

	public override bool KillByLightning () {
        if (Damage(BallistaDMG)) {
			DieChest();
		} else {
			HitLeg();
		}
		// Unlike DieBallista, this returns false whatever Damage reported.
		return false;
    }
}
