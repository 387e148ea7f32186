// Stand-in for the Unity engine (animation): the legacy Animation component. Nothing is posed; a
// playing state's time moves by speed * deltaTime each frame and stops at the clip's end (speed > 0) or
// start (speed < 0); speed 0 keeps it playing, frozen.
using System.Collections.Generic;

namespace UnityEngine
{
    // The host makes clips: new AnimationClip { name = "Show", length = 0.5f }.
    public class AnimationClip : Object
    {
        public float length { get; set; } = 1f;
    }

    public class AnimationState
    {
        public AnimationClip clip { get; internal set; }
        public string name { get; internal set; }
        public float speed { get; set; } = 1f;
        public float time { get; set; }
        public float length => clip != null ? clip.length : 0f;
        public float normalizedTime { get => length > 0f ? time / length : 0f; set => time = value * length; }
        public bool enabled { get; set; }
    }

    public class Animation : Behaviour
    {
        public AnimationClip clip;
        [System.NonSerialized] Dictionary<string, AnimationState> m_States;

        public AnimationState this[string name] => State(name);
        AnimationState State(string name)
        {
            if (m_States == null) m_States = new Dictionary<string, AnimationState>();
            if (!m_States.TryGetValue(name, out AnimationState s))
            {
                if (clip == null || clip.name != name) return null;
                m_States[name] = s = new AnimationState { clip = clip, name = name };
            }
            return s;
        }

        public bool isPlaying { get { if (m_States != null) foreach (var s in m_States.Values) if (s.enabled) return true; return false; } }

        // Plays from the state's current time (a clip that ran to an end was left there).
        public bool Play() => clip != null && Play(clip.name);
        public bool Play(string name)
        {
            AnimationState s = State(name);
            if (s == null) return false;
            foreach (var o in m_States.Values) if (o != s) o.enabled = false;
            s.enabled = true;
            return true;
        }

        internal override void EngineUpdate()
        {
            if (m_States == null) return;
            foreach (AnimationState s in m_States.Values)
            {
                if (!s.enabled) continue;
                s.time += s.speed * Time.deltaTime;
                if (s.speed > 0f && s.time >= s.length) { s.time = s.length; s.enabled = false; }
                else if (s.speed < 0f && s.time <= 0f) { s.time = 0f; s.enabled = false; }
            }
        }
    }
}
