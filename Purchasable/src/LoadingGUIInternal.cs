/*
 * Loading mask used through ILoadingGUI. Initialize fades the canvas group and the arrow material
 * from transparent to opaque. OnProgressChanged shows the current step's name, and OnFinish fades
 * both back out. When FadeIn finishes it also clears IsDepthCamera, runs the callback and
 * reactivates the shared event system.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using RalroRo.Attributes;
using RalroRo;

[RalroRoSingleton(DontDestroyOnLoad = false, LoadFromPrefab = true, PrefabName = "GUI/Menu/LoadingMaskGUI")]
public class LoadingGUIInternal : RalroRoSingleton<LoadingGUIInternal>, ILoadingGUI
{
    private const string TINT_COLOR_SHADER_FIELD = "_TintColor";


    public Color TreeMotionColor;

    public Text LoadingText;
    public Text[] texts;

    public CanvasGroup CGroup;

    bool loaded;
    static Coroutine currentFadeCoroutine;
    public RuntimeImage BackgroundImage;
    public Renderer ArrowRenderer;
    public Camera CurrentCamera;

    public static bool IsDepthCamera;

    void Awake()
    {

    }

    void StartFadeIn(System.Action onFinish)
    {
        StartCoroutine(FadeIn(onFinish));
    }



    public IEnumerator FadeIn(System.Action onFinish)
    {
        // sharedMaterial is the material asset itself, so the alpha change reaches every renderer
        // that uses it.
        Color arrowColor = ArrowRenderer.sharedMaterial.color.SetAlpha(0);
        ArrowRenderer.sharedMaterial.color = arrowColor;
        float t = 0;
        while (t < 1)
        {
            // At 0.05 per frame the fade takes about 20 frames, so its length depends on the frame
            // rate.
            t += 0.05f;
            CGroup.alpha = t;
            ArrowRenderer.sharedMaterial.color = arrowColor.SetAlpha(t);
            yield return null;
        }

        IsDepthCamera = false;

        if (onFinish != null)
        {
            onFinish();
        }
        SharedEventSystem.Instance.SetActive(true);
    }

    public IEnumerator FadeOut()
    {
          // With Depth clear flags the camera keeps the previous colour image behind the fading
          // mask.
          CurrentCamera.clearFlags = CameraClearFlags.Depth;
        Color arrowColor = ArrowRenderer.sharedMaterial.color.SetAlpha(1);
        ArrowRenderer.sharedMaterial.color = arrowColor;
        float t = 1;
        while (t > 0)
        {
            t -= 0.05f;
            ArrowRenderer.sharedMaterial.color = arrowColor.SetAlpha(t);
            CGroup.alpha = t;
            yield return null;
        }
        // Float steps leave t just below zero, so the alpha is set to exactly 0 at the end.
        ArrowRenderer.sharedMaterial.color = arrowColor.SetAlpha(0f);
    }

    public IEnumerator Initialize()
    {
        yield return FadeIn(null);
    }

    public void OnProgressChanged(float progress, string Name)
    {
        // Only the step name is displayed; the progress value is not shown.
        LoadingText.text = Name;
    }

    public IEnumerator OnFinish()
    {
        yield return FadeOut();
    }
}
