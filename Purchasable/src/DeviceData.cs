/*
 * Keeps per-device preferences, the chosen UI language and an app version string, in a protobuf
 * record fetched lazily from StorageManager and cached in a static field. Setting SelectedLanguage
 * stores the value as an int and pushes it to LanguageManager at once. Save writes the record and
 * drops the cache, so the next Instance read loads it again.
 */
using UnityEngine;
using ProtoBuf;

[ProtoContract]
public class DeviceData : IOnCreateNew, IOnReBuild
{
    static DeviceData s_Instance;

    public static DeviceData Instance
    {
        get { return s_Instance ?? (s_Instance = StorageManager.Data<DeviceData>()); }
    }

    public SystemLanguage SelectedLanguage
    {
        get { return (SystemLanguage)Language; }
        set
        {
            // Only the seven listed languages are kept; anything else, such as German, is stored
            // as English.
            switch (value)
            {
                case SystemLanguage.ChineseSimplified:
                case SystemLanguage.ChineseTraditional:
                case SystemLanguage.Chinese:
                case SystemLanguage.English:
                case SystemLanguage.French:
                case SystemLanguage.Russian:
                case SystemLanguage.Spanish:
                    Language = (int)value;
                    break;
                default:
                    Language = (int)SystemLanguage.English;
                    break;
            }
            Debug.Log("Saving new language: " + Language);
            SetDefaultLanguage();
        }
    }

    [ProtoMember(1)]
    public int                Language;
    [ProtoMember(2)]
    public string             LastCheckedVersionNumber;

    public void OnCreateNew()
    {
        SelectedLanguage = Application.systemLanguage;
        LastCheckedVersionNumber = Loader<RalroRo.ComponentSettings>.Instance.AppVersion;
    }

    public void OnReBuild()
    {
    }

    public void SetDefaultLanguage()
    {
        Debug.Log("Setting default language: " + SelectedLanguage);
        // The enum name is passed, e.g. ChineseSimplified becomes the string "ChineseSimplified".
        LanguageManager.Language = SelectedLanguage.ToString();
    }

    public static void Save()
    {
        StorageManager.Save<DeviceData>(false);
        RecacheInstance();
    }

    static void RecacheInstance()
    {
        s_Instance = null;
    }
}
