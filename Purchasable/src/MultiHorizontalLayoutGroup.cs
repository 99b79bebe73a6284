using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lays its children out left to right at their own size, starting a new row below when the next
/// child would pass the right edge: a horizontal group over several rows. Its preferred height is
/// the height the rows take.
/// </summary>
public class MultiHorizontalLayoutGroup : LayoutGroup
{
    public float Spacing;
    public float RowSpacing;

    public override void CalculateLayoutInputVertical()
    {
        float height = Arrange(-1);
        SetLayoutInputForAxis(height, height, -1, 1);
    }

    public override void SetLayoutHorizontal()
    {
        Arrange(0);
    }

    public override void SetLayoutVertical()
    {
        Arrange(1);
    }

    /// <summary>
    /// Places the children along axis (0 x, 1 y; -1 only measures) and returns the height used.
    /// </summary>
    private float Arrange(int axis)
    {
        float width = rectTransform.rect.width - padding.horizontal;
        float x = 0f;
        float y = 0f;
        float rowHeight = 0f;
        for (int i = 0; i < rectChildren.Count; i++)
        {
            RectTransform child = rectChildren[i];
            float childWidth = child.rect.width;
            float childHeight = child.rect.height;
            if (x > 0f && x + childWidth > width)
            {
                x = 0f;
                y += rowHeight + RowSpacing;
                rowHeight = 0f;
            }

            if (axis == 0)
                SetChildAlongAxis(child, 0, padding.left + x, childWidth);
            else if (axis == 1)
                SetChildAlongAxis(child, 1, padding.top + y, childHeight);

            x += childWidth + Spacing;
            rowHeight = Mathf.Max(rowHeight, childHeight);
        }
        return padding.vertical + y + rowHeight;
    }
}
