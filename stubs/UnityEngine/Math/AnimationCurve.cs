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

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }
    }

    // Keys kept sorted by time; Evaluate is cubic Hermite between keys and holds the end values outside them.
    [Serializable]
    public class AnimationCurve
    {
        public List<Keyframe> m_Curve = new List<Keyframe>();

        public AnimationCurve()
        {
        }

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        public Keyframe[] keys
        {
            get { return m_Curve.ToArray(); }
            set
            {
                m_Curve = new List<Keyframe>(value ?? new Keyframe[0]);
                m_Curve.Sort((a, b) => a.time.CompareTo(b.time));
            }
        }

        public int length { get { return m_Curve.Count; } }

        public Keyframe this[int index] { get { return m_Curve[index]; } }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd)
                return new AnimationCurve(new Keyframe(timeStart, valueStart));
            float tangent = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, tangent), new Keyframe(timeEnd, valueEnd, tangent, 0f));
        }

        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd)
                return new AnimationCurve(new Keyframe(timeStart, valueStart));
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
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

        public void RemoveKey(int index)
        {
            m_Curve.RemoveAt(index);
        }

        public float Evaluate(float time)
        {
            int count = m_Curve.Count;
            if (count == 0)
                return 0f;
            if (time <= m_Curve[0].time)
                return m_Curve[0].value;
            if (time >= m_Curve[count - 1].time)
                return m_Curve[count - 1].value;
            int i = 1;
            while (m_Curve[i].time < time)
                i++;
            Keyframe k0 = m_Curve[i - 1];
            Keyframe k1 = m_Curve[i];
            float dt = k1.time - k0.time;
            if (dt <= 0f)
                return k1.value;
            if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent))
                return k0.value;
            float t = (time - k0.time) / dt;
            float t2 = t * t;
            float t3 = t2 * t;
            float h00 = 2f * t3 - 3f * t2 + 1f;
            float h10 = t3 - 2f * t2 + t;
            float h01 = -2f * t3 + 3f * t2;
            float h11 = t3 - t2;
            return h00 * k0.value + h10 * dt * k0.outTangent + h01 * k1.value + h11 * dt * k1.inTangent;
        }
    }
}
