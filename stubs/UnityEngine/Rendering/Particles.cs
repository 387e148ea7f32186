// Stand-in for the Unity engine (part B, drawing): ParticleSystem. No particles exist; it only keeps
// whether it plays and emits. A system that does not loop stops after main.duration.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        [SerializeField] bool m_Emitting = true, m_Loop = true;
        [SerializeField] float m_Duration = 5f;
        [System.NonSerialized] bool m_Playing;
        [System.NonSerialized] float m_Time;

        public bool isPlaying => m_Playing;
        public bool isStopped => !m_Playing;
        public float time => m_Time;
        public void Play() { if (!m_Playing) m_Time = 0f; m_Playing = true; }
        public void Play(bool withChildren) => Play();
        public void Stop() { m_Playing = false; }
        public void Stop(bool withChildren) => Stop();
        public void Clear() { }

        public EmissionModule emission => new EmissionModule(this);
        public MainModule main => new MainModule(this);

        public struct EmissionModule
        {
            readonly ParticleSystem m_System;
            internal EmissionModule(ParticleSystem s) { m_System = s; }
            public bool enabled { get => m_System.m_Emitting; set => m_System.m_Emitting = value; }
        }

        public struct MainModule
        {
            readonly ParticleSystem m_System;
            internal MainModule(ParticleSystem s) { m_System = s; }
            public bool loop { get => m_System.m_Loop; set => m_System.m_Loop = value; }
            public float duration { get => m_System.m_Duration; set => m_System.m_Duration = value; }
        }

        internal override void EngineUpdate()
        {
            if (!m_Playing) return;
            m_Time += Time.deltaTime;
            if (!m_Loop && m_Time >= m_Duration) m_Playing = false;
        }
    }
}
