/*
 * Turns the view by dragging and taps objects on the "InteractiveElement" layer, driven by the
 * small state machine in _TouchPhase. A touch that begins off the UI becomes Held. Releasing it
 * before it moves more than _DragThreshold pixels counts as a tap, which raycasts from the start
 * point. Moving further switches to Dragging. Lock switches to Locked, hides the HUD and eases the
 * view toward a target each frame, ignoring touches until Unlock.
 */
using UnityEngine;

namespace EvnoVia.Cave
{
    public class FirstPersonPlayer : Singleton<FirstPersonPlayer>
    {
        private TouchPhase _TouchPhase;
        private Vector2 _TouchStartPosition;
        private Vector3 _DragStartAngle;
        /// <summary>
        /// Euler angles that look from this object toward the target given to Lock. They are
        /// computed once, so later movement of either object does not change them.
        /// </summary>
        private Vector3 _LockedAngle;
        /// <summary>
        /// Per-axis velocity that SmoothDampAngle carries between frames; only x and y are used.
        /// </summary>
        private Vector3 _AngularVelocity;

        [SerializeField]
        public float _DragThreshold = 2f;

        [SerializeField]
        public float _DragScale = 1f;

        [SerializeField]
        public float _SmoothTime = 1f;

        public void Lock(Transform target)
        {
            GameHud.Instance.Hide();
            _TouchPhase = TouchPhase.Locked;
            _LockedAngle = Quaternion.LookRotation(target.position - transform.position).eulerAngles;
        }

        public void Unlock()
        {
            GameHud.Instance.Show();
            _TouchPhase = TouchPhase.None;
        }

        private void Update()
        {
            if (_TouchPhase == TouchPhase.Locked)
            {
                SmoothDamp(_LockedAngle);
            }
            else
            {
                UpdateTouchControls();
            }
        }

        private void UpdateTouchControls()
        {
            TouchStatus Status = TouchInput.GetStatus();

            // A touch that begins over UI is ignored and leaves the phase as it was.
            if (Status.State == TouchState.Began && !Status.IsOverUI)
            {
                _TouchPhase = TouchPhase.Held;
                _TouchStartPosition = Status.Position;
            }
            else if (_TouchPhase == TouchPhase.Held)
            {
                if (Status.State != TouchState.Held)
                {
                    _TouchPhase = TouchPhase.None;
                    Interact(_TouchStartPosition);
                }
                else if ((Status.Position - _TouchStartPosition).sqrMagnitude > _DragThreshold * _DragThreshold)
                {
                    // Angles are captured when the drag is recognised, but Drag still measures
                    // from the original touch point. The rotation therefore includes the movement
                    // made before the threshold was crossed.
                    _DragStartAngle = transform.localEulerAngles;
                    _TouchPhase = TouchPhase.Dragging;
                }
            }
            else if (_TouchPhase == TouchPhase.Dragging)
            {
                if (Status.State == TouchState.Held)
                {
                    Drag(Status.Position - _TouchStartPosition);
                }
                else
                {
                    _TouchPhase = TouchPhase.None;
                }
            }
        }

        private void Interact(Vector2 touchPosition)
        {
            Physics.Raycast(
                Camera.main.ScreenPointToRay(touchPosition),
                out var HitInfo,
                float.PositiveInfinity,
                LayerMask.GetMask("InteractiveElement")
            );

            // Unity's implicit bool conversion on the collider is true only when the raycast hit
            // something. On a miss, HitInfo keeps its default value with no collider.
            bool Hit = HitInfo.collider;

            if (Hit)
            {
                Interaction interaction = HitInfo.collider.gameObject.GetComponent<Interaction>();

                if (interaction.Valid)
                {
                    interaction.Activate();
                }
            }
        }

        /// <summary>
        /// Vertical finger movement changes pitch (moving up lowers x) and horizontal movement
        /// changes yaw, while the two-argument Vector3 sets roll to 0. With scale 1, dragging 30 px
        /// right from angles (10, 45) gives (10, 75, 0).
        /// </summary>
        private void Drag(Vector2 touchDelta)
        {
            transform.localEulerAngles = new Vector3(_DragStartAngle.x - touchDelta.y * _DragScale, _DragStartAngle.y + touchDelta.x * _DragScale);
        }

        private void SmoothDamp(Vector3 targetAngle)
        {
            // Forcing z to 0 keeps the view from rolling while it eases toward the locked angles.
            transform.localEulerAngles = new Vector3
            {
                x = Mathf.SmoothDampAngle(transform.localEulerAngles.x, targetAngle.x, ref _AngularVelocity.x, _SmoothTime),
                y = Mathf.SmoothDampAngle(transform.localEulerAngles.y, targetAngle.y, ref _AngularVelocity.y, _SmoothTime),
                z = 0.0f
            };
        }

        private enum TouchPhase
        {
            None,
            Locked,
            Held,
            Dragging
        }
    }
}
