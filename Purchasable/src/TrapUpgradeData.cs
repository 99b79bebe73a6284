/*
 * A protobuf record of a trap's two property upgrade levels, its stock quantity and its average
 * quality.
 */
using ProtoBuf;

[ProtoContract]
public class TrapUpgradeData
{
    [ProtoMember(1)]
    public int      PropertyLevel1;
    [ProtoMember(2)]
    public int      PropertyLevel2;
    [ProtoMember(3)]
    public int      Quantity;
    [ProtoMember(4)]
    public float    Quality;

    public void Add()
    {
        if (Quantity == 0)
        {
            Quantity = 1;
            Quality = 1;
        }
        else
        {
            // Keeps Quality as a running mean in which each added item counts as quality 1. For
            // example, Quantity 2 with Quality 0.5 gives m = 1, then Quantity 3 and Quality 2/3.
            var m = Quantity * Quality;
            Quantity++;
            Quality = (m + 1f) / Quantity;
        }
    }

    public bool IsProperty1MaxLevel
    {
        // Level 3 is the highest, matching the four-entry arrays in TrapData.
        get { return PropertyLevel1 == 3; }
    }

    public bool IsProperty2MaxLevel
    {
        get { return PropertyLevel2 == 3; }
    }
}
