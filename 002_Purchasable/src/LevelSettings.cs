using System.Collections.Generic;

/// <summary>
/// The story data: 72 levels (three settings Man, Dwarf, Elf of TinyData.LevelPerSetting days
/// each) and the game scene of each setting. Loaded from Resources/LevelSettings.
/// </summary>
public class LevelSettings : ScriptableObjectBase<LevelSettings>
{
    public List<Level> Levels = new List<Level>();
    /// <summary>
    /// Scene per setting; a missing entry falls back to "Level" + (setting + 1), the name
    /// CommonButtonActions.OnNextLevelButton builds.
    /// </summary>
    public List<string> SceneNames = new List<string>();

    /// <summary>
    /// The level selected in the save (TinyData.SelectedLevel).
    /// </summary>
    public static Level GetCurrentLevel
    {
        get { return Instance.Levels[TinyData.Instance.SelectedLevel]; }
    }

    public static string GetSceneNameFromSetting(int setting)
    {
        var names = Instance.SceneNames;
        if (names != null && setting >= 0 && setting < names.Count && !string.IsNullOrEmpty(names[setting]))
        {
            return names[setting];
        }
        return "Level" + (setting + 1);
    }
}
