/*
 * Item kinds; several names match GameHudMode members, but nothing shown links them.
 */
using UnityEngine;

namespace EvnoVia {
	public enum ItemType {
		Candle,
		Hammer,
		Map,
		Net,
		FishingRod,
		Notebook,
		QuestLog
	}
}
