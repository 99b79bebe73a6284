/*
 * Scales a RectTransform to the screen as a screen-size canvas scaler does: the rect is set to the
 * reference resolution, then scaled uniformly by a factor blended between the width ratio and the
 * height ratio. The factor is computed on enable and can be recomputed from the context menu.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Scripting;
using UnityEngine.Serialization;

public class WorldSpaceCanvasScaler : UIBehaviour
{
	const float kLogBase = 2;

	public enum ScreenMatchMode
	{
		MatchWidthOrHeight = 0,
		Expand = 1,
		Shrink = 2
	}

	/// <summary>
	/// 0 matches width only, 1 matches height only; values in between blend the two ratios in log
	/// space.
	/// </summary>
	[SerializeField]
	[Range(0f,1f)]
	[Tooltip("Determines if the scaling is using the width or height as reference, or a mix in between.")]
	protected float m_MatchWidthOrHeight = 0f;

	[Tooltip("Scales all UI elements in the Canvas by this factor.")]
	[SerializeField]
	protected float m_ScaleFactor = 1;

	[Tooltip("The resolution the UI layout is designed for. If the screen resolution is larger, the UI will be scaled up, and if it's smaller, the UI will be scaled down. This is done in accordance with the Screen Match Mode.")]
	[SerializeField]
	protected Vector2 m_ReferenceResolution = new Vector2(800, 600);

	public float scaleFactor { get { return m_ScaleFactor; } set { m_ScaleFactor = value; } }

	public Vector2 referenceResolution { get { return m_ReferenceResolution; } set { m_ReferenceResolution = value; } }

	public float matchWidthOrHeight { get { return m_MatchWidthOrHeight; } set { m_MatchWidthOrHeight = value; } }

	protected override void OnEnable()
	{
		base.OnEnable();
		HandleScaleWithScreenSize();
	}

	[ContextMenu("Set Size")]
	// Resize the canvas according to the WorldspaceCanvasScaler rules.
	protected virtual void HandleScaleWithScreenSize()
	{
		Vector2 screenSize = new Vector2(Screen.width, Screen.height);

		float scaleFactor = 0;
		
		// Blending base-2 logs gives a geometric mean: screen 1600x600 against 800x600 with match
		// 0.5 gives logs 1 and 0, average 0.5, factor 2^0.5 ≈ 1.414.
		float logWidth = Mathf.Log(screenSize.x / m_ReferenceResolution.x, kLogBase);
		float logHeight = Mathf.Log(screenSize.y / m_ReferenceResolution.y, kLogBase);
		float logWeightedAverage = Mathf.Lerp(logWidth, logHeight, m_MatchWidthOrHeight);
		scaleFactor = Mathf.Pow(kLogBase, logWeightedAverage);

		// The size stays at the reference resolution, so all adaptation to the screen comes from
		// localScale.
		GetComponent<RectTransform>().sizeDelta = m_ReferenceResolution;
		GetComponent<RectTransform>().localScale = Vector3.one * scaleFactor;
	}
}
