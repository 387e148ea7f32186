/*
 * Keeps all player progress in memory as seven sub-objects and moves it to and from an AES-encrypted
 * player.dat under Application.persistentDataPath. Load decrypts and deserializes the file, then
 * takes over each sub-object from the parsed copy. When no file exists, Load first writes the
 * playerSessionTemplate text asset encrypted and then loads again. Save serializes this whole
 * object to JSON and overwrites the file, so edits made through the public sub-objects persist
 * only after Save.
 */
namespace EvnoVia
{
    using System;
    using System.Collections.Generic;
    using System.IO;

    using Utils;

    using Newtonsoft.Json;

    using UnityEngine;

    public class PlayerSessionDAO
    {
        /// <summary>
        /// Starts with a slash because it is appended directly to Application.persistentDataPath.
        /// </summary>
        private const string k_playerDataPath = "/player.dat";

        #region Public Properties

        public PlayerDAO Player { get; private set; }
        public StoryDAO Story { get; private set; }
        public PoolDAO Pool { get; private set; }
        public QuestDAO Quest { get; private set; }
        public MapDAO Map { get; private set; }
        public EmotionalCheckInDAO EmotionalCheckIn { get; private set; }
        public NotificationsDAO Notifications { get; private set; }

        #endregion

        public PlayerSessionDAO()
        {
            // Fresh defaults let callers use every sub-object before Load runs.
            Player = new PlayerDAO();
            Story = new StoryDAO();
            Pool = new PoolDAO();
            Quest = new QuestDAO();
            Map = new MapDAO();
            EmotionalCheckIn = new EmotionalCheckInDAO();
            Notifications = new NotificationsDAO();
        }

        public void Load()
        {
            Debug.Log("Application.persistentDataPath = "+Application.persistentDataPath);

            if (File.Exists(
                    Application.persistentDataPath
                    + k_playerDataPath))
            {
                Debug.Log("player.dat exists. Parsing data...");
                // Load the save file and deserialize its contents
                var dataJson = LoadFromDisk();
                // The JSON is parsed into a separate instance and its parts are copied over, so
                // this object stays the one that other code holds.
                var loaded = JsonConvert.DeserializeObject<PlayerSessionDAO>(dataJson);
                Player = loaded.Player;
                Story = loaded.Story;
                Pool = loaded.Pool;
                Quest = loaded.Quest;
                Map = loaded.Map;
                EmotionalCheckIn = loaded.EmotionalCheckIn;
                Notifications = loaded.Notifications;
            }
            else
            {
                Debug.Log("player.dat DOESN'T exist. Creating file from template...");
                // Create the save file and write in default values
                var playerSessionTemplateAsset = Resources.Load<TextAsset>("playerSessionTemplate");
                // Writing the template first means the recursive Load finds the file and takes the
                // parsing branch.
                SaveToDisk(playerSessionTemplateAsset.text);
                Load();
            }
        }

        public void Save()
        {
            // Serializes the public properties; the constant path is not part of the data.
            var dataJson = JsonConvert.SerializeObject(this);
            // Save
            SaveToDisk(dataJson);
        }

        private string LoadFromDisk()
        {
            byte[] fileBytes;
            using (var stream = new FileStream(Application.persistentDataPath + k_playerDataPath, FileMode.Open))
            {
                using (var reader = new BinaryReader(stream))
                {
                    // The whole file is one ciphertext with no header, matching exactly what
                    // SaveToDisk writes.
                    fileBytes = reader.ReadBytes((int)stream.Length);
                }
            }

            // This reverses EncryptStringToBytes_Aes in SaveToDisk, and the two must stay paired
            // for saved files to load.
            return AesCryptoUtils.DecryptStringFromBytes_Aes(fileBytes);
        }

        private void SaveToDisk(string json)
        {
            Debug.Log("player.dat = " + json);

            // FileMode.Create truncates an existing save, so the file holds only the newest data.
            using (var stream = new FileStream(Application.persistentDataPath + k_playerDataPath, FileMode.Create))
            {
                using (var writer = new BinaryWriter(stream))
                {
                    // BinaryWriter.Write(byte[]) writes the raw bytes with no length prefix. That
                    // is why LoadFromDisk can read back the full file length as ciphertext.
                    writer.Write(AesCryptoUtils.EncryptStringToBytes_Aes(json));
                }
            }
        }

        #region Player Data

        public class PlayerDAO
        {
            public bool isFirstGame;
            public int level;
            public int xp;
            public LocationType currentLocation;
        }

        public class MissionDAO
        {
            // Holds the next mission objective/phase number to be used
            public MissionPhase phase;
            // Set of objectives that have been completed
            public HashSet<int> completedObjectives = new HashSet<int>();
        }

        /// <summary>
        /// This nested type is distinct from EvnoVia.StoryDAO. It holds per-player story progress, and
        /// the Story property above refers to it.
        /// </summary>
        public class StoryDAO
        {
            public bool isIntroComplete;
            public bool warningDisplayed;
            public HashSet<string> displayedConversations = new HashSet<string>();
            public Dictionary<string, string> variables = new Dictionary<string, string>();
            // Holds the items that the player carries
            public HashSet<ItemType> inventory = new HashSet<ItemType>();
            // Stores the Message Bottles that have been collected by the player
            public HashSet<MessageBottleType> collectedBottles = new HashSet<MessageBottleType>();
            /// <summary>
            /// Keyed by string; each MissionDAO holds its phase and the set of completed objective
            /// numbers.
            /// </summary>
            public Dictionary<string, MissionDAO> missions = new Dictionary<string, MissionDAO>();
            public HashSet<string> unlockedStories = new HashSet<string>();
            public HashSet<string> favouriteStories = new HashSet<string>();
            /// <summary>
            /// Entries compare by story and chapter value, so each chapter is recorded at most
            /// once.
            /// </summary>
            public HashSet<PlayedStoryAudioFileDAO> playedStoryChapters = new HashSet<PlayedStoryAudioFileDAO>();
        }

        public struct PlayedStoryAudioFileDAO
        {
            public string story;
            public StoryChapter chapter;
        }

        public class MapDAO
        {
            public HashSet<string> discoveredPins = new HashSet<string>();
        }

        public class PoolDAO
        {
            public bool ForceAllPlayed = false;

            // Set of id for any rocks that have beencollected
            public HashSet<int> CollectedRocks = new HashSet<int>();

            // Set of ids for the ice crystals that have been placed in the pool
            public HashSet<int> PlacedCrystals = new HashSet<int>();

            // Set of any clips that have been played
            public HashSet<string> PlayedClips = new HashSet<string>();

            // Timestamp of the last gaining of XP
            public DateTime LastXpAward = DateTime.MinValue;

            // A flag that indicates whether the SOS crystal has been placed in the pool yet
            public bool SosCrystalPlaced;
        }

        public class ActiveQuestDAO
        {
            public int QuestIndex;
            public string PlayerNotes;

            /// <summary>
            /// With no parameterless constructor, Json.NET calls this one, matching questIndex to
            /// the JSON QuestIndex value, and then sets PlayerNotes from the file.
            /// </summary>
            public ActiveQuestDAO(int questIndex)
            {
                QuestIndex = questIndex;
                PlayerNotes = string.Empty;
            }
        }

        public class CompletedQuestDAO
        {
            public QuestPath QuestPath;
            public int QuestIndex;
            public bool Aborted;
            public string PlayerNotes;
        }

        public class QuestDAO
        {
            public List<ActiveQuestDAO> activeQuests = new List<ActiveQuestDAO>();
            public List<CompletedQuestDAO> completedQuests = new List<CompletedQuestDAO>();
            public int nextQuest;
        }

        public class EmotionalCheckInDAO
        {
            /// <summary>
            /// Starts at DateTime.MinValue, which is earlier than any real time.
            /// </summary>
            public DateTime lastCheckIn = DateTime.MinValue;
            public List<EmotionalCheckInResult> checkInHistory = new List<EmotionalCheckInResult>();
        }

        public class NotificationsDAO
        {
            // Notification code currently scheduled, by profile
            public Dictionary<string, string> CurrentlySet = new Dictionary<string, string>();
        }
        #endregion
    }
}
