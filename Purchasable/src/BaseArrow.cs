/*
 * Provides the shared fade and despawn sequence for pooled arrow sprites, driven by callbacks.
 * PrepareDespawn waits 3 s, then StartDespawn fades the sprite's alpha over 3 s and ends with the
 * despawn callback. FadeOutTrail shrinks the trail over 0.5 s, and FadeOutOnly fades without
 * despawning. InitializeBaseComponents restores the visuals for reuse, and FreeTokens cancels any
 * pending step.
 */
using CallbackManagement;
using UnityEngine;

public class BaseArrow : BaseBehaviourPoolable, ICallbackReceiver
{
	public const float DespawnDelay = 3f;

	public const float DespawnFade = 1f;

	public const int MID_START_DESPAWN = 1;

	public const int MID_FADE_OUT = 2;

	public const int MID_FADE_OUT_TRAIL = 3;

	public SpriteRenderer Renderer;

	public TrailRenderer Trail;

	protected bool TrailTimeCached;

	protected float TrailTime;

	protected bool IsActive;

	protected JobCancellationToken FadeOutOnlyToken;

	public JobCancellationToken StartDespawnToken;

	public JobCancellationToken FadeOutToken;

	public JobCancellationToken FadeOutTrailToken;

	[CBMethod]
	protected void StartDespawn()
	{
		FadeOutToken = CallbackManager.PeriodicCallback(this, MID_FADE_OUT, MID_DESPAWN, 3f);
	}

	[CBMethod]
	private void FadeOut(float f)
	{
		// f is the progress from 0 to 1; for example, 0.25 leaves alpha at 0.75.
		Renderer.color = Renderer.color.SetAlpha(1f - f);
	}

	[CBMethod]
	protected void FadeOutTrail(float f)
	{
		// Shrinks the trail from its cached length toward 0, so it vanishes when f reaches 1.
		Trail.time = Mathf.Lerp(TrailTime, 0f, f);
	}

	protected void PrepareDespawn()
	{
		StartDespawnToken = CallbackManager.DelayedCallback(this, MID_START_DESPAWN, 3f);
	}

	protected void FadeOutTrail()
	{
		FadeOutTrailToken = CallbackManager.PeriodicCallback(this, MID_FADE_OUT_TRAIL, 0.5f);
	}

	public void FadeOutOnly()
	{
		// Uses the same fade step as StartDespawn but with its own token and no end callback, so
		// the arrow is not despawned.
		FadeOutOnlyToken = CallbackManager.PeriodicCallback(this, MID_FADE_OUT, 3f);
	}

	protected void InitializeBaseComponents()
	{
		IsActive = true;
		// The trail time is captured only on the first call, before any fade has changed it, and
		// restored on every reuse.
		if (!TrailTimeCached)
		{
			TrailTime = Trail.time;
			TrailTimeCached = true;
		}
		Trail.time = TrailTime;
		Trail.enabled = true;
		Renderer.color = Renderer.color.SetAlpha(1f);
	}

	public override void OnCallback(int methodID, float time)
	{
		base.OnCallback(methodID, time);
		switch (methodID)
		{
		case MID_START_DESPAWN:
			StartDespawn();
			break;
		case MID_FADE_OUT:
			FadeOut(time);
			break;
		case MID_FADE_OUT_TRAIL:
			FadeOutTrail(time);
			break;
		}
	}

	public override void FreeTokens()
	{
		base.FreeTokens();
		StartDespawnToken.Cancel();
		FadeOutOnlyToken.Cancel();
		FadeOutToken.Cancel();
		FadeOutTrailToken.Cancel();
	}

	/// <summary>
	/// Makes the same cancellations without calling the base FreeTokens.
	/// </summary>
	public void FreeTokensBaseArrow()
	{
		StartDespawnToken.Cancel();
		FadeOutOnlyToken.Cancel();
		FadeOutToken.Cancel();
		FadeOutTrailToken.Cancel();
	}
}
