using UnityEngine;

namespace EvnoVia
{
    /// <summary>
    /// When a panel that is served by the global hide panel button is hidden by some other button,
    /// the keyUp Escape event needs to be consumed. This utility class keeps track by monitoring
    /// KeyDown Escape events to ensure such events are not processed. To enable this, just call
    /// HandleEscapeKeyDownConsumed after handling the escape from another UI element.
    /// </summary>
    public static class EscapeKeyHandler
    {
        private static bool EscapeActionHandled;

        public static bool HandleEscapeKeyDown()
        {
            return Event.current.rawType == EventType.KeyDown && Event.current.keyCode == KeyCode.Escape;
        }

        public static bool HandleEscapeKeyUp()
        {
            if (Event.current.rawType == EventType.KeyUp && Event.current.keyCode == KeyCode.Escape &&
                !WasEscapeActionHandledAndReset())
            {
                return true;
            }

            return false;
        }

        public static void HandleEscapeKeyDownConsumed()
        {
            EscapeActionHandled = true;
            Event.current.Use();
        }

        private static bool WasEscapeActionHandledAndReset()
        {
            var result = EscapeActionHandled;
            EscapeActionHandled = false;
            return result;
        }
    }
}
