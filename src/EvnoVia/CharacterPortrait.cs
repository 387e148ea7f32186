/*
 * Pairs a character name with a portrait Sprite for lookup.
 */
using UnityEngine;

namespace EvnoVia {
	/// <summary>
	/// Serializable, so Unity can store and edit it as a field, for example in a list.
	/// </summary>
	[System.Serializable]
	public struct CharacterPortrait {
		public string Name;
		public Sprite Portrait;
	}
}
