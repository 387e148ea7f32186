/*
 * Cracks a rock only when the player has a hammer, has placed a crystal for every collected rock
 * and has listened to enough clips. Otherwise it explains the first unmet condition in a
 * conversation.
 */
using UnityEngine;

namespace EvnoVia
{
    public class RockInteraction : Interaction
    {
        [SerializeField] public Rock _Rock;

        public override void Activate()
        {
            base.Activate();

            // Rock index 0 can be cracked without a hammer.
            bool hasHammer = _Rock.RockIndex == 0 || StoryManager.Instance.Inventory.Contains(ItemType.Hammer);
            // Requires every collected rock to appear among the placed crystals, using a superset
            // check.
            bool hasPlacedCrystals = ApplicationManager.Instance.PlayerSessionDAO.Pool.PlacedCrystals.IsSupersetOf(ApplicationManager.Instance.PlayerSessionDAO.Pool.CollectedRocks);
            // Listening counts as done once the played clips are at least as many as the placed
            // crystals. Example: 3 placed and 2 played fails.
            bool hasListened = ApplicationManager.Instance.PlayerSessionDAO.Pool.PlayedClips.Count >= ApplicationManager.Instance.PlayerSessionDAO.Pool.PlacedCrystals.Count;

            if (hasHammer && hasPlacedCrystals && hasListened)
            {
                _Rock.Crack();
                SetInteractionEnabled(false);
            }
            else if (!hasPlacedCrystals)
            {
                StoryManager.Instance.StartConversation("Carrying Crystal");
            }
            else if (!hasListened)
            {
                StoryManager.Instance.StartConversation("Unlistened Crystal");
            }
            else
            {
                StoryManager.Instance.StartConversation("Missing Gadget: Hammer");
            }
        }
    }
}
