/*
 * Defines a phalanx goblin: armor hits play an additive flinch, and chest and leg hits do nothing.
 * Entering a tower or sliding breaks its shield before the base behaviour runs.
 */
using UnityEngine;

public sealed class GoblinPhalanx : GoblinBase
{
    public const string phalanx_hit = "phalanx_hit";
    public override void ArmorHit()
    {
        var animation = AnimationController.GetComponent<Animation>();
        // Layer 1 with additive blending lets the flinch play on top of the current animation.
        animation[phalanx_hit].layer = 1;
        animation[phalanx_hit].blendMode = AnimationBlendMode.Additive;
        animation[phalanx_hit].weight = 0.0f;
        animation.Play(phalanx_hit);
    }

    public override void HitChest()
    {
    }

    public override void HitLeg()
    {
    }

    public override void OnTowerEntry1()
    {
        DieShield();
        base.OnTowerEntry1();
    }

    public override void OnTowerEntry2()
    {
        DieShield();
        base.OnTowerEntry2();
    }

    public override void OnTowerEntry3()
    {
        DieShield();
        base.OnTowerEntry3();
    }

    public override void OnSlide()
    {
        DieShield();
        base.OnSlide();
    }
}
