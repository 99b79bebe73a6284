/*
 * Animates a pooled lightning line from its own position to an enemy over Duration seconds and
 * triggers the kill partway through. Reset sets both line ends, clears the offset and kill flag,
 * and starts a periodic callback. That callback's progress, from 0 to 1, drives OnLightningMove
 * through OnCallback.
 */
using CallbackManagement;
using UnityEngine;

public class Lightning : BaseBehaviourPoolable, ICallbackReceiver
{
	public const int MID_ON_LIGHTNING_MOVE = 1;

	public LineRenderer LightningLineRenderer;

	private BaseEnemy baseEnemy;

	public float KillTime;

	public float Duration;

	private bool isLeft;

	private Vector2 offset;

	private bool isObjectKilled;

	public JobCancellationToken OnLightningMoveToken;

	public void Reset(BaseEnemy be, bool left)
	{
		isLeft = left;
		baseEnemy = be;
		LightningLineRenderer.SetPosition(0, cachedTransform.position);
		LightningLineRenderer.SetPosition(1, baseEnemy.GetNonTowerAbilityTransform.position);
		offset = Vector2.zero;
		isObjectKilled = false;
		OnLightningMoveToken = CallbackManager.PeriodicCallback(this, MID_ON_LIGHTNING_MOVE, Duration);
	}

	[CBMethod]
	public void OnLightningMove(float normalized)
	{
		// The far end follows the enemy's chest on each step once the enemy and its collider
		// exist.
		if (baseEnemy != null && baseEnemy.ChestCollider != null)
		{
			LightningLineRenderer.SetPosition(1, baseEnemy.ChestCollider.transform.position);
		}
		// Scrolls the texture as progress grows, with the right-side bolt shifted by 0.25: at
		// progress 0.5 the left bolt gets -0.5 and the right bolt -0.25.
		offset.x = 0f - normalized + (isLeft ? 0f : 0.25f);
		LightningLineRenderer.material.mainTextureOffset = offset;
		// KillTime is a fraction of the progress. The flag makes this fire once, and only the left
		// instance calls KillByLightning.
		if (!isObjectKilled && normalized >= KillTime)
		{
			isObjectKilled = true;
			if (isLeft && baseEnemy.KillByLightning())
			{
				BaseSingleton<GlobalPool>.Instance.LightningKill.Spawn(baseEnemy.LegLeftCollider.transform.position);
			}
		}
		// Despawns itself at the end of the run.
		if (normalized >= 1f)
		{
			Despawn(false);
		}
	}

	public sealed override void OnCallback(int methodID, float time)
	{
		base.OnCallback(methodID, time);
		if (methodID == MID_ON_LIGHTNING_MOVE)
		{
			OnLightningMove(time);
		}
	}

	public sealed override void FreeTokens()
	{
		base.FreeTokens();
		OnLightningMoveToken.Cancel();
	}

	public void FreeTokensLightning()
	{
		OnLightningMoveToken.Cancel();
	}
}
