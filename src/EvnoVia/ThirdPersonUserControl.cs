/*
 * Turns touch input into movement for the ThirdPersonCharacter while the movement mode is Hold,
 * and sends zero movement while Locked. A touch that begins on an InteractiveElement collider
 * activates its Interaction instead of moving. Otherwise, the touch's offset from the player's
 * screen position, scaled by _inputMaxDistance, becomes a camera-relative move vector that Player
 * reads back through MoveVec.
 */
using UnityEngine;

namespace EvnoVia
{
[RequireComponent(typeof(ThirdPersonCharacter))]
[RequireComponent(typeof(Player))]
public class ThirdPersonUserControl : MonoBehaviour
{
    #region Public members.

    public Vector3 MoveVec { get; private set; }

    #endregion

    #region Internal.

    private ThirdPersonCharacter m_character;
    private Transform m_cam;
    private Vector3 m_camForward;
    private bool m_touchStartedOnUI;

    void Start()
    {
        if (Camera.main != null)
        {
            m_cam = Camera.main.transform;
        }
        m_character = GetComponent<ThirdPersonCharacter>();
        if (Screen.height < 768)
        {
            // Screens under 768 pixels tall shrink the reach: at 600 pixels, 250 becomes 195.3125.
            _inputMaxDistance = _inputMaxDistance * Screen.height / 768.0f;
        }
    }

    void Update()
    { 
        if (PlayerMovementController.movementMode == PlayerMovementController.MovementMode.Hold)
        {
            UpdateInput();
        }
        else if (PlayerMovementController.movementMode == PlayerMovementController.MovementMode.Locked)
        {
            // Any other mode neither reads input nor moves the character.
            m_character.Move(Vector3.zero);
        }
	}

    private void UpdateInput()
    {
        float h = 0f;
        float v = 0f;

        TouchStatus touchInput = TouchInput.GetStatus();
        {
            if (touchInput.State == TouchState.Began || touchInput.State == TouchState.Held)
            {
                if (touchInput.State == TouchState.Began)
                {
                    // Remembered for the whole touch, so a drag that began over UI never steers.
                    m_touchStartedOnUI = touchInput.IsOverUI;
                }
                {
                    RaycastHit hit;
                    Physics.Raycast(Camera.main.ScreenPointToRay(touchInput.Position), out hit, Mathf.Infinity, LayerMask.GetMask("InteractiveElement"));
                    // Only a touch's first frame activates; held touches over an interactive
                    // element still steer through the else branch.
                    if (hit.collider != null && touchInput.State == TouchState.Began)
                    {
                        var interaction = hit.collider.gameObject.GetComponent<Interaction>();
                        if (interaction.Valid)
                        {
                            interaction.Activate();
                        }
                    }
                    else
                    {
                        if (!m_touchStartedOnUI)
                        {
                            Vector2 playerScreenPosition = Camera.main.WorldToScreenPoint(transform.position);
                            Vector2 touchOffset = touchInput.Position - playerScreenPosition;
                            touchOffset.x = Mathf.Clamp(touchOffset.x, -_inputMaxDistance, _inputMaxDistance);
                            touchOffset.y = Mathf.Clamp(touchOffset.y, -_inputMaxDistance, _inputMaxDistance);
                            // Each axis is clamped, then divided, giving -1 to 1: with 250, an
                            // offset of (500, -100) gives h 1 and v -0.4.
                            h = touchOffset.x / _inputMaxDistance;
                            v = touchOffset.y / _inputMaxDistance;
                        }
                    }
                }
            }
            else
            {
                m_touchStartedOnUI = false;
            }
        }
        if (v == 0f && h == 0f)
        {
            m_character.SetMaxFriction();
        }
        else
        {
            m_character.SetZeroFriction();
        }

        if (m_cam != null)
        {
            // Camera forward is flattened to the ground plane so camera pitch does not shrink
            // forward movement; without a camera, MoveVec keeps its last value.
            m_camForward = Vector3.Scale(m_cam.forward, new Vector3(1, 0, 1)).normalized;
            MoveVec = v * m_camForward + h * m_cam.right;
		}
        m_character.Move(MoveVec);
    }

    [SerializeField] public float _inputMaxDistance = 250f;

    #endregion
}
} // namespace EvnoVia
