/*
 * A protobuf-serialized list of all trap definitions plus property colors. The constants name
 * indices into Traps, and they match the setting IDs returned by the trap classes.
 */
using ProtoBuf;
using UnityEngine;

[ProtoContract]
public class TrapDatabase : ProtoLoader<TrapDatabase>
{
    public const int BEAR_TRAP          = 0;
    public const int MINE_TRAP          = 1;
    public const int CANNON_TRAP        = 2;
    public const int METAL_SPIKE_TRAP   = 3;
    public const int WOOD_SPIKE_TRAP    = 4;
    public const int GOLEM              = 5;

    [ProtoMember(1)]
    public TrapData[] Traps;

    [ProtoMember(2)]
    public Color[] PropertyColors;
}
