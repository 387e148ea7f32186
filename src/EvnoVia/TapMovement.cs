/*
 * Walks the character toward a tapped ground point, using a NavMeshAgent for the path and the
 * Animator's root motion for the actual movement. Each new touch sets the destination and shows a
 * marker. Movement runs only while PlayerMovementController's shared mode is Tap, and arrival sets
 * the mode back to Hold. In any other mode the agent is pinned to the character and stopped.
 */
using UnityEngine;
using UnityEngine.AI;
namespace EvnoVia {
   [RequireComponent(typeof(NavMeshAgent))]
   [RequireComponent(typeof(Animator))]
   public class TapMovement : MonoBehaviour
   {
      Animator animator;
      NavMeshAgent agent;

      [SerializeField]
      public GameObject reticulePrefab;

      // marker showing navmesh destination
      GameObject currentMarker = null;

      Vector2 smoothDeltaPosition = Vector2.zero;

      Vector2 velocity = Vector2.zero;


      void Start ()
      {
         animator = GetComponent<Animator>();
         agent = GetComponent<NavMeshAgent>();

         // The agent plans the path but does not move the transform. The position comes from
         // animator.rootPosition in OnAnimatorMove, so the agent and the transform have to be kept
         // in step by hand in Update.
         agent.updatePosition = false;
      }

      void Update ()
      {
         if (PlayerMovementController.movementMode != PlayerMovementController.MovementMode.Locked)
         {
            // process input
            TouchStatus status = TouchInput.GetStatus();
            if (status.State == TouchState.Began && !status.IsOverUI)
            {
               // The destination is set on every touch that begins off UI, including touches that
               // later become holds. It is only followed once the mode becomes Tap on release.
               agent.destination = TouchInput.GetTouchWorldPosition(status.Position, "Ground");

               // Only one marker exists at a time. Each marker also removes itself after 2 s.
               if (currentMarker != null)
                  Object.Destroy(currentMarker);

               currentMarker = GameObject.Instantiate(reticulePrefab, agent.destination, Quaternion.identity);
               Object.Destroy(currentMarker, 2f);
            }
         }


         // auto movement
         if (PlayerMovementController.movementMode == PlayerMovementController.MovementMode.Tap)
         {
            agent.isStopped = false;

            // Update animation parameters
            Vector3 worldDeltaPosition = agent.nextPosition - transform.position;

            // Map 'worldDeltaPosition' to local space
            float dx = Vector3.Dot(transform.right, worldDeltaPosition);
            float dy = Vector3.Dot(transform.forward, worldDeltaPosition);
            Vector2 deltaPosition = new Vector2(dx, dy);

            // Low-pass filter the deltaMove
            float smooth = Mathf.Min(1.0f, Time.deltaTime / 0.15f);
            smoothDeltaPosition = Vector2.Lerp(smoothDeltaPosition, deltaPosition, smooth);

            // Update velocity if time advances
            if (Time.deltaTime > 1e-5f)
               velocity = smoothDeltaPosition / Time.deltaTime;

            // Walking requires both a real speed and a distance still to cover, so the animation
            // stops as the character comes within the agent radius.
            bool isMoving = velocity.magnitude > 0.5f && agent.remainingDistance > agent.radius;

            // Update animation parameters
            animator.SetBool("isMoving", isMoving);
            animator.SetFloat("ForwardVelocity", velocity.y);

            // make sure agent follows player by pushing agent
            if(worldDeltaPosition.magnitude > agent.radius)
               agent.nextPosition = transform.position + 0.9f * worldDeltaPosition;

            // transition from tap mode to normal mode
            if (agent.remainingDistance <= agent.radius)
               PlayerMovementController.movementMode = PlayerMovementController.MovementMode.Hold;
         }
         else
         {
            // update agent desitination in case player has been moved in hold mode
            // this would match the destination to the original location we had
            // with TAP movement

            var oldDestination = agent.destination;
            // Warping to the character each frame keeps the path start current, while the stored
            // destination is kept and the agent stays stopped.
            agent.Warp(transform.position);
            agent.destination = oldDestination;

            agent.isStopped = true;
         }
      }

      void OnAnimatorMove ()
      {
         // Root motion moves the transform only in Tap mode. In other modes the animator's motion
         // is not applied here.
         if (PlayerMovementController.movementMode == PlayerMovementController.MovementMode.Tap)
         {
            // Update postion to agent postion
            transform.position = animator.rootPosition; // When we allow root motion.
         }
      }

      void OnDrawGizmos()
      {
         if (agent)
         {
            // Draws the current path as red lines between its corners. Paths with fewer than two
            // corners draw nothing.
            for ( int i = 0; i < agent.path.corners.Length - 1; i++ )
               Debug.DrawLine ( agent.path.corners [i], agent.path.corners [i + 1], Color.red );
         }
      }
   }
}
