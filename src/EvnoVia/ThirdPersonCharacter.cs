/*
 * Walks the player: Move turns the character toward the given vector (world space, length up to
 * one) and carries it along at the walking speed, and feeds the Animator the isMoving and
 * ForwardVelocity parameters that TapMovement also drives. The friction setters swap the
 * collider's physic material. ActiveGroundColliders are the colliders found straight under the
 * feet, nearest first.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace EvnoVia
{
[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(CapsuleCollider))]
public class ThirdPersonCharacter : MonoBehaviour
{

	#region Public members.

	public List<Collider> ActiveGroundColliders
	{
		get
		{
			var ray = new Ray(transform.position + Vector3.up * _groundCheckHeight, Vector3.down);
			return Physics.RaycastAll(ray, _groundCheckHeight + _groundCheckDistance)
				.Where(hit => !hit.collider.isTrigger && !m_ownColliders.Contains(hit.collider))
				.OrderBy(hit => hit.distance)
				.Select(hit => hit.collider)
				.ToList();
		}
	}

	public void Move(Vector3 move)
	{
		move.y = 0f;
		if (move.magnitude > 1f)
		{
			move.Normalize();
		}
		var isMoving = move != Vector3.zero;
		m_animator.SetBool("isMoving", isMoving);
		m_animator.SetFloat("ForwardVelocity", move.magnitude * _moveSpeed);
		if (isMoving)
		{
			transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(move), _turnSpeed * Time.deltaTime);
			transform.position += move * _moveSpeed * Time.deltaTime;
		}
	}

	public void SetMaxFriction()
	{
		m_capsule.sharedMaterial = _maxFrictionMaterial;
	}

	public void SetZeroFriction()
	{
		m_capsule.sharedMaterial = _zeroFrictionMaterial;
	}

	#endregion

	#region Internal MonoBehaviour.

	[Header("Parameters")]
	[SerializeField] public float _moveSpeed = 2f;
	[SerializeField] public float _turnSpeed = 10f;
	[SerializeField] public float _groundCheckHeight = 0.5f;
	[SerializeField] public float _groundCheckDistance = 0.3f;
	[SerializeField] public PhysicMaterial _maxFrictionMaterial;
	[SerializeField] public PhysicMaterial _zeroFrictionMaterial;

	Animator m_animator;
	CapsuleCollider m_capsule;
	Collider[] m_ownColliders;

	void Awake()
	{
		m_animator = GetComponent<Animator>();
		m_capsule = GetComponent<CapsuleCollider>();
		m_ownColliders = GetComponentsInChildren<Collider>();
	}

	#endregion

} // class EvnoVia.ThirdPersonCharacter
} // namespace EvnoVia
