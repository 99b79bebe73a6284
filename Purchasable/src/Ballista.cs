/*
 * Moves a pooled ballista bolt from its spawn point onto an enemy's collider, then reports the
 * hit. Reset stores the target and either schedules a delayed launch or launches at once. The
 * flight is a per-frame callback that lerps toward the collider's current position, so a moving
 * target is followed. Both steps are dispatched through OnCallback by method id, and FreeTokens
 * cancels them.
 */
using CallbackManagement;
using UnityEngine;

public class Ballista : BaseBehaviourPoolable, ICallbackReceiver
{
	public const int MID_AFTER_SHOOT_DELAY = 1;

	public const int MID_ON_UPDATE = 2;

	private BaseEnemy baseEnemy;

	private Transform colliderTransform;

	private Vector3 startPosition;

	private Vector3 positionInternal;

	private float timeDelta;

	public float Speed;

	public Animation BallistaAnimation;

	private float speedModifier;

	public JobCancellationToken AfterShootDelayToken;

	public JobCancellationToken OnUpdateToken;

	public void Reset(BaseEnemy be, float d, float modifier = 1f)
	{
		speedModifier = modifier;
		baseEnemy = be;
		colliderTransform = baseEnemy.GetNonTowerAbilityTransform;
		startPosition = cachedTransform.position;
		BallistaAnimation.Play("fly");
		// A delay of zero or less skips the scheduled callback and launches immediately.
		if (d > 0f)
		{
			AfterShootDelayToken = CallbackManager.DelayedCallback(this, MID_AFTER_SHOOT_DELAY, d, false);
		}
		else
		{
			AfterShootDelay();
		}
	}

	[CBMethod]
	private void AfterShootDelay()
	{
		AudioManagerGenerated.Assets_SoundSFX_WHOOSH_Wide_Slow_stereo_wav.Play();
		// Progress restarts at 0, so each launch begins at startPosition.
		timeDelta = 0f;
		OnUpdateToken = CallbackManager.OnUpdate(this, MID_ON_UPDATE, false);
	}

	[CBMethod]
	private void OnUpdate(float deltaTime)
	{
		// Interpolates with the progress from before this frame's increment, so the first frame
		// stays at the start point.
		Vector3Extension.Lerp(ref positionInternal, startPosition, colliderTransform.position, timeDelta);
		cachedTransform.position = positionInternal;
		cachedTransform.LookAt(colliderTransform.position);
		// For example, Speed 2 with modifier 1 reaches 1 after about 0.5 s.
		timeDelta += deltaTime * Speed * speedModifier;
		if (timeDelta > 1f)
		{
			cachedTransform.position = colliderTransform.position;
			OnUpdateToken.Cancel();
			// Hit sounds, blood and the hit animation play only when DieBallista returns true.
			if (baseEnemy.DieBallista(this))
			{
				AudioManagerGenerated.Assets_SoundSFX_ARROW_Hit_Metal_Armor_stereo_wav.Play();
				AudioManagerGenerated.Assets_SoundSFX_ARROW_Hit_Body_stereo_wav.Play();
				baseEnemy.Bleed(cachedTransform.position);
				BallistaAnimation.CrossFade("hit");
			}
		}
	}

	public override void OnDespawn(bool safe = false)
	{
		base.OnDespawn(safe);
		// Detaches from the parent unless this is a safe despawn whose transform is already
		// destroyed.
		if (!safe || !(cachedTransform == null))
		{
			cachedTransform.parent = null;
		}
	}

	public sealed override void OnCallback(int methodID, float time)
	{
		base.OnCallback(methodID, time);
		if (methodID == MID_AFTER_SHOOT_DELAY)
		{
			AfterShootDelay();
		}
		else if (methodID == MID_ON_UPDATE)
		{
			OnUpdate(time);
		}
	}

	public sealed override void FreeTokens()
	{
		base.FreeTokens();
		AfterShootDelayToken.Cancel();
		OnUpdateToken.Cancel();
	}

	/// <summary>
	/// Cancels only this class's tokens, without calling the base FreeTokens.
	/// </summary>
	public void FreeTokensBallista()
	{
		AfterShootDelayToken.Cancel();
		OnUpdateToken.Cancel();
	}
}
