/*
 * Shows one arrow slot of the current bow on the smith screen and lets the player fill or unequip
 * it. The normal-arrow slot mirrors arrow 0's counts and ignores clicks; special slots read
 * TinyData.Instance.SelectedArrows[SlotIndex], where -1 means empty. SmithGUI.Recalculate calls
 * Setup on each slot, and clicks call Recalculate again after changing the selection.
 */
using RalroRo.Extensions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SmithSlotItemGUI : UIBehaviour, IPointerClickHandler
{
    #region Fields
    public bool IsNormalArrow;
    public int SlotIndex;
    public RuntimeImage ItemImage;
    public Text CurrentQuantityText, MaxQuantityText;
    public GameObject Slot, Empty;
    public GameObject[] HiddenIfEmpty;
    #endregion

    #region Properties
    private bool IsEmpty { get { return TinyData.Instance.SelectedArrows[SlotIndex] == -1; } }
    #endregion

    #region GUI specific

    public void Setup()
    {
        if (IsNormalArrow)
        {
            CurrentQuantityText.text = TinyData.Instance.Arrows[0].CurrentQuantityByCurrentBow.ToStringFast();
            MaxQuantityText.text = TinyData.Instance.Arrows[0].MaxQuantityByCurrentBow.ToStringFast();
        }
        else
        {
            // A slot is visible only if the bow has that many slots; SlotCount 1 shows slot 0 and
            // hides slot 1.
            Slot.SetActive(Bows.CurrentSettingBow.SlotCount >= SlotIndex + 1);
            Empty.SetActive(IsEmpty);
            MaxQuantityText.text = Bows.CurrentSettingBow.SpecialArrowQuantity.ToStringFast();
            for (int i = 0; i < HiddenIfEmpty.Length; i++)
            {
                HiddenIfEmpty[i].SetActive(!IsEmpty);
            }

            if (!IsEmpty)
            {
                var item = TinyData.Instance.Arrows[TinyData.Instance.SelectedArrows[SlotIndex]];
                ItemImage.color = ItemImage.color.SetAlpha(1);
                ItemImage.textureObj = item.ImageSprite;

                // When both slots hold the same arrow type, slot 0 shows the owned count up to the bow's allowance
                // and the other slot shows the same-type remainder, never below zero.
                if (TinyData.SameSpecialArrow)
                {
                    if (SlotIndex == 0) CurrentQuantityText.text = Mathf.Min(item.CurrentQuantityByCurrentBow, item.MaxQuantityByCurrentBow).ToStringFast();
                    else CurrentQuantityText.text = Mathf.Max(0, item.CurrentQuantityByCurrentBowIfSameType).ToStringFast();
                }
                else
                {
                    CurrentQuantityText.text = item.CurrentQuantityByCurrentBow.ToStringFast();
                }
            }
            else
            {
                // An empty slot shows 0 with a fully transparent image.
                CurrentQuantityText.text = "0";
                ItemImage.color = ItemImage.color.SetAlpha(0);
            }
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (IsNormalArrow) return;

        // An empty slot opens EquipmentGUI for this index with Recalculate as its callback; a
        // filled slot is cleared to -1, saved and redrawn.
        if (IsEmpty)
        {
            EquipmentGUI.SelectedSlot = SlotIndex;
            EquipmentGUI.Show(RalroRoSingleton<SmithGUI>.Instance.Recalculate);
        }
        else
        {
            TinyData.Instance.SelectedArrows[SlotIndex] = -1;
            TinyData.Save();
            RalroRoSingleton<SmithGUI>.Instance.Recalculate();
        }
    }

    /// <summary>
    /// Interactivity follows the parent canvas groups and is rechecked whenever the slot is
    /// enabled.
    /// </summary>
    protected override void OnCanvasGroupChanged()
    {
        enabled = transform.IsCanvasGroupInteractable();
    }

    protected override void OnEnable()
    {
        OnCanvasGroupChanged();
    }
    #endregion
}
