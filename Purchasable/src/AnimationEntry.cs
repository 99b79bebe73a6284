using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// One animation of a character: a clip name, or a list of alternative clip names of which one is
/// picked when played, on the character's Animation component.
/// </summary>
[Serializable]
public class AnimationEntry
{
    public string AnimationName;
    public string[] AnimationNames = new string[0];
    public float CrossfadeDuration = 0.3f;
    public Animation cachedAnimation;

    [NonSerialized]
    private string currentAnimName;

    /// <summary>
    /// The clip last played, or before the first play the entry's first clip name.
    /// </summary>
    public string CurrentAnimName
    {
        get
        {
            if (string.IsNullOrEmpty(currentAnimName))
            {
                currentAnimName = PickName(false);
            }
            return currentAnimName;
        }
    }

    public AnimationState CurrentAnimState
    {
        get { return cachedAnimation[CurrentAnimName]; }
    }

    /// <summary>
    /// Length in seconds of the current clip, 0 when the clip does not exist.
    /// </summary>
    public float Length
    {
        get
        {
            AnimationState state = AnimationExist() ? CurrentAnimState : null;
            return state != null ? state.length : 0f;
        }
    }

    public bool AnimationExist()
    {
        string name = CurrentAnimName;
        return cachedAnimation != null && !string.IsNullOrEmpty(name) && cachedAnimation[name] != null;
    }

    /// <summary>
    /// Plays the entry: cross-faded over CrossfadeDuration or at once, queued behind the playing
    /// clip or replacing it. With random set, one of AnimationNames is picked at random.
    /// </summary>
    public void PlayAnimation(bool crossFade = false, bool queued = false, bool random = false)
    {
        currentAnimName = PickName(random);
        if (!AnimationExist())
        {
            return;
        }

        if (queued)
        {
            if (crossFade)
                cachedAnimation.CrossFadeQueued(currentAnimName, CrossfadeDuration);
            else
                cachedAnimation.PlayQueued(currentAnimName);
        }
        else if (crossFade)
        {
            cachedAnimation.CrossFade(currentAnimName, CrossfadeDuration);
        }
        else
        {
            cachedAnimation.Play(currentAnimName);
        }
    }

    /// <summary>
    /// Waits while the current clip is playing.
    /// </summary>
    public IEnumerator WaitForFinish()
    {
        while (AnimationExist() && cachedAnimation.IsPlaying(CurrentAnimName))
        {
            yield return null;
        }
    }

    /// <summary>
    /// Poses the character at the first frame of the current clip without playing it.
    /// </summary>
    public void Sample()
    {
        if (!AnimationExist())
        {
            return;
        }
        AnimationState state = CurrentAnimState;
        state.enabled = true;
        state.weight = 1f;
        state.time = 0f;
        cachedAnimation.Sample();
        state.enabled = false;
    }

    private string PickName(bool random)
    {
        int count = AnimationNames != null ? AnimationNames.Length : 0;
        if (count > 0 && (random || string.IsNullOrEmpty(AnimationName)))
        {
            return AnimationNames[random ? UnityEngine.Random.Range(0, count) : 0];
        }
        return AnimationName;
    }
}
