/*
 * Kinds of story conditions, from logical combinators (Not, And, Or) to game-state checks and
 * Random.
 */
using System;

namespace EvnoVia
{
	public enum StoryConditionType
	{
		/// <summary>
		/// Explicit values tie each kind to a fixed integer, 0 through 15, so reordering members
		/// leaves stored numbers unchanged.
		/// </summary>
		None = 0,
		Not = 1,
		And = 2,
		Or = 3,
		Displayed = 4,
		HasItem = 5,
		LocationDiscovered = 6,
		MissionActive = 7,
		MissionComplete = 8,
		ActiveQuests = 9,
		AllQuestsComplete = 10,
		XpLevel = 11,
		Random = 12,
		Comparison = 13,
		HasStory = 14,
		HasSosCrystal = 15,
	}
}
