// Rules of progress: quests and missions.
using System.Linq;
using EvnoVia;
using Example;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Drives the quest and mission logic directly through the managers built by Story, with no
    /// scene loaded.
    /// </summary>
    public class ProgressTests : World
    {
        static string Var(string name) { return Session.Story.variables[name]; }

        [Fact]
        public void NoQuestIsOfferedBesideAnActiveOneOrFromAUsedUpListAndPathAUsesTheDeadList()
        {
            // Story("") loads a story made of only the header row.
            var quests = Story("").Quests;
            Session.Story.variables["$QuestPath"] = "C";
            // Triggering and accepting on path C makes one quest active and none completed.
            quests.TriggerQuest();
            quests.AcceptQuest();
            Assert.Equal(("1", "0"), (Var("$ActiveQuestCount"), Var("$CompletedQuestCount")));
            // While a quest is active, triggering offers nothing: $QuestOffered is "0" and the
            // title is empty. Accepting afterwards adds no second quest.
            quests.TriggerQuest();
            Assert.Equal(("0", ""), (Var("$QuestOffered"), Var("$QuestTitle")));
            quests.AcceptQuest();
            Assert.Single(Session.Quest.activeQuests);
            // Lower-case "a" is accepted as path A. With the active list cleared, a path A title
            // is offered.
            Session.Story.variables["$QuestPath"] = "a";
            Session.Quest.activeQuests.Clear();
            quests.TriggerQuest();
            Assert.Equal("Cook a meal $lovedone loved", Var("$QuestTitle"));
            // With nextQuest at 2, nothing is offered on path A.
            Session.Quest.nextQuest = 2;
            quests.TriggerQuest();
            Assert.Equal("0", Var("$QuestOffered"));
        }

        [Fact]
        public void ClosedQuestsKeepPathNotesAndWhetherAborted()
        {
            // This row supplies the description text for path C quest 1.
            var quests = Story("Quest C 1,Guide,,,Sing for $lovedone\n").Quests;
            Session.Story.variables["$QuestPath"] = "C";
            Session.Quest.activeQuests.Add(new PlayerSessionDAO.ActiveQuestDAO(0) { PlayerNotes = "done" });
            Session.Quest.activeQuests.Add(new PlayerSessionDAO.ActiveQuestDAO(1));
            // CompleteQuest removes the first active quest, so index 0 then holds the old second
            // quest, which AbortQuest closes.
            quests.CompleteQuest(Session.Quest.activeQuests[0]);
            quests.AbortQuest(Session.Quest.activeQuests[0]);
            Assert.Empty(Session.Quest.activeQuests);
            // Closed quests are kept in the order they closed, with path, index, aborted flag and
            // notes; quest 1 has empty notes.
            Assert.Equal(new[] { "C 0 False done", "C 1 True " },
                Session.Quest.completedQuests.Select(q => q.QuestPath + " " + q.QuestIndex + " " + q.Aborted + " " + q.PlayerNotes));
            Assert.Equal(("0", "2"), (Var("$ActiveQuestCount"), Var("$CompletedQuestCount")));
            // The description comes from the story row, with $lovedone left as written.
            Assert.Equal("Sing for $lovedone", quests.GetQuestDescriptionText(QuestPath.C, 1));
        }

        [Fact]
        public void CheatOffersAQuestBesideAnActiveOne()
        {
            var quests = Story("").Quests;
            // The cheat name together with age "99" lets a quest be offered even though quest 0 is
            // still active.
            Session.Story.isIntroComplete = true;
            Session.Story.variables["$name"] = "Ann idkfa";
            Session.Story.variables["$age"] = "99";
            Session.Quest.activeQuests.Add(new PlayerSessionDAO.ActiveQuestDAO(0));
            Session.Quest.nextQuest = 1;
            quests.TriggerQuest();
            Assert.Equal(("1", "Cook a meal $lovedone loved"), (Var("$QuestOffered"), Var("$QuestTitle")));
        }

        /// <summary>
        /// A bare Interaction subclass, used as a mission objective target.
        /// </summary>
        class Spot : Interaction { }

        /// <summary>
        /// The object gets its SelectionBillboard child and its Spot component before it is
        /// activated.
        /// </summary>
        static Spot Target(string name)
        {
            var go = Kit.Obj(name, null, false);
            Kit.Obj("SelectionBillboard", go.transform);
            var spot = go.AddComponent<Spot>();
            go.SetActive(true);
            return spot;
        }

        [Fact]
        public void MissionPhasesAdvanceWhenTheirObjectivesAreDone()
        {
            Story("");
            Spot a = Target("A"), b = Target("B"), c = Target("C");
            var missions = Kit.Obj("Missions", null, false).AddComponent<MissionManager>();
            // Objectives a and b take the default phase; c belongs to phase 2 and carries the
            // description checked later.
            missions._Missions = new[] { new MissionSetup { Name = "M", Objectives = new[] {
                new MissionObjective { Target = a }, new MissionObjective { Target = b },
                new MissionObjective { Phase = (MissionPhase)2, Target = c, Description = "Go to C" } } } };
            missions.gameObject.SetActive(true);
            missions.ActivateMission("M");
            a.Activate();
            // Activating c early does nothing because its phase is not current: the mission stays
            // in the first phase and only objective 0 is recorded.
            c.Activate();
            Assert.Equal(MissionPhase.First, MissionManager.GetMissionPhase("M"));
            Assert.Equal(new[] { 0 }, Session.Story.missions["M"].completedObjectives);
            // Finishing b completes the first phase, leaving c as the only active objective.
            b.Activate();
            Assert.Equal("Go to C", missions.GetActiveObjectives("M").Single().Description);
            c.Activate();
            Assert.Equal(MissionPhase.Completed, MissionManager.GetMissionPhase("M"));
            Assert.Empty(missions.GetMissionsInProgress());
            // Activating a completed mission again leaves it Completed.
            missions.ActivateMission("M");
            Assert.Equal(MissionPhase.Completed, MissionManager.GetMissionPhase("M"));
        }

        [Fact]
        public void CompleteMissionFinishesEvenAnUnstartedMission()
        {
            Story("");
            var missions = Kit.Add<MissionManager>("Missions", null);
            // CompleteMission records Completed even for a mission that was never activated.
            missions.CompleteMission("N");
            Assert.Equal(MissionPhase.Completed, MissionManager.GetMissionPhase("N"));
        }
    }
}
