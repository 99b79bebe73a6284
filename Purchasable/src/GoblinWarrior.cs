/*
 * A warrior goblin that adds a metal-armour sound to each footstep.
 */
using UnityEngine;

public sealed class GoblinWarrior : GoblinBase
{
    public override void OnFootStep()
    {
        base.OnFootStep();
        AudioManagerGenerated.Assets_SoundSFX_walk_SWORD_Hit_Metal_Armor_RR2_mono_wav.Play(transform);
    }
}
