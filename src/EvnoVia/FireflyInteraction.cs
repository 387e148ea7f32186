using UnityEngine;

namespace EvnoVia
{
    public class FireflyInteraction : Interaction
    {
        [SerializeField] public Firefly _Firefly;

        public override void Activate()
        {
            base.Activate();

            if (StoryManager.Instance.Inventory.Contains(ItemType.Net) == true)
            {
                _Firefly.Catch();
                SetInteractionEnabled(false);
            }
            else
            {
                StoryManager.Instance.StartConversation("Missing Gadget: Net");
            }
        }
    }
}
