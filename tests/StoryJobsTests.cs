// Jobs 8-10: conversations, the guide's intro, cheats.
using System.Linq;
using EvnoVia;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class StoryJobsTests : World
    {
        [Fact]
        public void Job08_ConversationsShowLinesTakeInputAndReplies()
        {
            Island();
            // The greeting fills in "Ann", the name set by Island.
            Run("walk GuideTalk");
            Shows("Text Speaker: Guide");
            Shows("Image Portrait: Guide");
            Shows("Text Line: Welcome to my hut, Ann.");
            // Ten Continues pass lines whose actions give the Hammer, unlock Anna and start the
            // exploring mission.
            Run(Enumerable.Repeat("click Continue", 10).ToArray());
            Assert.Contains(ItemType.Hammer, Session.Story.inventory);
            Assert.Contains("Anna", Session.Story.unlockedStories);
            Assert.Equal(MissionPhase.First, MissionManager.GetMissionPhase("Explore the Island"));
            Shows("Text Line: Who is the person you miss?");
            // Typing into Answer and submitting stores the reply, which the next line
            // interpolates.
            Run("type Answer Mum", "click Submit");
            Shows("Text Line: Is Mum still alive?");
            Run("click Continue");
            Shows("Button Reply2: No");
            // Reply2 ("No") sets the quest path to "A" and the line then names the path's first
            // quest.
            Run("click Reply2");
            Assert.Equal("A", Session.Story.variables["$QuestPath"]);
            Shows("Text Line: I have a quest for you: Write a letter to Mum");
            Run("click Continue", "click Reply2");
            Hides("Button Continue: Continue");
            Assert.True(StoryManager.Instance.IsConversationDisplayed("Guide"));
            // An unknown conversation id is logged and leaves no conversation active.
            StoryManager.Instance.StartConversation("Nobody");
            Assert.Contains("Error: Conversation 'Nobody' not found in story.", Out);
            Assert.False(StoryManager.Instance.IsConversationActive);
        }

        static float Distance(string a, string b)
        {
            // Throws if either object is missing, because Find returns null.
            return Vector3.Distance(GameObject.Find(a).transform.position, GameObject.Find(b).transform.position);
        }

        [Fact]
        public void Job09_GuideGreetsAsksNameAndAgeThenGoesHome()
        {
            // A bare launch: the intro is not complete, unlike Island.
            Launch();
            // The HUD is hidden while the intro runs.
            Run("touch 640 360", "wait 2");
            Hides("Text XpLevel: Seedling");
            Hides("Button Backpack: Backpack");
            // Calls Host.Execute directly because Run would fail on this expected "Error: no
            // active" message.
            Example.Host.Execute("click Backpack");
            Assert.Contains("Error: no active button or toggle Backpack", Out);
            Run("wait 8");
            // After 8 seconds the guide is within 1.5 units of the waypoint near the player.
            Assert.True(Distance("Guide", "GuideWPPlayer") < 1.5f);
            Shows("Text Line: Hello, traveller! I am the guide of this island.");
            Shows("Text XpLevel: Seedling");
            Run("click Continue", "type Answer Ann", "click Submit");
            Shows("Text Line: Welcome, Ann. How old are you?");
            Run("type Answer 12", "click Submit", "click Continue");
            Assert.True(Session.Story.isIntroComplete);
            Assert.Equal("12", Session.Story.variables["$age"]);
            // After 20 seconds the guide has reached home and $arrivedAtHut is "1".
            Run("wait 20");
            Assert.Equal("1", Session.Story.variables["$arrivedAtHut"]);
            Assert.True(Distance("Guide", "GuideHome") < 1.5f);
        }

        [Fact]
        public void Job10_CheatNameAndAge99GiveGiftsWhenTheIntroEnds()
        {
            Launch();
            // Gives the cheat name and age 99; the gifts checked below appear as the intro ends.
            Run("touch 640 360", "wait 10", "click Continue", "type Answer Ann bwmax", "click Submit", "type Answer 99", "click Submit", "click Continue");
            Assert.Equal(new[] { "Anna", "Ben" }, Session.Story.unlockedStories.OrderBy(s => s));
            // Six placed crystals.
            Assert.Equal(6, Session.Pool.PlacedCrystals.Count);
            Assert.True(StoryManager.Instance.IsConversationDisplayed("Firefly_Sad"));
            Assert.Contains(ItemType.FishingRod, Session.Story.inventory);
            Assert.Contains("Guide's Hut", Session.Map.discoveredPins);
        }
    }
}
