/// <summary>
/// A trap with setting ID 0; when an enemy is trapped it calls OnActivate and then DieChest on that
/// enemy.
/// </summary>
public class BearTrap : BaseTrapWithAnim
{
    protected sealed override int TrapSettingID   { get { return 0; } }

    public override void OnTrapped(BaseEnemy enemy)
    {
        base.OnTrapped(enemy);
        OnActivate();
        enemy.DieChest();
    }
}
