/*
 * Base for settings loaded through protobuf: Allowed reports Enabled, but inside the Unity editor
 * it also needs AllowedInEditor.
 */
using ProtoBuf;
using UnityEngine;

public class ProxySettingsBase<T> : ProtoLoader<T>, IProxySettingsBase where T : ProtoLoader<T>, new()
{
    /// <summary>
    /// With no ProtoContract here, the runtime model adds tags 1 and 2 to each derived contract.
    /// </summary>
    [ProtoMember(1)]
    public bool IsEnabled;

    [ProtoMember(2)]
    public bool AllowedInEditor;

    public bool Enabled
    {
        get { return IsEnabled; }
        set { IsEnabled = value; }
    }

    public bool Allowed
    {
        get
        {
            if (Application.isEditor)
            {
                return Enabled && AllowedInEditor;
            }
            return Enabled;
        }
    }
}
