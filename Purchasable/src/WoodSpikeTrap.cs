/// <summary>
/// An animated trap with setting ID 4, playing "trap_spike_attack".
/// </summary>
public class WoodSpikeTrap : BaseTrapWithAnim
{
    protected sealed override int TrapSettingID { get { return 4; } }

    protected sealed override string animationName
    {
        get { return "trap_spike_attack"; }
    }
}
