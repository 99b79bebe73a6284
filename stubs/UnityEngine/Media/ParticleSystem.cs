// Stand-in for the Unity engine (UnityEngine.ParticleSystem with its main and emission modules): written from the
// project's callers. Nothing is drawn; the system keeps its clock and a count of live particles (emitted at the
// emission rate, each living startLifetime), advanced each frame while it plays.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ParticleSystemStopBehavior
    {
        StopEmittingAndClear = 0,
        StopEmitting = 1
    }

    public enum ParticleSystemCurveMode
    {
        Constant = 0,
        Curve = 1,
        TwoCurves = 2,
        TwoConstants = 3
    }

    public class ParticleSystem : Component
    {
        public struct MinMaxCurve
        {
            public ParticleSystemCurveMode mode;
            public float constantMin;
            public float constantMax;
            public float curveMultiplier;

            public MinMaxCurve(float constant)
            {
                mode = ParticleSystemCurveMode.Constant;
                constantMin = 0f;
                constantMax = constant;
                curveMultiplier = 1f;
            }

            public float constant
            {
                get { return constantMax; }
                set { constantMax = value; }
            }

            // Curves are not kept: a curve mode evaluates as its multiplier.
            public float Evaluate(float time)
            {
                return Evaluate(time, 0.5f);
            }

            public float Evaluate(float time, float lerpFactor)
            {
                switch (mode)
                {
                    case ParticleSystemCurveMode.TwoConstants:
                        return Mathf.Lerp(constantMin, constantMax, lerpFactor);
                    case ParticleSystemCurveMode.Curve:
                    case ParticleSystemCurveMode.TwoCurves:
                        return curveMultiplier;
                    default:
                        return constantMax;
                }
            }

            // The longest value the curve can give (used for lifetimes and durations).
            internal float Max
            {
                get { return mode == ParticleSystemCurveMode.Constant ? constantMax : Mathf.Max(constantMin, constantMax, curveMultiplier); }
            }

            public static implicit operator MinMaxCurve(float constant)
            {
                return new MinMaxCurve(constant);
            }
        }

        public struct Burst
        {
            public float time;
            public short minCount;
            public short maxCount;
            public int cycleCount;
            public float repeatInterval;
        }

        public struct EmissionModule
        {
            readonly ParticleSystem m_ps;

            internal EmissionModule(ParticleSystem ps)
            {
                m_ps = ps;
            }

            public bool enabled { get { return m_ps.m_emissionEnabled; } set { m_ps.m_emissionEnabled = value; } }
        }

        float m_duration = 5f;
        bool m_loop = true;
        MinMaxCurve m_startDelay = 0f;
        MinMaxCurve m_startLifetime = 5f;
        float m_simulationSpeed = 1f;
        int m_maxParticles = 1000;
        bool m_useUnscaledTime;
        bool m_emissionEnabled = true;
        MinMaxCurve m_rateOverTime = 10f;

        // Running state; the lists belong to m_owner (a shallow clone of this component gets its own).
        ParticleSystem m_owner;

        // The systems subscribed to the engine update (kept outside the fields, which Instantiate copies).
        static readonly HashSet<ParticleSystem> s_ticking = new HashSet<ParticleSystem>(ReferenceEqualityComparer.Instance);
        List<Burst> m_bursts = new List<Burst>();
        List<float> m_lives = new List<float>();
        bool m_playing;
        bool m_paused;
        bool m_emitting;
        float m_time;           // time since Play, including the start delay
        float m_emitDebt;
        int m_burstsDone;

        ParticleSystem Own()
        {
            if (!ReferenceEquals(m_owner, this))
            {
                m_bursts = new List<Burst>(m_bursts);
                m_lives = new List<float>(m_lives);
                m_owner = this;
            }
            return this;
        }

        public EmissionModule emission
        {
            get { return new EmissionModule(this); }
        }

        // Legacy members.
        public float duration { get { return m_duration; } }
        public float startLifetime { get { return m_startLifetime.constant; } set { m_startLifetime = value; } }

        public bool isPlaying { get { return Own().m_playing && !m_paused; } }

        List<ParticleSystem> Targets(bool withChildren)
        {
            var list = new List<ParticleSystem>();
            if (withChildren)
                list.AddRange(GetComponentsInChildren<ParticleSystem>(true));
            if (!list.Contains(this))
                list.Insert(0, this);
            return list;
        }

        public void Play()
        {
            Play(true);
        }

        public void Play(bool withChildren)
        {
            foreach (ParticleSystem ps in Targets(withChildren))
                ps.PlaySelf();
        }

        void PlaySelf()
        {
            Own();
            if (m_playing && m_paused)
            {
                m_paused = false;
            }
            else if (!m_playing || !m_emitting)
            {
                m_playing = true;
                m_paused = false;
                m_emitting = true;
                m_time = 0f;
                m_emitDebt = 0f;
                m_burstsDone = 0;
            }
            EnsureTicking();
        }

        public void Stop()
        {
            Stop(true, ParticleSystemStopBehavior.StopEmitting);
        }

        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
        {
            foreach (ParticleSystem ps in Targets(withChildren))
            {
                ps.Own();
                ps.m_emitting = false;
                if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear || ps.m_lives.Count == 0)
                {
                    ps.m_lives.Clear();
                    ps.m_playing = false;
                    ps.m_paused = false;
                    ps.m_time = 0f;
                }
            }
        }

        public void Clear()
        {
            Clear(true);
        }

        public void Clear(bool withChildren)
        {
            foreach (ParticleSystem ps in Targets(withChildren))
                ps.Own().m_lives.Clear();
        }

        public void Emit(int count)
        {
            Own();
            float life = m_startLifetime.Max;
            for (int i = 0; i < count && m_lives.Count < m_maxParticles; i++)
                m_lives.Add(life);
            if (count > 0)
            {
                if (!m_playing)
                {
                    m_playing = true;
                    m_emitting = false;
                }
                EnsureTicking();
            }
        }

        public void Simulate(float t, bool withChildren, bool restart)
        {
            Simulate(t, withChildren, restart, true);
        }

        // As in the engine, a simulated system is left paused at the simulated time.
        public void Simulate(float t, bool withChildren, bool restart, bool fixedTimeStep)
        {
            foreach (ParticleSystem ps in Targets(withChildren))
            {
                ps.Own();
                if (restart || !ps.m_playing)
                {
                    ps.m_lives.Clear();
                    ps.m_playing = true;
                    ps.m_emitting = true;
                    ps.m_time = 0f;
                    ps.m_emitDebt = 0f;
                    ps.m_burstsDone = 0;
                }
                ps.m_paused = true;
                ps.Advance(t);
            }
        }

        void EnsureTicking()
        {
            if (s_ticking.Add(this))
                Player.EngineUpdate += Tick;
        }

        void Tick()
        {
            if (this == null || !m_playing)
            {
                s_ticking.Remove(this);
                Player.EngineUpdate -= Tick;
                return;
            }
            if (m_paused || !gameObject.activeInHierarchy)
                return;
            Advance((m_useUnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime) * m_simulationSpeed);
        }

        void Advance(float dt)
        {
            if (dt <= 0f || !m_playing)
                return;

            for (int i = m_lives.Count - 1; i >= 0; i--)
            {
                m_lives[i] -= dt;
                if (m_lives[i] <= 0f)
                    m_lives.RemoveAt(i);
            }

            float delay = m_startDelay.constant;
            float before = m_time - delay;
            m_time += dt;
            float after = m_time - delay;

            if (m_emitting && after > 0f)
            {
                float from = Mathf.Max(0f, before);
                float to = after;
                if (!m_loop && to >= m_duration)
                {
                    to = m_duration;
                    m_emitting = false;
                }
                if (m_emissionEnabled && to > from)
                {
                    m_emitDebt += m_rateOverTime.Evaluate(from) * (to - from);
                    int n = (int)m_emitDebt;
                    m_emitDebt -= n;
                    if (n > 0)
                        Emit(n);
                    EmitBursts(to);
                }
            }

            if (!m_emitting && m_lives.Count == 0)
            {
                m_playing = false;
                m_paused = false;
            }
        }

        void EmitBursts(float systemTime)
        {
            if (m_bursts.Count == 0 || m_duration <= 0f)
                return;
            float cycleTime = systemTime % m_duration;
            int cycle = (int)(systemTime / m_duration);
            int index = cycle * m_bursts.Count;
            for (int i = 0; i < m_bursts.Count; i++)
            {
                if (m_bursts[i].time <= cycleTime && index + i >= m_burstsDone)
                {
                    Emit(Random.Range((int)m_bursts[i].minCount, m_bursts[i].maxCount + 1));
                    m_burstsDone = index + i + 1;
                }
            }
        }
    }
}
