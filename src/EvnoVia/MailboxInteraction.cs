/*
 * Bumps the mailbox, raises its flag through the animator trigger, and starts the Mailbox
 * conversation.
 */
using UnityEngine;

namespace EvnoVia
{
    public class MailboxInteraction : Interaction
    {
        [SerializeField] public Animator _FlagAnimator;

        public override void Activate()
        {
            // The bump animation is started before base.Activate runs.
            PlayBumpAnim();
            base.Activate();

            _FlagAnimator.SetTrigger("Flag");
            StoryManager.Instance.StartConversation("Mailbox");
        }
    }
}
