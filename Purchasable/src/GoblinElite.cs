/*
 * Armored goblin that adds a metal-armor step sound to every footstep.
 */
using UnityEngine;

public sealed class GoblinElite : GoblinBase
{
	public override void OnFootStep()
	{
		base.OnFootStep();
        AudioManagerGenerated.Assets_SoundSFX_walk_SWORD_Hit_Metal_Armor_RR2_mono_wav.Play(base.transform);
	}
}
