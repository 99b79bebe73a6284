/*
 * Builds IMGUI layout sizes from percentages of the screen.
 */
using UnityEngine;

public static class ScreenResolutionHelper
{
    private static float? screenWidth;
    private static float? screenHeight;

    public static float BaseScreenWidth
    {
        // The first read caches one percent of Screen.width, so later resolution changes are not
        // picked up. At 1920 pixels this is 19.2, and GetWidth(25) gives 480. Height works the
        // same way.
        get { return (screenWidth ?? (screenWidth = Screen.width / 100.0f)).Value; }
    }
    public static float BaseScreenHeight
    {
        get { return (screenHeight ?? (screenHeight = Screen.height / 100.0f)).Value; }
    }

    public static GUILayoutOption[] GetSize(float widthPercentage, float heightPercentage)
    {
        return new GUILayoutOption[] { GUILayout.Width(BaseScreenWidth * widthPercentage), GUILayout.Height(BaseScreenHeight * heightPercentage) };
    }
    public static GUILayoutOption GetHeight(float heightPercentage)
    {
        return GUILayout.Height(BaseScreenHeight * heightPercentage);
    }
    public static GUILayoutOption GetWidth(float widthPercentage)
    {
        return GUILayout.Width(BaseScreenWidth * widthPercentage);
    }
}
