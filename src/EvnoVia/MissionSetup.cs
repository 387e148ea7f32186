/*
 * A mission as a scene sets it up: its name, which keys its progress in the session, and its
 * objectives, each in a phase.
 */
using System;

namespace EvnoVia
{
    [Serializable]
    public class MissionSetup
    {
        public string Name;
        public MissionObjective[] Objectives = new MissionObjective[0];
    }
}
