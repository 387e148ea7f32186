// Stand-in for the outside tweening library iTween (and its iTweenPath), written from its callers here.
// Each tween is an iTween component on the target that moves, scales, punches, turns or feeds a value
// frame by frame, after its delay, over its time with its ease type; it sends onupdate/oncomplete by
// name to their targets (default: the tweened object) and removes itself when done. A new tween of the
// same kind (not value) on an object replaces a running one.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
    /// <summary>
    /// This stub has only five ease types, unlike iTween, whose EaseType also lists easeInQuad,
    /// spring, punch and many others.
    /// </summary>
    public enum EaseType { linear, easeInBack, easeOutBack, easeInCirc, easeOutExpo }
    private enum Kind { Move, Scale, Punch, Look, Value }

    [NonSerialized] private Hashtable m_Args;
    [NonSerialized] private Kind m_Kind;
    [NonSerialized] private EaseType m_Ease;
    [NonSerialized] private bool m_Started, m_Done, m_Unscaled;
    [NonSerialized] private float m_Delay, m_Time, m_Elapsed;
    [NonSerialized] private Vector3 m_From, m_To, m_Applied;

    public static Hashtable Hash(params object[] args)
    {
        var h = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
        return h;
    }

    public static void ScaleTo(GameObject target, Vector3 scale, float time) => Launch(target, Hash("scale", scale, "time", time), Kind.Scale);
    public static void ScaleTo(GameObject target, Hashtable args) => Launch(target, args, Kind.Scale);
    /// <summary>
    /// The tween always moves relative to the object's rotation, and the "space" argument is
    /// ignored here, unlike iTween, which honours it.
    /// </summary>
    public static void MoveBy(GameObject target, Hashtable args) => Launch(target, args, Kind.Move);
    public static void PunchScale(GameObject target, Vector3 amount, float time) => Launch(target, Hash("amount", amount, "time", time), Kind.Punch);
    public static void PunchScale(GameObject target, Hashtable args) => Launch(target, args, Kind.Punch);
    public static void LookTo(GameObject target, Hashtable args) => Launch(target, args, Kind.Look);
    public static void ValueTo(GameObject target, Hashtable args) => Launch(target, args, Kind.Value);

    /// <summary>Running tweens on the object.</summary>
    public static int Count(GameObject target)
    {
        int n = 0;
        foreach (var t in target.GetComponents<iTween>()) if (t.Running) n++;
        return n;
    }

    public static void Stop(GameObject target)
    {
        foreach (var t in target.GetComponents<iTween>()) t.End();
    }


    private bool Running => m_Args != null && !m_Done;

    private void End()
    {
        if (m_Done) return;
        m_Done = true;
        Destroy(this);
    }

    private static void Launch(GameObject target, Hashtable args, Kind kind)
    {
        if (kind != Kind.Value)
            foreach (var t in target.GetComponents<iTween>()) if (t.m_Kind == kind) t.End();
        var tween = target.AddComponent<iTween>();
        tween.m_Args = args;
        tween.m_Kind = kind;
        tween.m_Delay = Float(args, "delay", 0f);
        tween.m_Time = Float(args, "time", 1f);
        tween.m_Unscaled = args["ignoretimescale"] is bool b && b;
        var ease = args["easetype"];
        tween.m_Ease = ease is EaseType e ? e : ease is string s && Enum.TryParse(s, out EaseType p) ? p : EaseType.easeOutExpo;
    }

    private static float Float(Hashtable args, string key, float fallback) => args[key] != null ? Convert.ToSingle(args[key]) : fallback;

    private Vector3 Axes(Vector3 v)
    {
        return new Vector3(Float(m_Args, "x", v.x), Float(m_Args, "y", v.y), Float(m_Args, "z", v.z));
    }

    private void Update()
    {
        if (m_Args == null) { End(); return; } // a copy made by Instantiate carries no tween
        if (m_Done) return;
        float dt = m_Unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
        if (m_Delay > 0f) { m_Delay -= dt; return; }
        if (!m_Started) { m_Started = true; Begin(); }
        m_Elapsed += dt;
        float p = m_Time > 0f ? Mathf.Clamp01(m_Elapsed / m_Time) : 1f;
        Apply(p);
        if (p < 1f) return;
        End();
        Send("oncomplete", m_Args["oncompleteparams"]);
    }

    private void Begin()
    {
        switch (m_Kind)
        {
            case Kind.Move: m_To = Axes(m_Args["amount"] is Vector3 a ? a : Vector3.zero); m_Applied = Vector3.zero; break;
            case Kind.Scale:
                m_From = transform.localScale;
                m_To = Axes(m_Args["scale"] is Transform st ? st.localScale : m_Args["scale"] is Vector3 s ? s : m_From);
                break;
            case Kind.Punch: m_From = transform.localScale; m_To = Axes(m_Args["amount"] is Vector3 pa ? pa : Vector3.zero); break;
            case Kind.Look:
                m_From = transform.eulerAngles;
                var target = m_Args["looktarget"];
                Vector3 point = target is Transform lt ? lt.position : target is Vector3 lv ? lv : transform.position + transform.forward;
                var dir = point - transform.position;
                m_To = dir.sqrMagnitude > 0f ? Quaternion.LookRotation(dir).eulerAngles : m_From;
                var axis = m_Args["axis"] as string;
                if (axis == "x") m_To = new Vector3(m_To.x, m_From.y, m_From.z);
                else if (axis == "y") m_To = new Vector3(m_From.x, m_To.y, m_From.z);
                else if (axis == "z") m_To = new Vector3(m_From.x, m_From.y, m_To.z);
                break;
        }
    }

    private void Apply(float p)
    {
        float e = Ease(m_Ease, p);
        switch (m_Kind)
        {
            case Kind.Move:
                var offset = m_To * e;
                transform.position += transform.rotation * (offset - m_Applied);
                m_Applied = offset;
                break;
            case Kind.Scale: transform.localScale = Vector3.LerpUnclamped(m_From, m_To, e); break;
            case Kind.Punch: transform.localScale = m_From + m_To * (Mathf.Sin(p * Mathf.PI * 6f) * (1f - p)); break;
            case Kind.Look:
                transform.eulerAngles = new Vector3(m_From.x + Mathf.DeltaAngle(m_From.x, m_To.x) * e,
                    m_From.y + Mathf.DeltaAngle(m_From.y, m_To.y) * e, m_From.z + Mathf.DeltaAngle(m_From.z, m_To.z) * e);
                break;
            case Kind.Value: Send("onupdate", Value(m_Args["from"], m_Args["to"], e)); return;
        }
        Send("onupdate", m_Args["onupdateparams"]);
    }

    private static object Value(object from, object to, float e)
    {
        if (from is Vector2 a2 && to is Vector2 b2) return a2 + (b2 - a2) * e;
        if (from is Vector3 a3 && to is Vector3 b3) return Vector3.LerpUnclamped(a3, b3, e);
        float a = Convert.ToSingle(from), b = Convert.ToSingle(to);
        return a + (b - a) * e;
    }

    private void Send(string key, object value)
    {
        if (!(m_Args[key] is string method)) return;
        var target = m_Args[key + "target"] as GameObject;
        if (target == null) target = gameObject;
        if (target == null) return;
        if (value != null) target.SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
        else target.SendMessage(method, SendMessageOptions.DontRequireReceiver);
    }

    private static float Ease(EaseType type, float t)
    {
        const float s = 1.70158f;
        switch (type)
        {
            case EaseType.easeInBack: return t * t * ((s + 1f) * t - s);
            case EaseType.easeOutBack: t -= 1f; return t * t * ((s + 1f) * t + s) + 1f;
            case EaseType.easeInCirc: return 1f - Mathf.Sqrt(1f - t * t);
            case EaseType.easeOutExpo: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
            default: return t;
        }
    }
}

/// <summary>Named paths: each registers itself when enabled; callers clear the registry.</summary>
public class iTweenPath : MonoBehaviour
{
    /// <summary>
    /// The stub has no pathName or nodes and nothing ever adds to paths, unlike iTweenPath, whose
    /// components register themselves under their name when enabled.
    /// </summary>
    public static Dictionary<string, iTweenPath> paths = new Dictionary<string, iTweenPath>();
}
