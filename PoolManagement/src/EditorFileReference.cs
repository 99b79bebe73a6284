using System;
using ProtoBuf;

/// <summary>
/// Points at an asset file by its GUID.
/// </summary>
[Serializable]
[ProtoContract]
[ProtoInclude(10, typeof(RalroRoBaseRef))]
public class EditorFileReference
{
    [ProtoMember(1)]
    public string GUID;
}
