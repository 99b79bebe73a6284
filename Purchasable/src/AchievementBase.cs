/*
 * Static per-type counts and completed IDs, which Achievement hides with its own.
 */
using System.Collections.Generic;

public class AchievementBase
{
    public static Dictionary<int, int> AchievementTypeCount { get; private set; }
    public static HashSet<string> CompletedAchievements { get; private set; }
}
