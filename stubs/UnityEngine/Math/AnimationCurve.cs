// Stand-in for the Unity engine (UnityEngine.AnimationCurve, UnityEngine.Keyframe): written from the project's callers.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
            this.inTangent = 0f;
            this.outTangent = 0f;
        }
    }

    // Keys kept sorted by time.
    [Serializable]
    public class AnimationCurve
    {
        public List<Keyframe> m_Curve = new List<Keyframe>();

        public AnimationCurve()
        {
        }

        // Adds a key with smooth tangents (slope between its neighbours); returns -1 if a key already has that time.
        public int AddKey(float time, float value)
        {
            int index = AddKey(new Keyframe(time, value));
            if (index < 0)
                return index;
            Keyframe key = m_Curve[index];
            Keyframe prev = index > 0 ? m_Curve[index - 1] : key;
            Keyframe next = index < m_Curve.Count - 1 ? m_Curve[index + 1] : key;
            float tangent = next.time != prev.time ? (next.value - prev.value) / (next.time - prev.time) : 0f;
            key.inTangent = tangent;
            key.outTangent = tangent;
            m_Curve[index] = key;
            return index;
        }

        public int AddKey(Keyframe key)
        {
            int index = 0;
            while (index < m_Curve.Count && m_Curve[index].time < key.time)
                index++;
            if (index < m_Curve.Count && m_Curve[index].time == key.time)
                return -1;
            m_Curve.Insert(index, key);
            return index;
        }
    }
}
