/*
 * Animation setup for a goblin. Its many entry fields are gathered into AnimationEntries in a
 * fixed order, and each is bound to this object's Animation component. Helper methods take clips
 * and names from the first GoblinScout in the scene, whose child named goblin_scout supplies the
 * reference Animation. Each Set...Entry method writes fixed clip names into its entries and
 * imports only the matching scout clips this Animation lacks. MapBaseAnimToCorpseAnim pushes this
 * object's clips onto a corpse Animation, and MapScout copies entry names by position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Purchasable
{
    [System.Serializable]
    public class GoblinBaseAnimation : BaseAnimation
    {
        public TinyAnimationEntry HeadEntry;
        public TinyAnimationEntry ChestEntry;
        public TinyAnimationEntry LegEntry;
        public TinyAnimationEntry StunEntry;
        public TinyAnimationEntry StunExitEntry;
        public TinyAnimationEntry IdleEntry;
        public TinyAnimationEntry HitEntry;
        public TinyAnimationEntry HeadHitEntry;
        public TinyAnimationEntry ChestHitEntry;
        public TinyAnimationEntry RunEntry;
        public TinyAnimationEntry RunInjuredEntry;
        public TinyAnimationEntry ShieldWalkEntry;
        public TinyAnimationEntry ArmorHitEntry;
	    public TinyAnimationEntry Tower1Entry;
		public TinyAnimationEntry Tower1IdleEntry;
		public TinyAnimationEntry Tower1BurnEntry;
		public TinyAnimationEntry Tower2Entry;
		public TinyAnimationEntry Tower2IdleEntry;
		public TinyAnimationEntry Tower2BurnEntry;
		public TinyAnimationEntry Tower3Entry;
		public TinyAnimationEntry GameOverEntry;
        public TinyAnimationEntry ExplosionEffect;
		public TinyAnimationEntry ElectricEffect;
		public TinyAnimationEntry JumpEntry;
		public TinyAnimationEntry FlyEntry;
		public TinyAnimationEntry LandEntry;
		public TinyAnimationEntry FlyDeathEntry;
		public TinyAnimationEntry BallistaEntry;
		public TinyAnimationEntry TarSlideEntry;
		public TinyAnimationEntry FireRun;
		public TinyAnimationEntry FireStop;
		public TinyAnimationEntry FireDeath;
		public TinyAnimationEntry Attack;
		public TinyAnimationEntry JumpOut;
		public TinyAnimationEntry Throw;
		public TinyAnimationEntry ThrowDeath;
		public TinyAnimationEntry WatchOut;
		public TinyAnimationEntry WatchOutDeath;
		public TinyAnimationEntry Defend;

        public override void FillAnimationEntries()
        {
            base.FillAnimationEntries();
            // Clearing first keeps repeated EditorSetup runs from appending a second copy of every
            // entry.
            AnimationEntries.Clear();

            // This order is the index order MapScout copies by. The scout's list is built by this
            // same code, so entries line up position by position, though the order differs from
            // the field declarations.
            AnimationEntries.AddRange(new List<TinyAnimationEntry>{ HeadEntry, ChestEntry, LegEntry, StunEntry, StunExitEntry, HitEntry, HeadHitEntry, ChestHitEntry,
                IdleEntry, RunInjuredEntry, RunEntry, ShieldWalkEntry, ArmorHitEntry, Tower1Entry, Tower1IdleEntry, Tower2Entry, Tower2IdleEntry, 
                Tower3Entry, GameOverEntry, ExplosionEffect, ElectricEffect , JumpEntry, FlyEntry, LandEntry, FlyDeathEntry, BallistaEntry, 
                Tower1BurnEntry, Tower2BurnEntry, TarSlideEntry, FireRun, FireStop, FireDeath, Attack, JumpOut, Throw, ThrowDeath, 
                WatchOut, WatchOutDeath, Defend});

            for (int i = 0, iMax = AnimationEntries.Count; i < iMax; i++)
            {
                // Every entry shares this object's Animation component, which
                // BaseAnimation.SetSpeed relies on when it reads only the first entry.
                AnimationEntries[i].cachedAnimation = GetComponent<Animation>();
            }
        }

        public void SetBurnEntries()
        {
			// These four names are both the clips to import and the names written into the
			// matching entries below.
			var burnNames = new List<string>();
			burnNames.Add("tower_in1_burn");
			burnNames.Add("tower_in2_burn");
			burnNames.Add("stun_death");
			burnNames.Add("death_ballista");

			// Each entry gets a one-element array, replacing whatever names it held before.
			Tower1BurnEntry.AnimationNames = new string[] { "tower_in1_burn" };
			Tower2BurnEntry.AnimationNames = new string[] { "tower_in2_burn" };
			LegEntry.AnimationNames = new string[] { "stun_death" };
			BallistaEntry.AnimationNames = new string[] { "death_ballista" };

            var ownAnimation = cachedGameObject.GetComponent<Animation>();
            // The source is the first GoblinScout returned by FindObjectsOfType, searched through
            // inactive children too for a Transform named goblin_scout; no scouts makes scouts[0]
            // throw.
            var scouts = GameObject.FindObjectsOfType<GoblinScout>();
            var scoutTransform = scouts[0].GetComponentsInChildren<Transform>(true).Find(p => p.name == "goblin_scout");
            var scoutAnimation = scoutTransform.GetComponent<Animation>();


            // A scout clip is added under its own name only when no state here already has that
            // name, so running the method again adds nothing.
            foreach (var burnName in burnNames)
            {
                foreach (AnimationState state in scoutAnimation)
                {
                    if (state.name == burnName)
                    {
                        var hasIt = false;
                        foreach (AnimationState otherState in ownAnimation)
                        {
                            // The |= keeps scanning every state instead of stopping at the first
                            // match; the result is the same.
                            hasIt |= otherState.name == burnName;
                        }

                        if (!hasIt)
                            ownAnimation.AddClip(state.clip, state.name);
                    }
                }
            }

        }

		public void SetTar()
		{
			var meshRenderer = cachedGameObject.GetComponentsInChildren<SkinnedMeshRenderer>(true)[0];
			// Points this object's AnimationEventForwarder, added if missing, at the nearest
			// BaseEnemy in the parent chain, so forwarded calls reach that enemy.
			var enemy = cachedGameObject.GetComponentInParent<BaseEnemy>();
			var animationForwarder = cachedGameObject.GetComponent<AnimationEventForwarder>();

			if(animationForwarder == null)
				animationForwarder = cachedGameObject.AddComponent<AnimationEventForwarder>();

			animationForwarder.Target = enemy;
		}

		[RalroRoEditor]
		public void MapBaseAnimToCorpseAnim()
		{
			var ownAnimation = cachedGameObject.GetComponent<Animation>();

			// The corpse Animation is looked up by the name goblin_corpses among the parent's
			// descendants, inactive ones included.
			var corpseTransform = cachedTransform.parent.GetComponentsInChildren<Transform>(true).Find(p => p.name == "goblin_corpses");
			var corpseAnimation = corpseTransform.GetComponent<Animation>();

			// Copies in one direction only: clips this object has and the corpse lacks are added,
			// and nothing is removed.
			foreach (AnimationState state in ownAnimation)
			{
				bool hasIt = false;
				foreach (AnimationState otherState in corpseAnimation)
				{
					hasIt |= state.name == otherState.name;
				}

				if (!hasIt)
					corpseAnimation.AddClip(state.clip, state.name);
			}

		}

		[RalroRoEditor]
		public void MapScout()
		{
			var scouts = GameObject.FindObjectsOfType<GoblinScout>();
			var scoutTransform = scouts[0].GetComponentsInChildren<Transform>(true).Find(p => p.name == "goblin_scout");
			var scoutAnimation = scoutTransform.GetComponent<Animation>();
			var myCorpseAnimation = cachedGameObject.GetComponent<Animation>();
			// The scout's own GoblinBaseAnimation supplies the entry names copied below.
			var scoutInfo = scoutTransform.GetComponent<GoblinBaseAnimation>();

			//add missing animation entries
			foreach (AnimationState state in scoutAnimation)
			{
				bool hasIt = false;
				foreach (AnimationState otherState in myCorpseAnimation)
					hasIt |= state.name == otherState.name;

				if (!hasIt)
					myCorpseAnimation.AddClip(state.clip, state.name);
			}


			// Copies by index, so the scout's list must be at least as long as this one.
			// ToList().ToArray() gives each entry its own array instead of sharing the scout's.
			for (int i = 0; i < AnimationEntries.Count; i++)
			{
				AnimationEntries[i].AnimationName = scoutInfo.AnimationEntries[i].AnimationName;
				AnimationEntries[i].AnimationNames = scoutInfo.AnimationEntries[i].AnimationNames.ToList().ToArray();
			}
		}

	    public void SetSlideEntry()
	    {
		    // Swaps tar_slide for goblin_tar_slide from the scout, the same name given to
		    // TarSlideEntry.
		    var remove = new List<string>(){"tar_slide"};
		    var add = new List<string>(){"goblin_tar_slide"};

		    TarSlideEntry.AnimationNames = new string[] {"goblin_tar_slide"};
       
		    var ownAnimation = cachedGameObject.GetComponent<Animation>();
		    var scouts = GameObject.FindObjectsOfType<GoblinScout>();
		    var scoutTransform = scouts[0].GetComponentsInChildren<Transform>(true).Find(p => p.name == "goblin_scout");
		    var scoutAnimation = scoutTransform.GetComponent<Animation>();

		    foreach (var clipToRemove in remove)
		    {
			    foreach (AnimationState clip in ownAnimation)
			    {
				    if (clip.name == clipToRemove)
				    {
					    // Stops at the first state with that name, leaving the loop as soon as the
					    // clip set has changed.
					    ownAnimation.RemoveClip(clip.clip);
						break;
				    }
			    }
		    }

		    foreach (var clipToAdd in add)
		    {
			    foreach (AnimationState state in scoutAnimation)
			    {
				    // Uses the same add-if-missing check as SetBurnEntries, so each named scout
				    // clip is imported at most once.
				    if (state.name == clipToAdd)
				    {
					    bool hasIt = false;
						foreach (AnimationState otherState in ownAnimation)
							hasIt |= otherState.name == clipToAdd;

						if (!hasIt)
							ownAnimation.AddClip(state.clip, state.name);
				    }
			    }
		    }
		}

		public void SetFireEntry()
		{
			// These names are written into FireStop, FireRun and FireDeath and also imported from
			// the scout; a name the scout lacks is skipped without error.
			var add = new List<string>() { "fire_stop", "run_fire", "back_death" };

			FireStop.AnimationNames = new string[] { "fire_stop" };
			FireRun.AnimationNames = new string[] { "run_fire" };
			FireDeath.AnimationNames = new string[] { "back_death" };
       
			var ownAnimation = cachedGameObject.GetComponent<Animation>();
			var scouts = GameObject.FindObjectsOfType<GoblinScout>();
			var scoutTransform = scouts[0].GetComponentsInChildren<Transform>(true).Find(p => p.name == "goblin_scout");
			var scoutAnimation = scoutTransform.GetComponent<Animation>();

			foreach (var clipToAdd in add)
			{
				foreach (AnimationState state in scoutAnimation)
				{
					if (state.name == clipToAdd)
					{
						bool hasIt = false;
						foreach (AnimationState otherState in ownAnimation)
							hasIt |= otherState.name == clipToAdd;

						if (!hasIt)
							ownAnimation.AddClip(state.clip, state.name);
					}
				}
			}
		}

		public void SetJumpEntry()
		{
			// Jump, fly, land and fly-death entries each get one clip name, and the same clips are
			// copied from the scout if missing here.
			var add = new List<string>() { "jump_jump", "jump_fly", "jump_land", "death_head3" };

			JumpEntry.AnimationNames = new string[] { "jump_jump" };
			FlyEntry.AnimationNames = new string[] { "jump_fly" };
			LandEntry.AnimationNames = new string[] { "jump_land" };
			FlyDeathEntry.AnimationNames = new string[] { "death_head3" };
       
			var ownAnimation = cachedGameObject.GetComponent<Animation>();
			var scouts = GameObject.FindObjectsOfType<GoblinScout>();
			var scoutTransform = scouts[0].GetComponentsInChildren<Transform>(true).Find(p => p.name == "goblin_scout");
			var scoutAnimation = scoutTransform.GetComponent<Animation>();

			foreach (var clipToAdd in add)
			{
				foreach (AnimationState state in scoutAnimation)
				{
					if (state.name == clipToAdd)
					{
						bool hasIt = false;
						foreach (AnimationState otherState in ownAnimation)
							hasIt |= otherState.name == clipToAdd;

						if (!hasIt)
							ownAnimation.AddClip(state.clip, state.name);
					}
				}
			}
		}
	}
}
