// Stand-in for the Unity engine (UnityEngine.ParticleSystem with its emission module): written from the
// project's callers. Nothing is drawn; the system keeps a count of live particles (emitted at a constant rate while
// it emits, each living startLifetime), advanced each frame by the scaled frame time while it plays.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ParticleSystemStopBehavior
    {
        StopEmittingAndClear = 0,
        StopEmitting = 1
    }

    public class ParticleSystem : Component
    {
        public struct EmissionModule
        {
            readonly ParticleSystem m_ps;

            internal EmissionModule(ParticleSystem ps)
            {
                m_ps = ps;
            }

            public bool enabled { get { return m_ps.m_emissionEnabled; } set { m_ps.m_emissionEnabled = value; } }
        }

        /// <summary>
        /// Duration is only reported: emission here never ends on its own, as in Unity with looping
        /// on, while a non-looping Unity system stops emitting after its duration.
        /// </summary>
        float m_duration = 5f;
        float m_startLifetime = 5f;
        int m_maxParticles = 1000;
        bool m_emissionEnabled = true;
        float m_rateOverTime = 10f;

        // Running state; the lists belong to m_owner (a shallow clone of this component gets its own).
        ParticleSystem m_owner;

        // The systems subscribed to the engine update (kept outside the fields, which Instantiate copies).
        static readonly HashSet<ParticleSystem> s_ticking = new HashSet<ParticleSystem>(ReferenceEqualityComparer.Instance);
        List<float> m_lives = new List<float>();
        bool m_playing;
        bool m_paused;
        bool m_emitting;
        float m_emitDebt;

        ParticleSystem Own()
        {
            if (!ReferenceEquals(m_owner, this))
            {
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
        public float startLifetime { get { return m_startLifetime; } }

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
                m_emitDebt = 0f;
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
            float life = m_startLifetime;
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
            // The fixedTimeStep argument is ignored. The whole time t goes through Advance in one
            // step, so particles emitted during t all start with their full lifetime. Unity with
            // fixedTimeStep true advances in fixed delta-time steps.
            foreach (ParticleSystem ps in Targets(withChildren))
            {
                ps.Own();
                if (restart || !ps.m_playing)
                {
                    ps.m_lives.Clear();
                    ps.m_playing = true;
                    ps.m_emitting = true;
                    ps.m_emitDebt = 0f;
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
            Advance(Time.deltaTime);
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

            if (m_emitting && m_emissionEnabled)
            {
                m_emitDebt += m_rateOverTime * dt;
                int n = (int)m_emitDebt;
                m_emitDebt -= n;
                if (n > 0)
                    Emit(n);
            }

            if (!m_emitting && m_lives.Count == 0)
            {
                m_playing = false;
                m_paused = false;
            }
        }
    }
}
