/*
 * Decides from touch timing whether movement is tap-to-walk or hold, and stores the result in a
 * static mode that TapMovement reads. A touch released before tapThresholdTime selects Tap. A
 * touch held that long selects Hold.
 */
using UnityEngine;

namespace EvnoVia {
   public class PlayerMovementController : MonoBehaviour
   {
      public enum MovementMode {
         Locked,
         Tap,
         Hold
      }
      static public MovementMode movementMode = MovementMode.Hold;

      float touchTimer = 0;
      bool touchStarted = false;

      [SerializeField]
      public float tapThresholdTime = 0.25f;

      void Update () {
         TouchStatus touchStatus = TouchInput.GetStatus();

         // Locked, or no touch, cancels tracking. Touches that begin over UI are never tracked, so
         // they cannot change the mode.
         if (touchStatus.State == TouchState.None || movementMode == MovementMode.Locked)
         {
            touchStarted = false;
         }
         else if (touchStatus.State == TouchState.Began && !touchStatus.IsOverUI)
         {
            touchStarted = true;
            touchTimer = 0;
         }
         else if (touchStarted)
         {
            if (touchStatus.State == TouchState.Ended)
            {
               // With a 0.25 s threshold, releasing at 0.1 s gives Tap. A touch held to 0.25 s has
               // already switched to Hold below.
               if (touchTimer < tapThresholdTime)
                  movementMode = MovementMode.Tap;
            }
            else
            {
               touchTimer += Time.deltaTime;
               if (touchTimer >= tapThresholdTime)
                  movementMode = MovementMode.Hold;
            }
         }
      }
   }
}
