/*
 * Keeps the list of Billboard objects and turns them all toward one camera. This happens once on
 * Start, and on every update between StartBillboard and StopBillboard through a CallbackManager
 * token whose callback runs ApplyBillBoard. The camera is Camera.main until SetCamera chooses
 * another.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using CallbackManagement;

public class BillboardManager : BaseSingleton<BillboardManager>, ICallbackReceiver
{
	public List<Billboard> BillboardElements;

	public const int MID_APPLY_BILL_BOARD = 0;
	private bool IsCameraSet;
	private Camera m_currentBillboardCamera;
	public JobCancellationToken ApplyBillBoardToken;

	public override void EditorSetup()
	{
		base.EditorSetup();
		BillboardElements = FindObjectsOfType<Billboard>().ToList();
	} 

	private bool HasElements
	{
		get
		{
			return BillboardElements != null && BillboardElements.Count > 0;
		}
	}

	public bool TryAdd(Billboard element)
	{
		// Duplicates are detected by InstanceID, not by reference, and the list must already exist
		// because Count is read without a null check.
		bool found = false;
		for(int i = 0, iMax = BillboardElements.Count; i < iMax; i++)
		{
			found = element.InstanceID == BillboardElements[i].InstanceID;
			if(found)
				break;
		}

		if(!found)
		{
			BillboardElements.Add(element);
			return true;
		}

		return false;
	}

	public Camera currentBillboardCamera
	{
		get
		{
			return !IsCameraSet ? Camera.main : m_currentBillboardCamera;
		}
	}

	public void Start()
	{
		if(HasElements)
			ApplyBillBoard();
	}

	public void StartBillboard()
	{
		// Cancelling the previous token first keeps a second StartBillboard call from leaving two
		// update registrations running.
		ApplyBillBoardToken.Cancel();

		ApplyBillBoardToken = CallbackManager.OnUpdate(this, MID_APPLY_BILL_BOARD, true, false);
	}

	[CBMethod]
	public void ApplyBillBoard()
	{
		if(currentBillboardCamera != null && HasElements)
		{ 
			var CameraPosition = currentBillboardCamera.transform.position;

			for(int i = 0, iMax = BillboardElements.Count; i < iMax; i++)
			{
				BillboardElements[i].ForceLookat(CameraPosition);
			}
		}
	}

	public void StopBillboard()
	{
		ApplyBillBoardToken.Cancel();
	}

	public void SetCamera(Camera camera)
	{
		IsCameraSet = true;
		m_currentBillboardCamera = camera;
	}
									
										
										
	#region CallbackManagement Methods
	//We want to force the camera as we may cross different cameras
	public void OnCallback(int methodID, float time)
	{
		ApplyBillBoard();
	}

	public void FreeTokens()
	{
		ApplyBillBoardToken.Cancel();
	}

	public void OnDisable()
	{
		ApplyBillBoardToken.Cancel();
	}
	#endregion
}
