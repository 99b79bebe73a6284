using System.Collections.Generic;

/// <summary>
/// The story data: 72 levels (three settings Man, Dwarf, Elf of TinyData.LevelPerSetting days
/// each). Loaded from Resources/LevelSettings.
/// </summary>
public class LevelSettings : ScriptableObjectBase<LevelSettings>
{
    public List<Level> Levels = new List<Level>();

    /// <summary>
    /// The level selected in the save (TinyData.SelectedLevel).
    /// </summary>
    public static Level GetCurrentLevel
    {
        get { return Instance.Levels[TinyData.Instance.SelectedLevel]; }
    }

    /// <summary>
    /// The scene of a setting, named as CommonButtonActions.OnNextLevelButton builds it.
    /// </summary>
    public static string GetSceneNameFromSetting(int setting)
    {
        return "Level" + (setting + 1);
    }
}
