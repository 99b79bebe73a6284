/// <summary>
/// The ability used on enemies that reached the tower (Tar), started
/// from its ability slot through GameControl.TarAbility.
/// </summary>
public class TowerAbility : BaseBehaviour
{
    /// <summary>
    /// Each ability does its own work in its override.
    /// </summary>
    public virtual void Activate()
    {
    }
}
