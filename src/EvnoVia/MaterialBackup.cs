/*
 * Saves the renderer's material array when the component wakes, so ResetMaterials can restore it
 * after SetMaterials has swapped in others. Reading materials gives this renderer's own instances.
 */
using System.Collections.Generic;
using UnityEngine;

namespace EvnoVia {
	[RequireComponent( typeof( MeshRenderer ) )]
	public class MaterialBackup : MonoBehaviour {
		List<Material> m_materialList;

		public void SetMaterials( Material[] materials ) {
			GetComponent<MeshRenderer>().materials = materials;
		}

		public void ResetMaterials() {
			GetComponent<MeshRenderer>().materials = m_materialList.ToArray();
		}

		void Awake() {
            m_materialList = new List<Material>( GetComponent<MeshRenderer>().materials );
		}
	}
}
