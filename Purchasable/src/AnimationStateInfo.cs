/*
 * Protobuf-serializable records of body-part positions per animation. Each AnimationStateInfo
 * names an animation and holds a delay. For each of head, chest, left leg and right leg it also
 * holds a starting position and a list of time-stamped positions, and GetEntries picks the list
 * for a HitTypeEnum value.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Purchasable;
using ProtoBuf;

[Serializable]
[ProtoContract]
public class AnimationStateEntry
{
    [ProtoMember(1)]
    public float Time;

    [ProtoMember(2)]
    public Vector3 Position;
}

[Serializable]
[ProtoContract]
public class AnimationStateInfo
{
    [ProtoMember(1)]
    public string Name;

    [ProtoMember(2)]
    public float Delay;

    [ProtoMember(3)]
    public Vector3 HeadPositionAt0;

    /// <summary>
    /// Starting as empty lists means GetEntries returns a list rather than null for an object built
    /// with new.
    /// </summary>
    [ProtoMember(4)]
    public List<AnimationStateEntry> HeadEntries = new List<AnimationStateEntry>();

    [ProtoMember(5)]
    public Vector3 ChestPositionAt0;

    [ProtoMember(6)]
    public List<AnimationStateEntry> ChestEntries = new List<AnimationStateEntry>();

    [ProtoMember(7)]
    public Vector3 LegLeftPositionAt0;

    [ProtoMember(8)]
    public List<AnimationStateEntry> LegLeftEntries = new List<AnimationStateEntry>();

    [ProtoMember(9)]
    public Vector3 LegRightPositionAt0;

    [ProtoMember(10)]
    public List<AnimationStateEntry> LegRightEntries = new List<AnimationStateEntry>();

    public List<AnimationStateEntry> GetEntries(HitTypeEnum where)
    {
        switch (where)
        {
            case HitTypeEnum.Head:
                return HeadEntries;
            case HitTypeEnum.Chest:
                return ChestEntries;
            case HitTypeEnum.LegLeft:
                return LegLeftEntries;
            case HitTypeEnum.LegRight:
                return LegRightEntries;
            // Any hit type not listed above falls back to the head entries instead of failing.
            default:
                return HeadEntries;
        }
    }
}
