/*
 * Exposes debug cheat switches that are read from story variables. Each property asks
 * IsCheatEnabled whether its code appears in the player's name. All of them except ForceQuest are
 * also switched on by the all-cheats code "bwmax".
 */
using System;
using UnityEngine;

namespace EvnoVia
{
	public static class Cheats
	{
		public static bool ForceAllCheats
		{
			get
			{
				return IsCheatEnabled("bwmax");
			}
		}

		public static bool ForceNewDay
		{
			get
			{
				return IsCheatEnabled("iddqd") || ForceAllCheats;
			}
		}

		public static bool ForceQuest
		{
			get
			{
				return IsCheatEnabled("idkfa");
			}
		}

		public static bool ForceAllStories
		{
			get
			{
				return IsCheatEnabled("idstr") || ForceAllCheats;
			}
		}

		public static bool ForceAllCrystals
		{
			get
			{
				return IsCheatEnabled("idcry") || ForceAllCheats;
			}
		}

		public static bool ForceAllFireflies
		{
			get
			{
				return IsCheatEnabled("idfir") || ForceAllCheats;
			}
		}

		public static bool ForceTools
		{
			get
			{
				return IsCheatEnabled("idtoo") || ForceAllCheats;
			}
		}

		public static bool ForceMapPins
		{
			get
			{
				return IsCheatEnabled("idmap") || ForceAllCheats;
			}
		}

		public static bool ForceDebugNotifications
		{
			get
			{
				return IsCheatEnabled("idnot") || ForceAllCheats;
			}
		}

		/// <summary>
		/// True only when the intro is complete, $age is exactly "99" and $name contains the code
		/// as a substring. The checks short-circuit in that order, and one name can hold several
		/// codes at once, such as "bwmaxidkfa", which switches on both codes.
		/// </summary>
		public static bool IsCheatEnabled(string cheatCode)
		{
			return StoryManager.DAO.isIntroComplete // Don't enable cheats before the name is given
				&& StoryManager.DAO.variables["$age"] == "99" // All cheats enable a debug item
				&& StoryManager.DAO.variables["$name"].Contains(cheatCode); // Check for the cheat code in the name
		}
	}
}
