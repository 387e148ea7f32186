// Rules of pacing: the breathing cycle's adaptation and the check-in's new-day rule.
using System;
using System.IO;
using System.Linq;
using EvnoVia;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class PacingTests : World
    {
        // A fresh start of the program on an empty data folder.
        static void Again()
        {
            // Destroying every object, clearing PlayerPrefs and deleting player.dat leaves nothing
            // of the previous run for Island to load.
            EngineHost.DestroyAll();
            PlayerPrefs.DeleteAll();
            File.Delete(Path.Combine(Application.persistentDataPath, "player.dat"));
        }

        MonoBehaviour Exercise()
        {
            Again();
            // The setup marks a rock collected, a crystal placed and the first pool conversation
            // as already shown, so the pool entrance exists.
            Island(() => { Session.Pool.CollectedRocks.Add(0); Session.Pool.PlacedCrystals.Add(0); Session.Story.displayedConversations.Add("enter pool (first time)"); });
            // These steps open the first exercise and go through one breath with a 2.2 s hold,
            // leaving its cycle at 2 s.
            Run("walk PoolEntrance", "wait 3", "click Exercise1", "hold 640 360 2.2", "wait 2.2", "touch 640 360", "wait 1");
            // The exercise component is found by its type name, and Single throws unless exactly
            // one matches.
            return GameObject.Find("Exercise1Panel").GetComponents<MonoBehaviour>().Single(m => m.GetType().Name == "SyncWithYourBreathing");
        }

        static float Read(MonoBehaviour exercise, string property)
        {
            // Reads a public property by reflection and converts it to float.
            return Convert.ToSingle(exercise.GetType().GetProperty(property).GetValue(exercise));
        }

        [Fact]
        public void BreathingFollowsThePlayersPaceButIgnoresTooShortAndVeryLongSwitches()
        {
            var exercise = Exercise();
            Assert.Equal((2f, 2f), (Read(exercise, "Cycle"), Read(exercise, "CycleLength")));
            // A 3 s hold sets Cycle to 3, but CycleLength moves only part of the way, from 2 to
            // between 2.45 and 2.6.
            Run("hold 640 360 3");
            Assert.Equal(3f, Read(exercise, "Cycle"));
            Assert.InRange(Read(exercise, "CycleLength"), 2.45f, 2.6f);

            exercise = Exercise();
            // A 0.2 s switch is too short to count, so Cycle stays at 2.
            Run("touch 640 360", "wait 0.2");
            Assert.Equal(2f, Read(exercise, "Cycle"));
            // An 11 s hold sets Cycle to 3 but leaves CycleLength at 2, so a very long switch does
            // not change the pace.
            Run("hold 640 360 11");
            Assert.Equal((3f, 2f), (Read(exercise, "Cycle"), Read(exercise, "CycleLength")));
        }

        /// <summary>
        /// Returns the first dialogue line on screen and the new-day variable, joined by a space.
        /// When neither exists, the result is a single space.
        /// </summary>
        string CheckInOffer(DateTime lastCheckIn, bool questGiven, bool playedStory = false)
        {
            Again();
            Island(() =>
            {
                Session.EmotionalCheckIn.lastCheckIn = lastCheckIn;
                if (questGiven)
                    Session.Quest.activeQuests.Add(new PlayerSessionDAO.ActiveQuestDAO(0));
                if (playedStory)
                    Session.Story.variables["$HasPlayedAnyStory"] = "1";
            });
            var line = Screen().FirstOrDefault(l => l.StartsWith("Text Line:"));
            Session.Story.variables.TryGetValue("$EmotionalCheckinForNewDay", out var newDay);
            return line + " " + newDay;
        }

        [Fact]
        public void NoCheckInBeforeAQuestOrTwiceADayButAFirstOneAfterAStory()
        {
            // A check-in a day ago offers nothing when no quest was given. A check-in made now
            // offers nothing even with a quest. A never-set check-in with a quest and a played
            // story offers it, with the new-day variable at 0.
            Assert.Equal(" ", CheckInOffer(DateTime.Now.AddDays(-1), false));
            Assert.Equal(" ", CheckInOffer(DateTime.Now, true));
            Assert.Equal("Text Line: Would you like to check in with your feelings? 0", CheckInOffer(DateTime.MinValue, true, true));
        }
    }
}
