/*
 * When activated, starts the conversation named by _conversationId. It then stays invalid until
 * that conversation ends and ten more seconds pass, which blocks any repeat start in that time.
 */
using UnityEngine;
using System.Collections;

namespace EvnoVia
{
	public class ConversationInteraction : Interaction {
		[SerializeField] public string _conversationId = string.Empty;

		private const float _reactivationTime = 10f;
		private bool _disabled;

		public override bool Valid {
			get { return base.Valid && !_disabled; }
		}

		public override void Activate () {
			base.Activate ();
			Singleton<StoryManager>.Instance.StartConversation(_conversationId);
			StartCoroutine(CoDisableForTime());
		}

		private IEnumerator CoDisableForTime() {
			_disabled = true;
			// The ten-second cooldown only begins counting after the conversation ends.
			yield return new WaitForConversation();
			yield return new WaitForSeconds(_reactivationTime);
			_disabled = false;
		}
	}
}
