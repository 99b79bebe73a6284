using System;

/// <summary>
/// One tutorial message (TutorialEntry.Messages): its text and the pictures shown beside it.
/// </summary>
[Serializable]
public class Message
{
    public LanguageKey Text;

    /// <summary>
    /// A number the tutorial reads from its first message, e.g. the arrow type it is about
    /// (0 for none).
    /// </summary>
    public int IntField;

    /// <summary>
    /// Shows the character of the selected setting instead of ManImageBundleObject.
    /// </summary>
    public bool LevelDependent;

    public RalroRoBundleObject ManImageBundleObject;

    public RalroRoBundleObject EnemyImageBundleObject;

    /// <summary>
    /// An extra picture such as a map; not shown when it does not point at an asset.
    /// </summary>
    public RalroRoBundleObject AdditionalImageBundleObject;
}
