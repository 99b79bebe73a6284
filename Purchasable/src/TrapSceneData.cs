/*
 * A protobuf record of one placed trap: its type ID, usage count, path and location.
 */
using ProtoBuf;

[ProtoContract]
public class TrapSceneData
{
    [ProtoMember(1)]
    public int ID;

    [ProtoMember(2)]
    public int UsageCount;
    [ProtoMember(3)]
    public int Path;
    [ProtoMember(4)]
    public int LocationID;
}
