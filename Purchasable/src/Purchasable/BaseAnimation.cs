/*
 * Base for components that keep a list of animation entries. EditorSetup has the subclass fill
 * AnimationEntries, then collects into KillCamAnimations the names from entries flagged
 * EnablesKillCam. SetSpeed changes playback speed on the first entry's Animation component.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;
using Purchasable;
using Tiny;

namespace Purchasable
{
    [System.Serializable]
    public class BaseAnimation : RalroRoBehaviour
    {
        public List<TinyAnimationEntry> AnimationEntries;
        public List<string> KillCamAnimations;

        public override void EditorSetup()
        {
            base.EditorSetup();
            FillAnimationEntries();
            FillKillCamAnimations();
        }

        public virtual void FillAnimationEntries() { }
        public void FillKillCamAnimations()
        {
            KillCamAnimations.Clear();

            // An entry's single AnimationName and each non-empty name in its AnimationNames are
            // all collected, so a name listed twice appears twice.
            foreach (var entry in AnimationEntries)
            {
                if (!entry.EnablesKillCam)
                    continue;

                if (!string.IsNullOrEmpty(entry.AnimationName))
                {
                    KillCamAnimations.Add(entry.AnimationName);
                }

                foreach (var name in entry.AnimationNames)
                {
                    if (!string.IsNullOrEmpty(name))
                    {
                        KillCamAnimations.Add(name);
                    }
                }
            }
        }

	    public void SetSpeed(float speed)
	    {
		    // Only the first entry's Animation is used, which covers all entries because the shown
		    // subclasses bind every entry to the same component.
		    if(AnimationEntries[0].cachedAnimation != null)
		    {
				foreach(AnimationState state in AnimationEntries[0].cachedAnimation)
				{
					state.speed = speed;
				}

			}
	    }
    }
}
