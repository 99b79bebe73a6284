/*
 * A button for one arrow in the equipment picker. Setup shows it, sets the arrow image, and
 * remembers the arrow, its index and a callback. A click passes the index to that callback once
 * and then clears it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

public class EquipmentSlotItemGUI : Button
{
    public RuntimeImage ItemImage;

    public Action<int> OnClickCallback;
    SpecialArrow currentArrow;
    int currentArrowIndex;

    public void Setup(SpecialArrow arrow, int index, Action<int> callback)
    {
        gameObject.SetActive(true);
        ItemImage.textureObj = arrow.ImageSprite;
        currentArrow = arrow;
        currentArrowIndex = index;
        OnClickCallback = callback;
    }

    public override void OnPointerClick(PointerEventData eventData)
    {
        base.OnPointerClick(eventData);

        if (OnClickCallback != null)
        {
            OnClickCallback(currentArrowIndex);
        }

        // Clearing the callback makes further clicks do nothing until Setup runs again.
        currentArrow = null;
        OnClickCallback = null;
    }

}
