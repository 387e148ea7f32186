/*
 * Categories of message bottles; LoveAndLoss is the default value 0.
 */
using UnityEngine;

namespace EvnoVia {
	public enum MessageBottleType {
		LoveAndLoss,
		Nature,
		GreatMystery,
		AncestralSpirits,
		Buddhist,
		Islamic,
		Christian,
		Hindu,
		Jewish
	}

}
