/*
 * Post-processes a camera's image. Before rendering, the camera is pointed at a temporary
 * screen-sized texture; after rendering, that image is blitted through mat, with Blend passed as
 * _Parameter, into a second temporary texture and then to the screen, and both textures are
 * released each frame. FadeIn and FadeOut tween Blend, and FadeOut disables the component when it
 * finishes.
 */
using UnityEngine;

public class PostRenderLuminance : BaseBehaviour
{
    public Material mat;
    [Range(0f, 1f)]
    public float Blend;
    public RenderTexture mainSceneRT;
    public RenderTexture rayMarchRT;
    public Camera LuminanceCamera;

    void OnPreRender()
    {
        mainSceneRT = RenderTexture.GetTemporary(Screen.width, Screen.height, 24);
        LuminanceCamera.targetTexture = mainSceneRT;
    }

    void OnPostRender()
    {
        rayMarchRT = RenderTexture.GetTemporary(Screen.width, Screen.height, 24);

        mat.SetFloat("_Parameter",Blend);
        Graphics.Blit(mainSceneRT, rayMarchRT, mat);

        LuminanceCamera.targetTexture = null;
        Graphics.Blit(rayMarchRT, null);

        RenderTexture.ReleaseTemporary(mainSceneRT);
        RenderTexture.ReleaseTemporary(rayMarchRT);
    }

    public void FadeOut(float Duration = 1, bool unscaled = true)
    {
        ActionTween.Start(this, (p) =>
        {
            Blend = p;

        }, -Duration, () =>
        {
            enabled = false;
        }, unscaled);
    }

    public void FadeIn()
    {
        enabled = true;
        ActionTween.Start(this, (p) =>
        {
            Blend = p;
        }, 1, null, true);
    }

    public override void EditorSetup()
    {
        base.EditorSetup();
        LuminanceCamera = GetComponent<Camera>();
    }
}
