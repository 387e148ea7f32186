/*
 * Points the island's scripts at its two characters: the player and the guide.
 */
using UnityEngine;

namespace EvnoVia
{
	public class CharacterLookup : Singleton<CharacterLookup>
	{
		[SerializeField] public Player _Player;
		[SerializeField] public Oracle _Guide;

		public Player Player { get { return _Player; } }
		public Oracle Guide { get { return _Guide; } }
	}
}
