/*
 * Marks a ground collider with the kind of surface it is, so FootstepAudioManager picks the
 * matching footstep sound.
 */
using UnityEngine;

namespace EvnoVia
{
public class FootstepSurface : MonoBehaviour
{

	#region Public members.

	public enum footstep_surface_type
	{
		FOOTSTEP_SURFACE_TERRAIN,
		FOOTSTEP_SURFACE_WOOD,
		FOOTSTEP_SURFACE_STONE
	}

	[SerializeField] public footstep_surface_type _footstepSurfaceType = footstep_surface_type.FOOTSTEP_SURFACE_TERRAIN;

	public footstep_surface_type FootstepSurfaceType => _footstepSurfaceType;

	#endregion

} // class EvnoVia.FootstepSurface
} // namespace EvnoVia
