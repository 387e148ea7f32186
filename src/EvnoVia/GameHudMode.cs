/*
 * Display modes of the game HUD; Normal is the default value 0.
 */
using UnityEngine;

namespace EvnoVia {
	public enum GameHudMode {

		Normal,
		Map,
		Candle,
		Notebook,
		QuestLog
	}
}
