/*
 * Opens the guide hut panel and sets the "$openedHutPanel" story variable to the string "1" to
 * record that it was opened.
 */
using UnityEngine;

namespace EvnoVia
{
    public class GuideHutInteraction : Interaction
    {
        [SerializeField] private GuideHutPanel _GuideHutPanel;

        public override void Activate()
        {
            base.Activate();

            _GuideHutPanel.Open();
            StoryManager.DAO.variables["$openedHutPanel"] = "1";
        }
    }
}
