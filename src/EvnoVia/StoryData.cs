/*
 * Turns the parsed rows of the story spreadsheet into named conversations and a table of localised
 * text. Unpack reads the heading row first, which fixes the language columns. It then feeds every
 * later row to UnpackLine, passing along the id of the conversation being filled, so rows with no
 * id extend the previous conversation. Each row's action cell is split by UnpackActions, and its
 * text columns are stored with the first language's text as the key. The active language is chosen
 * only after all rows are read, because it is looked up among the cultures gathered from the
 * headings.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace EvnoVia
{
    /// <summary>
    /// The content of the game story, generated from a CSV file.
    /// </summary>
    public class StoryData
    {
        #region Properties
        /// <summary>
        /// List of localisable text used in the story.
        /// </summary>
        public readonly StringTable StringTable = new StringTable ();

        /// <summary>
        /// The story itself, as a series of linear conversations.
        /// </summary>
        public readonly Dictionary<string, List<ConversationLine>> Conversations = new Dictionary<string, List<ConversationLine>>();
        #endregion
        #region Static methods
        /// <summary>
        /// Unpacks the specified CSV data into a story and list of localised strings.
        /// </summary>
        /// <returns>The unpacked story data.</returns>
        /// <param name="data">CSV data, parsed into a list of lines.</param>
        public static StoryData Unpack (List<List<string>> data)
        {
            var story = new StoryData ();
            // Row 0 must be the heading row; it fills SupportedCultures in column order, so
            // culture i matches text column 4 + i.
            UnpackHeadings (data [0], story.StringTable.SupportedCultures);
            // Starts empty, so a first data row with a blank id cell makes the conversation lookup
            // in UnpackLine throw a KeyNotFoundException.
            var currentConversationId = string.Empty;
            for (var i = 1; i < data.Count; ++i) {
                currentConversationId = UnpackLine (data [i], currentConversationId, story);
            }
            // Set last because the setter searches SupportedCultures; a system culture that is not
            // listed falls back to the first language column.
            story.StringTable.ActiveCulture = StringTable.GetSystemCulture ();
            return story;
        }
        #endregion
        #region Static private
        /// <summary>
        /// The columns that are expected to appear in the Story CSV file in order.
        /// </summary>
        static readonly string[] ColumnHeadings = new string[] {
            "Conversation",
            "Character",
            "Condition",
            "Action"
        };

        /// <summary>
        /// Unpacks the heading row of the Story CSV file.
        /// </summary>
        /// <param name="headings">List of heading names.</param>
        /// <param name="supportedCultures"> List of supported cultures keyed off of column headings..</param>
        static void UnpackHeadings (List<string> headings, List<CultureInfo> supportedCultures)
        {
            supportedCultures.Clear ();

            // Check the heading columns are as expected.
            for (var headingIndex = 0; headingIndex < headings.Count; headingIndex++) {
                // The first four columns are only checked by name, ignoring case; a mismatch is
                // logged and reading carries on.
                if (headingIndex < ColumnHeadings.Length) {
                    if (string.Compare (headings [headingIndex], ColumnHeadings [headingIndex], ignoreCase: true) != 0) {
                        Debug.LogError ("Expected '" + ColumnHeadings [headingIndex] + "' column but got '" +
                                        headings [headingIndex] + "' instead.");
                    }
                } else {
                    // Every later heading must be an IETF tag such as en-GB; an unknown tag makes
                    // this lookup throw.
                    supportedCultures.Add (CultureInfo.GetCultureInfoByIetfLanguageTag (headings [headingIndex]));
                }
            }
        }

        /// <summary>
        /// Unpacks a line from the story, adding it to the list of conversations.
        /// </summary>
        /// <returns>The id of the conversation.</returns>
        /// <param name="row">Row.</param>
        /// <param name="currentConversationId">The id of the conversation being unpacked.</param>
        /// <param name="story">Story.</param>
        static string UnpackLine (List<string> row, string currentConversationId, StoryData story)
        {
            // Blank rows, which Csv yields for empty lines as a single empty field, leave the
            // current conversation unchanged.
            if (row.All (string.IsNullOrEmpty)) {
                // Empty row.
                return currentConversationId;
            }
            
            List<ConversationLine> currentConversation;
            // A non-empty id starts a conversation only when it differs, ignoring case, from the
            // current one, so the id may be repeated on every row.
            if (!string.IsNullOrEmpty (row [0]) && (!row [0].Equals (currentConversationId, StringComparison.OrdinalIgnoreCase))) {
                // Start a new conversation.
                if (story.Conversations.ContainsKey (row [0])) {
                    // The dictionary compares ids with case; the rejected row is dropped and the
                    // previous conversation stays current, so following rows with no id are
                    // appended to it.
                    Debug.LogError ("Duplicate conversation id '" + row [0] + "'.");
                    return currentConversationId;
                }
                
                currentConversation = new List<ConversationLine> ();
                story.Conversations.Add (row [0], currentConversation);
                currentConversationId = row [0];
            } else {
                // Continue the current conversation.
                currentConversation = story.Conversations [currentConversationId];
            }
            var character = row [1];
            // A blank character cell inherits the previous line's speaker; on a conversation's
            // first line it stays blank.
            if (string.IsNullOrEmpty (character) && currentConversation.Count > 0) {
                // Copy @character from previous line.
                character = currentConversation.Last ().Character;
            }

            // Check parentheses are balanced.
            var openParens = row [2].Count (c => c == '(');
            var closeParens = row [2].Count (c => c == ')');
            // Only the counts are compared, not their nesting; an unequal count stops the whole
            // unpack with an exception.
            if (openParens != closeParens) {
                throw new ArgumentException ("Mismatched parentheses in story condition '" + row [2] + "'.", "row");
            }

            var condition = StoryCondition.Parse (row [2]);
            var actions = UnpackActions (row [3]);
            // Column 4 holds the first language's text, which is both the line's MasterText and
            // its key in the string table; a row needs at least five cells or the indexing throws.
            currentConversation.Add (new ConversationLine (character, condition, actions, row [4]));
            // A repeated text keeps the translations from its first row; an empty text adds no
            // entry.
            if (!string.IsNullOrEmpty (row [4]) && !story.StringTable.Text.ContainsKey (row [4])) {
                // The list holds every language column from column 4 on, so its positions line up
                // with SupportedCultures and the table's active index.
                story.StringTable.Text.Add (row [4], row.Skip (4).ToList ());
            }
            return currentConversationId;
        }

        /// <summary>
        /// Unpacks the actions string into a sequence of actions and operands.
        /// </summary>
        /// <returns>The sequence of actions and operands.</returns>
        /// <param name="actions">Unparsed action data.</param>
        static IList<ConversationActionDetails> UnpackActions (string actions)
        {
            IList<ConversationActionDetails> output = new List<ConversationActionDetails> ();
            var hasInputAction = false;
            // Tokens are split on commas, so an operand can't contain one; an empty cell still
            // gives one empty token and therefore one None action.
            var actionTokens = actions.Split (',');
            foreach (var token in actionTokens) {
                var operand = string.Empty;
                var action = ConversationAction.None;
                if (!string.IsNullOrEmpty (token)) {
                    var actionLabel = token;
                    // Only the first space separates label from operand, so 'Set $Mood happy'
                    // gives the label Set and the operand '$Mood happy'.
                    var separator = token.IndexOf (' ');
                    if (separator != -1) {
                        operand = token.Substring (separator + 1);
                        actionLabel = token.Substring (0, separator);
                    }
                    action = GenericUtils.ParseEnum<ConversationAction> (actionLabel, true);
                }
                if (ConversationActionDetails.IsInputAction(action)) {
                    // At most one input action per line is allowed, and StoryManager.UserInput
                    // relies on this.
                    if (hasInputAction) {
                        throw new InvalidOperationException ("Each Conversation can only contain a maximum of 1 input action");
                    }
                    hasInputAction = true;
                }
                output.Add (new ConversationActionDetails (action, operand));
            }
            return output;
        }
        #endregion
    }
}
