/*
 * Protobuf-serialized record of an owned arrow type: its quantity, a seen flag and a UTC tick
 * window. Its properties combine this record with TinyData's selected arrows and the current bow's
 * capacity. From these they work out how many arrows are loaded, how many remain, and what a full
 * load costs. Type 0 is the normal arrow, which always counts as equipped once.
 */
using System;
using ProtoBuf;
using UnityEngine;
using System.Linq;


[Serializable]
[ProtoContract]
public class SpecialArrow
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

    public DateTime EndDate => new DateTime(this.EndTick, DateTimeKind.Utc);
    public DateTime StartDate => new DateTime(this.EndTick - this.Duration, DateTimeKind.Utc);

    public ArrowData Info => Loader<ArrowDatabase>.Instance.Arrows[this.InternalType];

    public bool IsEnabled => Loader<ArrowDatabase>.Instance.Arrows[this.InternalType].HasEnoughXP;

    /// <summary>
    /// A special arrow counts as equipped when the index of its type within TinyData.Arrows appears
    /// in SelectedArrows.
    /// </summary>
    public bool IsEquipped => this.InternalType == 0 || TinyData.Instance.SelectedArrows.Contains(TinyData.Instance.Arrows.FindIndex(p => p.InternalType == this.InternalType));

    public int EquippedCount => this.InternalType == 0 ? 1 : TinyData.Instance.SelectedArrows.Count(akkorezlesz => akkorezlesz == TinyData.Instance.Arrows.FindIndex(p => p.InternalType == this.InternalType));

    public long StartTick => this.EndTick - this.Duration;

    public int RemainingQuantityAfterEquip => this.IsEquipped ? this.Quantity - this.CurrentQuantityByCurrentBow : this.Quantity;

    /// <summary>
    /// Capped by capacity per equipped slot. With Quantity 12, capacity 5 and two slots, the result
    /// is 10, leaving RemainingQuantityAfterEquip at 2.
    /// </summary>
    public int CurrentQuantityByCurrentBow => Mathf.Min(this.Quantity, this.MaxQuantityByCurrentBow * this.EquippedCount);

    /// <summary>
    /// The load beyond one slot's capacity; in the example above, 10 - 5 = 5.
    /// </summary>
    public int CurrentQuantityByCurrentBowIfSameType => this.CurrentQuantityByCurrentBow - this.MaxQuantityByCurrentBow;

    /// <summary>
    ///     HOW MUCH A TOWER BOW CAN CARRY EQUIVALENT TO THE CURRENT SELECTED TOWER BOW
    /// </summary>
    public int MaxQuantityByCurrentBow => this.InternalType == 0 ? Bows.CurrentSettingBow.NormalArrowQuantity : Bows.CurrentSettingBow.SpecialArrowQuantity;

    public int MaxQuantityByCurrentBowIfSame => this.InternalType == 0 ? Bows.CurrentSettingBow.NormalArrowQuantity : Bows.CurrentSettingBow.SpecialArrowQuantity * 2;

    public int MaxQuantityByCurrentBowSubtractQuantity => Mathf.Max(0, this.MaxQuantityByCurrentBow - this.Quantity);

    public int MaxQuantityByCurrentBowSubtractQuantityIfSame => Mathf.Max(0, this.MaxQuantityByCurrentBowIfSame - this.Quantity);

    public int Price => Loader<ArrowDatabase>.Instance.Arrows[this.InternalType].PriceInt;

    /// <summary>
    /// A full load costs a tenth of the unit price per arrow, rounded up: capacity 5 at price 30
    /// costs 15.
    /// </summary>
    public int PriceForMaxQuantity => Mathf.CeilToInt(this.MaxQuantityByCurrentBow * Loader<ArrowDatabase>.Instance.Arrows[this.InternalType].PriceInt * 0.1f);

    public RalroRoBundleObject ImageSprite
        => Loader<ArrowDatabase>.Instance.Arrows[this.InternalType].Image;

    public bool IsNormalArrow => this.InternalType == 0;
}
