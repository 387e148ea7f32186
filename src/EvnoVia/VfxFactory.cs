/*
 * Builds a static lookup from effect id to prefab using the inspector list on Awake. CreateVfx
 * instantiates the prefab for an id, optionally parents it, moves it to a world position and plays
 * its particle system.
 */
using System.Collections.Generic;
using UnityEngine;

namespace EvnoVia {
	public class VfxFactory : MonoBehaviour {
		public enum vfx_id_type {
			VFX_ID_NONE = 0,
			VFX_ID_HIT_LIGHT_C_AIR,
			VFX_ID_CIRCULAR_LIGHT_WALL,
            VFX_ID_SMOKE_PUFFS_ALT,
            VFX_ID_EXPLOSION_SOFT_EDGE_AIR_GREEN
		}

		[System.Serializable]
		public class VfxInfo {
			public vfx_id_type id;
			public GameObject prefab;
		}

		[SerializeField]
		public VfxInfo[] _arrVfxInfo;

		/// <summary>
		/// Static, so every factory instance fills and clears the same lookup. A duplicate id in
		/// the list makes Add throw.
		/// </summary>
		static Dictionary<vfx_id_type, GameObject> m_vfxInfoLibrary = new Dictionary<vfx_id_type, GameObject>();

		public static void CreateVfx( vfx_id_type vfxId, Vector3 position, Transform parent = null ) {
			// An id with no registered prefab throws KeyNotFoundException.
			GameObject vfxGo = Instantiate( m_vfxInfoLibrary[vfxId] );
			if ( parent != null ) {
				vfxGo.transform.parent = parent;
			}
			
			// Set after parenting, so the effect lands at this world position whatever the parent
			// is.
			vfxGo.transform.position = position;

			vfxGo.GetComponent<ParticleSystem>().Play();
		}

		void Awake() {
			foreach( VfxInfo vfx in _arrVfxInfo ) {
				m_vfxInfoLibrary.Add( vfx.id, vfx.prefab );
			}
		}

		void OnDestroy() {
			// Empties the shared lookup for all callers once this factory is destroyed.
			m_vfxInfoLibrary.Clear();
		}
	}
}
