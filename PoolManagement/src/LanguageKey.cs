using System;
using ProtoBuf;

/// <summary>
/// A text by its language key; Value is the text in the current language.
/// </summary>
[Serializable]
[ProtoContract]
public class LanguageKey
{
    [ProtoMember(1)]
    public string Key;

    public LanguageKey()
    {
    }

    public LanguageKey(string key)
    {
        Key = key;
    }

    public string Value
    {
        get { return LanguageManager.Get(Key); }
    }

    public override string ToString()
    {
        return Value;
    }

    public static explicit operator string(LanguageKey key)
    {
        return key != null ? key.Value : null;
    }
}
