/*
 * Fills the description panel for one trap from the trap database and the player's saved upgrade
 * record. It also lets the player buy the next level of either of the trap's two properties with
 * premium currency. Setup must run first, because it stores the index, data and upgrade record
 * that every refresh and purchase reads. A purchase spends the price listed at the current level,
 * raises that level, saves, and redraws that property and the combined level.
 */
using RalroRo;
using RalroRo.Helpers;
using UnityEngine;
using UnityEngine.UI;

public class TrapDescriptionGUI : BaseBehaviour
{
    [HierarchyResolve(FilterType = HierarchyFilterTypeEnum.NameRegex, Pattern = "TrapDescription")]
    public RuntimeImage[] FlagImages;

    [HierarchyResolve]
    public Text TrapDescriptionFlagText;

    [HierarchyResolve]
    public Text Quantity;

    [HierarchyResolve(FilterType = HierarchyFilterTypeEnum.NameRegex, Pattern = "SelectedTrapImage")]
    public RuntimeImage TrapImage;

    [HierarchyResolve]
    public Text TrapLevel;

    [HierarchyResolve]
    public Text TrapDescriptionContent;

    [HierarchyResolve(FilterType = HierarchyFilterTypeEnum.NameRegex, Pattern = "TrapPropertyName")]
	public Text[] TrapPropertyNames;

    [HierarchyResolve(FilterType = HierarchyFilterTypeEnum.NameRegex, Pattern = "TrapPropertyValue")]
	public Text[] TrapPropertyValues;

    [HierarchyResolve(FilterType = HierarchyFilterTypeEnum.NameRegex, Pattern = "TrapPropertyProgress")]
	public RuntimeImage[] TrapPropertyProgresses;

    [HierarchyResolve(FilterType = HierarchyFilterTypeEnum.NameRegex, Pattern = "TrapPropertyPriceText")]
	public Text[] TrapPropertyPrices;

    [HierarchyResolve]
    public Text TrapPriceText;

    [HierarchyResolve]
    public GameObject TrapUpgradeText;

    [HierarchyResolve(FilterType = HierarchyFilterTypeEnum.NameRegex, Pattern = "TrapPropertyBuy")]
	public GameObject[] TrapPropertyBuyObjects;

    private TrapUpgradeData currentUpgradeData;

    private TrapData currentData;

    private int currentIndex;

    public void Setup(int index)
    {
        this.currentIndex = index;
        this.currentData = Loader<TrapDatabase>.Instance.Traps[index];
        // The same index picks both the database entry and the saved upgrade record, so the two
        // lists must stay aligned.
        this.currentUpgradeData = TinyData.Instance.TrapUpgrades[index];
        Color flagColor = this.currentData.FlagColor;
        this.FlagImages[0].color = flagColor;
        this.FlagImages[1].color = flagColor;
        // The upgrade hint stays visible while at least one of the two properties can still be
        // raised.
        this.TrapUpgradeText.SetActive(!this.currentUpgradeData.IsProperty1MaxLevel || !this.currentUpgradeData.IsProperty2MaxLevel);
        this.TrapDescriptionFlagText.text = this.currentData.Name.Value;
        this.TrapImage.textureObj = this.currentData.Image;
        this.Quantity.text = this.currentUpgradeData.Quantity.ToStringFast();
        this.TrapDescriptionContent.text = this.currentData.Description.Value;
        this.TrapPriceText.text = this.currentData.PriceInt.ToStringFast();
        this.RefreshProperty1();
        this.RefreshProperty2();
        this.RefreshPropertyCommon();
    }

    private void RefreshPropertyCommon()
    {
        // Levels start at zero, so property levels 1 and 2 show "Level: 4".
        this.TrapLevel.text = string.Format("Level: {0}", this.currentUpgradeData.PropertyLevel1 + this.currentUpgradeData.PropertyLevel2 + 1);
    }

    public void RefreshProperty1()
    {
        // The current level indexes the colour, value and price tables. The bar fills in quarters,
        // so level 0 shows 0.25 and level 3 a full bar.
        Color color = Loader<TrapDatabase>.Instance.PropertyColors[this.currentUpgradeData.PropertyLevel1];
        this.TrapPropertyProgresses[0].color = color;
        this.TrapPropertyProgresses[0].fillAmount = (this.currentUpgradeData.PropertyLevel1 + 1) / 4f;
        this.TrapPropertyNames[0].text = this.currentData.PropertyName1.Value;
        // The property's value name serves as a format pattern with the current value inserted
        // into it.
        this.TrapPropertyValues[0].text = string.Format(this.currentData.PropertyValueName1.Value, this.currentData.PropertyValue1[this.currentUpgradeData.PropertyLevel1].ToStringFast());
        this.TrapPropertyValues[0].color = color;
        this.TrapPropertyPrices[0].text = this.currentData.PropertyPrice1[this.currentUpgradeData.PropertyLevel1].ToStringFast();
        // The buy control is hidden at max level, which is what keeps the purchase methods from
        // being reached there.
        this.TrapPropertyBuyObjects[0].SetActive(!this.currentUpgradeData.IsProperty1MaxLevel);
    }

    public void RefreshProperty2()
    {
        Color color = Loader<TrapDatabase>.Instance.PropertyColors[this.currentUpgradeData.PropertyLevel2];
        this.TrapPropertyProgresses[1].color = color;
        this.TrapPropertyProgresses[1].fillAmount = (this.currentUpgradeData.PropertyLevel2 + 1) / 4f;
        this.TrapPropertyNames[1].text = this.currentData.PropertyName2.Value;
        this.TrapPropertyValues[1].text = string.Format(this.currentData.PropertyValueName2.Value, this.currentData.PropertyValue2[this.currentUpgradeData.PropertyLevel2].ToStringFast());
        this.TrapPropertyValues[1].color = color;
        this.TrapPropertyPrices[1].text = this.currentData.PropertyPrice2[this.currentUpgradeData.PropertyLevel2].ToStringFast();
        this.TrapPropertyBuyObjects[1].SetActive(!this.currentUpgradeData.IsProperty2MaxLevel);
    }

    public void PurchaseProperty1()
    {
        int num = this.currentData.PropertyPrice1[this.currentUpgradeData.PropertyLevel1];
        // When the player cannot afford the price, the gem shop opens and a notice is shown, and
        // the level and balance stay unchanged.
        if (num > TinyData.Instance.Premium)
        {
            RalroRoSingleton<ShopGUI>.Instance.ShowGem();
            NotificationGUI.DisplayText(LanguageManagerGenerated.get_purchase_failed_gem, false);
            return;
        }
        this.currentUpgradeData.PropertyLevel1++;
        TinyData.Instance.PremiumEvent -= num;
        // Saved right after the change, so the new level and the reduced balance are stored
        // together.
        TinyData.Save(false);
        this.RefreshProperty1();
        this.RefreshPropertyCommon();
    }

    public void PurchaseProperty2()
    {
        // Same steps as the first property, using the second property's price table and level.
        int num = this.currentData.PropertyPrice2[this.currentUpgradeData.PropertyLevel2];
        if (num > TinyData.Instance.Premium)
        {
            RalroRoSingleton<ShopGUI>.Instance.ShowGem();
            NotificationGUI.DisplayText(LanguageManagerGenerated.get_purchase_failed_gem, false);
            return;
        }
        this.currentUpgradeData.PropertyLevel2++;
        TinyData.Instance.PremiumEvent -= num;
        TinyData.Save(false);
        this.RefreshProperty2();
        this.RefreshPropertyCommon();
    }
}
