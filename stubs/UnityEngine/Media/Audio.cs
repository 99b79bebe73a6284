// Stand-in for the Unity engine (UnityEngine.AudioSource, AudioClip, AudioListener, UnityEngine.Audio mixers):
// written from the project's callers. No sound is made; a source counts as playing until its clip's length has
// passed (in real time, as audio is not scaled by Time.timeScale).
using System;
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public int samples { get; private set; }
        public int frequency { get; private set; } = 44100;

        public AudioClip()
        {
        }

        public float length
        {
            get { return frequency > 0 ? (float)samples / frequency : 0f; }
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool playOnAwake = true;
        public float spatialBlend;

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

        public void Play()
        {
            PlayDelayed(0f);
        }

        public void PlayDelayed(float delay)
        {
            m_playing = true;
            m_paused = false;
            m_startedAt = Now + Mathf.Max(0f, delay);
        }

        public void Stop()
        {
            m_playing = false;
            m_paused = false;
            m_oneShotEnd = -1f;
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        public AudioMixer()
        {
        }
    }
}
