using ProtoBuf;

/// <summary>
/// Settings read by CrashLogProxy; only the switches of ProxySettingsBase are used.
/// </summary>
[ProtoContract]
public class CrashLogProxySettings : ProxySettingsBase<CrashLogProxySettings>
{
}
