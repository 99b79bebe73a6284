/// <summary>
/// An animated trap with setting ID 3, playing "trap_spike_attack".
/// </summary>
public class MetalSpikeTrap : BaseTrapWithAnim
{
    protected sealed override int TrapSettingID { get { return 3; } }

    protected sealed override string animationName
    {
        get { return "trap_spike_attack"; }
    }
}
