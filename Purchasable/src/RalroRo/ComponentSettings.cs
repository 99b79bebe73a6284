using ProtoBuf;

namespace RalroRo
{
    /// <summary>
    /// Build settings read from Resources (ComponentSettings.bytes): the app's version text, as
    /// the server's latest version is compared with it (UpdateGUI). Null when the asset is absent.
    /// </summary>
    [ProtoContract]
    public class ComponentSettings : ProtoLoader<ComponentSettings>
    {
        [ProtoMember(1)]
        public string AppVersion;
    }
}
