// Stand-in for Unity's UnityEngine.Events (UnityAction, UnityEvent, UnityEvent<T>), written from the
// scripts' calls. Runtime listeners are not cloned; persistent ones (what a scene wires, see
// UnityEditor.Events.UnityEventTools) are (target, method) pairs that Instantiate re-points to the copy
// (a host's lambda, having no UnityEngine.Object target, is kept as it is).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    internal class PersistentCall
    {
        public Object target;
        public MethodInfo method;
        public Delegate closure;
        public bool hasArgument;
        public object argument;

        internal void Invoke(object[] eventArgs)
        {
            if (closure == null && target == null) return; // destroyed target: skipped, as in Unity
            var args = method.GetParameters().Length == 0 ? null : hasArgument ? new[] { argument } : eventArgs;
            try { if (closure != null) closure.DynamicInvoke(args); else method.Invoke(target, args); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        }
    }

    /// <summary>
    /// Unlike Unity's UnityEventBase, this class has no RemoveListener, RemoveAllListeners or
    /// GetPersistentEventCount, so a runtime listener, once added, stays for the life of the event.
    /// </summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        [NonSerialized] private List<Delegate> m_RuntimeCalls;

        private List<PersistentCall> Persistent => m_PersistentCalls ?? (m_PersistentCalls = new List<PersistentCall>());
        private List<Delegate> Runtime => m_RuntimeCalls ?? (m_RuntimeCalls = new List<Delegate>());


        protected void AddCall(Delegate call) { if (call != null) Runtime.Add(call); }

        internal void AddPersistentCall(Delegate call, bool hasArgument, object argument)
        {
            var target = call.Target as Object;
            Persistent.Add(new PersistentCall { target = target, method = call.Method, closure = target is null ? call : null, hasArgument = hasArgument, argument = argument });
        }

        protected void InvokeAll(object[] args, Action<Delegate> runtimeCall)
        {
            foreach (var p in Persistent.ToArray()) p.Invoke(args);
            foreach (var d in Runtime.ToArray()) runtimeCall(d);
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => AddCall(call);
        public void Invoke() => InvokeAll(null, d => ((UnityAction)d)());
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => AddCall(call);
        public void Invoke(T0 arg0) => InvokeAll(new object[] { arg0 }, d => ((UnityAction<T0>)d)(arg0));
    }
}
