// Stand-in for the Unity engine (input): Input, Touch, KeyCode, Event. The host feeds it through
// EngineHost.TouchDown/TouchMove/TouchUp/KeyDown (Core/EngineHost.Input.cs); phases change once a frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        // Host side: fingers down (position now, whether lifted), and the touches of the current frame.
        internal class Finger { public int Id; public Vector2 Pos, FramePos; public bool Up, Began = true, Done; }
        internal static readonly List<Finger> Fingers = new List<Finger>();
        internal static Touch[] s_Touches = new Touch[0];
        internal static Vector2 s_Mouse;

        public static int touchCount => s_Touches.Length;
        public static Touch GetTouch(int index) => s_Touches[index];
        public static Vector3 mousePosition => s_Mouse;
        static Touch? Finger0() { foreach (Touch t in s_Touches) if (t.fingerId == 0) return t; return null; }
        public static bool GetMouseButton(int button) => button == 0 && Finger0() is Touch t && t.phase != TouchPhase.Ended;
        public static bool GetMouseButtonDown(int button) => button == 0 && Finger0() is Touch t && t.phase == TouchPhase.Began;
        public static bool GetMouseButtonUp(int button) => button == 0 && Finger0() is Touch t && t.phase == TouchPhase.Ended;

        // Start of a frame: a new finger is Began, a lifted one Ended (after its Began frame), then gone;
        // the others Moved or Stationary.
        internal static void BeginFrame()
        {
            Fingers.RemoveAll(f => f.Done);
            var list = new List<Touch>();
            foreach (Finger f in Fingers)
            {
                TouchPhase ph = f.Began ? TouchPhase.Began : f.Up ? TouchPhase.Ended : f.Pos != f.FramePos ? TouchPhase.Moved : TouchPhase.Stationary;
                list.Add(new Touch { fingerId = f.Id, position = f.Pos, phase = ph });
                f.Done = ph == TouchPhase.Ended; f.Began = false; f.FramePos = f.Pos;
                if (f.Id == 0) s_Mouse = f.Pos;
            }
            s_Touches = list.ToArray();
        }
    }

    public static class TouchScreenKeyboard
    {
        public static bool hideInput { get; set; }
    }

    public enum EventType { KeyDown = 4, KeyUp = 5, Layout = 8, Used = 12 }

    // Event.current: the host's key press is a KeyDown event for one frame, then a KeyUp event for the next,
    // else a Layout event with KeyCode.None.
    public class Event
    {
        EventType m_Type;
        public Event() { m_Type = rawType = EventType.Layout; }
        public Event(EventType type, KeyCode key) { m_Type = rawType = type; keyCode = key; }
        public static Event current { get; set; } = new Event();
        public EventType rawType { get; private set; }
        public KeyCode keyCode { get; set; }
        public void Use() { m_Type = EventType.Used; }
    }

    public enum KeyCode
    {
        None = 0, Escape = 27
    }
}
