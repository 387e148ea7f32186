// Stand-in for the Unity engine (animation): Animator, its parameters, and a host-built controller
// standing in for the animator asset. Nothing is posed; states, their times, behaviours, events and a
// forward root motion are what runs.
//
// Host API (a scene builder describes the controller in code):
//   var c = new RuntimeAnimatorController { name = "Guide" };
//   c.AddState("Idle", 3f, loop: true).Add(new IdleState());     // the first state added is the default state
//   c.AddState("Greet", 2f).EnterOn("greeting").Add(new OracleGreetingsState());  // left after 2 s
//   c.AddState("Walk", 1f, loop: true).EnterWhile("isWalking").RootMotion(1.5f);  // left when the bool falls
//   c.AddState("Hammer", 1.2f).EnterOn("Hammer", "Idle").ExitOn("ToolEnd").Then("Idle");
//   c.AddState("Run", 1f, loop: true).EnterWhile("isMoving").RootMotion("ForwardVelocity");  // speed from a float
//   c.AddState("Walk2", 1f, loop: true).Event(0.5f, "OnFootstepCb");   // SendMessage when normalizedTime passes 0.5
//   animator.runtimeAnimatorController = c;
// Rules, checked once a frame (Animator.EngineUpdate, after Update), at most one change a frame:
//   1. the current state is left on one of its ExitOn triggers (to that trigger's target, else Then, else the
//      default state) or when the bool that entered it falls (to Then, else the default state);
//   2. else another state is entered by an EnterOn trigger or an EnterWhile bool that is true, from the named
//      states (any state when none are named); a bool entry from any state does not cut into a state held by
//      its own bool;
//   3. else a state that is neither loop nor held by a bool is left when its time reaches its length (to
//      Then, else the default state; a default state without loop restarts; a length of 0 is never over);
//   - a trigger stays set until a transition consumes it or ResetTrigger. Transitions are instant
//     (IsInTransition is false), OnStateExit of the old state runs before OnStateEnter of the new one, and
//     OnStateUpdate runs on the other frames. The default state is entered on the first update.
// Root motion: each frame deltaPosition = transform.forward * speed * deltaTime * animator.speed (speed of the
// state: fixed or a float parameter times a scale); rootPosition = transform.position + deltaPosition. If a
// component on the object has OnAnimatorMove it is called instead; else, with applyRootMotion (default
// true), the transform moves. Parameters and state are kept while the animator is disabled.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        internal readonly List<AnimatorState> States = new List<AnimatorState>();
        public AnimatorState AddState(string name, float length, bool loop = false)
        {
            var s = new AnimatorState(name, length, loop); States.Add(s); return s;
        }
        internal AnimatorState Find(string name) => States.Find(s => s.name == name);
        internal AnimatorState Default => States.Count > 0 ? States[0] : null;
    }

    public class AnimatorState
    {
        public readonly string name;
        public readonly float length;
        public readonly bool loop;
        public float speed = 1f;
        internal readonly int hash;
        internal string next, rootParam, enterBool;
        internal float rootSpeed, rootScale = 1f;
        internal readonly List<(string trigger, string[] from)> enterTriggers = new List<(string, string[])>();
        internal string[] enterBoolFrom;
        internal readonly List<(string trigger, string to)> exitTriggers = new List<(string, string)>();
        internal readonly List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
        internal readonly List<(float time, string function)> events = new List<(float, string)>();

        internal AnimatorState(string name, float length, bool loop)
        {
            this.name = name; this.length = length; this.loop = loop;
            hash = Animator.StringToHash(name);
        }
        public AnimatorState EnterOn(string trigger, params string[] fromStates) { enterTriggers.Add((trigger, fromStates)); return this; }
        public AnimatorState EnterWhile(string boolParameter, params string[] fromStates) { enterBool = boolParameter; enterBoolFrom = fromStates; return this; }
        public AnimatorState ExitOn(string trigger, string toState = null) { exitTriggers.Add((trigger, toState)); return this; }
        public AnimatorState Then(string nextState) { next = nextState; return this; }
        public AnimatorState RootMotion(float forwardSpeed) { rootSpeed = forwardSpeed; rootParam = null; return this; }
        public AnimatorState RootMotion(string floatParameter, float scale = 1f) { rootParam = floatParameter; rootScale = scale; return this; }
        public AnimatorState Add(StateMachineBehaviour behaviour) { behaviours.Add(behaviour); return this; }
        public AnimatorState Event(float normalizedTime, string function) { events.Add((normalizedTime, function)); return this; }
    }

    public class ScriptableObject : Object
    {
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public struct AnimatorStateInfo
    {
        internal int m_Hash;
        public float normalizedTime { get; internal set; }
        public float length { get; internal set; }
        public float speed { get; internal set; }
        public bool loop { get; internal set; }
        public bool IsName(string name) => Animator.StringToHash(name) == m_Hash;
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        public bool applyRootMotion = true;
        public float speed = 1f;
        [NonSerialized] readonly Dictionary<int, float> m_Floats = new Dictionary<int, float>();
        [NonSerialized] readonly Dictionary<int, bool> m_Bools = new Dictionary<int, bool>();
        [NonSerialized] readonly HashSet<int> m_Triggers = new HashSet<int>();
        [NonSerialized] AnimatorState m_State;
        [NonSerialized] float m_Time;
        [NonSerialized] Vector3 m_DeltaPosition, m_RootPosition;
        [NonSerialized] Quaternion m_RootRotation = Quaternion.identity;

        // An id per name.
        static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();
        public static int StringToHash(string name)
        {
            if (!s_Ids.TryGetValue(name, out int id)) s_Ids[name] = id = s_Ids.Count + 1;
            return id;
        }

        public void SetTrigger(string name) => SetTrigger(StringToHash(name));
        public void SetTrigger(int id) => m_Triggers.Add(id);
        public void ResetTrigger(string name) => ResetTrigger(StringToHash(name));
        public void ResetTrigger(int id) => m_Triggers.Remove(id);
        public void SetBool(string name, bool value) => SetBool(StringToHash(name), value);
        public void SetBool(int id, bool value) => m_Bools[id] = value;
        public bool GetBool(string name) => GetBool(StringToHash(name));
        public bool GetBool(int id) => m_Bools.TryGetValue(id, out bool v) && v;
        public void SetFloat(string name, float value) => SetFloat(StringToHash(name), value);
        public void SetFloat(int id, float value) => m_Floats[id] = value;
        public float GetFloat(string name) => GetFloat(StringToHash(name));
        public float GetFloat(int id) => m_Floats.TryGetValue(id, out float v) ? v : 0f;

        public bool IsInTransition(int layerIndex) => false;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => Info();
        public Vector3 rootPosition { get => m_RootPosition; set => m_RootPosition = value; }

        AnimatorStateInfo Info() => m_State == null ? default(AnimatorStateInfo) : new AnimatorStateInfo
        {
            m_Hash = m_State.hash, length = m_State.length, speed = m_State.speed, loop = m_State.loop,
            normalizedTime = m_State.length > 0f ? m_Time / m_State.length : 0f
        };

        bool Consume(string trigger) => m_Triggers.Remove(StringToHash(trigger));
        static bool From(string[] from, AnimatorState cur) => from == null || from.Length == 0 || Array.IndexOf(from, cur.name) >= 0;

        AnimatorState NextState()
        {
            RuntimeAnimatorController c = runtimeAnimatorController;
            AnimatorState cur = m_State;
            foreach (var (trigger, to) in cur.exitTriggers)
                if (Consume(trigger)) return c.Find(to ?? cur.next) ?? c.Default;
            bool held = cur.enterBool != null && GetBool(cur.enterBool);
            if (cur.enterBool != null && !held) return c.Find(cur.next) ?? c.Default;
            foreach (AnimatorState s in c.States)
            {
                if (s == cur) continue;
                foreach (var (trigger, from) in s.enterTriggers)
                    if (From(from, cur) && Consume(trigger)) return s;
                if (s.enterBool != null && GetBool(s.enterBool) && From(s.enterBoolFrom, cur) && !(held && s.enterBoolFrom.Length == 0)) return s;
            }
            if (!cur.loop && cur.length > 0f && m_Time >= cur.length && cur.enterBool == null) return c.Find(cur.next) ?? c.Default;
            return null;
        }

        void Enter(AnimatorState s)
        {
            m_State = s; m_Time = 0f;
            foreach (var b in s.behaviours) b.OnStateEnter(this, Info(), 0);
        }

        internal override void EngineUpdate()
        {
            if (runtimeAnimatorController == null || runtimeAnimatorController.Default == null) return;
            float dt = Time.deltaTime * speed;
            if (m_State == null) Enter(runtimeAnimatorController.Default);
            else
            {
                AnimatorState next = NextState();
                if (next != null)
                {
                    AnimatorStateInfo old = Info();
                    foreach (var b in m_State.behaviours) b.OnStateExit(this, old, 0);
                    if (this == null || !isActiveAndEnabled) return;
                    Enter(next);
                }
                else foreach (var b in m_State.behaviours) b.OnStateUpdate(this, Info(), 0);
            }
            if (this == null || m_State == null) return;
            AnimatorState st = m_State;
            float before = st.length > 0f ? m_Time / st.length : 0f;
            m_Time += dt * st.speed;
            float after = st.length > 0f ? m_Time / st.length : 0f;
            foreach (var (t, function) in st.events)
                for (float k = Mathf.Floor(before); k <= after; k++)
                    if (k + t > before && k + t <= after && (st.loop || k == 0f)) gameObject.SendMessage(function, SendMessageOptions.DontRequireReceiver);
            RootMotion(dt, st);
        }

        void RootMotion(float dt, AnimatorState st)
        {
            float v = st.rootParam != null ? GetFloat(st.rootParam) * st.rootScale : st.rootSpeed;
            m_DeltaPosition = transform.forward * v * dt * st.speed;
            m_RootPosition = transform.position + m_DeltaPosition;
            m_RootRotation = transform.rotation;
            if (HasOnAnimatorMove()) gameObject.SendMessage("OnAnimatorMove", SendMessageOptions.DontRequireReceiver);
            else if (applyRootMotion && m_DeltaPosition != Vector3.zero) transform.position = m_RootPosition;
        }

        static readonly Dictionary<Type, bool> s_HasMove = new Dictionary<Type, bool>();
        bool HasOnAnimatorMove()
        {
            foreach (Component mb in gameObject.m_Components)
            {
                if (!(mb is MonoBehaviour) || mb.m_Destroyed) continue;
                Type t = mb.GetType();
                if (!s_HasMove.TryGetValue(t, out bool has))
                {
                    for (Type k = t; k != null && k != typeof(MonoBehaviour) && !has; k = k.BaseType)
                        has = k.GetMethod("OnAnimatorMove", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null) != null;
                    s_HasMove[t] = has;
                }
                if (has) return true;
            }
            return false;
        }
    }
}
