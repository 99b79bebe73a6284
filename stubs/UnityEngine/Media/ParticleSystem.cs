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

    public enum ParticleSystemSimulationSpace
    {
        Local = 0,
        World = 1,
        Custom = 2
    }

    public enum ParticleSystemCurveMode
    {
        Constant = 0,
        Curve = 1,
        TwoCurves = 2,
        TwoConstants = 3
    }

    public enum ParticleSystemGradientMode
    {
        Color = 0,
        Gradient = 1,
        TwoColors = 2,
        TwoGradients = 3,
        RandomColor = 4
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

            public MinMaxCurve(float min, float max)
            {
                mode = ParticleSystemCurveMode.TwoConstants;
                constantMin = min;
                constantMax = max;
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

        public struct MinMaxGradient
        {
            public ParticleSystemGradientMode mode;
            public Color colorMin;
            public Color colorMax;

            public MinMaxGradient(Color color)
            {
                mode = ParticleSystemGradientMode.Color;
                colorMin = color;
                colorMax = color;
            }

            public MinMaxGradient(Color min, Color max)
            {
                mode = ParticleSystemGradientMode.TwoColors;
                colorMin = min;
                colorMax = max;
            }

            public Color color
            {
                get { return colorMax; }
                set { colorMax = value; }
            }

            public Color Evaluate(float time)
            {
                return mode == ParticleSystemGradientMode.TwoColors ? Color.Lerp(colorMin, colorMax, 0.5f) : colorMax;
            }

            public static implicit operator MinMaxGradient(Color color)
            {
                return new MinMaxGradient(color);
            }
        }

        public struct Burst
        {
            public float time;
            public short minCount;
            public short maxCount;
            public int cycleCount;
            public float repeatInterval;

            public Burst(float time, short count)
            {
                this.time = time;
                minCount = count;
                maxCount = count;
                cycleCount = 1;
                repeatInterval = 0.01f;
            }

            public Burst(float time, short minCount, short maxCount)
            {
                this.time = time;
                this.minCount = minCount;
                this.maxCount = maxCount;
                cycleCount = 1;
                repeatInterval = 0.01f;
            }
        }

        public struct MainModule
        {
            readonly ParticleSystem m_ps;

            internal MainModule(ParticleSystem ps)
            {
                m_ps = ps;
            }

            public float duration { get { return m_ps.m_duration; } set { m_ps.m_duration = value; } }
            public bool loop { get { return m_ps.m_loop; } set { m_ps.m_loop = value; } }
            public bool prewarm { get { return m_ps.m_prewarm; } set { m_ps.m_prewarm = value; } }
            public MinMaxCurve startDelay { get { return m_ps.m_startDelay; } set { m_ps.m_startDelay = value; } }
            public float startDelayMultiplier { get { return m_ps.m_startDelay.constant; } set { m_ps.m_startDelay.constant = value; } }
            public MinMaxCurve startLifetime { get { return m_ps.m_startLifetime; } set { m_ps.m_startLifetime = value; } }
            public float startLifetimeMultiplier { get { return m_ps.m_startLifetime.constant; } set { m_ps.m_startLifetime.constant = value; } }
            public MinMaxCurve startSpeed { get { return m_ps.m_startSpeed; } set { m_ps.m_startSpeed = value; } }
            public float startSpeedMultiplier { get { return m_ps.m_startSpeed.constant; } set { m_ps.m_startSpeed.constant = value; } }
            public MinMaxCurve startSize { get { return m_ps.m_startSize; } set { m_ps.m_startSize = value; } }
            public float startSizeMultiplier { get { return m_ps.m_startSize.constant; } set { m_ps.m_startSize.constant = value; } }
            public MinMaxCurve startRotation { get { return m_ps.m_startRotation; } set { m_ps.m_startRotation = value; } }
            public MinMaxGradient startColor { get { return m_ps.m_startColor; } set { m_ps.m_startColor = value; } }
            public MinMaxCurve gravityModifier { get { return m_ps.m_gravityModifier; } set { m_ps.m_gravityModifier = value; } }
            public float simulationSpeed { get { return m_ps.m_simulationSpeed; } set { m_ps.m_simulationSpeed = value; } }
            public bool playOnAwake { get { return m_ps.m_playOnAwake; } set { m_ps.m_playOnAwake = value; } }
            public int maxParticles { get { return m_ps.m_maxParticles; } set { m_ps.m_maxParticles = value; } }
            public ParticleSystemSimulationSpace simulationSpace { get { return m_ps.m_simulationSpace; } set { m_ps.m_simulationSpace = value; } }
            public bool useUnscaledTime { get { return m_ps.m_useUnscaledTime; } set { m_ps.m_useUnscaledTime = value; } }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem m_ps;

            internal EmissionModule(ParticleSystem ps)
            {
                m_ps = ps;
            }

            public bool enabled { get { return m_ps.m_emissionEnabled; } set { m_ps.m_emissionEnabled = value; } }
            public MinMaxCurve rateOverTime { get { return m_ps.m_rateOverTime; } set { m_ps.m_rateOverTime = value; } }
            public float rateOverTimeMultiplier { get { return m_ps.m_rateOverTime.constant; } set { m_ps.m_rateOverTime.constant = value; } }
            public MinMaxCurve rate { get { return m_ps.m_rateOverTime; } set { m_ps.m_rateOverTime = value; } }

            public int burstCount
            {
                get { return m_ps.Own().m_bursts.Count; }
            }

            public void SetBursts(Burst[] bursts)
            {
                SetBursts(bursts, bursts != null ? bursts.Length : 0);
            }

            public void SetBursts(Burst[] bursts, int size)
            {
                List<Burst> list = m_ps.Own().m_bursts;
                list.Clear();
                for (int i = 0; i < size; i++)
                    list.Add(bursts[i]);
            }

            public int GetBursts(Burst[] bursts)
            {
                List<Burst> list = m_ps.Own().m_bursts;
                int n = Mathf.Min(bursts.Length, list.Count);
                for (int i = 0; i < n; i++)
                    bursts[i] = list[i];
                return n;
            }
        }

        float m_duration = 5f;
        bool m_loop = true;
        bool m_prewarm;
        MinMaxCurve m_startDelay = 0f;
        MinMaxCurve m_startLifetime = 5f;
        MinMaxCurve m_startSpeed = 5f;
        MinMaxCurve m_startSize = 1f;
        MinMaxCurve m_startRotation = 0f;
        MinMaxGradient m_startColor = Color.white;
        MinMaxCurve m_gravityModifier = 0f;
        float m_simulationSpeed = 1f;
        bool m_playOnAwake = true;
        int m_maxParticles = 1000;
        ParticleSystemSimulationSpace m_simulationSpace = ParticleSystemSimulationSpace.Local;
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

        public MainModule main
        {
            get { return new MainModule(this); }
        }

        public EmissionModule emission
        {
            get { return new EmissionModule(this); }
        }

        // Legacy members.
        public float duration { get { return m_duration; } }
        public bool loop { get { return m_loop; } set { m_loop = value; } }
        public float startDelay { get { return m_startDelay.constant; } set { m_startDelay = value; } }
        public float startLifetime { get { return m_startLifetime.constant; } set { m_startLifetime = value; } }
        public float startSpeed { get { return m_startSpeed.constant; } set { m_startSpeed = value; } }
        public float startSize { get { return m_startSize.constant; } set { m_startSize = value; } }
        public float startRotation { get { return m_startRotation.constant; } set { m_startRotation = value; } }
        public Color startColor { get { return m_startColor.color; } set { m_startColor = value; } }
        public float gravityModifier { get { return m_gravityModifier.constant; } set { m_gravityModifier = value; } }
        public float playbackSpeed { get { return m_simulationSpeed; } set { m_simulationSpeed = value; } }
        public bool playOnAwake { get { return m_playOnAwake; } set { m_playOnAwake = value; } }
        public int maxParticles { get { return m_maxParticles; } set { m_maxParticles = value; } }
        public ParticleSystemSimulationSpace simulationSpace { get { return m_simulationSpace; } set { m_simulationSpace = value; } }
        public float emissionRate { get { return m_rateOverTime.constant; } set { m_rateOverTime = value; } }
        public bool enableEmission { get { return m_emissionEnabled; } set { m_emissionEnabled = value; } }

        public bool isPlaying { get { return Own().m_playing && !m_paused; } }
        public bool isPaused { get { return Own().m_playing && m_paused; } }
        public bool isStopped { get { return !Own().m_playing; } }
        public bool isEmitting { get { return Own().m_playing && m_emitting; } }
        public int particleCount { get { return Own().m_lives.Count; } }

        public float time
        {
            get { return Mathf.Max(0f, Own().m_time - m_startDelay.constant); }
            set { Own().m_time = value + m_startDelay.constant; }
        }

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

        public void Stop(bool withChildren)
        {
            Stop(withChildren, ParticleSystemStopBehavior.StopEmitting);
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

        public void Pause()
        {
            Pause(true);
        }

        public void Pause(bool withChildren)
        {
            foreach (ParticleSystem ps in Targets(withChildren))
            {
                if (ps.Own().m_playing)
                    ps.m_paused = true;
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

        public bool IsAlive()
        {
            return IsAlive(true);
        }

        public bool IsAlive(bool withChildren)
        {
            foreach (ParticleSystem ps in Targets(withChildren))
            {
                if (ps.Own().m_playing && (ps.m_emitting || ps.m_lives.Count > 0))
                    return true;
            }
            return false;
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

        public void Simulate(float t)
        {
            Simulate(t, true, true, true);
        }

        public void Simulate(float t, bool withChildren)
        {
            Simulate(t, withChildren, true, true);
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
