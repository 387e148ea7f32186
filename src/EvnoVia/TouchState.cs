/*
 * Phases of a touch, with None as the default value.
 */
using UnityEngine;

namespace EvnoVia {
	public enum TouchState {

		None,
		Began,
		Held,
		Ended
	}
}
