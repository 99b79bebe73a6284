/// <summary>
/// The luminance post effect of the elf slow motion (ElfNonTowerAbility). It drives the
/// PostRenderLuminance component on the game camera: StartEffect fades it in, StopEffect fades it
/// out. Recheck puts the component back in the effect's state after PostEffectManager.ClearBlur
/// has switched the cameras back on.
/// </summary>
public class LuminanceEffect : BaseSingleton<LuminanceEffect>
{
    public PostRenderLuminance Luminance;
    public float FadeOutDuration = 1f;

    public bool IsActive;

    private static LuminanceEffect current;

    public override void RalroRoAwake()
    {
        base.RalroRoAwake();
        current = this;
        if (Luminance == null)
        {
            Luminance = FindObjectOfType<PostRenderLuminance>();
        }
        if (Luminance != null)
        {
            Luminance.enabled = false;
        }
    }

    public void StartEffect()
    {
        IsActive = true;
        if (Luminance != null)
        {
            Luminance.FadeIn();
        }
    }

    public void StopEffect()
    {
        IsActive = false;
        if (Luminance != null)
        {
            Luminance.FadeOut(FadeOutDuration);
        }
    }

    public static void Recheck()
    {
        if (current == null || current.Luminance == null)
        {
            return;
        }
        current.Luminance.enabled = current.IsActive;
        if (current.IsActive)
        {
            current.Luminance.Blend = 1f;
        }
    }
}
