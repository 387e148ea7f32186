// Stand-in for the Unity engine (core): the host's input, screen and layer calls on EngineHost, and the
// per-frame input and per-fixed-step trigger work that the frame loop in EngineHost.cs calls.
namespace UnityEngine
{
    public static partial class EngineHost
    {
        static KeyCode s_PendingKey, s_KeyUp;

        public static void ScreenSize(int width, int height) { Screen.s_Width = width; Screen.s_Height = height; }

        // Touches in screen pixels (origin bottom left). A finger is Began on the next frame, then Moved or
        // Stationary; after TouchUp it is Ended on the next frame, then gone. Finger 0 is also the mouse.
        public static void TouchDown(int fingerId, Vector2 position)
        {
            Input.Fingers.RemoveAll(f => f.Id == fingerId);
            Input.Fingers.Add(new Input.Finger { Id = fingerId, Pos = position, FramePos = position });
        }
        public static void TouchMove(int fingerId, Vector2 position) { foreach (var f in Input.Fingers) if (f.Id == fingerId && !f.Up) f.Pos = position; }
        public static void TouchUp(int fingerId) { foreach (var f in Input.Fingers) if (f.Id == fingerId) f.Up = true; }

        // A key press: Event.current is KeyDown on the next frame, KeyUp on the one after.
        public static void KeyDown(KeyCode key) { s_PendingKey = key; }

        // Names a layer for LayerMask.NameToLayer/GetMask/LayerToName (Unity's built-in names are already there).
        public static void DefineLayer(int layer, string name) { LayerMask.Names[layer] = name; }

        // For a fresh world: forgets touches, keys, trigger contacts and recorded blits; image effects supported again.
        public static void ResetInput()
        {
            Input.Fingers.Clear(); Input.s_Touches = new Touch[0];
            s_PendingKey = s_KeyUp = KeyCode.None; Event.current = new Event();
            Physics.ForgetContacts(); Graphics.Blits.Clear(); SystemInfo.supportsImageEffects = true;
        }

        static partial void InputBeginFrame()
        {
            Input.BeginFrame();
            Event.current = s_PendingKey != KeyCode.None ? new Event(EventType.KeyDown, s_PendingKey)
                : s_KeyUp != KeyCode.None ? new Event(EventType.KeyUp, s_KeyUp) : new Event();
            s_KeyUp = s_PendingKey; s_PendingKey = KeyCode.None;
            RemoteSettings.FrameTick();
        }

        static partial void PhysicsStep() { Physics.StepTriggers(); }
    }
}
