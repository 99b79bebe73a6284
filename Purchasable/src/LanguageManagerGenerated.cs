/// <summary>
/// One property per language key, named after the key, returning the key's text in the current
/// language.
/// </summary>
public static class LanguageManagerGenerated
{
    /// <summary>
    /// The property name is the key with get_ in front, so get_arrows reads "arrows"; the
    /// properties follow the keys in alphabetical order, and changing a key means changing both the
    /// name and the string.
    /// </summary>
    public static string get_arrows
    {
        // Nothing is cached: every read calls LanguageManager.Get again, so a read made after the
        // language changes gets the new text.
        get { return LanguageManager.Get("arrows"); }
    }

    public static string get_bows
    {
        get { return LanguageManager.Get("bows"); }
    }

    public static string get_claim
    {
        get { return LanguageManager.Get("claim"); }
    }

    public static string get_gem
    {
        get { return LanguageManager.Get("gem"); }
    }

    public static string get_gold
    {
        get { return LanguageManager.Get("gold"); }
    }

    public static string get_missions_panel_reset
    {
        get { return LanguageManager.Get("missions_panel_reset"); }
    }

    public static string get_purchase_failed_gem
    {
        get { return LanguageManager.Get("purchase_failed_gem"); }
    }

    public static string get_purchase_failed_gold
    {
        get { return LanguageManager.Get("purchase_failed_gold"); }
    }

    public static string get_reward_amount
    {
        get { return LanguageManager.Get("reward_amount"); }
    }

    public static string get_reward_claim
    {
        get { return LanguageManager.Get("reward_claim"); }
    }

    public static string get_reward_description
    {
        get { return LanguageManager.Get("reward_description"); }
    }

    public static string get_reward_header
    {
        get { return LanguageManager.Get("reward_header"); }
    }

    /// <summary>
    /// reward_header and reward_header_claim are two separate keys; neither text is built from the
    /// other.
    /// </summary>
    public static string get_reward_header_claim
    {
        get { return LanguageManager.Get("reward_header_claim"); }
    }

    public static string get_too_many_traps_to_produce
    {
        get { return LanguageManager.Get("too_many_traps_to_produce"); }
    }

    public static string get_watch
    {
        // Each property returns whatever LanguageManager.Get gives for its key, with no check or
        // fallback here.
        get { return LanguageManager.Get("watch"); }
    }
}
