/*
 * Location kinds, with None as the default value 0.
 */
using UnityEngine;

namespace EvnoVia {

	public enum LocationType {

		None,
		Cave,
		GuideHut,
		Pool
	}
}
