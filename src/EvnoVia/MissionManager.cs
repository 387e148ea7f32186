/*
 * Runs the scene's missions, with their progress in the session's missions: the phase a mission
 * is in and the indices of its completed objectives. Activating a mission starts its first phase.
 * An interaction completes the objectives of the current phase that it is the target of; once a
 * phase's objectives are all done the next phase begins, and after the last the mission is
 * Completed.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace EvnoVia
{
    public class MissionManager : Singleton<MissionManager>
    {
        [SerializeField] public MissionSetup[] _Missions = new MissionSetup[0];

        static Dictionary<string, PlayerSessionDAO.MissionDAO> DAO
        {
            get { return StoryManager.DAO.missions; }
        }

        /// <summary>
        /// A mission missing from the session has not started.
        /// </summary>
        public static MissionPhase GetMissionPhase(string name)
        {
            PlayerSessionDAO.MissionDAO progress;
            return DAO.TryGetValue(name, out progress) ? progress.phase : MissionPhase.NotStarted;
        }

        public void ActivateMission(string name)
        {
            if (GetMissionPhase(name) == MissionPhase.NotStarted)
            {
                DAO[name] = new PlayerSessionDAO.MissionDAO { phase = MissionPhase.First };
                AdvancePhases(name);
            }
        }

        public void CompleteMission(string name)
        {
            PlayerSessionDAO.MissionDAO progress;
            if (!DAO.TryGetValue(name, out progress))
            {
                progress = DAO[name] = new PlayerSessionDAO.MissionDAO();
            }
            progress.phase = MissionPhase.Completed;
        }

        public void CompleteObjectives(Interaction interaction)
        {
            foreach (var mission in GetMissionsInProgress().ToList())
            {
                var progress = DAO[mission.Name];
                for (var i = 0; i < mission.Objectives.Length; ++i)
                {
                    if (mission.Objectives[i].Phase == progress.phase && mission.Objectives[i].Target == interaction)
                    {
                        progress.completedObjectives.Add(i);
                    }
                }
                AdvancePhases(mission.Name);
            }
        }

        public IEnumerable<MissionSetup> GetMissionsInProgress()
        {
            return _Missions.Where(M => GetMissionPhase(M.Name) != MissionPhase.NotStarted && GetMissionPhase(M.Name) != MissionPhase.Completed);
        }

        /// <summary>
        /// The objectives of the mission's current phase that are not done yet.
        /// </summary>
        public IEnumerable<MissionObjective> GetActiveObjectives(string name)
        {
            var phase = GetMissionPhase(name);
            return _Missions.Where(M => M.Name == name).SelectMany(M => M.Objectives.Where((O, I) =>
                O.Phase == phase && !DAO[name].completedObjectives.Contains(I)));
        }

        void AdvancePhases(string name)
        {
            var progress = DAO[name];
            foreach (var mission in _Missions.Where(M => M.Name == name))
            {
                var lastPhase = mission.Objectives.Select(O => O.Phase).DefaultIfEmpty(MissionPhase.First).Max();
                while (progress.phase != MissionPhase.Completed && !GetActiveObjectives(name).Any())
                {
                    progress.phase = progress.phase < lastPhase ? progress.phase + 1 : MissionPhase.Completed;
                }
            }
        }
    }
}
