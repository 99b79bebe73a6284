/*
 * Fades two tutorial hint groups, aim and shoot, in and out on a screen-space canvas, and pins a
 * target circle over a world point. Ready must run first: it parents this GUI under the canvas and
 * starts both groups hidden. ShowAim and ShowShoot each fade the other group out and their own
 * group in through CallbackManager periodic callbacks. Those callbacks call OnCallback with a
 * method ID and a time value, and that value becomes the group's alpha. HideAll cancels both fades
 * and resets everything at once.
 */
using RalroRo;
using RalroRo.Attributes;
using System;
using UnityEngine;
using UnityEngine.UI;

[RalroRoSingleton(LoadFromPrefab = true, PrefabName = "GUI/TutorialGUI")]
public class TutorialGUI : RalroRoSingleton<TutorialGUI>, CallbackManagement.ICallbackReceiver
{
	public const int MID_SET_SHOOT_GROUP_ALPHA = 0;

	public const int MID_SET_AIM_GROUP_ALPHA = 1;

	private Canvas m_canvas;

	public CanvasGroup AimGroup;

	public CanvasGroup ShootGroup;

	public RectTransform TargetIndicator;

	public Text HintText;

	public float TransitionDelay;

	/// <summary>
	/// Starts at 0, and HideAll sets it back to 0, so after a reset either Show call goes ahead.
	/// </summary>
	private int currentShow;

    /// <summary>
    /// Kept so that a running fade can be reversed or cancelled; a Show call replaces a token only
    /// when its fade is no longer running.
    /// </summary>
    public CallbackManagement.JobCancellationToken SetShootGroupAlphaToken;

	public CallbackManagement.JobCancellationToken SetAimGroupAlphaToken;

	[CallbackManagement.CBMethod]
	public void SetShootGroupAlpha(float alpha)
	{
		this.ShootGroup.alpha = alpha;
	}

	[CallbackManagement.CBMethod]
	public void SetAimGroupAlpha(float alpha)
	{
		this.AimGroup.alpha = alpha;
	}

	/// <summary>
	/// Looked up on first use and reused after that.
	/// </summary>
	protected Canvas GUICanvas
	{
		get
		{
			if (this.m_canvas == null)
			{
				this.m_canvas = ScreenSpaceCanvas.Get(9, false);
			}
			return this.m_canvas;
		}
	}

	public void Ready()
	{
		this.GUICanvas.gameObject.SetActive(true);
		base.cachedTransform.SetParent(this.GUICanvas.transform, false);
		this.AimGroup.alpha = 0f;
		this.ShootGroup.alpha = 0f;
	}

	public void ShowAim()
	{
		// currentShow: 1 means aim is showing, 2 means shoot; calling again for the same state
		// does nothing, so no fade restarts.
		if (this.currentShow == 1)
		{
			return;
		}
		RalroRoSingleton<MessageGUI>.Instance.Description.text = TutorialControl.CurrentText;
		this.currentShow = 1;
		// A fade that is already running is reversed from its current alpha rather than restarted;
		// a new fade-out starts only when the group is visible.
		if (this.ShootGroup.alpha > 0f)
		{
			if (this.SetShootGroupAlphaToken.IsRunning)
			{
				this.SetShootGroupAlphaToken.Reverse();
			}
			else
			{
				this.SetShootGroupAlphaToken = CallbackManagement.CallbackManager.PeriodicCallbackInverse(this, MID_SET_SHOOT_GROUP_ALPHA, this.TransitionDelay, true, false, 0);
			}
		}
		if (this.SetAimGroupAlphaToken.IsRunning)
		{
			this.SetAimGroupAlphaToken.Reverse();
		}
		else
		{
			this.SetAimGroupAlphaToken = CallbackManagement.CallbackManager.PeriodicCallback(this, MID_SET_AIM_GROUP_ALPHA, this.TransitionDelay, true, false, 0);
		}
	}

	/// <summary>
	/// Mirrors ShowAim with the groups swapped: the aim group fades out through the inverse
	/// callback and the shoot group fades in.
	/// </summary>
	public void ShowShoot()
	{
		if (this.currentShow == 2)
		{
			return;
		}
		// The shoot hint uses a fixed localized key, whereas ShowAim takes its text from
		// TutorialControl.CurrentText.
		RalroRoSingleton<MessageGUI>.Instance.Description.text = LanguageManager.Get("release_to_shoot");
		this.currentShow = 2;
		if (this.AimGroup.alpha > 0f)
		{
			if (this.SetAimGroupAlphaToken.IsRunning)
			{
				this.SetAimGroupAlphaToken.Reverse();
			}
			else
			{
				this.SetAimGroupAlphaToken = CallbackManagement.CallbackManager.PeriodicCallbackInverse(this, MID_SET_AIM_GROUP_ALPHA, this.TransitionDelay, true, false, 0);
			}
		}
		if (this.SetShootGroupAlphaToken.IsRunning)
		{
			this.SetShootGroupAlphaToken.Reverse();
		}
		else
		{
			this.SetShootGroupAlphaToken = CallbackManagement.CallbackManager.PeriodicCallback(this, MID_SET_SHOOT_GROUP_ALPHA, this.TransitionDelay, true, false, 0);
		}
	}

	public void HideAll()
	{
		// The periodic callbacks are stopped before both alphas are set to zero directly.
		this.FreeTokens();
		this.HideTargetCircle();
		this.ShootGroup.alpha = 0f;
		this.AimGroup.alpha = 0f;
		this.HintText.text = string.Empty;
		this.currentShow = 0;
	}

	public void SetTargetCircle(Vector3 target)
	{
		this.TargetIndicator.gameObject.SetActive(true);
		// Viewport coordinates run from 0 to 1 across the camera view, which matches the anchor
		// range.
		Vector3 vector = RalroRoSingleton<GameCamera>.Instance.Camera.WorldToViewportPoint(target);
		// Both anchors are set to the viewport point with zero offset, which pins the indicator
		// over the world target.
		this.TargetIndicator.anchorMin = vector;
		this.TargetIndicator.anchorMax = vector;
		this.TargetIndicator.anchoredPosition = Vector3.zero;
	}

	public void HideTargetCircle()
	{
		this.TargetIndicator.gameObject.SetActive(false);
	}

	public void OnCallback(int methodID, float time)
	{
		// Any ID other than MID_SET_SHOOT_GROUP_ALPHA drives the aim group.
		if (methodID == MID_SET_SHOOT_GROUP_ALPHA)
		{
			this.SetShootGroupAlpha(time);
		}
		else
		{
			this.SetAimGroupAlpha(time);
		}
	}

	public void FreeTokens()
	{
		this.SetShootGroupAlphaToken.Cancel();
		this.SetAimGroupAlphaToken.Cancel();
	}

	/// <summary>
	/// Cancels the same fades as FreeTokens, but leaves the alphas and currentShow unchanged.
	/// </summary>
	public void OnDisable()
	{
		this.SetShootGroupAlphaToken.Cancel();
		this.SetAimGroupAlphaToken.Cancel();
	}
}
