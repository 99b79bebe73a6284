/*
 * Tracks a purchasable ability's cooldown in DateTime ticks. Use starts a cooldown scaled by
 * PlayBalancer.CooldownReduction, IsReady and Percentage compare it with the UTC clock, and buying
 * a cooldown refill ends it at once.
 */
using System;
using RalroRo;
using RalroRo.Serialization;

[Serializable]
public class AbilityInfo : Item
{
    public int           TutorialIndex;
    public long          Cooldown;
    [NonSerialized]
    public long          EndTime;
    public float         Duration;
    [NonSerialized]
    private long         UsedCooldown = 1;

    public bool IsEnabled => TinyData.IsTutorialCompleted(TutorialIndex) || TutorialManager.ActiveTutorialID == TutorialIndex;
    /// <summary>
    /// Goes from 0 at Use to 1 at EndTime, and keeps rising past 1 afterwards.
    /// </summary>
    public float Percentage => (DateTime.UtcNow.Ticks - StartTime) / (float)UsedCooldown;
    public bool IsReady => DateTime.UtcNow.Ticks > EndTime;
    public long StartTime => EndTime - UsedCooldown;


    public void Use()
    {
        // Example: a Cooldown of 600000000 ticks with CooldownReduction 0.85 gives 510000000
        // ticks.
        UsedCooldown = (long)(Cooldown*PlayBalancer.CooldownReduction);
        EndTime = DateTime.UtcNow.Ticks + UsedCooldown;
    }

    public long RefilledTime => DateTime.UtcNow.Ticks;

    public void Refill()
    {
        EndTime = DateTime.UtcNow.Ticks;
    }

    public override void OnPurchaseSuccess()
    {
        base.OnPurchaseSuccess();

        if (this.RewardType == CurrencyType.TowerCDRefill || this.RewardType == CurrencyType.NonTowerCDRefill)
            Refill();
    }
}
