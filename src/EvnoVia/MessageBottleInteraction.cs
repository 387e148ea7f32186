/*
 * Lets the player fish out a message bottle only when the inventory holds a fishing rod; without
 * one, it starts the conversation about the missing rod.
 */
using UnityEngine;

namespace EvnoVia
{
    public class MessageBottleInteraction : Interaction
    {
        [SerializeField] public MessageBottle _Bottle;

        public override void Activate()
        {
            base.Activate();

            if (StoryManager.Instance.Inventory.Contains(ItemType.FishingRod))
            {
                _Bottle.Catch();
                // Disabled once the catch starts, so the player cannot trigger the catch coroutine
                // a second time while it is still running.
                SetInteractionEnabled(false);
            }
            else
            {
                StoryManager.Instance.StartConversation("Missing Gadget: FishingRod");
            }
        }
    }
}
