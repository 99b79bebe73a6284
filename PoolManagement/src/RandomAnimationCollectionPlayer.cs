/*
 * Plays the clips of the attached Animation in random order with no end. Start gathers every state
 * name. Each PlayRandom call cross-fades over 0.3 s, then schedules itself 0.3 s before the chosen
 * clip ends, so each fade overlaps the previous clip's tail.
 */
using UnityEngine;
using System.Collections.Generic;

public class RandomAnimationCollectionPlayer : MonoBehaviour
{
    private List<string> animNames = new List<string>();

    public void Start()
    {
        foreach (AnimationState state in GetComponent<Animation>())
        {
            this.animNames.Add(state.name);
        }

        this.PlayRandom();
    }

    private void PlayRandom()
    {
        string animName = this.animNames.Random();
        this.GetComponent<Animation>().CrossFade(animName, 0.3f);
        this.Invoke("PlayRandom", this.GetComponent<Animation>()[animName].length - 0.3f);
    }
}
