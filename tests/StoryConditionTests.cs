// Rules of StoryCondition: kinds read from the session, nesting, comparisons, parse errors.
using System;
using EvnoVia;
using Xunit;

namespace Tests
{
    public class StoryConditionTests : World
    {
        /// <summary>
        /// Parses and evaluates in one step; parse errors throw from Parse.
        /// </summary>
        static bool Test(string condition) { return StoryCondition.Parse(condition).Test(); }

        [Fact]
        public void NestedConditionsCombine()
        {
            Story("");
            // True only with a Net, the Cave not discovered, and either XP level 2 or an age of at
            // least 10.
            const string c = "And(hasitem(Net), Not(LocationDiscovered(Cave)), Or(XpLevel(2), $age >= 10))";
            Session.Story.variables["$age"] = "9";
            Assert.False(Test(c));
            Session.Story.inventory.Add(ItemType.Net);
            // With the Net but age 9 it stays false, so the Or also fails on this session's XP
            // level.
            Assert.False(Test(c));
            Session.Story.variables["$age"] = "10";
            Assert.True(Test(c));
            // Discovering the Cave makes the Not fail, so the whole And turns false.
            Session.Map.discoveredPins.Add("Cave");
            Assert.False(Test(c));
            // A blank condition always passes.
            Assert.True(Test(" "));
        }

        [Fact]
        public void ComparisonsAreNumericOrOrdinal()
        {
            Story("");
            Session.Story.variables["$age"] = "10";
            Session.Story.variables["$name"] = "Ann";
            // "10" compares numerically with 9.5. Text compares by ordinal: == and != are
            // case-sensitive, and "Ann" sorts before "Bob".
            Assert.True(Test("$age > 9.5"));
            Assert.True(Test("$age <= 10"));
            Assert.True(Test("$name == Ann"));
            Assert.True(Test("$name != ann"));
            // A variable that was never set equals an empty operand.
            Assert.True(Test("$missing == "));
            Assert.True(Test("$name < Bob"));
        }

        [Fact]
        public void KindsReadTheSession()
        {
            Story("");
            // On a fresh session each kind is false, including Random(0).
            Assert.False(Test("Or(Displayed(Intro), HasStory, HasStory(Anna), HasSosCrystal, ActiveQuests, MissionActive(M), MissionComplete(M), Random(0))"));
            // The lower-case id "intro" satisfies Displayed(Intro), so the id comparison ignores
            // case.
            Session.Story.displayedConversations.Add("intro");
            Session.Story.unlockedStories.Add("Anna");
            Session.Pool.SosCrystalPlaced = true;
            Session.Quest.activeQuests.Add(new PlayerSessionDAO.ActiveQuestDAO(0));
            Session.Story.missions["M"] = new PlayerSessionDAO.MissionDAO { phase = MissionPhase.First };
            // Each kind now holds; Random(1) passes.
            Assert.True(Test("And(Displayed(Intro), HasStory, HasStory(Anna), Not(HasStory(Ben)), HasSosCrystal, ActiveQuests, MissionActive(M), Not(MissionComplete(M)), Random(1))"));
            Session.Story.missions["M"].phase = MissionPhase.Completed;
            Assert.True(Test("And(MissionComplete(M), Not(MissionActive(M)))"));
        }

        [Fact]
        public void AllQuestsCompleteWhenTheListIsUsedUp()
        {
            Story("");
            Session.Story.variables["$QuestPath"] = "C";
            // On path C, nextQuest 1 means quests remain, nextQuest 2 counts as all complete, and
            // an active quest makes it false again.
            Session.Quest.nextQuest = 1;
            Assert.False(Test("AllQuestsComplete"));
            Session.Quest.nextQuest = 2;
            Assert.True(Test("AllQuestsComplete"));
            Session.Quest.activeQuests.Add(new PlayerSessionDAO.ActiveQuestDAO(1));
            Assert.False(Test("AllQuestsComplete"));
        }

        [Fact]
        public void UnknownKindsAndOperatorsFailAtParse()
        {
            // An unknown kind, an unknown operator and an unknown item name each throw
            // ArgumentException when parsed, not when tested.
            Assert.Throws<ArgumentException>(() => StoryCondition.Parse("Sunny"));
            Assert.Throws<ArgumentException>(() => StoryCondition.Parse("$age ~ 3"));
            Assert.Throws<ArgumentException>(() => StoryCondition.Parse("HasItem(Spoon)"));
        }
    }
}
