// Jobs 17-21: rocks, message bottles, the notebook, fireflies, the map.
using System.Linq;
using EvnoVia;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each test builds the island with Island, drives it with the command strings given to Run,
    /// and checks screen lines through Shows, Hides and Screen, plus the printed output and the
    /// Session state the game writes. Give and direct writes to Session set up story state that
    /// earlier jobs would otherwise have to earn, so each test starts at the step it checks. Finish
    /// is called after a checked dialogue line so that the next commands are not swallowed by the
    /// open conversation.
    /// </summary>
    public class FindsJobsTests : World
    {
        static GameObject Find(string name) { return GameObject.Find(name); }

        /// <summary>
        /// Items go straight into the story inventory, so the test skips the jobs that would award
        /// them.
        /// </summary>
        void Give(params ItemType[] items)
        {
            foreach (var item in items)
                Session.Story.inventory.Add(item);
        }

        [Fact]
        public void Job17_RocksNeedTheHammerAndCrackIntoACrystal()
        {
            Island();
            // The player has no hammer yet, so reaching the second rock gives only the refusal
            // line.
            Run("walk Rock2");
            Shows("Text Line: You need a hammer to crack this rock.");
            Finish();
            var camera = Camera.main.transform;
            // Tapping the first rock runs its cracking sequence: after two seconds the hammer and
            // gem exist, the camera sits at the rock's camera position, and the XP level text is
            // hidden.
            Run("tap Rock1", "click Continue", "wait 2");
            Assert.True(Find("ToolHammer") && Find("RockGem1"));
            Assert.True(Vector3.Distance(camera.position, Find("RockCameraPos1").transform.position) < 0.01f);
            Hides("Text XpLevel: Seedling");
            Run("wait 6");
            Assert.Contains("Sound: sfx_rock_break", Out);
            // The Analytics stub prints each pair as key=value, joined by ", " inside braces, so
            // this line proves the event carried Rock=0 and Collected Count=1.
            Assert.Contains("Analytics: Cracked rock {Rock=0, Collected Count=1}", Out);
            Shows("Text Line: Take the crystal to the rock pool.");
            Assert.Equal(50, Session.Player.xp);
            Finish();
            Run("wait 1");
            // One second after the dialogue ends, the XP level text is back, the rock spot is gone
            // and the camera has returned near the player.
            Shows("Text XpLevel: Seedling");
            Assert.Null(Find("RockSpot1"));
            Assert.True(Vector3.Distance(camera.position, Find("Player").transform.position) < 15f);
            Give(ItemType.Hammer);
            // With only the SOS crystal in the pool, the rock still asks for a crystal to be
            // placed first.
            Session.Pool.PlacedCrystals.Add(Example.IslandScene.RockCount); // the SOS crystal
            Run("tap Rock2");
            Shows("Text Line: Place your crystal in the rock pool first.");
            Finish();
            // Adding crystal 0, the one from the first rock, moves the refusal on to the listening
            // step.
            Session.Pool.PlacedCrystals.Add(0);
            Run("tap Rock2");
            Shows("Text Line: Listen to your crystal in the rock pool first.");
        }

        [Fact]
        public void Job18_BottlesNeedTheRodAndOpenTheNotebook()
        {
            Island();
            // Without the fishing rod, tapping the bottle only refuses.
            Run("tap BottleNature");
            Shows("Text Line: You need a fishing rod to catch bottles.");
            Finish();
            Give(ItemType.FishingRod);
            Run("tap BottleNature");
            Shows("Text Line: A message in a bottle! Let us fish it out.");
            // After Continue the rod tool appears, and two seconds later the notebook opens on the
            // bottle's page.
            Run("click Continue", "wait 1");
            Assert.True(Find("ToolFishingRod"));
            Run("wait 2");
            Shows("Text NotebookTitle: Nature");
            Run("click NotebookClose", "wait 2");
            // Closing the notebook leaves the bottle collected, 50 XP awarded and the floating
            // bottle removed.
            Assert.Contains(MessageBottleType.Nature, Session.Story.collectedBottles);
            Assert.Equal(50, Session.Player.xp);
            Assert.Null(Find("FloatingBottleNature"));
            // Collecting every other bottle type makes LoveAndLoss the last one, which changes its
            // opening line.
            foreach (MessageBottleType type in System.Enum.GetValues(typeof(MessageBottleType)))
                if (type != MessageBottleType.LoveAndLoss) Session.Story.collectedBottles.Add(type);
            Run("tap BottleLoveAndLoss");
            Shows("Text Line: This is the last bottle.");
        }

        [Fact]
        public void Job19_NotebookListsBottlesAndShowsTheirPages()
        {
            Island();
            Give(ItemType.Notebook);
            Session.Story.collectedBottles.Add(MessageBottleType.Nature);
            Run("click Backpack", "wait 1", "click ItemNotebook", "wait 1");
            Shows("Button BottleItem(Clone): Nature");
            Run("click BottleItem(Clone)", "wait 1");
            // One Screen snapshot is taken so that all three checks read the same page.
            var screen = Screen();
            Assert.Contains("Text NotebookTitle: Nature", screen);
            Assert.Contains("Text BottleText(Clone): The tide goes out and comes back. Nature keeps its rhythm.", screen);
            Assert.Contains("Button BottleLink(Clone): Nature", screen);
            // Run returns the printed output, so the link's OpenURL line can be checked directly.
            Assert.Contains("OpenURL: http", Run("click BottleLink(Clone)"));
            Run("click NotebookBack");
            Shows("Button BottleItem(Clone): Nature");
            Run("click BottleItem(Clone)", "wait 1");
            // After going back and reopening the page, it holds exactly one cloned bottle image,
            // so reopening does not stack images.
            Assert.Single(Find("NotebookContent").GetComponentsInChildren<UnityEngine.UI.Image>(), i => i.name == "BottleImage(Clone)");
            Run("click NotebookBack");
            Run("click NotebookListClose", "wait 1");
            Hides("Button BottleItem(Clone): Nature");
        }

        [Fact]
        public void Job20_FirefliesNeedTheNetAndVisitFromTheCandlePanel()
        {
            // The callback passed to Island marks the firefly_numb conversation as already shown.
            Island(() => Session.Story.displayedConversations.Add("firefly_numb"));
            Run("tap FireflySad");
            Shows("Text Line: You need a net to catch fireflies.");
            Finish();
            Give(ItemType.Net, ItemType.Candle);
            // With the net, catching takes four seconds and ends on the sad firefly's line and a
            // 25 XP reward.
            Run("tap FireflySad", "wait 4");
            Shows("Text Line: Sadness glows softly.");
            Assert.Equal(25, Session.Player.xp);
            Finish();
            Run("wait 3", "click Backpack", "wait 1", "click ItemCandle", "wait 1");
            // A firefly not yet caught shows as a disabled button labelled "?".
            Shows("Button FireflyButtonAngry: ? (disabled)");
            Run("click FireflyButtonSad", "wait 2");
            Shows("Text Line: Sadness glows softly.");
            // Visiting from the candle panel brings the sad firefly's light within 2.5 units of
            // the player, and the light is gone three seconds after the dialogue ends.
            Assert.True(Vector3.Distance(Find("FireflyLightSad").transform.position, Find("Player").transform.position) < 2.5f);
            Finish();
            Run("wait 3");
            Assert.Null(Find("FireflyLightSad"));
            Run("click ItemCandle", "wait 1", "click FireflyButtonNumb", "wait 2");
            Finish();
            // After a visit from the candle panel, the numb firefly no longer counts as Valid
            // while the uncaught angry one still does.
            Assert.False(Find("FireflyNumb").GetComponent<FireflyInteraction>().Valid);
            Assert.True(Find("FireflyAngry").GetComponent<FireflyInteraction>().Valid);
        }

        [Fact]
        public void Job21_MapShowsPinsSelectsAndTravels()
        {
            Island();
            Give(ItemType.Map);
            Session.Map.discoveredPins.Add("Cave");
            // A mission in its first phase puts a mission pin on the map.
            Session.Story.missions["Explore the Island"] = new PlayerSessionDAO.MissionDAO { phase = MissionPhase.First };
            Run("click Backpack", "wait 1", "click ItemMap", "wait 1");
            var screen = Screen();
            Assert.Contains("Button MapPinCave: Cave", screen);
            // The rock pool pin exists but has not been discovered, so its label is checked only
            // up to the colon.
            Assert.Contains("Button MapPinRockpool:", screen);
            Run("click MissionPin(Clone)");
            Shows("Text MapSelectedDescription: Check the mailbox");
            Run("click MapPinRockpool");
            Shows("Text MapSelectedDescription: You have not found this place yet.");
            // An undiscovered pin gets a placeholder description and no travel button.
            Hides("Button MapFastTravel: Travel here");
            Run("click MapPinCave");
            Shows("Text MapSelectedDescription: A cave full of stories.");
            Run("click MapFastTravel", "wait 1");
            // Travelling puts the player exactly at the pin's waypoint and closes the map.
            Assert.True(Vector3.Distance(Find("Player").transform.position, Find("MapPinCaveWP").transform.position) < 0.01f);
            Hides("Button MapClose: Close");
        }
    }
}
