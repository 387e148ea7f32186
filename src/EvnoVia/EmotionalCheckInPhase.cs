/*
 * Ordered phases of the emotional check-in, starting at NotStarted.
 */
using UnityEngine;

namespace EvnoVia {
	public enum EmotionalCheckInPhase {
		NotStarted,
		Welcome,
		ChooseWords,
		OkaynessSlider,
		Summary
	}
}
