/*
 * A protobuf record of a trap production job. It stores the end time and duration in ticks and
 * derives the start by subtracting Duration. Info, IsEnabled and ImageSprite look up the trap
 * definition by InternalType.
 */
using System;
using ProtoBuf;

[ProtoContract]
public class TrapJob
{
    [ProtoMember(1)]
    public int InternalType;
    [ProtoMember(2)]
    public int Quantity;
    [ProtoMember(3)]
    public bool Seen;

    [ProtoMember(1001)]
    public long EndTick;
    [ProtoMember(1002)]
    public long Duration;

    public DateTime EndDate
    {
        // Ticks are read as UTC. For example, EndTick 1000 and Duration 300 give a start tick of
        // 700.
        get { return new DateTime(EndTick, DateTimeKind.Utc); }
    }
    public DateTime StartDate
    {
        get { return new DateTime(EndTick - Duration, DateTimeKind.Utc); }
    }

    public TrapData Info
    {
        get { return Loader<TrapDatabase>.Instance.Traps[InternalType]; }
    }

    public bool IsEnabled
    {
        get { return Loader<TrapDatabase>.Instance.Traps[InternalType].HasEnoughXP; }
    }

    public long StartTick
    {
        get { return EndTick - Duration; }
    }

    public RalroRoBundleObject ImageSprite
    {
        get { return Loader<TrapDatabase>.Instance.Traps[InternalType].Image; }
    }
}
