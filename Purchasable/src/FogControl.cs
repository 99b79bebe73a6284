/*
 * Fog sprite whose alpha grows with its depth distance from the camera. Each instance takes the
 * next sequential ID on awake and registers with FogManager on Start. If registration succeeds and
 * a camera is available, it computes its alpha once right away.
 */
using UnityEngine;

public class FogControl : BaseBehaviour
{
	static int InstanceIDCounter;

	internal int InstanceID;

	public bool IsOn;
	public float TargetZ;

	public SpriteRenderer FogRenderer;

	public override void RalroRoAwake()
	{
		base.RalroRoAwake();

		InstanceIDCounter++;
		InstanceID = InstanceIDCounter;
	}

	void Start()
	{
		if (BaseSingleton<FogManager>.Instance.TryAdd(this))
		{
			Camera currentBillboardCamera = BaseSingleton<FogManager>.Instance.currentBillboardCamera;

			if (currentBillboardCamera)
			{
				RecalculateFog(currentBillboardCamera.transform.position);
			}
		}
	}

	public void RecalculateFog(Vector3 position)
	{
		// Alpha is |own z − camera z| / |TargetZ − camera z|, clamped to 0..1: a camera at z 0, a
		// sprite at 5 and TargetZ 10 give 0.5, and sprites at or beyond TargetZ are fully opaque.
		FogRenderer.color = FogRenderer.color.SetAlpha(Mathf.Clamp01(Mathf.Abs(cachedTransform.position.z - position.z) / Mathf.Abs(TargetZ - position.z)));
	}
}
