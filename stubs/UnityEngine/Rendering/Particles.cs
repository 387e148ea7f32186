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
        public void Play() { if (!m_Playing) m_Time = 0f; m_Playing = true; }
        public void Stop() { m_Playing = false; }

        public EmissionModule emission => new EmissionModule(this);

        public struct EmissionModule
        {
            readonly ParticleSystem m_System;
            internal EmissionModule(ParticleSystem s) { m_System = s; }
            public bool enabled { get => m_System.m_Emitting; set => m_System.m_Emitting = value; }
        }


        internal override void EngineUpdate()
        {
            if (!m_Playing) return;
            m_Time += Time.deltaTime;
            if (!m_Loop && m_Time >= m_Duration) m_Playing = false;
        }
    }
}
