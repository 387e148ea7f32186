// Stand-in for the Unity engine (audio): AudioClip and AudioSource. No sound is made; a playing
// source's time runs with real (unscaled) frame time times pitch until the clip ends (or wraps, with loop).
using System.Collections.Generic;

namespace UnityEngine
{
    // The host makes clips with AudioClip.Create(name, lengthSamples, channels, frequency, false).
    public class AudioClip : Object
    {
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length => frequency > 0 ? (float)samples / frequency : 0f;
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
    }

    public class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_Clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        [System.NonSerialized] bool m_Playing, m_Paused, m_Seeked;
        [System.NonSerialized] float m_Time;
        [System.NonSerialized] readonly List<float> m_OneShots = new List<float>();

        // Changing the clip stops the source.
        public AudioClip clip { get => m_Clip; set { if (value != m_Clip) { m_Playing = m_Paused = false; m_Time = 0f; } m_Clip = value; } }
        public float time { get => m_Time; set { m_Time = Mathf.Max(0f, value); m_Seeked = true; } }
        public bool isPlaying => (m_Playing && !m_Paused) || m_OneShots.Count > 0;

        // Plays from the time set (a seek), else from the start.
        public void Play()
        {
            if (m_Clip == null) return;
            if (!m_Seeked) m_Time = 0f;
            m_Playing = true; m_Paused = false; m_Seeked = false;
        }
        public void Stop() { m_Playing = m_Paused = false; m_Time = 0f; m_Seeked = false; m_OneShots.Clear(); }

        internal override void EngineUpdate()
        {
            float dt = Time.unscaledDeltaTime * Mathf.Abs(pitch);
            for (int i = m_OneShots.Count - 1; i >= 0; i--) if ((m_OneShots[i] -= dt) <= 0f) m_OneShots.RemoveAt(i);
            if (!m_Playing || m_Paused || m_Clip == null) return;
            m_Seeked = false;
            m_Time += dt;
            float len = m_Clip.length;
            if (m_Time < len) return;
            if (loop && len > 0f) m_Time %= len;
            else { m_Playing = false; m_Time = 0f; }
        }
    }
}
