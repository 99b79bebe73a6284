/*
 * Protobuf contract that adds two string fields, tagged 3 and 4, to ProxySettingsBase.
 */
using ProtoBuf;

[ProtoContract]
public class ParseProxySettings : ProxySettingsBase<ParseProxySettings>
{
    [ProtoMember(3)]
    public string ApplicationID;

    [ProtoMember(4)]
    public string DotNetKey;
}
