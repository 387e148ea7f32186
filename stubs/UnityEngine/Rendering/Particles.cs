// Stand-in for the Unity engine (drawing): ParticleSystem. No particles exist; it only keeps
// whether it plays and emits.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        [SerializeField] bool m_Emitting = true;
        [System.NonSerialized] bool m_Playing;

        public bool isPlaying => m_Playing;
        public void Play() { m_Playing = true; }
        public void Stop() { m_Playing = false; }

        public EmissionModule emission => new EmissionModule(this);

        public struct EmissionModule
        {
            readonly ParticleSystem m_System;
            internal EmissionModule(ParticleSystem s) { m_System = s; }
            public bool enabled { get => m_System.m_Emitting; set => m_System.m_Emitting = value; }
        }
    }
}
