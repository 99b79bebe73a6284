/*
 * Places a world-space panel in front of its parent canvas's camera and scales it to fill that
 * camera's view at PlaneDistance. Handle copies the camera rotation, moves the panel forward,
 * measures the visible frustum width and height at that distance, and applies the same log-blended
 * scale as the canvas scaler. OnEnable separately widens the rect to match the screen aspect.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Scripting;
using UnityEngine.Serialization;
using RalroRo.Extensions;

public class WorldSpacePanelPositioner : UIBehaviour
{
	const float kLogBase = 2;

	Canvas m_canvas;
	/// <summary>
	/// Looks the canvas up on every access; each use in Handle repeats the parent search.
	/// </summary>
	Canvas canvas
	{
		get
		{
			return GetComponentInParent<Canvas>();
		}
	}

	public float PlaneDistance;

	[SerializeField]
	[Range(0f,1f)]
	[Tooltip("Determines if the scaling is using the width or height as reference, or a mix in between.")]
	protected float m_MatchWidthOrHeight = 0f;

	[Tooltip("The resolution the UI layout is designed for. If the screen resolution is larger, the UI will be scaled up, and if it's smaller, the UI will be scaled down. This is done in accordance with the Screen Match Mode.")]
	[SerializeField]
	protected Vector2 m_ReferenceResolution = new Vector2(800, 600);

	public Vector2 referenceResolution { get { return m_ReferenceResolution; } set { m_ReferenceResolution = value; } }
	
	public float matchWidthOrHeight { get { return m_MatchWidthOrHeight; } set { m_MatchWidthOrHeight = value; } }

	public void Handle()
	{
		// Rotation is set first because the next line moves along transform.forward, which must
		// already face the camera's direction.
		transform.rotation = canvas.worldCamera.transform.rotation;
		transform.position = canvas.worldCamera.transform.position + transform.forward * PlaneDistance;
		
		// Visible height at distance d is 2·d·tan(fov/2): with fov 60 and d 10 that is about 11.55
		// units; width is height times the camera aspect.
		float height = 2.0f * PlaneDistance * Mathf.Tan(canvas.worldCamera.fieldOfView * 0.5f * Mathf.Deg2Rad);
        float width = height * canvas.worldCamera.aspect;
		
		GetComponent<RectTransform>().sizeDelta = m_ReferenceResolution;

		Vector2 screenSize = new Vector2(width, height); 

		float result = 0;
		
		// Ratio of view size to reference size: a view height of 11.55 against 600 gives about
		// 0.019 with match 1, shrinking the 600-unit rect to fit the view.
		float logWidth = Mathf.Log(screenSize.x / m_ReferenceResolution.x, kLogBase);
		float logHeight = Mathf.Log(screenSize.y / m_ReferenceResolution.y, kLogBase);
		float logWeightedAverage = Mathf.Lerp(logWidth, logHeight, m_MatchWidthOrHeight);
		result = Mathf.Pow(kLogBase, logWeightedAverage);

		GetComponent<RectTransform>().localScale = Vector3.one * result;
	}

	protected override void OnEnable()
	{
		base.OnEnable();

		Vector2 screenSize = new Vector2(Screen.width, Screen.height); 

		float screenAspect = screenSize.x / screenSize.y; 
		float referenceAspect = m_ReferenceResolution.x / m_ReferenceResolution.y;
		float aspectRatio = screenAspect / referenceAspect;
		// Width becomes reference width times screen aspect over reference aspect: 1920x1080
		// against 800x600 gives 1.778/1.333 ≈ 1.333, so width is about 1066.7 and height is left
		// unchanged; Handle later resets sizeDelta to the reference resolution.
		GetComponent<RectTransform>().sizeDelta = GetComponent<RectTransform>().sizeDelta.SetX(m_ReferenceResolution.x * aspectRatio);
	}
}
