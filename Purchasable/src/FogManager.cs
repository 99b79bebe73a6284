/*
 * Keeps the fog sprites and sets their alpha from the billboard camera's position. Elements come
 * from an editor-time scene search plus runtime TryAdd calls, deduplicated by InstanceID. Start
 * applies fog once, and StartFog registers a per-frame callback through CallbackManager that
 * reapplies it until StopFog, FreeTokens or OnDisable cancels the token. The camera is Camera.main
 * until SetCamera picks another.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using CallbackManagement;

public class FogManager : BaseSingleton<FogManager>, ICallbackReceiver
{
	public List<FogControl> FogElements;

	/// <summary>
	/// Method ID registered with CallbackManager.OnUpdate; OnCallback ignores the ID and always
	/// applies fog.
	/// </summary>
	public const int MID_APPLY_FOG = 0;

	FogControl existsCache;

	bool IsCameraSet;

	Camera m_currentBillboardCamera;

	public JobCancellationToken ApplyFogToken;

	public override void EditorSetup()
	{
		base.EditorSetup();

		FogElements = FindObjectsOfType<FogControl>().ToList();
	}

	[CBMethod]
	void ApplyFog()
	{
		if (currentBillboardCamera != null && HasElements)
		{
			Vector3 billboardCameraPosition = currentBillboardCamera.transform.position;

			for (int i = 0, count = FogElements.Count; i < count; i++)
			{
				FogElements[i].RecalculateFog(billboardCameraPosition);
			}
		}
	}

	bool HasElements
	{
		get
		{
			return FogElements != null && FogElements.Count > 0;
		}
	}

	/// <summary>
	/// Linear scan by InstanceID, so adding an element already present returns false and leaves the
	/// list unchanged. Unlike HasElements, this needs FogElements to be non-null.
	/// </summary>
	public bool TryAdd(FogControl element)
	{
		bool exist = false;

		for (int i = 0, count = FogElements.Count; i < count; i++)
		{
			exist = (element.InstanceID == FogElements[i].InstanceID);
			if (exist) break;
		}

		if (!exist)
		{
			FogElements.Add(element);

			return true;
		}

		return false;
	}

	public Camera currentBillboardCamera
	{
		get
		{
			// After SetCamera, its camera is returned even if it is null, in which case ApplyFog
			// does nothing.
			return IsCameraSet ? m_currentBillboardCamera : Camera.main;
		}
	}

	public void Start()
	{
		if (HasElements)
		{
			ApplyFog();
		}
	}

	public void StartFog()
	{
		// Cancelling first means a repeated StartFog replaces the earlier registration instead of
		// adding a second one.
		ApplyFogToken.Cancel();
		ApplyFogToken = CallbackManager.OnUpdate(this, MID_APPLY_FOG);
	}

	public void StopFog()
	{
		ApplyFogToken.Cancel();
	}

	public void SetCamera(Camera camera)
	{
		IsCameraSet = true;
		m_currentBillboardCamera = camera;
	}

	public void OnCallback(int methodID, float time)
	{
		ApplyFog();
	}

	public void FreeTokens()
	{
		ApplyFogToken.Cancel();
	}

	public void OnDisable()
	{
		ApplyFogToken.Cancel();
	}
}
