/*
 * Actions that a conversation step can request, with None as the default value.
 */
using UnityEngine;

namespace EvnoVia {
	public enum ConversationAction {
		None,
		Trigger,
		End,
		NumericInput,
		TextInput,
		LoadLevel,
		ActivateMission,
		CompleteMission,
		Set,
		Give,
		EmotionalCheckIn,
		TriggerQuest,
		AcceptQuest,
		UnlockStory,
	}
}
