/*
 * Lets the player catch a firefly that is still flying, but only while the inventory holds a net;
 * otherwise it starts the conversation about the missing net instead.
 */
using UnityEngine;

namespace EvnoVia
{
    public class FireflyInteraction : Interaction
    {
        [SerializeField] public Firefly _Firefly;

        public override bool Valid
        {
            // Hides the prompt once the firefly leaves the Flying state, so a caught firefly is
            // not offered again.
            get { return base.Valid && _Firefly.State == FireflyState.Flying; }
        }

        public override void Activate()
        {
            base.Activate();

            if (StoryManager.Instance.Inventory.Contains(ItemType.Net))
            {
                _Firefly.Catch();
                // Disabled right after the catch so the same firefly cannot be activated a second
                // time.
                SetInteractionEnabled(false);
            }
            else
            {
                StoryManager.Instance.StartConversation("Missing Gadget: Net");
            }
        }
    }
}
