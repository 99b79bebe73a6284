// Stand-in for the Unity engine (UnityEngine.AudioSource, AudioClip, AudioListener, UnityEngine.Audio mixers):
// written from the project's callers. No sound is made; a source counts as playing until its clip's length has
// passed (in real time, as audio is not scaled by Time.timeScale).
using System;
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
    public enum AudioDataLoadState
    {
        Unloaded,
        Loading,
        Loaded,
        Failed
    }

    public enum AudioRolloffMode
    {
        Logarithmic,
        Linear,
        Custom
    }

    public enum AudioType
    {
        UNKNOWN = 0,
        ACC = 1,
        AIFF = 2,
        OGGVORBIS = 14,
        WAV = 20,
        MPEG = 13
    }

    public class AudioClip : Object
    {
        float[] m_data = new float[0];

        public int samples { get; private set; }
        public int channels { get; private set; } = 1;
        public int frequency { get; private set; } = 44100;
        public AudioDataLoadState loadState { get; private set; } = AudioDataLoadState.Loaded;
        public bool preloadAudioData = true;
        public bool loadInBackground;

        public AudioClip()
        {
        }

        public float length
        {
            get { return frequency > 0 ? (float)samples / frequency : 0f; }
        }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            var clip = new AudioClip();
            clip.name = name;
            clip.samples = Math.Max(0, lengthSamples);
            clip.channels = Math.Max(1, channels);
            clip.frequency = frequency;
            clip.m_data = new float[clip.samples * clip.channels];
            return clip;
        }

        public bool SetData(float[] data, int offsetSamples)
        {
            int start = offsetSamples * channels;
            int n = Math.Min(data.Length, m_data.Length - start);
            if (n > 0)
                Array.Copy(data, 0, m_data, start, n);
            return true;
        }

        public bool GetData(float[] data, int offsetSamples)
        {
            int start = offsetSamples * channels;
            int n = Math.Min(data.Length, m_data.Length - start);
            if (n > 0)
                Array.Copy(m_data, start, data, 0, n);
            return true;
        }

        public bool LoadAudioData()
        {
            loadState = AudioDataLoadState.Loaded;
            return true;
        }

        public bool UnloadAudioData()
        {
            loadState = AudioDataLoadState.Unloaded;
            return true;
        }
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1f;
        public static bool pause;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool mute;
        public bool playOnAwake = true;
        public bool ignoreListenerPause;
        public bool ignoreListenerVolume;
        public bool bypassEffects;
        public bool bypassListenerEffects;
        public bool bypassReverbZones;
        public float spatialBlend;
        public float panStereo;
        public int priority = 128;
        public float dopplerLevel = 1f;
        public float minDistance = 1f;
        public float maxDistance = 500f;
        public float spread;
        public AudioRolloffMode rolloffMode = AudioRolloffMode.Logarithmic;
        public AudioMixerGroup outputAudioMixerGroup;

        bool m_playing;
        bool m_paused;
        float m_startedAt;     // real time at which position 0 of the clip was (or will be) playing
        float m_pausedAt;      // clip position when paused
        float m_oneShotEnd = -1f;

        static float Now
        {
            get { return Time.realtimeSinceStartup; }
        }

        float Rate
        {
            get { return Mathf.Abs(pitch) > 0.0001f ? Mathf.Abs(pitch) : 0.0001f; }
        }

        float Position
        {
            get
            {
                if (!m_playing)
                    return 0f;
                if (m_paused)
                    return m_pausedAt;
                return (Now - m_startedAt) * Rate;
            }
        }

        public bool isPlaying
        {
            get
            {
                if (m_oneShotEnd >= 0f && Now < m_oneShotEnd && !m_paused)
                    return true;
                if (!m_playing || m_paused)
                    return false;
                float length = clip != null ? clip.length : 0f;
                if (loop && length > 0f)
                    return Position >= 0f;
                float pos = Position;
                return pos >= 0f ? pos < length : true;
            }
        }

        public bool isVirtual
        {
            get { return false; }
        }

        public float time
        {
            get
            {
                float length = clip != null ? clip.length : 0f;
                float pos = Mathf.Max(0f, Position);
                if (length <= 0f)
                    return 0f;
                return loop ? pos % length : Mathf.Min(pos, length);
            }
            set
            {
                if (m_paused)
                    m_pausedAt = value;
                else
                    m_startedAt = Now - value / Rate;
            }
        }

        public int timeSamples
        {
            get { return clip != null ? (int)(time * clip.frequency) : 0; }
            set { time = clip != null && clip.frequency > 0 ? (float)value / clip.frequency : 0f; }
        }

        public void Play()
        {
            PlayDelayed(0f);
        }

        public void Play(ulong delay)
        {
            PlayDelayed(delay / 44100f);
        }

        public void PlayDelayed(float delay)
        {
            m_playing = true;
            m_paused = false;
            m_startedAt = Now + Mathf.Max(0f, delay);
        }

        public void PlayScheduled(double time)
        {
            PlayDelayed(Mathf.Max(0f, (float)time - Now));
        }

        public void PlayOneShot(AudioClip clip)
        {
            PlayOneShot(clip, 1f);
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null)
                return;
            m_oneShotEnd = Mathf.Max(m_oneShotEnd, Now + clip.length / Rate);
        }

        public void Stop()
        {
            m_playing = false;
            m_paused = false;
            m_oneShotEnd = -1f;
        }

        public void Pause()
        {
            if (m_playing && !m_paused)
            {
                m_pausedAt = Position;
                m_paused = true;
            }
        }

        public void UnPause()
        {
            if (m_playing && m_paused)
            {
                m_paused = false;
                m_startedAt = Now - m_pausedAt / Rate;
            }
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> m_floats = new Dictionary<string, float>();
        readonly List<AudioMixerGroup> m_groups = new List<AudioMixerGroup>();
        readonly List<AudioMixerSnapshot> m_snapshots = new List<AudioMixerSnapshot>();

        public AudioMixerGroup outputAudioMixerGroup;
        public AudioMixerUpdateMode updateMode;

        public AudioMixer()
        {
        }

        public bool SetFloat(string name, float value)
        {
            m_floats[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value)
        {
            return m_floats.TryGetValue(name, out value);
        }

        public bool ClearFloat(string name)
        {
            return m_floats.Remove(name);
        }

        // Groups are made on first request; a path "Master/Music" matches a group named "Music" or that path.
        public AudioMixerGroup[] FindMatchingGroups(string subPath)
        {
            if (string.IsNullOrEmpty(subPath) || subPath == "Master")
                subPath = "Master";
            var result = new List<AudioMixerGroup>();
            foreach (AudioMixerGroup g in m_groups)
            {
                if (g.name == subPath || g.name.EndsWith("/" + subPath) || subPath.EndsWith("/" + g.name))
                    result.Add(g);
            }
            if (result.Count == 0)
            {
                var group = new AudioMixerGroup();
                group.name = subPath;
                group.audioMixer = this;
                m_groups.Add(group);
                result.Add(group);
            }
            return result.ToArray();
        }

        public AudioMixerSnapshot FindSnapshot(string name)
        {
            foreach (AudioMixerSnapshot s in m_snapshots)
                if (s.name == name)
                    return s;
            var snapshot = new AudioMixerSnapshot();
            snapshot.name = name;
            snapshot.audioMixer = this;
            m_snapshots.Add(snapshot);
            return snapshot;
        }

        public void TransitionToSnapshots(AudioMixerSnapshot[] snapshots, float[] weights, float timeToReach)
        {
        }
    }

    public enum AudioMixerUpdateMode
    {
        Normal,
        UnscaledTime
    }

    public class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer { get; internal set; }

        public AudioMixerGroup()
        {
        }
    }

    public class AudioMixerSnapshot : Object
    {
        public AudioMixer audioMixer { get; internal set; }

        public AudioMixerSnapshot()
        {
        }

        public void TransitionTo(float timeToReach)
        {
        }
    }
}
