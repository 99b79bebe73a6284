/*
 * A fadeable arrow picker. On show it fills slot buttons with the equippable special arrows and
 * hides the unused ones. Picking one stores its index in the selected slot, saves and hides.
 */
using UnityEngine;
using UnityEngine.UI;
using RalroRo.Attributes;
using System;

[RalroRoSingleton(LoadFromPrefab = true, PrefabName = "GUI/EquipmentGUI")]
public class EquipmentGUI : FadeableGUI<EquipmentGUI>
{
    /// <summary>
    /// Callers must set this before showing, since SelectItem writes the chosen arrow into
    /// SelectedArrows at this index.
    /// </summary>
    public static int SelectedSlot;
    public Text InfoText;

    public EquipmentSlotItemGUI[] SlotItems;
    protected override int Layer
    {
        get
        {
            return 75;
        }
    }

    protected override bool show(Action onHide = null)
    {
        bool showed = base.show(onHide);
        if (showed)
        {
            Recalculate();
        }
        return showed;
    }

    void Recalculate()
    {
        int counter = 0;
        // The loop starts at 1, so arrow 0 is never offered.
        for (int i = 1, iend = TinyData.Instance.Arrows.Count; i < iend; i++)
        {
            // An arrow is listed only if it is enabled, owned, and has some quantity left after
            // what is already equipped.
            if (TinyData.Instance.Arrows[i].IsEnabled && TinyData.Instance.Arrows[i].Quantity > 0 && TinyData.Instance.Arrows[i].RemainingQuantityAfterEquip > 0)
            {
                SlotItems[counter].Setup(TinyData.Instance.Arrows[i],i, SelectItem);
                counter++;
            }
        }
        // SlotItems must have at least as many entries as there are eligible arrows; the leftover
        // slots are hidden.
        for (int i = counter, iend = SlotItems.Length; i < iend; i++)
        {
            SlotItems[i].gameObject.SetActive(false);
        }

        InfoText.text = LanguageManager.Get(counter == 0 ? "equip_empty" : "equip_pick");
    }

    public void SelectItem(int index)
    {
        TinyData.Instance.SelectedArrows[SelectedSlot] = index;
        TinyData.Save();
        this.Hide();
    }

    public void Hide()
    {
        IsActive = false;
        cachedGameObject.SetActive(false);
        // Runs the hide callback the base class stored from show.
        if (hideAction != null)
            hideAction();
    }
}
