/*
 * Runs the shop, whose gold page and gem page share six item slots. ShowGold fills the slots from
 * ItemSettings.Items 0–5, and ShowGem fills them from 6–11. While the shop is open, asking for the
 * other page sets fadeAction to that page's show method and hides the shop. A switch also sets
 * RestorePanel, so the newly shown page sets fadeAction back to the page it came from and clears
 * RestorePanel. The shop uses layer 100.
 */
using RalroRo.Attributes;
using UnityEngine;
using UnityEngine.UI;

[RalroRoSingleton(PrefabName = "GUI/ShopGUI", LoadFromPrefab = true)]
public class ShopGUI : FadeableGUI<ShopGUI>
{
    const int ID_NOTHING = 0, ID_GOLD = 1, ID_GEM = 2, ID_SURPRISE = 3;

    public ShopItemGUI[] Items;
    public Text LabelText;
    internal int RestorePanel;
    internal int CurrentPanel;
    public RuntimeImage FlagLeft, FlagRight;
    [HierarchyResolve(FilterType = HierarchyFilterTypeEnum.Child, Pattern = "ItemRemove")]
    public GameObject[] RemoveAds;
    /// <summary>
    /// Editor context-menu helper that fills Items and Herps from all children, including inactive
    /// ones.
    /// </summary>
    [ContextMenu("AssignItems")]
    public void AssignItems()
    {
        Items = GetComponentsInChildren<ShopItemGUI>(true);
        Herps = GetComponentsInChildren<HerpElement>(true);
    }

    protected override int Layer
    {
        get
        {
            return 100;
        }
    }

    public void ShowGold()
    {
        // While the shop is open, this only switches pages, and only when another page is showing.
        if (IsActive)
        {
            if (CurrentPanel != ID_GOLD) { SwitchToGold(); }
            return;
        }

        var itemSettings = ItemSettings.Instance;
        var items = ItemSettings.Instance.Items;
        FadeableGUI<ShopGUI>.Show();
        fadeAction = null;
        CurrentPanel = ID_GOLD;
        foreach (var removeAd in RemoveAds) { removeAd.SetActive(false); }
        LabelText.text = LanguageManagerGenerated.get_gold;
        FlagLeft.color = itemSettings.GoldFlag;
        FlagRight.color = itemSettings.GoldFlag;
        // Items needs at least six slots and ItemSettings.Items at least twelve entries.
        for (var i = 0; i < 6; i++)
        {
            Items[i].Setup(items[i]);
        }
        // Set only after a switch, so this reverse link happens once per switch.
        if (RestorePanel > 0)
        {
            fadeAction = ShowGem;
            RestorePanel = 0;
        }
    }

    public void ShowGem()
    {
        if (IsActive)
        {
            if (CurrentPanel != ID_GEM) { SwitchToGem(); }
            return;
        }

        var itemSettings = ItemSettings.Instance;
        var items = ItemSettings.Instance.Items;
        FadeableGUI<ShopGUI>.Show();
        fadeAction = null;
        CurrentPanel = ID_GEM;

        // Remove-ads rows appear only on the gem page, and only while ads are still enabled.
        foreach (var removeAd in RemoveAds) { removeAd.SetActive(!TinyData.Instance.AdDisabled); }
        LabelText.text = LanguageManagerGenerated.get_gem;
        FlagLeft.color = itemSettings.GemFlag;
        FlagRight.color = itemSettings.GemFlag;
        for (var i = 6; i < 12; i++)
        {
            Items[i - 6].Setup(items[i]);
        }
        if (RestorePanel > 0)
        {
            fadeAction = ShowGold;
            RestorePanel = 0;
        }
    }

    public void SwitchToGem()
    {
        RestorePanel = ID_GOLD;
        fadeAction = ShowGem;
        hide();
    }

    public void SwitchToGold()
    {
        RestorePanel = ID_GEM;
        fadeAction = ShowGold;
        hide();
    }

    public void Hide()
    {
        this.hide();
    }
}
