// Jobs 30-34: the cave, story audio, the pool, the breathing exercise, the tree house.
using System;
using System.Linq;
using EvnoVia;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class PlacesJobsTests : World
    {
        /// <summary>
        /// A name that matches no object gives null, and null converts to false, so
        /// Assert.True(Find(...)) fails when the object is absent.
        /// </summary>
        static GameObject Find(string name) { return GameObject.Find(name); }

        /// <summary>
        /// Adds the given stories to the unlocked set and always makes "Ben" a favourite. It then
        /// walks into the cave entrance and waits three seconds for the scene change; the test
        /// fails here if the cave did not load.
        /// </summary>
        void Cave(params string[] stories)
        {
            // The setup runs inside Island after launch but before the touch that enters the
            // island, so these session changes are in place when the island loads.
            Island(() => { Session.Story.unlockedStories.UnionWith(stories); Session.Story.favouriteStories.Add("Ben"); });
            Run("walk CaveEntrance", "wait 3");
            Assert.Equal("cave", EngineHost.ActiveSceneName);
        }

        [Fact]
        public void Job30_CaveBookshelfListsStoriesWithBadges()
        {
            // Both stories are unlocked but only Ben is a favourite, so the two previews carry
            // different badges.
            Cave("Anna", "Ben");
            Hides("Text LoadingText: Entering cave...");
            Shows("Text Line: This is the cave of stories.");
            Finish();
            // Tapping the bookshelf narrows the camera's field of view to 40; leaving the shelf
            // later must bring it back to 60.
            Run("tap Bookshelf", "wait 2");
            Assert.Equal(40f, Camera.main.fieldOfView);
            Shows("Text Line: Pick a story to listen to.");
            Finish();
            // Keeps only preview buttons and preview texts, in screen order. Take(6) checks Ben's
            // button with its hook and its new, favourite and warning badges, then Anna's button,
            // and ignores anything after it.
            var list = Screen().Where(l => l.StartsWith("Button StoryPreview") || l.StartsWith("Text Preview")).ToArray();
            Assert.Equal(new[] { "Button StoryPreview(Clone): Ben", "Text PreviewHook: \"She laughed louder than anyone.\"", "Text PreviewNew: new",
                "Text PreviewFavourite: favourite", "Text PreviewWarning: content warning", "Button StoryPreview(Clone): Anna" }, list.Take(6));
            // Ben is listed first, so this opens Ben; the content warning and the age detail
            // appear.
            Run("click StoryPreview(Clone)", "wait 1");
            Shows("Text StoryAge: Age at loss: 30");
            Shows("Button WarningOk: OK");
            // After OK, going back and reopening Ben shows no warning, so the acknowledgement
            // outlasts leaving the story.
            Run("click WarningOk", "click BookshelfBack", "click StoryPreview(Clone)", "wait 1");
            Hides("Button WarningOk: OK");
            Run("click FavouriteOn");
            Assert.DoesNotContain("Ben", Session.Story.favouriteStories);
            // With Ben no longer a favourite, the first preview is now Anna, so the shelf order
            // follows the favourites.
            Run("click BookshelfBack", "click StoryPreview(Clone)", "wait 1");
            Shows("Text StoryName: Anna");
            // The first Back leaves the story and the second leaves the shelf, which restores the
            // field of view to 60.
            Run("click BookshelfBack", "click BookshelfBack", "wait 2");
            Assert.Equal(60f, Camera.main.fieldOfView);
            // A horizontal drag leftwards from the screen centre (640,360 on the 1280x720 screen)
            // must turn the camera's yaw away from 0.
            Run("drag 640 360 400 360 1");
            Assert.NotEqual(0f, Camera.main.transform.eulerAngles.y);
            Run("click Back");
            Shows("Text LoadingText: Leaving cave...");
            Run("wait 3");
            Assert.Equal("island", EngineHost.ActiveSceneName);
        }

        [Fact]
        public void Job31_StoryChaptersPlayPauseSeekAndAreRecorded()
        {
            // Only Ben is unlocked, so the single StoryPreview(Clone) is Ben's.
            Cave("Ben");
            Finish();
            Run("tap Bookshelf", "wait 2");
            Finish();
            // Ben shows the warning first, so WarningOk must be clicked before the chapter's Play
            // button can be reached.
            Run("click StoryPreview(Clone)", "wait 1", "click WarningOk", "click PlayTheChallenge", "wait 2");
            var story = Find("StoryDetails").GetComponent<AudioSource>();
            var ambience = Find("CaveAmbience").GetComponent<AudioSource>();
            Assert.True(story.isPlaying);
            // While a chapter plays, the ambience is lowered to 0.08 (compared to three decimals);
            // pausing restores it to 0.8.
            Assert.Equal(0.08f, ambience.volume, 3);
            Run("click PauseTheChallenge");
            Assert.False(story.isPlaying);
            Assert.Equal(0.8f, ambience.volume, 3);
            Run("click PlayTheChallenge");
            // Resuming continues from about 2 seconds, the time played before the pause, not from
            // the start.
            Assert.InRange(story.time, 1.8f, 2.3f);
            // Setting the progress control to 0.9 seeks to about 27 seconds, so the chapter runs
            // roughly 30 seconds (27 / 0.9).
            Run("type ProgressTheChallenge 0.9");
            Assert.InRange(story.time, 26.9f, 27.3f);
            // About 3 seconds remain after the seek, so waiting 4 seconds reaches the end and
            // prints the completion analytics event.
            Assert.Contains("Analytics: Cave Chapter Completed {Story=Ben, Chapter=TheChallenge}", Run("wait 4"));
            Assert.Equal(0.8f, ambience.volume, 3);
            Hides("Text NewTheChallenge: new");
            Shows("Button PlayTheChallenge: Play");
            // Assert.Single checks that the finished chapter is recorded exactly once for Ben and
            // TheChallenge.
            Assert.Single(Session.Story.playedStoryChapters, c => c.story == "Ben" && c.chapter == StoryChapter.TheChallenge);
            // Starting TheChallenge and then switching to Unsaid keeps the ambience lowered;
            // leaving the shelf restores it even while audio is playing.
            Run("click PlayTheChallenge", "click PlayUnsaid");
            Assert.Equal(0.08f, ambience.volume, 3);
            Run("click BookshelfBack");
            Assert.Equal(0.8f, ambience.volume, 3);
        }

        [Fact]
        public void Job32_PoolPlacesCrystalsAndOffersExercises()
        {
            // Rocks 0 and 1 are collected but only crystal 0 is placed, and the first-visit
            // conversation is marked as seen, so entering the pool offers to place one new
            // crystal.
            Island(() =>
            {
                Session.Pool.CollectedRocks.UnionWith(new[] { 0, 1 });
                Session.Pool.PlacedCrystals.Add(0);
                Session.Story.displayedConversations.Add("enter pool (first time)");
            });
            Run("walk PoolEntrance", "wait 3");
            // Crystal1 stands for placed index 0. Crystal2 appears only after Continue, so object
            // names are one higher than rock indexes.
            Assert.True(Find("Crystal1") && !Find("Crystal2"));
            Shows("Text Line: Your new crystal joins the pool.");
            Run("click Continue", "wait 1");
            Assert.True(Find("Crystal2"));
            Shows("Audio SplashSfx: splash at 1.0/1.5 s, volume 1");
            // Collects the exercise and SOS buttons. There is one exercise per placed crystal and
            // no SOS button yet.
            var buttons = Screen().Where(l => l.StartsWith("Button Exercise") || l.StartsWith("Button SOS"));
            Assert.Equal(new[] { "Button Exercise1: Breathe with crystal 1", "Button Exercise2: Breathe with crystal 2" }, buttons);
            Run("click Exercise2");
            Shows("Text Exercise2Title: Exercise 2");
            // The first Back closes the exercise view; the second Back leaves the pool.
            Run("click Back");
            Hides("Text Exercise2Title: Exercise 2");
            Shows("Text XpLevel: Seedling");
            Run("click Back");
            Shows("Text LoadingText: Leaving pool...");
            // All six breathing clips are marked as played before re-entering, which makes the
            // next visit hand over the SOS crystal.
            Session.Pool.PlayedClips.UnionWith(Enumerable.Range(1, 6).Select(i => "Breathing Exercise " + i));
            Run("wait 3", "walk PoolEntrance", "wait 3");
            Shows("Text Line: Here is your SOS crystal. Use it when you need calm.");
            Run("click Continue", "wait 1");
            Assert.True(Find("CrystalSOS"));
            Shows("Button SOS: SOS");
            // Collecting rock 2 after the SOS visit makes the following visit place a third
            // crystal, Crystal3.
            Session.Pool.CollectedRocks.Add(2);
            Run("click Back", "wait 3", "walk PoolEntrance", "wait 3");
            Shows("Text Line: Your new crystal joins the pool.");
            Finish();
            Run("wait 1");
            Assert.True(Find("Crystal3"));
        }
    

        [Fact]
        public void Job33_BreathingTrainsThenPlaysAndRewardsOncePerDay()
        {
            // One collected and placed crystal gives Exercise1; the first-visit conversation is
            // skipped.
            Island(() => { Session.Pool.CollectedRocks.Add(0); Session.Pool.PlacedCrystals.Add(0); Session.Story.displayedConversations.Add("enter pool (first time)"); });
            // Holding the screen centre for 2.2 seconds brings up the prompt to let go and breathe
            // out.
            Run("walk PoolEntrance", "wait 3", "click Exercise1", "hold 640 360 2.2");
            Shows("Text Exercise1Release: Let go and breathe out...");
            // Waiting another 2.2 seconds without releasing replaces it with the headphones
            // prompt.
            Run("wait 2.2");
            Shows("Text Exercise1Headphones: Put on your headphones, then let go.");
            // A touch during the headphones prompt dismisses it without starting the exercise.
            Assert.DoesNotContain("Pool Exercise Started", Run("touch 640 360", "wait 1"));
            Hides("Text Exercise1Headphones: Put on your headphones, then let go.");
            // A 3-second hold starts the clip. The 20-second wait completes it, records the clip
            // as played and stamps today's date as the XP award day.
            Assert.Contains("Analytics: Pool Exercise Started {Clip=Breathing Exercise 1}", Run("hold 640 360 3"));
            Assert.Contains("Analytics: Pool Exercise Completed {Clip=Breathing Exercise 1}", Run("wait 20"));
            Assert.Contains("Breathing Exercise 1", Session.Pool.PlayedClips);
            Assert.Equal(DateTime.Today, Session.Pool.LastXpAward.Date);
            // The XP is shown as 50 only after a further 2 seconds.
            Run("wait 2");
            Assert.Equal(50, Session.Player.xp);
            Shows("Bar XpFill: 50%");
            // Repeats the whole exercise. Two completion events are counted in Out (split pieces
            // minus one), but XP stays at 50 because the award was already given today.
            Run("click Back", "click Exercise1", "hold 640 360 2.2", "wait 2.2", "touch 640 360", "wait 1", "hold 640 360 3", "wait 22");
            Assert.Equal(2, Out.Split("Pool Exercise Completed").Length - 1);
            Assert.Equal(50, Session.Player.xp);
        }

        [Fact]
        public void Job34_TreeHouseDoorLoadsItAndItsExitReturns()
        {
            Island();
            // Walking to the door opens a conversation, and Reply1 chooses to enter. The welcome
            // line appears only once the tree house scene has loaded.
            Run("walk TreeHouseDoor", "click Continue", "click Reply1");
            Hides("Text Line: Welcome to the tree house.");
            Run("wait 3");
            Assert.Equal("treehouse", EngineHost.ActiveSceneName);
            Shows("Text Line: Welcome to the tree house.");
            // The tree house's own Exit returns to the island after the three-second load.
            Run("click Continue", "click Exit", "wait 3");
            Assert.Equal("island", EngineHost.ActiveSceneName);
        }
    }
}
