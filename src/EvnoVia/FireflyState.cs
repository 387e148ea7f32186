/*
 * The states a firefly can be in, from Flying to Inactive.
 */
using UnityEngine;

namespace EvnoVia {
	public enum FireflyState {

		Flying, 
		Caught,
		Hovering,
		FlyingAway,
		Inactive
	}
}
