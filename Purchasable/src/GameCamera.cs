/*
 * Switches billboard updates and the mesh combiner on and off together. When TinyData's
 * InvertCamera is set, it also mirrors the rendered picture horizontally.
 */
using UnityEngine;
using System;

public class GameCamera : RalroRoSingleton<GameCamera> {

	public static Action RequestStopChangeAction = RequestStopChange;

    public MeshCombiner Combiner;
	public Camera Camera
	{
		get { return GetComponent<Camera>(); }
	}

	public static void RequestStartChange()
	{
		BillboardManager.Instance.StartBillboard();

		if(Instance.Combiner != null)
			Instance.Combiner.enabled = true;
	}

	public static void RequestStopChange()
	{
		if(Instance.Combiner != null)
			Instance.Combiner.enabled = false;

	    BillboardManager.Instance.StopBillboard();
	}

	public void OnPreCull()
	{
		// Resetting both matrices first keeps the x scale of -1 from compounding frame after
		// frame.
		Camera.ResetWorldToCameraMatrix();
		Camera.ResetProjectionMatrix();
		Camera.projectionMatrix = Camera.projectionMatrix * Matrix4x4.Scale(new Vector3(TinyData.Instance.InvertCamera ? -1 : 1, 1, 1));
	}

    public void OnPreRender()
    {
        // Mirroring x reverses triangle winding, so culling is inverted during this render and
        // restored in OnPostRender.
        GL.invertCulling = TinyData.Instance.InvertCamera;
    }

    public void OnPostRender()
    {
        GL.invertCulling = false;
    }
}
