using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's texts by key in the current language. A language's table is the Resources text
/// asset "Languages/&lt;Language&gt;" (e.g. Resources/Languages/English.json), a JSON object of
/// key: text. A key the table lacks reads as the key itself. Changing Language loads its table
/// and calls OnLanguageChanged on every active object that implements IOnLanguageChanged.
/// </summary>
public static partial class LanguageManager
{
    public const string DefaultLanguage = "English";
    public const string ResourcesFolder = "Languages/";

    static string s_Language = DefaultLanguage;
    static Dictionary<string, string> s_Table;

    public static string Language
    {
        get { return s_Language; }
        set
        {
            if (string.IsNullOrEmpty(value))
            {
                value = DefaultLanguage;
            }
            if (value == s_Language && s_Table != null)
            {
                return;
            }
            s_Language = value;
            s_Table = LoadTable(value);
            NotifyLanguageChanged();
        }
    }

    static Dictionary<string, string> Table
    {
        get
        {
            if (s_Table == null)
            {
                s_Table = LoadTable(s_Language);
            }
            return s_Table;
        }
    }

    public static string Get(string key)
    {
        if (string.IsNullOrEmpty(key))
        {
            return string.Empty;
        }
        string text;
        return Table.TryGetValue(key, out text) && text != null ? text : key;
    }

    /// <summary>
    /// The key's text with {0}, {1}... replaced by args; a text that does not fit the args is
    /// returned as it is.
    /// </summary>
    public static string GetFormat(string key, params object[] args)
    {
        string text = Get(key);
        try
        {
            return string.Format(text, args);
        }
        catch (FormatException)
        {
            Debug.LogWarning("Language text of " + key + " does not fit its arguments: " + text);
            return text;
        }
    }

    /// <summary>
    /// The texts of all keys that start with pattern (e.g. "smith_message" finds smith_message_1,
    /// smith_message_2...), in table order; when there is none, the pattern itself.
    /// </summary>
    public static List<string> GetPattern(string pattern)
    {
        var texts = new List<string>();
        foreach (KeyValuePair<string, string> entry in Table)
        {
            if (entry.Key.StartsWith(pattern, StringComparison.Ordinal))
            {
                texts.Add(entry.Value);
            }
        }
        if (texts.Count == 0)
        {
            texts.Add(pattern);
        }
        return texts;
    }

    static Dictionary<string, string> LoadTable(string language)
    {
        TextAsset asset = Resources.Load<TextAsset>(ResourcesFolder + language);
        if (asset == null)
        {
            Debug.LogWarning("No language table for " + language + " in Resources/" + ResourcesFolder);
            return new Dictionary<string, string>();
        }
        return Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string>>(asset.text);
    }

    static void NotifyLanguageChanged()
    {
        foreach (MonoBehaviour behaviour in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
        {
            var receiver = behaviour as IOnLanguageChanged;
            if (receiver != null)
            {
                receiver.OnLanguageChanged();
            }
        }
    }
}
