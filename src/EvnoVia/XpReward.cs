/*
 * Animates one XP reward icon across the canvas. It pops in at a start point, flies outward,
 * curves toward the XP bar target while its speed and turn rate ramp up through iTween value
 * tweens, and on arrival grants its XP to XpBar. OnDestroy removes it from the factory's active
 * list, which ends any WaitForXpReward.
 */
using UnityEngine;

namespace EvnoVia
{
    [RequireComponent(typeof(RectTransform))]
    public class XpReward : MonoBehaviour
    {
        private int       m_xp;
        private float     m_moveSpeed;
        private float     m_rotateSpeed;

        /// <summary>
        /// Overwritten in Init to point from the target toward the start, so the icon first flies
        /// away from the bar.
        /// </summary>
        private Vector2   m_moveDir          = new Vector2(0.0f, -1.0f);
        private Vector2   m_toAnchoredPosition = Vector2.zero;
        private ParticleSystem  m_particleSystem;

        /// <summary>
        /// Move speed tweens from 150 up to this cap; the rotate speed starts at ROTATE_SPEED and
        /// later rises to 750.
        /// </summary>
        private const float     MAX_MOVE_SPEED = 1500.0f;
        private const float     ROTATE_SPEED   = 250.0f;
        /// <summary>
        /// The icon counts as arrived within this many canvas units of the target.
        /// </summary>
        private const float     TARGET_DETECTION_ERROR_MARGIN   = 60.0f;

        /// <summary>
        /// Starts at zero scale at the given anchored position; the coroutine scales it in and
        /// moves it.
        /// </summary>
        public void Init(int xp, Vector2 fromAnchoredPosition, Vector2 toAnchoredPosition, ParticleSystem particleSystem)
        {
            m_xp                  = xp;
            m_particleSystem      = particleSystem;
            m_toAnchoredPosition  = toAnchoredPosition;

            GetComponent<RectTransform>().localScale = new Vector3(0.0f, 0.0f, 0.0f);
            GetComponent<RectTransform>().anchoredPosition = fromAnchoredPosition;

            m_moveDir = (fromAnchoredPosition - toAnchoredPosition).normalized;

            StartCoroutine(UpdateAnimation());
        }

        System.Collections.IEnumerator UpdateAnimation()
        {
            AudioController.Play("0024_objective_achieved_03");

            // Clears tweens on this object before the new ones start.
            iTween.Stop(gameObject);

            // Plays a particle burst at the start position; the same system plays again at the
            // target.
            m_particleSystem.GetComponent<RectTransform>().anchoredPosition = GetComponent<RectTransform>().anchoredPosition;
            m_particleSystem.gameObject.SetActive(true);
            m_particleSystem.Stop();
            m_particleSystem.Play();

            iTween.ScaleTo(gameObject, iTween.Hash("scale", new Vector3(1.0f, 1.0f, 1.0f), "time", 0.25f, "easetype", iTween.EaseType.easeOutBack));

            // Speed rises from 150 to MAX_MOVE_SPEED over one second through OnMoveSpeedUpdateTo.
            iTween.ValueTo(gameObject, iTween.Hash(
                "from", 150.0f,
                "to", MAX_MOVE_SPEED,
                "time", 1.0f, 
                "easetype", iTween.EaseType.easeInCirc,
                "onupdatetarget", gameObject, 
                "onupdate", "OnMoveSpeedUpdateTo"));

            // After 1.5 seconds, turn rate rises from 250 to 750 in a quarter second, tightening
            // the curve if the icon has not locked on.
            iTween.ValueTo(gameObject, iTween.Hash(
                "from", ROTATE_SPEED,
                "to", 750.0f,
                "delay", 1.5f,
                "time", 0.25f,
                "easetype", iTween.EaseType.linear,
                "onupdatetarget", gameObject,
                "onupdate", "OnRotateSpeedUpdateTo"));
                
            // Set here because the rotate tween is delayed and would otherwise leave it at zero.
            m_rotateSpeed = ROTATE_SPEED;

            bool isTargetReached = false;
            bool isTargetLocked = false;

            while (!isTargetReached)
            {
                //  Rotate the move direction towards the end position.
                if (!isTargetLocked)
                {
                    // Vector2.Angle is unsigned, so the turn below is always counterclockwise
                    // about the z axis.
                    float toAngle   = Vector2.Angle(m_toAnchoredPosition - GetComponent<RectTransform>().anchoredPosition, m_moveDir);
                    float maxAngle  = Time.deltaTime * m_rotateSpeed;

                    // Locks once the remaining angle fits in one frame's turn; after that the
                    // direction stays fixed.
                    if (maxAngle > toAngle)
                    {
                        isTargetLocked = true;
                        maxAngle = toAngle;
                    }

                    m_moveDir = Quaternion.AngleAxis(maxAngle, Vector3.forward) * m_moveDir;
                }

                //  If the amount we are about to move is greater or equal to the distance to the target, then we have reached the target
                float deltaMove = Time.deltaTime * m_moveSpeed;
                // Stops when this frame's step reaches within the margin. Example: speed 1500 and
                // a 0.02s frame give a 30 unit step, so it stops once the distance is 90 or less.
                if (deltaMove >= Vector2.Distance(GetComponent<RectTransform>().anchoredPosition, m_toAnchoredPosition) - TARGET_DETECTION_ERROR_MARGIN)
                {
                    isTargetReached = true;
                }
                else
                {
                    //  Move the object
                    GetComponent<RectTransform>().anchoredPosition += m_moveDir * Time.deltaTime * m_moveSpeed;
                }                

                yield return null;
            }

            //Finish the animation and give xp!
            m_particleSystem.GetComponent<RectTransform>().anchoredPosition = m_toAnchoredPosition;
            m_particleSystem.gameObject.SetActive(true);
            m_particleSystem.Stop();
            m_particleSystem.Play();

            // XP is granted only on arrival, and XpBar then animates it.
            XpBar.Instance.AddXP(m_xp);

            // Destroying the object runs OnDestroy, which removes this reward from the factory
            // list.
            Destroy(this.gameObject);
        }

        public void OnMoveSpeedUpdateTo(float moveSpeed)
        {
            m_moveSpeed = moveSpeed;
        }

        public void OnRotateSpeedUpdateTo(float rotateSpeed)
        {
            m_rotateSpeed = rotateSpeed;
        }

        void OnDestroy()
        {
            XpRewardFactory.Instance.ActiveRewards.Remove(this);
        }
    }
}
