using ProtoBuf;

/// <summary>
/// Settings read by UnityAdsProxy; only the switches of ProxySettingsBase are used.
/// </summary>
[ProtoContract]
public class UnityAdsProxySettings : ProxySettingsBase<UnityAdsProxySettings>
{
}
