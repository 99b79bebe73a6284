/*
 * Base for singleton panels that show and hide with a darkening overlay, an optional CanvasGroup
 * fade and a set of HerpElement animations. show sets State (scale 1), reparents onto a lazily
 * resolved canvas, starts the group fade and the Herps, then StartFade starts a periodic callback
 * whose ticks come back through OnCallback as method IDs. hide runs the reverse: HideGroup, the
 * Herps' hide, then StopFade, whose end callback FadingDownEnd deactivates the canvas and sets
 * State false. isTransitioning blocks show and hide from the first fade call until an end callback
 * clears it, and IsActive stops a repeated show or hide.
 */
using UnityEngine;
using System;
using CallbackManagement;
using UnityEngine.UI;
using RalroRo.Attributes;
using UnityEngine.Events;

public class FadeableGUI<T> : RalroRoSingleton<T>, ICallbackReceiver where T : FadeableGUI<T>
{
	/// <summary>
	/// These IDs are passed to CallbackManager and dispatched back in OnCallback, so the switch
	/// there has to cover each one.
	/// </summary>
	public const int MID_FADING = 0;
	public const int MID_FADING_UP_END = 1;
	public const int MID_FADING_DOWN_END = 2;
	public const int MID_GROUP_FADE = 3;

	[SerializeField]
	private bool m_State;
	public UnityEngine.UI.RuntimeImage Darkness;

	public HerpElement[] Herps;


	public Action<float> FadeDownCallback;
	public Action FadeDownEndCallback;
	public Action FadeUpEndCallback;

	protected Action hideAction;
	protected Action fadeAction;

	public bool DisableCanvasDeactivation;

	public bool HideBackgroundImageOnDisable = false;

	public Canvas DefaultCanvas;
	private Canvas m_canvas;

	public CanvasGroup Group;

	public float FadeDelay;


	[RalroRoEditor("SetDefaultCanvas")]
	public void SetDefaultCanvas()
	{
		Canvas canvas = cachedTransform.GetComponentInParent<Canvas>();
		if(canvas != null)
		{
			DefaultCanvas = canvas;
		}
	}

	public bool State
	{
		get
		{
			return m_State;
		}

		set
		{
			m_State = value;
			// Setting State rescales the rect at once, so the panel appears or collapses without
			// changing the GameObject's active flag.
			ValidateState();
		}
	}

	public void ValidateState()
	{
		// Scale 0 hides the panel while it stays active; State false gives localScale (0,0,0).
		int scale = m_State ? 1 : 0;
		cachedRectTransform.localScale = new Vector3(scale, scale, scale);
	}

	public void OnValidate()
	{
	}

	protected virtual bool HeightMatch
	{
		get
		{
			return false;
		}
	}

	public bool IsActive
	{
		get;
		protected set;
	}

    /// <summary>
    /// The canvas is resolved once and cached: DefaultCanvas wins if assigned, else
    /// ScreenSpaceCanvas.Get with this type's Layer and HeightMatch. OnCanvasAquired fires only on
    /// the first acquisition, because later reads find m_canvas already set.
    /// </summary>
    protected Canvas GUICanvas
    {
        get
        {
            if(m_canvas == null && DefaultCanvas != null)
			{
				m_canvas = DefaultCanvas;
				OnCanvasAquired(m_canvas);
			}

			if(m_canvas == null)
			{
				m_canvas = ScreenSpaceCanvas.Get(Layer, HeightMatch);
				OnCanvasAquired(m_canvas);
			}
            return m_canvas;
        }
    }

	public virtual void OnCanvasAquired(Canvas canvas)
	{
	}

	protected virtual bool ReparentCanvas
	{
		get
		{
			return true;
		}
	}

	protected virtual int Layer
	{
		get
		{
			return 10;
		}
	}

    private bool isTransitioning;
    public bool IsTransitioning
    {
        get
        {
            return isTransitioning;
        }
    }

	[CBMethod]
	protected void Fading(float f)
	{
		// Maps progress f in [0,1] to overlay alpha 0 to 0.35; f = 0.5 gives alpha 0.175.
		Darkness.color = new Color(0f, 0f, 0f, Mathf.Lerp(0f, 0.35f, f));

		if(FadeDownCallback != null)
		{
			FadeDownCallback(f);
		}
	}

	[CBMethod(false)]
	protected void FadingUpEnd()
	{
		isTransitioning = false;
		if(FadeUpEndCallback != null)
		{
			FadeUpEndCallback();
		}
	}

	[CBMethod(false)]
	protected void FadingDownEnd()
	{
        isTransitioning = false;
		if(FadeDownEndCallback != null)
		{
			FadeDownEndCallback();
		}

		// The canvas is deactivated only after the fade-down completes, so the overlay stays
		// visible through the whole reverse fade.
		if(!DisableCanvasDeactivation)
		{
			GUICanvas.gameObject.SetActive(false);
		}

		if(Darkness != null && HideBackgroundImageOnDisable)
		{
			Darkness.gameObject.SetActive(false);
		}

		// With a positive FadeDelay the group's own inverse fade takes alpha to zero, so alpha is
		// forced to 0 here only when there is no delay.
		if(FadeDelay <= 0 && Group != null)
		{
			Group.alpha = 0;
		}

		State = false;

		if(fadeAction != null)
		{
			fadeAction();
		}

	}

	[CBMethod]
	protected void GroupFade(float f)
	{
		Group.alpha = f;
	}

	private void StartFade(float duration=0.5f)
	{
        isTransitioning = true;

        if(HideBackgroundImageOnDisable)
        {
            Darkness.gameObject.SetActive(true);
        }

		// A fading job that is still running is retargeted to the up-end ID and reversed instead
		// of replaced, so progress continues from its current point.
		if(FadingToken.IsRunning)
		{
			FadingToken.SetMethodIDs(MID_FADING, MID_FADING_UP_END);
			FadingToken.Reverse();
		}
		else
		{
			FadingToken = CallbackManager.PeriodicCallback(this, MID_FADING, MID_FADING_UP_END, duration);
		}
	}

    private void StopFade(float duration = 0.5f)
    {
        isTransitioning = true;

		if(FadingToken.IsRunning)
		{
			FadingToken.SetMethodIDs(MID_FADING, MID_FADING_DOWN_END);
			FadingToken.Reverse();
		}
		else
		{
			FadingToken = CallbackManager.PeriodicCallbackInverse(this, MID_FADING, MID_FADING_DOWN_END, duration);
		}
    }

	/// <summary>
	/// Returns false and changes nothing while a transition runs or the panel is already shown. The
	/// onHide action is stored and later invoked by hide or forcehide.
	/// </summary>
	protected virtual bool show(Action onHide=null)
	{
		if(IsTransitioning || IsActive)
        {
            return false;
        }

        if (!cachedGameObject.activeInHierarchy)
        {
            cachedGameObject.SetActive(true);
        }	
		
        State = true;
        hideAction = onHide;
        IsActive = true;

		if(ReparentCanvas)
		{
			// The canvas is activated before reparenting because FadingDownEnd may have
			// deactivated it at the end of an earlier hide.
			GUICanvas.gameObject.SetActive(true);
			cachedTransform.SetParent(GUICanvas.transform, false);
		}

		if(Group != null)
		{
			Group.blocksRaycasts = true;
			Group.interactable = true;

			// A positive FadeDelay fades alpha in over that many seconds through MID_GROUP_FADE
			// ticks; otherwise alpha jumps straight to 1.
			if(FadeDelay > 0)
			{
				GroupFadeToken = CallbackManager.PeriodicCallback(this, MID_GROUP_FADE, FadeDelay);
			}
			else
			{
				Group.alpha = 1;
			}
		}

		if(Herps != null)
		{
			for(int i=0, imax=Herps.Length; i < imax; ++i)
			{
				Herps[i].show();
			}
		}

		// Without Darkness no fade job starts, so isTransitioning stays false and no up-end
		// callback fires.
		if(Darkness != null)
		{
			StartFade();
			return true;
		}

        return true;
	}

	/// <summary>
	/// Immediate hide: no fade job starts, alpha and overlay are zeroed at once and isTransitioning
	/// is not set. fadeAction runs here only when Darkness exists, the same condition under which
	/// hide would reach it through FadingDownEnd.
	/// </summary>
	protected virtual bool forcehide()
	{
		if(IsTransitioning || !IsActive)
        {
            return false;
        }

		IsActive = false;
		
		if(Group != null)
        {
			Group.alpha = 0;
			Group.blocksRaycasts = false;
			Group.interactable = false;
        }

        State = false;
		if(Herps != null)
		{
			for(int i=0, imax=Herps.Length; i < imax; ++i)
			{
				Herps[i].forceHide();
			}
		}
        
		if(Darkness != null)
		{
			Darkness.color = Color.black.SetAlpha(0);
		
			if(fadeAction != null)
			{
				fadeAction();
			}
		}
		
		if(hideAction != null)
        {
            hideAction();
        }
        return true;
	}
    
	/// <summary>
	/// With Darkness, State stays true until FadingDownEnd; without it, State drops to false here.
	/// hideAction runs at once, before any fade-down finishes.
	/// </summary>
	protected virtual bool hide()
	{
		if(IsTransitioning || !IsActive)
		{
			return false;
		}

		IsActive = false;
		HideGroup();
		if(Herps != null)
		{
			for(int i=0, imax=Herps.Length; i < imax; ++i)
			{
				Herps[i].hide();
			}
		}
		else
		{
			// With Herps the object stays active so their hide animations can play; without them
			// it is deactivated directly.
			cachedGameObject.SetActive(false);
		}

		if(Darkness != null)
		{
			StopFade();
		}
		else
		{
			State = false;
		}

		if(hideAction != null)
		{
			hideAction();
		}

		return true;
	}

	/// <summary>
	/// Init runs before Instance is read. The bool returned by show is dropped, so a call refused
	/// during a transition has no visible effect.
	/// </summary>
	public static void Show(Action onHide=null)
	{
		FadeableGUI<T>.Init();
		Instance.show(onHide);
	}

	public static void Hide()
	{
		Instance.hide();
	}

	public virtual void HideGroup()
	{
		if(Group != null)
		{
			// When Darkness exists and there is no delay, alpha is left unchanged here and
			// FadingDownEnd zeroes it once the overlay fade ends.
			if(FadeDelay > 0)
			{
				GroupFadeToken = CallbackManager.PeriodicCallbackInverse(this, MID_GROUP_FADE, FadeDelay);
			}
			else if(Darkness == null)
			{
				Group.alpha = 0;
				Debug.Log("Instant hide");
			}

			Group.blocksRaycasts = false;
			Group.interactable = false;
		}
	}

	/// <summary>
	/// Routes CallbackManager ticks by method ID; time is handed on as f to Fading and GroupFade
	/// and ignored by the end handlers.
	/// </summary>
	public virtual void OnCallback(int methodID, float time)
	{
		switch(methodID)
		{
			case MID_FADING:
			Fading(time);
			break;
			
			case MID_FADING_UP_END:
			FadingUpEnd();
			break;
			
			case MID_FADING_DOWN_END:
			FadingDownEnd();
			break;

			case MID_GROUP_FADE:
			GroupFade(time);
			break;
		}
	}

	public JobCancellationToken FadingToken,
								GroupFadeToken;

	public virtual void FreeTokens()
	{
		FadingToken.Cancel();
		GroupFadeToken.Cancel();
	}

	/// <summary>
	/// Cancelling both jobs on disable stops them from driving Darkness or Group while the object
	/// is inactive.
	/// </summary>
	public virtual void OnDisable()
	{
		FadingToken.Cancel();
		GroupFadeToken.Cancel();
	}
}
