/*
 * Reads only the xp section of a JSON config text asset into reward amounts and a level list;
 * every other top-level key in the file is ignored.
 */
namespace EvnoVia
{
    using System.Collections.Generic;

    using Newtonsoft.Json.Linq;

    using UnityEngine;

    public class GameConfigDAO
    {
        #region Public Properties

        public XpConfig Xp { get; private set; }

        #endregion Properties


        public GameConfigDAO()
        {
            // A default XpConfig keeps Xp non-null, with an empty Levels list, until Parse
            // replaces it.
            Xp = new XpConfig();
        }


        /**
         * Get the game config file and deserialize its contents
         */
        public void Parse(string configFilePath)
        {
            var gameConfigTextAsset = Resources.Load<TextAsset>(configFilePath);
            var parsedObj = JObject.Parse(gameConfigTextAsset.text);
            // If the xp key is missing, the indexer returns null and this call throws. The Rewards
            // and Levels fields are filled from the matching keys inside that section.
            Xp = parsedObj["xp"].ToObject<XpConfig>();
        }

        #region Data Holders

        public class XpConfig
        {
            public PlayerXpReward Rewards;
            public List<XpLevel> Levels = new List<XpLevel>();
        }

        public struct PlayerXpReward
        {
            public int crackRock;
            public int findMessageBottle;
            public int completeQuest;
            public int grabFirefly;
            public int poolExercise;
            public int emotionalCheckIn;
        }

        public struct XpLevel
        {
            public string LevelName;
            public int XpForNextLevel;
        }

        #endregion
    }
}
