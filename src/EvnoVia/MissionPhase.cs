/*
 * Mission progress as integers: Completed is -1, NotStarted is 0, and First is 1.
 */
using UnityEngine;

namespace EvnoVia {
	public enum MissionPhase {
		Completed = -1,
		NotStarted=0,
		First=1
	}
}
