/*
 * Freezes the current view behind UI by rendering the game cameras once into a screen-sized
 * texture shown on RawImages, optionally blurred. StartBlur waits for the end of the frame,
 * enables the canvas and calls RenderBlur to fill BackgroundTextures[0]. When UseBlur is set, it
 * then calls ApplyBlur to put a blurred copy in BackgroundTextures[1]. The cameras stay disabled
 * until ClearBlur, which restores them, releases the shared textures and hides everything.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using RalroRo.NativeUI;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// blurSize sets the shader offset, and iterations sets the number of two-pass blur rounds. With
/// UseBlur off, the captured frame is shown unblurred.
/// </summary>
[Serializable]
public class PostEffectSetting
{
    public bool UseBlur;
    [Range(0, 2), SerializeField] public int downsample = 1;
    [Range(0, 10f), SerializeField] public float blurSize = 3.0f;
    [Range(0, 5), SerializeField] public int iterations = 1;
}

public class PostEffectManager : RalroRoSingleton<PostEffectManager>
{
    /// <summary>
    /// Depth-buffer bits requested for every temporary render texture.
    /// </summary>
    private const int PostEffectDepth = 24;
    private const string SHADER_PARAMATER = "_Parameter";

    public Camera[] SourceCameras;
    public Camera[] DisableCameras;
    public Camera RenderCamera;
    public RawImage[] BackgroundTextures;

    /// <summary>
    /// These are static, so they are shared across instances. RenderBlur releases both before
    /// allocating, and ClearBlur releases and nulls them.
    /// </summary>
    private static RenderTexture sourceRenderTexture = null;
    private static RenderTexture targetRenderTexture = null;

    public Material blurMaterial;
    public Material luminanceMaterial;

    public PostEffectSetting PanelSettings;
    public PostEffectSetting EndGameSettings;

    public GameObject CanvasGO;
    public GameObject BlackCanvas;

    private Coroutine FadeInCoroutine;
    public static YieldInstruction WaitForEOF = new WaitForEndOfFrame();
    private PostEffectSetting setting;

    public void StartBlur()
    {
        StartBlur(PanelSettings);
    }

    public void StartBlur(PostEffectSetting s)
    {
        setting = s;
        FadeInCoroutine = StartCoroutine(StartBlurEnumerator(setting));
    }

    private IEnumerator StartBlurEnumerator(PostEffectSetting setting)
    {
        // Capture runs after the current frame finishes. If ClearBlur runs during this wait, it
        // stops the coroutine and no capture happens.
        yield return WaitForEOF;

        CanvasGO.SetActive(true);
        RenderBlur(setting, 0);
        if (setting.UseBlur)
        {
            ApplyBlur(setting, 0, 1);
        }
    }

    public void EndBlur()
    {
        ClearBlur();
    }

    public void ShowBlackScreen()
    {
        BlackCanvas.SetActive(true);
    }

    public void HideBlackScreen()
    {
        BlackCanvas.SetActive(false);
    }

    public void RenderBlur(PostEffectSetting setting, int imageIndex)
    {
        // Releasing the previous pair first keeps repeated StartBlur calls from piling up
        // temporary textures.
        if (sourceRenderTexture != null)
        {
            RenderTexture.ReleaseTemporary(sourceRenderTexture);
        }
        if (targetRenderTexture != null)
        {
            RenderTexture.ReleaseTemporary(targetRenderTexture);
            targetRenderTexture = null;
        }

        int renderWidth = Screen.width;
        int renderHeight = Screen.height;

        RenderCamera.enabled = false;

        sourceRenderTexture = RenderTexture.GetTemporary(renderWidth, renderHeight, PostEffectDepth);
        sourceRenderTexture.filterMode = FilterMode.Bilinear;

        if (DisableCameras != null)
        {
            for (int i = 0, l = DisableCameras.Length; i < l; i++)
            {
                if (DisableCameras[i] == null)
                {
                    continue;
                }
                DisableCameras[i].enabled = false;
            }
        }

        // Each source camera is disabled, then rendered once by hand into the shared texture in
        // array order. They stay disabled until ClearBlur re-enables them.
        for (int i = 0, l = SourceCameras.Length; i < l; i++)
        {
            if (SourceCameras[i] == null)
            {
                continue;
            }
            CameraClearFlags f = SourceCameras[i].clearFlags;
            SourceCameras[i].enabled = false;
            SourceCameras[i].targetTexture = sourceRenderTexture;
            SourceCameras[i].Render();
            SourceCameras[i].targetTexture = null;
        }

        BackgroundTextures[imageIndex].texture = sourceRenderTexture;
        BackgroundTextures[imageIndex].gameObject.SetActive(true);
        RenderCamera.enabled = true;
    }

    public void ApplyBlur(PostEffectSetting setting, int sourceIndex, int targetIndex)
    {
        int renderWidth = Screen.width;
        int renderHeight = Screen.height;

        blurMaterial.SetVector(SHADER_PARAMATER, new Vector4(setting.blurSize, -setting.blurSize, 0.0f, 0.0f));

        int rtW = renderWidth >> 2;
        int rtH = renderHeight >> 2;  // scale by 1/4.

        Texture startColor = BackgroundTextures[sourceIndex].texture;

        // scale
        targetRenderTexture = RenderTexture.GetTemporary(renderWidth, renderHeight, PostEffectDepth);
        targetRenderTexture.filterMode = FilterMode.Bilinear;
        // Pass 0 copies the captured image into a full-screen target before any blur round.
        Graphics.Blit(startColor, targetRenderTexture, blurMaterial, 0);

        //blur
        for (int i = 0; i < setting.iterations; i++)
        {
            // The offset widens by one per round, so blurSize 3 with 2 iterations uses (3,-3) and
            // then (4,-4).
            float iterationOffs = (i * 1.0f);
            Vector4 p = new Vector4(setting.blurSize + iterationOffs, -setting.blurSize - iterationOffs, 0.0f, 0.0f);
            blurMaterial.SetVector(SHADER_PARAMATER, p);

            // Each pass writes to a new temporary and releases the previous one, so
            // targetRenderTexture always holds the newest result. With zero iterations it keeps
            // the pass-0 copy.
            RenderTexture tempBlurRT1 = RenderTexture.GetTemporary(renderWidth, renderHeight, PostEffectDepth);
            tempBlurRT1.Create();

            tempBlurRT1.filterMode = FilterMode.Bilinear;
            Graphics.Blit(targetRenderTexture, tempBlurRT1, blurMaterial, 1);
            RenderTexture.ReleaseTemporary(targetRenderTexture);
            targetRenderTexture = tempBlurRT1;

            RenderTexture tempBlurRT2 = RenderTexture.GetTemporary(renderWidth, renderHeight, PostEffectDepth);
            tempBlurRT2.Create();

            tempBlurRT2.filterMode = FilterMode.Bilinear;
            Graphics.Blit(targetRenderTexture, tempBlurRT2, blurMaterial, 2);
            RenderTexture.ReleaseTemporary(targetRenderTexture);
            targetRenderTexture = tempBlurRT2;
        }

        // The blurred result goes to the target slot, while the unblurred capture stays assigned
        // to the source slot.
        BackgroundTextures[targetIndex].texture = targetRenderTexture;
        BackgroundTextures[targetIndex].gameObject.SetActive(true);
    }

    public void ClearBlur()
    {
        // Stops a capture still waiting for end of frame so it cannot reactivate the canvas after
        // clearing.
        if (FadeInCoroutine != null)
        {
            StopCoroutine(FadeInCoroutine);
        }

        // Cameras are re-enabled unconditionally, because their state before RenderBlur is not
        // stored.
        for (int i = 0, l = SourceCameras.Length; i < l; i++)
        {
            if (SourceCameras[i] != null)
                SourceCameras[i].enabled = true;
        }

        if (DisableCameras != null)
        {
            for (int i = 0, l = DisableCameras.Length; i < l; i++)
            {
                if (DisableCameras[i] == null)
                {
                    continue;
                }
                DisableCameras[i].enabled = true;
            }
        }

        for (int i = 0; i < BackgroundTextures.Length; i++)
        {
            BackgroundTextures[i].texture = null;
        }

        // Nulling after release makes the next RenderBlur skip releasing them again.
        RenderTexture.ReleaseTemporary(sourceRenderTexture);
        RenderTexture.ReleaseTemporary(targetRenderTexture);
        targetRenderTexture = null;
        sourceRenderTexture = null;
        // BackgroundTextures must hold at least three images, or these lines throw
        // IndexOutOfRangeException.
        BackgroundTextures[0].gameObject.SetActive(false);
        BackgroundTextures[1].gameObject.SetActive(false);
        BackgroundTextures[2].gameObject.SetActive(false);
        RenderCamera.enabled = false;
        CanvasGO.SetActive(false);
        LuminanceEffect.Recheck();
    }
}
