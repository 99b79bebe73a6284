/*
 * Goblin that fires arrows while running. Every update adds the frame time to AttackTimer. When
 * the shot conditions hold, it resets the timer and plays the attack animation followed by a
 * queued run loop.
 */
using UnityEngine;
using PoolManagement;
public sealed class GoblinArcher : GoblinBase {
	
	public float AttackTimer;
	public float AttackInterval;

	public override void Reset(int pathIndex, int enemyID, bool activate = true)
	{
		base.Reset(pathIndex, enemyID, activate);
		ShieldHealth = 10;
	}

	public override void OnFireEffect()
	{
		base.OnFireEffect();
		ShieldHealth = 0;
	}

	public override void OnAttack () {
		GoblinArcherArrow.Spawn(transform.position);
	}

	public void StartAttack () {
		AttackTimer = 0f;
		StopCurrentEnumerator();
		AnimationController.Attack.PlayAnimation(true, false, true);
		AnimationController.RunEntry.PlayAnimation(true, true, true);
	}

	bool CanShoot {
		get {
			// A shot needs TimeDelta strictly between 0.4 and 0.95, the timer past AttackInterval,
			// a live goblin, no current action and Normal status.
			return IsAlive && TimeDelta > 0.4f && TimeDelta < 0.95f && AttackTimer > AttackInterval && CurrentAction == ActionEnum.None && Status == StatusEffect.Normal;
		}
	}

	public override void OnUpdate (float deltaTime) {
		base.OnUpdate (deltaTime);
		AttackTimer += deltaTime;
		if(CanShoot) {
			StartAttack();
		}
	}
}
