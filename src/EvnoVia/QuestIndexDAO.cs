/*
 * Loads an ordered list of quest strings from a JSON array in a text asset.
 */
namespace EvnoVia
{
    using System.Collections.Generic;

    using Newtonsoft.Json;

    using UnityEngine;

    public class QuestIndexDAO
    {
        public QuestIndexDAO()
        {
            // An empty list keeps QuestList usable before Parse, which replaces it wholesale.
            QuestList = new List<string>();
        }

        #region Public Properties

        public List<string> QuestList { get; private set; }

        #endregion Properties

        /**
         * Get the quests file and deserialize its contents
         */
        public void Parse(string questsFilePath)
        {
            var questsJsonTextAsset = Resources.Load<TextAsset>(questsFilePath);
            QuestList = JsonConvert.DeserializeObject<List<string>>(questsJsonTextAsset.text);
        }
    }
}
