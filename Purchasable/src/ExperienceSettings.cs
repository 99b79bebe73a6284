using System.Collections.Generic;

/// <summary>
/// The XP curve, loaded from Resources/ExperienceSettings. RequiredXPForLevel[i] is the XP needed
/// inside level i (zero based); TotalXPForLevel[i] is the running sum up to and including level i,
/// so level i spans [TotalXPForLevel[i - 1], TotalXPForLevel[i]) (TinyData.LevelForXP).
/// </summary>
public class ExperienceSettings : ScriptableObjectBase<ExperienceSettings>
{
    public List<int> RequiredXPForLevel = new List<int>();

    private List<int> totalXPForLevel;
    private int totalBuiltFrom = -1;

    public List<int> TotalXPForLevel
    {
        get
        {
            if (totalXPForLevel == null || totalBuiltFrom != RequiredXPForLevel.Count)
            {
                totalXPForLevel = new List<int>(RequiredXPForLevel.Count);
                int sum = 0;
                for (int i = 0; i < RequiredXPForLevel.Count; i++)
                {
                    sum += RequiredXPForLevel[i];
                    totalXPForLevel.Add(sum);
                }
                totalBuiltFrom = RequiredXPForLevel.Count;
            }
            return totalXPForLevel;
        }
    }
}
