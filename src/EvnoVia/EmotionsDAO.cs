/*
 * Holds the emotion word lists, keyed by string, read from a JSON text asset.
 */
namespace EvnoVia
{
    using System.Collections.Generic;

    using Newtonsoft.Json;

    using UnityEngine;

    public class EmotionsDAO
    {
        #region Public Properties

        public Dictionary<string, string[]> EmotionWords { get; private set; }

        #endregion Properties

        public EmotionsDAO()
        {
            EmotionWords = new Dictionary<string, string[]>();
        }

        /**
         * Get the emotions file and deserialize its contents
         */

        public void Parse(string emotionsFilePath)
        {
            // The path is relative to a Resources folder and has no extension. A missing asset
            // gives null, and the .text access then throws.
            var emotionsJsonTextAsset = Resources.Load<TextAsset>(emotionsFilePath);
            EmotionWords = JsonConvert.DeserializeObject<Dictionary<string, string[]>>(emotionsJsonTextAsset.text);
        }
    }
}
