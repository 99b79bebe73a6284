using ProtoBuf;

/// <summary>
/// Settings read by UnitySocialProxy; only the switches of ProxySettingsBase are used.
/// </summary>
[ProtoContract]
public class UnitySocialProxySettings : ProxySettingsBase<UnitySocialProxySettings>
{
}
