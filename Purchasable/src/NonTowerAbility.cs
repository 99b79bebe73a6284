/// <summary>
/// The shooter's special ability of a setting (for example the elf slow motion,
/// ElfNonTowerAbility), started from its ability slot through GameControl.SpecialAbility.
/// </summary>
public class NonTowerAbility : BaseBehaviour
{
    /// <summary>
    /// Each ability does its own work in its override.
    /// </summary>
    public virtual void Activate()
    {
    }
}
