/*
 * Loads each story's text details and per-chapter warning flags from a JSON text asset. The map is
 * keyed by the same story string that StoryResources.Story uses to look stories up.
 */
namespace EvnoVia
{
    using System.Collections.Generic;

    using Newtonsoft.Json;

    using UnityEngine;

    public class StoryDAO
    {
        #region Public Properties

        public Dictionary<string, StoryDetails> Stories { get; private set; }

        #endregion Properties

        public StoryDAO()
        {
            Stories = new Dictionary<string, StoryDetails>();
        }

        /**
         * Get the stories file and deserialize its contents
         */

        public void Parse(string storiesFilePath)
        {
            var storiesJsonTextAsset = Resources.Load<TextAsset>(storiesFilePath);
            Stories = JsonConvert.DeserializeObject<Dictionary<string, StoryDetails>>(storiesJsonTextAsset.text);
        }

        public class StoryDetails
        {
            public string name;
            public string age;
            public string superpower;
            public string person;
            public string item;
            public string hook;
            /// <summary>
            /// Chapters missing from the JSON have no entry here; consumers treat only a true value
            /// as a warning.
            /// </summary>
            public Dictionary<StoryChapter, bool> chapterWarnings = new Dictionary<StoryChapter, bool>();
        }
    }
}
