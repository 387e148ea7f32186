/*
 * One objective of a mission: the phase it belongs to, the text shown for it, whether the map
 * shows a pin for it, and the interaction whose activation completes it.
 */
using System;

namespace EvnoVia
{
    [Serializable]
    public class MissionObjective
    {
        public MissionPhase Phase = MissionPhase.First;
        public string Description;
        public bool ShowOnMap;
        public Interaction Target;
    }
}
