/*
 * Animation setup for an orc. FillAnimationEntries replaces AnimationEntries with a new list of
 * its fourteen entry fields, each bound to this object's Animation component.
 * MapBaseAnimToCorpseAnim copies each clip this object has into the orc_corpses Animation under
 * the same parent, but only when the corpse lacks a state of that name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Purchasable
{
    [System.Serializable]
    public class OrcAnimation : BaseAnimation
    {
        public TinyAnimationEntry IdleEntry, AttackEntry, ChestHitEntry, ChestEntry, HeadHitEntry, HeadEntry, LegEntry, LegLoopEntry, LegChestHitEntry, LegHeadHitEntry, LegDeathEntry, RunEntry, DefendChest, DefendHead;


        public override void FillAnimationEntries()
        {
            base.FillAnimationEntries();

            // A new list is assigned rather than the old one cleared, so any other holder of the
            // previous list keeps its old contents.
            AnimationEntries = new List<TinyAnimationEntry>()
            {
                IdleEntry,AttackEntry,ChestHitEntry,ChestEntry,HeadHitEntry,HeadEntry,
                LegEntry,LegLoopEntry,LegChestHitEntry,LegHeadHitEntry,LegDeathEntry,RunEntry,DefendChest,DefendHead
            };

            for (int i = 0, iMax = AnimationEntries.Count; i < iMax; i++)
            {
                AnimationEntries[i].cachedAnimation = GetComponent<Animation>();
            }
        }
        [ContextMenu("MapBaseAnimToCorpseAnim")]
        public void MapBaseAnimToCorpseAnim()
        {
            var ownAnimation = cachedGameObject.GetComponent<Animation>();

            var corpseTransform = cachedTransform.parent.GetComponentsInChildren<Transform>(true).Find(p => p.name == "orc_corpses");
            var corpseAnimation = corpseTransform.GetComponent<Animation>();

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

        
    }
}
