/*
 * Four panel animation states, including the Showing and Hiding transitions.
 */
using UnityEngine;

namespace EvnoVia {

	public enum AnimatedPanelState {

		Hidden,
		Showing,
		Shown,
		Hiding
	}
}
