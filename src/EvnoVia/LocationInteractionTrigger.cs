/*
 * Adds a named pin to the map's discovered pins when the trigger is entered, choosing the pin name
 * from the serialized location type.
 */
using UnityEngine;

namespace EvnoVia
{
    public class LocationInteractionTrigger : InteractionTrigger
    {
        [SerializeField] public LocationType _locationType;

        override protected void OnTriggerEnter(Collider coll)
        {
            base.OnTriggerEnter(coll);

            // Any location type without a case here unlocks nothing.
            switch (_locationType)
            {
                case LocationType.Cave:     UnlockLocation("Cave"); break;
                case LocationType.GuideHut: UnlockLocation("Guide's Hut"); break;
                case LocationType.Pool:     UnlockLocation("Rockpool"); break;
            }
        }

        /// <summary>
        /// Returns what discoveredPins.Add returns, which the switch ignores.
        /// </summary>
        private bool UnlockLocation(string name)
        {
            return MapPanel.DAO.discoveredPins.Add(name);
        }
    }
}
