/*
 * Loads each message bottle's title and description from a JSON text asset into a map keyed by
 * MessageBottleType.
 */
namespace EvnoVia
{
    using System.Collections.Generic;

    using Newtonsoft.Json;

    using UnityEngine;

    public class MessageBottleDAO
    {
        #region Public Properties

        public Dictionary<MessageBottleType, MessageBottleMessageDAO> Messages { get; private set; }

        #endregion // Public Properties


        public MessageBottleDAO()
        {
            Messages = new Dictionary<MessageBottleType, MessageBottleMessageDAO>();
        }


        public void Parse(string bottlesFilePath)
        {
            var bottlesJsonTextAsset = Resources.Load<TextAsset>(bottlesFilePath);
            // Json.NET turns each JSON key into a MessageBottleType value; a key that names no
            // such value makes deserialization throw.
            Messages = JsonConvert.DeserializeObject<Dictionary<MessageBottleType, MessageBottleMessageDAO>>(
                bottlesJsonTextAsset.text);
        }


        #region Types

        public class MessageBottleMessageDAO
        {
            /// <summary>
            /// These empty defaults apply when an entry leaves out title or description.
            /// </summary>
            public string title = string.Empty;
            public string description = string.Empty;
        }

        #endregion
    }
}
