using UnityEngine;

namespace EvnoVia {
	/// <summary>
	/// Emotion categories used to tell fireflies apart; Angry is the default value 0.
	/// </summary>
	public enum FireflyType {

		Angry,
		Sad,
		Guilty,
		Lonely,
		Numb,
		Positive,
		Confused,
		Afraid,
		Overwhelmed,
		Shock,
		Despair
	}
}
