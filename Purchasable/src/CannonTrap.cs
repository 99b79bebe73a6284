/// <summary>
/// An animated trap with setting ID 2, playing the "open" animation.
/// </summary>
public class CannonTrap : BaseTrapWithAnim
{
    protected sealed override int TrapSettingID { get { return 2; } }

    protected sealed override string animationName
    {
        get { return "open"; }
    }
}
