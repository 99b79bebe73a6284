/*
 * Grants a one-off compensation by adding Amount to TinyData.PremiumEvent and recording
 * COMPENSATION_ID as collected. It then saves and plays a gem reward animation of the same amount.
 */
using UnityEngine;
using RalroRo;
using RalroRo.Attributes;


[RalroRoSingleton(LoadFromPrefab = true, PrefabName = "GUI/IOSCompensationGUI")]
public class IOSCompensationGUI : CompensationGUIBase<IOSCompensationGUI>
{
    public const int Amount = 150;
    public const int COMPENSATION_ID = 0;
    public override void OnCompensation()
    {
        base.OnCompensation();
        TinyData.Instance.PremiumEvent += Amount;
        TinyData.Instance.CompensationsCollected.Add(COMPENSATION_ID);
        TinyData.Save(false);

        MenuStatGUI.Instance.ShowRewardAnimation(CurrencyType.Gem, Amount, false);
    }
}
