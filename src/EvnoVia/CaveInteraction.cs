/*
 * On activation, freezes the player's controls, shows the loading screen for "cave" with an
 * entering caption, and logs a Visit analytics event tagged with the Cave location.
 */
using UnityEngine.Analytics;
using System.Collections.Generic;
using UnityEngine;

namespace EvnoVia
{
    public class CaveInteraction : Interaction
    {
        public override void Activate()
        {
            base.Activate();

            CharacterLookup.Instance.Player.SetControlsEnabled(false);
            LoadingScreen.Instance.Show("cave", "Entering cave...");

            Analytics.CustomEvent("Visit", new Dictionary<string, object>
            {
                {"Location", "Cave" }
            });
        }
    }
}
