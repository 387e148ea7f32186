/*
 * Condenses first-finger input into a TouchStatus holding the phase, screen position and whether
 * the point lies over UI. It also offers UI and physics raycast helpers. GetStatus reads touches,
 * and a mouse reader maps left button down, up and held onto the same states.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace EvnoVia {
	public static class TouchInput {
        #region Public functions
        public static TouchStatus GetStatus() {
            return GetStatusFromTouch();
        }

        /// <summary>
        /// Returns true if any raycaster of the current EventSystem hits anything at the position,
        /// and false when there is no EventSystem.
        /// </summary>
        public static bool IsOverUI( Vector2 position ) {
            if ( !EventSystem.current ) {
                return false;
            }

            PointerEventData eventData = new PointerEventData( EventSystem.current );
            eventData.position = position;
            List<RaycastResult> raycastResultList = new List<RaycastResult>();
            EventSystem.current.RaycastAll( eventData, raycastResultList );

            return (raycastResultList.Count > 0);
        }

		public static Vector3 GetTouchWorldPosition( Vector2 touchPosition, string searchTag ) {
			Ray ray = UnityEngine.Camera.main.ScreenPointToRay( touchPosition );
            // RaycastAll returns hits in no set order, so the first tagged hit in the array wins,
            // not necessarily the nearest.
            RaycastHit[] hits = Physics.RaycastAll( ray );

            foreach( RaycastHit rayHit in hits )
            {
                if( rayHit.transform.tag == searchTag)
                    return rayHit.point;
            }

			// Returned when nothing tagged is hit, which is the same value as a hit at the origin.
			return Vector3.zero;
		}
        #endregion

        #region Utility methods
        private static TouchStatus GetStatusFromMouse() {
            TouchStatus status = new TouchStatus();

            TouchState state = TouchState.None;
            // Down is checked before Up, so a press and release in the same frame reports Began.
            if ( Input.GetMouseButtonDown( 0 ) ) {
                state = TouchState.Began;
            } else if ( Input.GetMouseButtonUp( 0 ) ) {
                state = TouchState.Ended;
            } else if ( Input.GetMouseButton( 0 ) ) {
                state = TouchState.Held;
            }

            status.State = state;
            status.Position = Input.mousePosition;

            // Without a pointer id, IsPointerOverGameObject checks the mouse pointer.
            status.IsOverUI = EventSystem.current && EventSystem.current.IsPointerOverGameObject();

            return status;
        }

        private static TouchStatus GetStatusFromTouch() {
            TouchStatus status = new TouchStatus();

            // With no touches, the status keeps its freshly constructed values.
            if ( Input.touchCount > 0 ) {
                Touch touch = Input.GetTouch( 0 );

                TouchState state = TouchState.None;
                if ( touch.phase == TouchPhase.Began ) {
                    state = TouchState.Began;
                } else if ( touch.phase == TouchPhase.Ended ) {
                    state = TouchState.Ended;
                } else if ( touch.phase == TouchPhase.Stationary || touch.phase == TouchPhase.Moved ) {
                    state = TouchState.Held;
                }

                status.State = state;
                status.Position = touch.position;

                status.IsOverUI = IsOverUI( touch.position );
            }

            return status;
        }
        #endregion
    }
}
