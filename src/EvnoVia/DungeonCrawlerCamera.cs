/*
 * The island's camera: it keeps the offset it starts with from its target (the player) and
 * follows it each frame while enabled. Cutscenes save its transform, disable it, move the camera
 * freely and then restore the saved transform and enable it again.
 */
using UnityEngine;

namespace EvnoVia
{
public class DungeonCrawlerCamera : MonoBehaviour
{

	#region Public members.

	[Header("External References")]
	[SerializeField] public Transform _target;

	public Vector3 SavedPosition { get; private set; }
	public Quaternion SavedRotation { get; private set; }

	public void SaveTransform()
	{
		SavedPosition = transform.position;
		SavedRotation = transform.rotation;
	}

	public void RestoreTransform()
	{
		transform.position = SavedPosition;
		transform.rotation = SavedRotation;
	}

	#endregion

	#region Internal MonoBehaviour.

	Vector3 m_offset;

	void Start()
	{
		m_offset = transform.position - _target.position;
	}

	void LateUpdate()
	{
		transform.position = _target.position + m_offset;
	}

	#endregion

} // class EvnoVia.DungeonCrawlerCamera
} // namespace EvnoVia
