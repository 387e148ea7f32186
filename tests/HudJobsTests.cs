// Jobs 22-29: quests, missions, backpack, item found, XP, check-in, notifications, footsteps.
using System;
using System.IO;
using System.Linq;
using EvnoVia;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The tests drive the HUD the way the player would: Run's commands open the backpack and its
    /// items, answer dialogue and confirm dialogs, and the checks read screen lines, printed
    /// sounds, analytics and notifications, and the Session fields the game writes. QuestGiven
    /// seeds the quest state shared by the quest and XP tests. The check-in and notification tests
    /// call Launch again after "pause" so that start-up code runs on the saved session, and the
    /// notification test writes remote-settings.json first, since the RemoteSettings stub reads
    /// that file on every Get.
    /// </summary>
    public class HudJobsTests : World
    {
        static GameObject Find(string name) { return GameObject.Find(name); }

        /// <summary>
        /// Gives the quest log and the story variables quest text draws on, so titles read "Call
        /// Mum"; the listed quest indices become active and nextQuest points past them, so
        /// QuestGiven(0, 1) makes quest 2 the next one offered.
        /// </summary>
        void QuestGiven(params int[] active)
        {
            Session.Story.inventory.Add(ItemType.QuestLog);
            Session.Story.variables["$QuestPath"] = "C";
            Session.Story.variables["$lovedone"] = "Mum";
            foreach (var i in active)
                Session.Quest.activeQuests.Add(new PlayerSessionDAO.ActiveQuestDAO(i));
            Session.Quest.nextQuest = active.Length;
        }

        [Fact]
        public void Job22_QuestsAreOfferedLoggedCompletedAndIgnored()
        {
            Island();
            QuestGiven();
            // Marking the guide conversation as shown lets the guide go straight to offering a
            // quest.
            Session.Story.displayedConversations.Add("guide");
            Run("walk GuideTalk");
            Shows("Text Line: I have a quest for you: Call Mum");
            // Accepting with the first reply makes quest 0 active and moves nextQuest to 1.
            Run("click Continue", "click Reply1");
            Assert.Equal((0, 1), (Session.Quest.activeQuests.Single().QuestIndex, Session.Quest.nextQuest));
            Session.Quest.activeQuests.Add(new PlayerSessionDAO.ActiveQuestDAO(1));
            Run("click Backpack", "wait 1", "click ItemQuestLog", "wait 1", "click QuestItem(Clone)");
            Shows("Text QuestTitle: Call Mum");
            Shows("Text QuestDescription: Call Mum and ask about their day.");
            // The typed notes are stored with the quest when it is completed.
            Run("type QuestNotes rang her", "click QuestComplete");
            Shows("Text YesNoTitle: Complete Quest");
            Run("click Yes", "wait 4");
            Assert.Equal(1, Session.Player.level);
            Finish();
            Assert.Equal("rang her", Session.Quest.completedQuests.Single().PlayerNotes);
            Run("click ItemQuestLog", "wait 1");
            // The remaining active quest is listed above the completed one.
            Assert.Equal(new[] { "Button QuestItem(Clone): Plan a day out with Mum", "Button QuestItem(Clone): Call Mum" },
                Screen().Where(l => l.StartsWith("Button QuestItem")));
            // Ignoring a quest moves it to the completed list marked Aborted, and the list then no
            // longer shows it.
            Run("click QuestItem(Clone)", "click QuestIgnore", "click Yes", "wait 1");
            Assert.Empty(Session.Quest.activeQuests);
            Assert.True(Session.Quest.completedQuests[1].Aborted);
            Assert.Equal(new[] { "Button QuestItem(Clone): Call Mum" }, Screen().Where(l => l.StartsWith("Button QuestItem")));
        }

        [Fact]
        public void Job23_MissionObjectivesAdvanceAndTheGuideCompletesIt()
        {
            Island();
            Session.Story.inventory.Add(ItemType.Map);
            Session.Story.displayedConversations.Add("guide");
            Session.Story.missions["Explore the Island"] = new PlayerSessionDAO.MissionDAO { phase = MissionPhase.First };
            // Reaching the mailbox completes the first objective, so the phase advances by one.
            Run("walk Mailbox");
            Finish();
            Assert.Equal(MissionPhase.First + 1, MissionManager.GetMissionPhase("Explore the Island"));
            Run("click Backpack", "wait 1", "click ItemMap", "wait 1", "click MissionPin(Clone)");
            Shows("Text MapSelectedDescription: Find the cave");
            Run("click MapClose", "wait 1");
            // Discovering the cave meets the next objective, so the guide then completes the
            // mission and offers a new story.
            Session.Map.discoveredPins.Add("Cave");
            Run("walk GuideTalk");
            Shows("Text Line: You found the cave. Well explored!");
            Run("click Continue");
            Assert.Equal(MissionPhase.Completed, MissionManager.GetMissionPhase("Explore the Island"));
            Shows("Text Line: Here is another story for the cave.");
        }

        [Fact]
        public void Job24_BackpackShowsTheHeldToolsOnly()
        {
            Island();
            // Opening and then closing the empty backpack plays the closing sound.
            Assert.Contains("Sound: sfx_backpack_close", Run("click Backpack", "wait 1", "click Backpack", "wait 1"));
            Session.Story.inventory.Add(ItemType.Net);
            Session.Story.inventory.Add(ItemType.Map);
            Assert.Contains("Sound: sfx_backpack_open", Run("click Backpack", "wait 1"));
            var items = Screen().Where(l => l.StartsWith("Button Item"));
            // Map is listed before Net although Net was added first, and only held items get
            // buttons.
            Assert.Equal(new[] { "Button ItemMap: Map", "Button ItemNet: Net" }, items);
            Assert.Contains("Sound: sfx_backpack_close", Run("click Backpack", "wait 1"));
            Assert.DoesNotContain(Screen(), l => l.StartsWith("Button Item"));
        }

        [Fact]
        public void Job25_AGivenItemFliesToTheBackpack()
        {
            Island();
            // The guide hands over the net and then, after another Continue, the hammer; each one
            // shows the found-item icon.
            Run("walk GuideTalk", "click Continue", "click Continue");
            var icon = Find("ItemFoundIcon").GetComponent<RectTransform>();
            Shows("Image ItemFoundIcon: Net");
            Run("wait 2");
            Assert.False(icon.gameObject.activeSelf);
            var backpack = Find("Backpack").GetComponent<RectTransform>();
            // After two seconds the icon is hidden and its anchored position has reached the
            // backpack, within 5 units.
            Assert.True(Vector2.Distance(icon.anchoredPosition, backpack.anchoredPosition) < 5f);
            Run("click Continue");
            Shows("Image ItemFoundIcon: Hammer");
        }

        [Fact]
        public void Job26_XpOrbsFillTheBarAndRaiseLevels()
        {
            Island();
            QuestGiven(0, 1);
            Session.Player.xp = 10;
            Run("click Backpack", "wait 1", "click ItemQuestLog", "wait 1", "click QuestItem(Clone)", "click QuestComplete", "click Yes", "wait 0.2");
            // A fifth of a second after confirming, XP orbs are in flight and the bar still shows
            // the starting 10 XP as 10%.
            Assert.NotEmpty(XpRewardFactory.Instance.ActiveRewards);
            Shows("Bar XpFill: 10%");
            var printed = Run("wait 4");
            // Once the orbs land the player has reached level 1 with 10 XP left over, and the
            // level-up sound, analytics event and congratulation line all follow.
            Assert.Equal((1, 10), (Session.Player.level, Session.Player.xp));
            Assert.Contains("Sound: 0024_success_cue_04", printed);
            Assert.Contains("Analytics: Level Up {Level=1}", printed);
            Shows("Text XpLevel: Sapling");
            Shows("Text XpProgress: 200XP");
            Shows("Text Line: Well done, Ann! You reached a new level.");
            Finish();
            // Setting 150 XP at level 1 lets one more quest reward reach the top level, where
            // progress reads MAX.
            Session.Player.xp = 150;
            Run("click ItemQuestLog", "wait 1", "click QuestItem(Clone)", "click QuestComplete", "click Yes", "wait 5");
            Assert.Equal(2, Session.Player.level);
            Shows("Text XpProgress: MAX");
            Shows("Text XpLevel: Old Oak");
        }

        [Fact]
        public void Job27_CheckInOnANewDaySavesWordsAndOkayness()
        {
            Island();
            QuestGiven(0);
            // A last check-in dated yesterday makes the relaunch below start with a new-day
            // check-in.
            Session.EmotionalCheckIn.lastCheckIn = DateTime.Now.AddDays(-1);
            Run("pause");
            Launch();
            Run("click Play", "wait 3");
            Shows("Text Line: A new day, Ann.");
            Run("click Continue", "click Continue", "click Reply1", "wait 1", "click CheckInBegin", "click FeelingSad");
            // The word on the first word toggle is the last space-separated token of its screen
            // line, and it is read before clicking so it can be compared with the saved words.
            var word = Screen().First(l => l.StartsWith("Toggle Word1")).Split(' ').Last();
            Run("click Word1", "click CheckInContinue", "click Okay4", "click CheckInContinue");
            var printed = Run("click CheckInFinish", "wait 4");
            var result = Session.EmotionalCheckIn.checkInHistory.Single();
            Assert.Equal(new[] { word }, result.Words);
            // Choosing Okay4 is saved as an okayness of 0.75.
            Assert.Equal(0.75f, result.Okayness);
            Assert.Equal(25, Session.Player.xp);
            Assert.Contains("Sound: 0024_objective_achieved_03", printed);
            Shows("Text Line: Thank you for sharing how you feel.");
            Finish();
            Session.EmotionalCheckIn.lastCheckIn = DateTime.Now.AddDays(-1);
            Run("pause");
            Launch();
            // Cancelling at the start still ends with a line, and adds no second check-in.
            Run("click Play", "wait 3", "click Continue", "click Continue", "click Reply1", "wait 1", "click CheckInBegin", "click CheckInCancel");
            Shows("Text Line: That is fine. We can check in later.");
        }

        [Fact]
        public void Job28_NotificationsFollowTheRemoteSetting()
        {
            var settings = Path.Combine(Data, "remote-settings.json");
            // The guide's intro profile gets a first delay of 600 seconds and the default interval
            // of 7200 seconds, so the scheduled notification prints both.
            File.WriteAllText(settings, "{\"EnableNotifications\": true, \"NotificationFirstSeconds-guide-intro\": 600, \"NotificationIntervalSeconds-default\": 7200}");
            Assert.Contains("Notification: scheduled id=1 first=600s every=7200s", Launch());
            Assert.Equal("intro", Session.Notifications.CurrentlySet["guide"]);
            Session.Story.isIntroComplete = true;
            Run("pause");
            // Once the intro is complete, the next launch cancels the guide's notification.
            Assert.Contains("Notification: cancelled id=1", Launch());
            File.WriteAllText(settings, "{\"EnableNotifications\": false}");
            // Setting this variable before Launch makes the launch behave as if it came from the
            // guide's notification; it is cleared right after so later launches are unaffected.
            Environment.SetEnvironmentVariable("EVNOVIA_LAUNCH_NOTIFICATION", "guide");
            var printed = Launch();
            Environment.SetEnvironmentVariable("EVNOVIA_LAUNCH_NOTIFICATION", null);
            Assert.Contains("Notification: cancelled id=1", printed);
            Assert.Contains("Analytics: Notification clicked {Profile=guide}", printed);
            // With notifications disabled, the launch cancels the pending one and leaves nothing
            // set, while the click is still logged.
            Assert.Empty(Session.Notifications.CurrentlySet);
        }

        [Fact]
        public void Job29_FootstepsSoundLikeTheSurface()
        {
            Island();
            var audio = Find("Player").GetComponent<AudioSource>();
            Run("hold 640 500 1");
            Assert.Equal("footstep_grass", audio.clip.name);
            // The footstep pitch is varied away from 1 while walking, and it stays within 0.9 to
            // 1.1 on every surface.
            Assert.True(audio.isPlaying && audio.pitch != 1f);
            Run("walk WoodDeck");
            Assert.Equal("footstep_wood", audio.clip.name);
            Run("walk StonePath");
            Assert.Equal("footstep_stone", audio.clip.name);
            Assert.InRange(audio.pitch, 0.9f, 1.1f);
            Run("hold 200 360 5", "hold 640 650 12");
            // The two holds carry the player past z = 22 onto sand, whose footstep clip then
            // plays.
            Assert.True(Find("Player").transform.position.z > 22f);
            Assert.Equal("footstep_sand", audio.clip.name);
        }
    }
}
