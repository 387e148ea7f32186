// Jobs 1-7: start-up, menu, intro, loading screen, save and resume, UI sounds.
using System.IO;
using System.Linq;
using EvnoVia;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class MenuJobsTests : World
    {
        /// <summary>
        /// Path of the save file inside the Data folder.
        /// </summary>
        string SaveFile { get { return Path.Combine(Data, "player.dat"); } }

        [Fact]
        public void Job01_StartUpLoadsDataAndWritesAnEncryptedSave()
        {
            // The first start reports a Play event and loads every data set: XP levels, two alive
            // and two dead quests, nine bottle messages, stories, emotion words and notifications.
            var printed = Launch();
            Assert.Contains("Analytics: Play {}", printed);
            var app = ApplicationManager.Instance;
            Assert.Equal("Seedling", app.GameConfigDAO.Xp.Levels[0].LevelName);
            Assert.Equal((2, 2), (app.AliveQuestIndexDAO.QuestList.Count, app.DeadQuestIndexDAO.QuestList.Count));
            Assert.Equal(9, app.MessageBottleDAO.Messages.Count);
            Assert.Contains("Anna", app.StoryDAO.Stories.Keys);
            Assert.Contains("Sad", app.EmotionsDAO.EmotionWords.Keys);
            Assert.Equal(1, app.NotificationDAO.NotificationConfig["guide"]["intro"].Id);
            // The marker key is absent from the raw file but present after AES decryption, so the
            // save on disk is encrypted.
            Assert.DoesNotContain("isFirstGame", File.ReadAllText(SaveFile));
            Assert.Contains("isFirstGame", Utils.AesCryptoUtils.DecryptStringFromBytes_Aes(File.ReadAllBytes(SaveFile)));
            // Pausing writes the save. The next start finds player.dat, parses it and reports a
            // repeat Play.
            Run("pause");
            printed = Launch();
            Assert.Contains("player.dat exists. Parsing data...", printed);
            Assert.Contains("Analytics: Play - again {}", printed);
        }

        [Fact]
        public void Job02_PlayLoadsTheIslandOnceTheIntroWasSeen()
        {
            // The first start goes to the intro scene. After a second start, Play shows the
            // loading text and reaches the island within 3 s.
            Assert.Contains("Scene: intro", Launch());
            Launch();
            Run("click Play");
            Shows("Text LoadingText: Loading...");
            Assert.Contains("Scene: island", Run("wait 3"));
        }

        [Fact]
        public void Job03_SettingsDeleteProgressAsksFirst()
        {
            Launch();
            Launch();
            Run("click Settings");
            Shows("Text SettingsTitle: Settings");
            Run("click Back");
            Shows("Button Play: Play");
            Run("click Settings", "click DeleteProgress");
            Shows("Text YesNoTitle: Delete Progress");
            // No closes the question without touching the save or showing the confirmation.
            Run("click No");
            Assert.True(File.Exists(SaveFile));
            Hides("Text ConfirmationText: Your progress has been deleted.");
            // A name is set so that its absence from the decrypted save, after Yes and a pause,
            // shows the progress was wiped.
            Session.Story.variables["$name"] = "Ann";
            Run("click DeleteProgress", "click Yes");
            Shows("Text ConfirmationText: Your progress has been deleted.");
            Run("pause");
            Assert.DoesNotContain("Ann", Utils.AesCryptoUtils.DecryptStringFromBytes_Aes(File.ReadAllBytes(SaveFile)));
            // GetInt defaults to 1 here, so this passes whether showIntro was reset to 1 or
            // deleted. Either way, Play goes back to the intro.
            Assert.Equal(1, PlayerPrefs.GetInt("showIntro", 1));
            Run("click Close");
            Shows("Button Play: Play");
            Run("click Play", "wait 3");
            Assert.Equal("intro", EngineHost.ActiveSceneName);
        }

        [Fact]
        public void Job04_BalloonIntroEndsOnATapAndIsSeenOnce()
        {
            Launch();
            // The intro does not end by time within 20 s; only the tap moves on to the island.
            Run("wait 20");
            Assert.Equal("intro", EngineHost.ActiveSceneName);
            Assert.Contains("Scene: island", Run("touch 640 360", "wait 3"));
            // PlayerPrefs are written to a JSON file in the data folder. A showIntro of 0 makes
            // the next start open the menu.
            Assert.Contains("\"showIntro\": 0", File.ReadAllText(Path.Combine(Data, "PlayerPrefs.json")));
            Launch();
            Assert.Equal("menu", EngineHost.ActiveSceneName);
        }

        [Fact]
        public void Job05_LoadingScreenStopsTimeUntilTheNextSceneHidesIt()
        {
            Launch();
            // By 30.2 s the intro has moved on by itself, which had not happened at 20 s in Job04.
            // The loading screen is now up and the time scale is 0.
            Run("wait 30.2");
            Shows("Text LoadingText: Loading...");
            Assert.Equal(0f, Time.timeScale);
            // Once the island is active, the loading text is hidden and the time scale is back at
            // 1.
            Run("wait 3");
            Assert.Equal("island", EngineHost.ActiveSceneName);
            Hides("Text LoadingText: Loading...");
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void Job06_PauseSavesAndTheNextStartResumes()
        {
            Launch();
            // Story, inventory, XP and quest values set in the session must survive a pause and a
            // fresh start. The raw file never shows the name in plain text.
            Session.Story.variables["$name"] = "Ann";
            Session.Story.inventory.Add(ItemType.Net);
            Session.Player.xp = 40;
            Session.Quest.activeQuests.Add(new PlayerSessionDAO.ActiveQuestDAO(1) { PlayerNotes = "call" });
            Run("pause");
            Assert.DoesNotContain("Ann", File.ReadAllText(SaveFile));
            Launch();
            Assert.Equal("Ann", Session.Story.variables["$name"]);
            Assert.Contains(ItemType.Net, Session.Story.inventory);
            Assert.Equal(40, Session.Player.xp);
            Assert.Equal("call", Session.Quest.activeQuests.Single().PlayerNotes);
        }

        [Fact]
        public void Job07_ButtonsAndPanelsPlayTheirSounds()
        {
            Launch();
            Launch();
            // Buttons play the click sound, while opening the delete dialog plays the pop-up
            // sound.
            Assert.Contains("Sound: sfx_button_click", Run("click Settings"));
            Assert.Contains("Sound: sfx_popup_appear", Run("click DeleteProgress"));
        }
    }
}
