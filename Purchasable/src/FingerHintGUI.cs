/*
 * Singleton pointer hint loaded from a prefab. Point places it at a viewport position on a canvas,
 * fades the finger in with a coroutine and can open a DescriptionGUI label. Move follows a new
 * position, and Complete fades the group out and closes the label. The running coroutine is held
 * statically, so each new Show or Hide stops the previous one.
 */
using System.Collections;
using RalroRo.Attributes;
using UnityEngine;
using UnityEngine.UI;

[RalroRoSingleton(LoadFromPrefab = true, PrefabName = "FingerHint")]
public class FingerHintGUI : RalroRoSingleton<FingerHintGUI>
{
	private static Coroutine CurrentCoroutine;
	public RuntimeImage Finger,
						Circle;

	public RectTransform CircleRT;
	public Color StartColor, EndColor;
	public float StartSize, EndSize;
	private static bool hasText;

	public CanvasGroup Group;
	public Canvas DefaultCanvas;
	protected Canvas mainCanvas;
    
    public FingerHintGUI()
    {

    }

    protected Canvas MainCanvas
    {
        get
        {
			// An assigned DefaultCanvas always wins; otherwise OverlayCanvas.DefaultCanvas is
			// cached on first access.
			if(DefaultCanvas != null)
			{
				return DefaultCanvas;
			}
			
			if(!mainCanvas)
			{
				mainCanvas = OverlayCanvas.DefaultCanvas;
			}
            return mainCanvas;
        }
    }


	public static void Point(Vector2 viewPort, LanguageKey text=null)
	{
		Instance.init(viewPort);

		if(CurrentCoroutine != null)
		{
			Instance.StopCoroutine(CurrentCoroutine);
		}
		CurrentCoroutine = Instance.StartCoroutine(Instance.Show());

		// hasText is static and remembered so that Complete and Move know whether a label was
		// opened.
		hasText = text != null;

		if(hasText)
		{
			DescriptionGUIBase<DescriptionGUI>.OffsetRadius = 0.05f;
			DescriptionGUIBase<DescriptionGUI>.Open(viewPort, 4, text, OverlayCanvas.DefaultCanvas);
		}
	}

	public static void Complete()
	{
		if(CurrentCoroutine != null)
		{
			Instance.StopCoroutine(CurrentCoroutine);
		}
		CurrentCoroutine = Instance.StartCoroutine(Instance.Hide());

		if(hasText)
		{
			DescriptionGUIBase<DescriptionGUI>.Close();
		}
	}

	public static void Move(Vector2 viewPort)
	{
		// Moves are ignored while the Finger image is disabled.
		if(!Instance.Finger.enabled)
		{
			return;
		}
		Instance.cachedRectTransform.anchorMax = viewPort;
		Instance.cachedRectTransform.anchorMin = viewPort;

		if(hasText)
		{
			DescriptionGUIBase<DescriptionGUI>.Move(viewPort);
		}
	}

	private void init(Vector2 viewPort)
	{
		if(CurrentCoroutine != null)
		{
			StopCoroutine(CurrentCoroutine);
		}
		cachedTransform.SetParent(MainCanvas.transform, false);

		// A zero offset with equal min and max anchors pins the pivot exactly at the viewport
		// point; (0.5,0.5) centres it.
		cachedRectTransform.anchoredPosition = Vector3.zero;
		cachedRectTransform.anchorMax = viewPort;
		cachedRectTransform.anchorMin = viewPort;
	}
	private IEnumerator Show()
	{
		Group.alpha = 1;

		float t= 0f;
		Color color = Finger.color;
		while(t < 1f)
		{
			// At speed 5 the fade takes about 0.2 seconds of unscaled time, so it also runs when
			// Time.timeScale is 0.
			t += Time.unscaledDeltaTime * 5f;
			color.a = t;
			Finger.color = color;
			yield return null;
		}
	}

	private IEnumerator Hide()
	{
		// Hide fades the whole group, while Show set Group.alpha to 1 and faded only the finger
		// colour.
		float t = 1f;
		while(t > 0f)
		{
			t -= Time.unscaledDeltaTime * 5f;
			Group.alpha = t;
			yield return null;
		}
	}
}
