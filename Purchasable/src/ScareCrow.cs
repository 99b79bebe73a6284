/*
 * Tutorial target built on GoblinBase that accepts every arrow type and stays put. Its movement
 * and run hooks are empty, and every sampled target position is its current position. It counts
 * hits: the first one signals TutorialControl, the one before last re-enables the kill cam, and
 * the lethal one signals again and disables its colliders. Bleeding spawns a pooled hit effect
 * instead of blood.
 */
using UnityEngine;

public sealed class ScareCrow : GoblinBase
{
	private int hitCounter;

    public ScareCrow()
        : base()
    {
    }

    protected override bool ValidArrowType(int arrowType)
    {
        return true;
    }

	/// <summary>
	/// testMode is set before base.Reset so the base reset already runs with it in effect; the
	/// offscreen flag is set after it, as GoblinBase.Reset clears it.
	/// </summary>
	public override void Reset(int pathIndex, int enemyID, float timeDelta)
	{
		testMode = true;

		base.Reset(pathIndex, enemyID, timeDelta);

		offscreenMovementHandled = true;
		// The hit count restarts each time the scarecrow is reset for reuse.
		hitCounter = 0;
	}

	public override bool Hit(HitTypeEnum hitType, int arrowType, int damage)
	{
		return base.Hit(hitType, arrowType, damage);
	}

	private void OnScareCrowHit()
	{
		// Stun, chest and head hits all land here; with HP 3, the second hit (counter 2)
		// re-enables the kill cam.
		hitCounter++;
		
		AnimationController.cachedAnimation.Play("scarecrow_hit");

		if (hitCounter == Properties.HP - 1)
		{
			BaseSingleton<GameControl>.Instance.DisableKillCam = false;
		}

        if ( hitCounter == 1 )
        {
            RalroRoSingleton<TutorialControl>.Instance.ConsumeSignal();
        }
	}

	public override void Stun()
	{
		OnScareCrowHit();
	}

	public override void HitChest()
	{
		OnScareCrowHit();
	}

	public override void HitHead()
	{
		OnScareCrowHit();
	}

	public override void Bleed(Vector3 position)
	{
		PoolManagement.ObjectPool.Spawn("ScareCrowHitEffect", position);
	}

	public override void Die(bool setLayer = true)
	{
		// Die adds its own hit, so with HP 3 two earlier hits plus Die make 3, which signals the
		// tutorial and disables the colliders before base.Die runs.
		hitCounter++;

		if (hitCounter == Properties.HP)
		{
            RalroRoSingleton<TutorialControl>.Instance.ConsumeSignal();
            DisableColliders();
		}

		base.Die(setLayer);
	}

	private void DisableColliders()
	{
		HeadCollider.enabled = false;
		ChestCollider.enabled = false;
		LegLeftCollider.enabled = false;
		LegRightCollider.enabled = false;
	}

	protected override void ForceRun()
	{
	}

	public override void StartMoveAnim(bool crossFade = true, bool queued = true)
	{
	}

	public override bool PositionsSampledAtTimeDelta(float[] times, HitTypeEnum where)
	{
		// Writes the current position for every sampled time, so aiming treats the target as
		// stationary. ArrowPhysic.TargetPositions needs at least times.Length entries.
		for (int i = 0, length = times.Length; i < length; i++)
		{
			ArrowPhysic.TargetPositions[i] = cachedTransform.position;
		}

		return true;
	}

	public override bool PositionSampledAtTimeDelta(float time, HitTypeEnum where)
	{
		ArrowPhysic.TargetPositions[0] = cachedTransform.position;

		return true;
	}
}
