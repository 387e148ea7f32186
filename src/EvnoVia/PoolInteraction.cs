/*
 * Enters the pool by freezing player controls, showing the loading screen for "pool" and logging a
 * Visit analytics event tagged Pool. The interaction is switched off at start while no rocks have
 * been collected.
 */
using UnityEngine.Analytics;
using System.Collections.Generic;
using UnityEngine;

namespace EvnoVia
{
    public class PoolInteraction : Interaction
    {
        public override void Activate()
        {
            base.Activate();

            CharacterLookup.Instance.Player.SetControlsEnabled(false);
            LoadingScreen.Instance.Show("pool", "Entering pool...");

            Analytics.CustomEvent("Visit", new Dictionary<string, object>
            {
                {"Location", "Pool" }
            });
        }

        /// <summary>
        /// Runs once at start, so rocks collected later do not re-enable the interaction from here.
        /// </summary>
        private void Start()
        {
            //  Disable interaction if there are no rocks in the pool
            if (ApplicationManager.Instance.PlayerSessionDAO.Pool.CollectedRocks.Count == 0)
            {
                SetInteractionEnabled(false);
            }
        }
    }
}
