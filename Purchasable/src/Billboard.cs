/*
 * Turns its object toward a camera. Each instance takes the next increasing ID on awake and
 * registers with BillboardManager on Start; if registration succeeds and a camera exists, it faces
 * that camera at once.
 */
using UnityEngine;

public class Billboard : BaseBehaviour {

	public static Vector3 BillboardVector = Vector3.up;

	private static int InstanceIDCounter;
	internal int InstanceID;

	public override void RalroRoAwake()
	{
		base.RalroRoAwake();
		InstanceIDCounter++;
		InstanceID = InstanceIDCounter;
	}

	void Start () 
	{
		if(BillboardManager.Instance.TryAdd(this))
		{
			var CurrentCamera = BillboardManager.Instance.currentBillboardCamera;

			if(CurrentCamera)
				ForceLookat(CurrentCamera.transform.position);
		}
	}

	public void ForceLookat(Vector3 position)
	{
		cachedTransform.LookAt(position, BillboardVector);
	}
}
