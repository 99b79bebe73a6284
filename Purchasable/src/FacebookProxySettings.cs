using ProtoBuf;

/// <summary>
/// Settings read by FacebookProxy. Tags 1 and 2 belong to ProxySettingsBase; the numbers identify
/// fields in stored data and must stay stable.
/// </summary>
[ProtoContract]
public class FacebookProxySettings : ProxySettingsBase<FacebookProxySettings>
{
    /// <summary>
    /// Logs in right after the SDK has initialised.
    /// </summary>
    [ProtoMember(3)]
    public bool InitAndLogin;

    /// <summary>
    /// Asks for user_friends and loads the friend list after a login.
    /// </summary>
    [ProtoMember(4)]
    public bool GetFriendsAfterLogin;

    [ProtoMember(5)]
    public bool GetNameAfterLogin;

    [ProtoMember(6)]
    public bool GetEmailAfterLogin;
}
