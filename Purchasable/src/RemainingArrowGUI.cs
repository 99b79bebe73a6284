/*
 * Shows one special arrow's count in a slot and can animate it from the in-game count to the
 * stored count. MapArrow binds the arrow and its game counterpart with the same InternalType and
 * caches both counts. SetQuantity interpolates between the two counts, and ShowRealQuantity jumps
 * to the end. Every update does nothing while the slot is disabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class RemainingArrowGUI : BaseBehaviour
{
    public RuntimeImage ArrowImage;
    public RuntimeImage WarningImage;
    public Text Quantity;
    public bool IsEnabled;
    private SpecialArrow arrow;
    private GameArrow gameArrow;
    private int GameQuantity;
    private int RealQuantity;

    /// <summary>
    /// A positive difference means the stored count is higher than the in-game count.
    /// </summary>
    private int QuantityDiff
    {
        get
        {
            return RealQuantity - GameQuantity;
        }
    }

    public void MapArrow(SpecialArrow mapped, int specialSlotIndex = -1)
    {
        cachedGameObject.SetActive(true);
        arrow = mapped;
        gameArrow = GameControl.GameArrows.Find(p => p.InternalType == mapped.InternalType);

        // A disabled arrow hides the slot at once, even though it was activated at the top of
        // MapArrow.
        if (mapped.IsEnabled)
        {
            IsEnabled = true;
            cachedGameObject.SetActive(true);
            ArrowImage.textureObj = mapped.ImageSprite;
            GameQuantity = gameArrow.CurrentQuantity;
            RealQuantity = mapped.CurrentQuantityByCurrentBow;

            Quantity.text = GameQuantity.ToStringFast();
            WarningImage.gameObject.SetActive(false);
        }
        else
        {
            Deactivate();
        }
    }

    /// <summary>
    /// Reads the live count from the SpecialArrow rather than the cached RealQuantity.
    /// </summary>
    public void RequeryArrow()
    {
        if (IsEnabled)
        {
            Quantity.text = arrow.CurrentQuantityByCurrentBow.ToStringFast();
        }
    }

    public void Deactivate()
    {
        cachedGameObject.SetActive(false);
        IsEnabled = false;
    }

    public void SetQuantity(float percent)
    {
        if (IsEnabled)
        {
            // Example: GameQuantity 10, RealQuantity 25 and percent 0.5 give 15 × 0.5 = 7.5, which
            // rounds to 8, so the slot shows 18.
            Quantity.text = (GameQuantity + Mathf.RoundToInt(QuantityDiff * percent)).ToStringFast();
        }
    }

    internal void ShowRealQuantity()
    {
        if (IsEnabled)
        {
            Quantity.text = RealQuantity.ToStringFast();
        }
    }
}
