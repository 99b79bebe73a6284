/*
 * Grants a reward of 50 premium currency, records compensation ID 1 as collected, saves, and plays
 * the gem reward animation.
 */
using RalroRo;
using RalroRo.Attributes;
using UnityEngine;
using UnityEngine.UI;

[RalroRoSingleton(LoadFromPrefab = true, PrefabName = "GUI/Version4CompensationGUI")]
public class Version4CompensationGUI : CompensationGUIBase<Version4CompensationGUI>
{
    public const int COMPENSATION_ID = 1;

    public const int Amount = 50;

    public override void OnCompensation()
    {
        base.OnCompensation();
        TinyData.Instance.PremiumEvent += Amount;
        TinyData.Instance.CompensationsCollected.Add(COMPENSATION_ID);
        TinyData.Save(false);
        RalroRoSingleton<MenuStatGUI>.Instance.ShowRewardAnimation(CurrencyType.Gem, Amount, false);
    }
}
