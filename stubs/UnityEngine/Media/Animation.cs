// Stand-in for the Unity engine (legacy UnityEngine.Animation, AnimationState, AnimationClip, WrapMode and the play
// enums): written from the project's callers. No pose is computed; the states keep their times, which advance with
// Time.deltaTime each frame, and a non-looping state stops once its clip's length has passed.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Unity's WrapMode.Once and Clamp (both 1) are missing here. A state whose mode is not Loop,
    /// PingPong or ClampForever stops at its clip's end, as Once does in Unity.
    /// </summary>
    public enum WrapMode
    {
        Default = 0,
        Loop = 2,
        PingPong = 4,
        ClampForever = 8
    }

    public enum PlayMode
    {
        StopSameLayer = 0,
        StopAll = 4
    }

    public enum QueueMode
    {
        CompleteOthers = 0,
        PlayNow = 2
    }

    public enum AnimationBlendMode
    {
        Blend,
        Additive
    }

    public class AnimationClip : Object
    {
        public WrapMode wrapMode = WrapMode.Default;

        public AnimationClip()
        {
        }

        // Read-only in the engine (it comes from the clip's curves); settable here, where clips have no curves.
        public float length { get; set; }
    }

    public class AnimationState
    {
        List<Transform> m_mixing = new List<Transform>();

        public string name;
        public AnimationClip clip { get; internal set; }
        public float time;
        public float speed = 1f;
        public float weight;
        public bool enabled;
        public int layer;
        public WrapMode wrapMode;
        public AnimationBlendMode blendMode = AnimationBlendMode.Blend;

        internal bool queued;
        internal PlayMode queuedPlayMode;

        public float length
        {
            get { return clip != null ? clip.length : 0f; }
        }

        public float normalizedTime
        {
            get { return length > 0f ? time / length : 0f; }
            set { time = value * length; }
        }

        public void AddMixingTransform(Transform mix)
        {
            AddMixingTransform(mix, true);
        }

        /// <summary>
        /// The recursive argument is ignored, and the list is never read because no pose is
        /// computed. In Unity, recursive decides whether the children of mix are animated as well.
        /// </summary>
        public void AddMixingTransform(Transform mix, bool recursive)
        {
            if (mix != null && !m_mixing.Contains(mix))
                m_mixing.Add(mix);
        }

        public void RemoveMixingTransform(Transform mix)
        {
            m_mixing.Remove(mix);
        }

        internal AnimationState Clone()
        {
            var copy = (AnimationState)MemberwiseClone();
            copy.m_mixing = new List<Transform>(m_mixing);
            return copy;
        }

        internal bool Loops
        {
            get { return wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong || wrapMode == WrapMode.ClampForever; }
        }
    }

    public class Animation : Behaviour, IEnumerable
    {
        List<AnimationState> m_stateList = new List<AnimationState>();
        Animation m_owner;          // the component the state list belongs to (a shallow clone gets its own copy)

        // The animations subscribed to the engine update (kept outside the fields, which Instantiate copies).
        static readonly HashSet<Animation> s_ticking = new HashSet<Animation>(ReferenceEqualityComparer.Instance);

        public AnimationClip clip;

        WrapMode m_wrapMode = WrapMode.Default;

        List<AnimationState> m_states
        {
            get
            {
                if (!ReferenceEquals(m_owner, this))
                {
                    var copy = new List<AnimationState>();
                    foreach (AnimationState s in m_stateList)
                    {
                        var c = (AnimationState)s.Clone();
                        copy.Add(c);
                    }
                    m_stateList = copy;
                    m_owner = this;
                }
                return m_stateList;
            }
        }

        public AnimationState this[string name]
        {
            get { return Find(name); }
        }

        public bool isPlaying
        {
            get
            {
                foreach (AnimationState s in m_states)
                    if (s.enabled)
                        return true;
                return false;
            }
        }

        public IEnumerator GetEnumerator()
        {
            return new List<AnimationState>(m_states).GetEnumerator();
        }

        AnimationState Find(string name)
        {
            foreach (AnimationState s in m_states)
                if (s.name == name)
                    return s;
            return null;
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            if (clip == null)
                return;
            AnimationState state = Find(newName);
            if (state == null)
            {
                state = new AnimationState();
                state.name = newName;
                m_states.Add(state);
            }
            state.clip = clip;
            // Animation has no public wrapMode here, so m_wrapMode stays Default, and a clip with
            // Default mode gives a Default state. In Unity, the component's wrapMode would fill it
            // in.
            state.wrapMode = clip.wrapMode != WrapMode.Default ? clip.wrapMode : m_wrapMode;
            if (this.clip == null)
                this.clip = clip;
        }

        public void RemoveClip(AnimationClip clip)
        {
            m_states.RemoveAll(s => s.clip == clip);
        }

        public bool IsPlaying(string name)
        {
            AnimationState s = Find(name);
            return s != null && s.enabled;
        }

        public bool Play()
        {
            return Play(PlayMode.StopSameLayer);
        }

        public bool Play(PlayMode mode)
        {
            if (clip == null)
                return false;
            if (Find(clip.name) == null)
                AddClip(clip, clip.name);
            return Play(clip.name, mode);
        }

        public bool Play(string animation)
        {
            return Play(animation, PlayMode.StopSameLayer);
        }

        public bool Play(string animation, PlayMode mode)
        {
            AnimationState state = Find(animation);
            if (state == null)
            {
                Debug.LogError("The animation state " + animation + " could not be played because it couldn't be found!");
                return false;
            }
            StopOthers(state, mode);
            Start(state, true);
            return true;
        }

        public void CrossFade(string animation)
        {
            CrossFade(animation, 0.3f, PlayMode.StopSameLayer);
        }

        public void CrossFade(string animation, float fadeLength)
        {
            CrossFade(animation, fadeLength, PlayMode.StopSameLayer);
        }

        // The fade is not modelled: the named state plays at once and the others of its layer stop.
        public void CrossFade(string animation, float fadeLength, PlayMode mode)
        {
            AnimationState state = Find(animation);
            if (state == null)
                return;
            StopOthers(state, mode);
            Start(state, !state.enabled);
        }

        public void Blend(string animation)
        {
            Blend(animation, 1f, 0.3f);
        }

        /// <summary>
        /// fadeLength is ignored: the weight jumps to targetWeight at once, whereas Unity fades it
        /// over fadeLength seconds.
        /// </summary>
        public void Blend(string animation, float targetWeight, float fadeLength)
        {
            AnimationState state = Find(animation);
            if (state == null)
                return;
            if (!state.enabled)
                Start(state, true);
            state.weight = targetWeight;
        }

        public AnimationState PlayQueued(string animation)
        {
            return PlayQueued(animation, QueueMode.CompleteOthers, PlayMode.StopSameLayer);
        }

        // A queued state starts when the other states of its layer have finished (at once with QueueMode.PlayNow).
        public AnimationState PlayQueued(string animation, QueueMode queue, PlayMode mode)
        {
            // Here the named state itself is queued and returned. Unity queues and returns a new
            // copy of the state, so the same clip can be playing and queued at once.
            AnimationState state = Find(animation);
            if (state == null)
                return null;
            bool othersPlaying = false;
            foreach (AnimationState s in m_states)
                if (s != state && s.enabled && (mode == PlayMode.StopAll || s.layer == state.layer))
                    othersPlaying = true;
            if (queue == QueueMode.PlayNow || !othersPlaying)
            {
                Start(state, true);
            }
            else
            {
                state.queued = true;
                state.queuedPlayMode = mode;
                EnsureTicking();
            }
            return state;
        }

        public AnimationState CrossFadeQueued(string animation)
        {
            return PlayQueued(animation, QueueMode.CompleteOthers, PlayMode.StopSameLayer);
        }

        /// <summary>
        /// fadeLength is ignored, and the queued state starts at full weight, whereas Unity fades
        /// it in.
        /// </summary>
        public AnimationState CrossFadeQueued(string animation, float fadeLength)
        {
            return PlayQueued(animation, QueueMode.CompleteOthers, PlayMode.StopSameLayer);
        }

        public void Stop()
        {
            foreach (AnimationState s in m_states)
                StopState(s);
        }

        public void Stop(string name)
        {
            AnimationState s = Find(name);
            if (s != null)
                StopState(s);
        }

        // No pose to apply.
        public void Sample()
        {
        }

        static void StopState(AnimationState s)
        {
            s.enabled = false;
            s.queued = false;
            s.time = 0f;
            s.weight = 0f;
        }

        void StopOthers(AnimationState state, PlayMode mode)
        {
            foreach (AnimationState s in m_states)
            {
                if (s != state && (mode == PlayMode.StopAll || s.layer == state.layer))
                    StopState(s);
            }
        }

        void Start(AnimationState state, bool rewind)
        {
            state.queued = false;
            if (rewind)
                state.time = state.speed < 0f ? state.length : 0f;
            state.weight = 1f;
            state.enabled = true;
            // A state with nothing to play is done at once.
            if (state.length <= 0f && !state.Loops)
            {
                state.enabled = false;
                state.time = 0f;
                return;
            }
            EnsureTicking();
        }

        void EnsureTicking()
        {
            if (s_ticking.Add(this))
                Player.EngineUpdate += Tick;
        }

        void Tick()
        {
            if (this == null)
            {
                s_ticking.Remove(this);
                Player.EngineUpdate -= Tick;
                return;
            }
            if (!enabled || !gameObject.activeInHierarchy)
                return;

            float dt = Time.deltaTime;
            bool any = false;
            foreach (AnimationState s in m_states.ToArray())
            {
                if (!s.enabled)
                    continue;
                s.time += dt * s.speed;
                float length = s.length;
                if (!s.Loops && (s.speed >= 0f ? s.time >= length : s.time <= 0f))
                    StopState(s);
                else
                    any = true;
            }

            foreach (AnimationState q in m_states.ToArray())
            {
                if (!q.queued)
                    continue;
                bool blocked = false;
                foreach (AnimationState s in m_states)
                    if (s != q && s.enabled && (q.queuedPlayMode == PlayMode.StopAll || s.layer == q.layer))
                        blocked = true;
                if (!blocked)
                {
                    StopOthers(q, q.queuedPlayMode);
                    Start(q, true);
                }
                any = true;
            }

            if (!any && !isPlaying)
            {
                s_ticking.Remove(this);
                Player.EngineUpdate -= Tick;
            }
        }
    }
}
