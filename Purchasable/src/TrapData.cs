/*
 * A protobuf-serialized definition of one trap type. It holds XP and level requirements, two
 * upgradable properties with per-level values and prices, production and queue values, a flag
 * color and text keys. The per-level arrays are indexed by the upgrade levels stored in
 * TrapUpgradeData.
 */
using ProtoBuf;
using UnityEngine;

[ProtoContract]
public class TrapData : Item
{
    public const int                MaxLevel = 4;

    [ProtoMember(1)]
    public int                      XPRequired;
    [ProtoMember(2)]
    public int[]                    PropertyValue1;
    [ProtoMember(3)]
    public int[]                    PropertyPrice1 ;
    [ProtoMember(4)]
    public int[]                    PropertyValue2;
    [ProtoMember(5)]
    public int[]                    PropertyPrice2;

    [ProtoMember(6)]
    public int                      Day;

    [ProtoMember(7)]
    public LanguageKey              PropertyName1;
    [ProtoMember(8)]
    public LanguageKey              PropertyName2;

    [ProtoMember(9)]
    public int                      ProductionDuration;
    [ProtoMember(10)]
    public int                      LevelRequired;
    [ProtoMember(11)]
    public Color                    FlagColor;
    [ProtoMember(12)]
    public int                      QueueRequirement;

    [ProtoMember(13)]
    public LanguageKey              PropertyValueName1;
    [ProtoMember(14)]
    public LanguageKey              PropertyValueName2;

    public static TrapData CreateNew()
    {
        // Each array gets MaxLevel entries, so valid property levels run from 0 to 3.
        return new TrapData
        {
            PropertyValue1  = new int[4],
            PropertyPrice1  = new int[4],
            PropertyValue2  = new int[4],
            PropertyPrice2  = new int[4],
        };
    }
    public bool HasEnoughXP
    {
        // Compares the player's current XP in TinyData with this trap's requirement; equal XP
        // counts as enough.
        get { return TinyData.Instance.XP >= XPRequired; }
    }

    public string LevelRequirementString
    {
        // Shows the level one-based: a stored LevelRequired of 0 is shown as "1".
        get { return (LevelRequired + 1).ToStringFast(); }
    }
}
