using UnityEngine.UI;

/// <summary>
/// The story pages' scroll rect; its viewport mask clips the pages. The code only switches it on
/// and off (enabled).
/// </summary>
public class ClippingScrollRect : ScrollRect
{
}
