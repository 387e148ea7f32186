namespace UTNotifications
{
    /// <summary>
    /// A minimal JSON wrapper around <see cref="JSONNode"/>.
    /// </summary>
    public static class JSON
    {
        /// <summary>
        /// Parse a JSON formatted string into a <see cref="JSONNode"/> structure.
        /// </summary>
        /// <param name="aJSON">The JSON text to parse.</param>
        /// <returns>The parsed node.</returns>
        public static JSONNode Parse(string aJSON)
        {
            return JSONNode.Parse(aJSON);
        }
    }
}
