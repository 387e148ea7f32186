/*
 * Lets a coroutine yield until the story manager has no conversation playing; Unity checks
 * keepWaiting every frame.
 */
using UnityEngine;

namespace EvnoVia
{
    /// <summary>
    /// Helper coroutine instruction that waits until the active conversation ends.
    /// </summary>
    public class WaitForConversation : CustomYieldInstruction
    {
        public override bool keepWaiting
        {
            get
            {
                return Singleton<StoryManager>.Instance.IsConversationActive;
            }
        }
    }
}
