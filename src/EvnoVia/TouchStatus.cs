/*
 * Bundles one touch's phase, position and whether it lies over UI.
 */
using UnityEngine;

namespace EvnoVia {
	public struct TouchStatus {
		
		public TouchState State;
		public Vector2    Position;
		public bool       IsOverUI;
	}
}
