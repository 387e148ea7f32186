/*
 * Plays the conversations of the loaded story one line at a time and applies each line's effects
 * to the shared player session. StartConversation resets the line index and advances to the first
 * line whose condition passes. PlayLine then raises an event for a narration line or a block of
 * player replies; for a silent line it continues by itself. The UI answers with Continue, with
 * PlayerResponse followed by Continue, or with UserInput; Continue runs the line's actions and
 * moves on unless an action pauses, ends or replaces the conversation. _CurrentLine is the single
 * position state, with -1 meaning no conversation, and a scene load started by an action holds
 * back the next line until the new scene arrives.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EventUtils;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;

namespace EvnoVia
{
    /// <summary>
    /// Manages the progression of the story. To use:
    /// * Call StartConversation to start a conversation.
    /// * Call Continue when the player requests to continue to the next passage.
    /// * Observe OnConversationLine and OnConversationResponses to know when a new passage is available.
    /// </summary>
    public class StoryManager : Singleton<StoryManager>
    {
        public static PlayerSessionDAO.StoryDAO DAO
        {
            // Read from the application's session on each access, so variables, inventory and
            // played conversations live there rather than in this component.
            get { return ApplicationManager.Instance.PlayerSessionDAO.Story; }
        }

        public StoryData Story { get; private set; }
        public QuestManager Quests { get; private set; }
        /// <summary>
        /// Returns the session's own set, so items added through it persist in the session; giving
        /// the same item twice changes nothing.
        /// </summary>
        public HashSet<ItemType> Inventory {
            get { return DAO.inventory; }
        }

        #region Conversation events
        /// <summary>
        /// Event raised when a conversation begins.
        /// </summary>
        public event Action<IEnumerable<ConversationLine>> OnConversationStart;

        /// <summary>
        /// Event raised when a conversation line with MasterText is played.
        /// </summary>
        public event Action<ConversationLine> OnConversationLine;

        /// <summary>
        /// Event raised when a conversation line without MasterText is played.
        /// The first argument is the sequence of lines in which the user may respond.
        /// </summary>
        public event Action<IEnumerable<ConversationLine>> OnConversationResponses;

        /// <summary>
        /// Event raised when the conversation ends.
        /// </summary>
        public event Action OnConversationEnd;
        #endregion

        /// <summary>
        /// Gets whether the story manager is playing a conversation.
        /// </summary>
        public bool IsConversationActive { get { return _CurrentLine != -1; } }

        /// <summary>
        /// Gets the id of the last conversation started.
        /// </summary>
        public string LastConversationStarted { get; private set; }

        /// <summary>
        /// Checks whether this conversation has been played to the end.
        /// </summary>
        public bool IsConversationDisplayed(string name)
        {
            // Lower-cased to match how EndConversation records names, so this check ignores case.
            return DAO.displayedConversations.Contains(name.ToLowerInvariant());
        }

        /// <summary>
        /// Checks whether the conversation with the specified name exists.
        /// </summary>
        public bool ConversationExists(string name)
        {
            return Story.Conversations.ContainsKey(name);
        }

        /// <summary>
        /// Starts or continues playback of the specified conversation.
        /// </summary>
        /// <param name="name">Name of the conversation to play.</param>
        public void StartConversation(string name)
        {
            // True only while OnConversationEnd handlers run; a start requested then is queued,
            // and a second request is logged and replaces the first.
            if (_InvokingEndCallbacks)
            {
                // Wait to finish invoking callbacks before starting the conversation.
                if (!string.IsNullOrEmpty(_StartConversationAfterEndCallbacks))
                {
                    UnityEngine.Debug.LogError("Tried to start conversation '" + name +
                        "' while invoking end callbacks but '" + _StartConversationAfterEndCallbacks + "' was already queued.");
                }
                _StartConversationAfterEndCallbacks = name;
                return;
            }

            if (!Story.Conversations.ContainsKey(name))
            {
                UnityEngine.Debug.LogError("Conversation '" + name + "' not found in story.");
                return;
            }
            if (IsConversationActive)
            {
                UnityEngine.Debug.LogError("Tried to start conversation '" + name +
                    "' while '" + LastConversationStarted + "' was active.");
                return;
            }

            LastConversationStarted = name;
            // Reset before the start event so handlers see no active line and the advance below
            // lands on index 0, since -1 + max(0, 1) = 0.
            _CurrentLine = -1;
            if (OnConversationStart != null)
            {
                OnConversationStart(CurrentConversation);
            }

            var dimensions = new Dictionary<string, object>
            {
                {"Conversation", name}
            };
            Analytics.CustomEvent("Conversation Started", dimensions);

            // Do this after raising OnConversationStart so the first line's action can cancel it.
            ContinueInternal();
        }

        /// <summary>
        /// Stops the current conversation, if one is running.
        /// </summary>
        public void StopConversation()
        {
            if (IsConversationActive)
            {
                // Ends without running the current line's actions.
                EndConversation();
            }
            else
            {
                UnityEngine.Debug.LogError("Tried to stop a conversation while no conversation was in progress.");
            }
        }

        /// <summary>
        /// Gets the active conversation line.
        /// </summary>
        public ConversationLine GetCurrentLine()
        {
            // Returns null instead of indexing with -1 when nothing is playing.
            return IsConversationActive ? CurrentConversationLine : null;
        }

        /// <summary>
        /// Gets the next conversation line, or null if none is available.
        /// </summary>
        public ConversationLine GetNextLine()
        {
            if (IsConversationActive)
            {
                // Only peeks: the index is computed but _CurrentLine is left unchanged, so this
                // returns the line Continue would move to if no action intervenes.
                var nextLine = AdvanceConversationLine();
                if (nextLine < CurrentConversation.Count)
                {
                    return CurrentConversation[nextLine];
                }
            }
            return null;
        }

        /// <summary>
        /// Continue playback if it is paused.
        /// </summary>
        public void Continue()
        {
            if (!IsConversationActive)
            {
                throw new InvalidOperationException("Cannot continue the story when no conversation is in progress.");
            }
            // Every action on the current line runs first; playback moves on only when none of
            // them paused, ended or replaced the conversation.
            if (PerformAllActions())
            {
                ContinueInternal();
            }
        }

        /// <summary>
        /// Accept user input on the current conversation line and continue playback.
        /// </summary>
        public void UserInput(string input)
        {
            if (!IsConversationActive)
            {
                throw new InvalidOperationException("Cannot accept user input when no conversation is in progress.");
            }
            // This path stores the answer and advances without running the line's other actions;
            // those run only through Continue.
            IList<ConversationActionDetails> inputActionDetails =
                CurrentConversationLine.Actions.Where(a => a.Action == ConversationAction.NumericInput || a.Action == ConversationAction.TextInput).ToList();

            if (!inputActionDetails.Any())
            {
                throw new InvalidOperationException("Cannot accept user input for the current conversation line.");
            }

            // Holds for unpacked data because StoryData.UnpackActions throws on a second input
            // action.
            Utils.Assert.Condition(() => inputActionDetails.Count == 1, "Only one user input valid per line.");

            var actionDetails = inputActionDetails[0];
            switch (actionDetails.Action)
            {
                case ConversationAction.NumericInput:
                case ConversationAction.TextInput:
                    var variableName = actionDetails.Operand;
                    // The operand names the variable, so a later $name in text shows the typed
                    // value; numeric input is stored as the raw string without any check.
                    DAO.variables[variableName] = input;
                    ContinueInternal();
                    break;
            }
        }

        /// <summary>
        /// Playback one of the responses specified.
        /// </summary>
        /// <param name="response">Index into the list of responses specified by OnConversationResponses.</param>
        public void PlayerResponse(int response)
        {
            if (!IsConversationActive)
            {
                throw new InvalidOperationException("Cannot accept a player response when no conversation is in progress.");
            }
            // The index counts only replies whose condition passes, matching the filtered list
            // that OnConversationResponses handed out.
            var responses = GetPlayerResponses().Where(R => R.Condition.Test()).ToList();
            if (responses.Count == 0)
            {
                throw new InvalidOperationException("Cannot accept a player response for the current conversation line.");
            }
            if (response < 0 || response >= responses.Count)
            {
                throw new ArgumentOutOfRangeException("response");
            }

            // Only moves the position onto the chosen reply; playback resumes on the next
            // Continue, which runs that reply's actions and skips the rest of the reply block.
            _CurrentLine = CurrentConversation.IndexOf(responses[response]);
        }

        /// <summary>
        /// Processes the master text for interpolation events.
        /// </summary>
        /// <param name="masterText">Master text.</param>
        public string FormatMasterText(string masterText)
        {
            // MasterText is the key into the string table, so the text is localised for the active
            // culture before variables are filled in.
            return ReplaceVariables(Story.StringTable[masterText]);
        }
        
        #region Initialization and tear-down
        protected void Awake()
        {
            // A false result returns before the story is loaded, so only the registered instance
            // reads the file and subscribes to scene events.
            if (!RegisterSingleton())
            {
                return;
            }

            // Kept across scene loads so that a line held back by a LoadLevel action can still be
            // played once the new scene arrives.
            DontDestroyOnLoad(gameObject);

            // Load and parse the story file.
            var storyTextAsset = (UnityEngine.TextAsset)UnityEngine.Resources.Load("Story");
            if (storyTextAsset != null) 
            {
                var csvInput = System.Text.Encoding.UTF8.GetString(storyTextAsset.bytes);
                // The file is decoded as UTF-8, split into rows by Csv.Parse and unpacked;
                // malformed story data throws here.
                Story = StoryData.Unpack(Csv.Parse(csvInput));
            }
            else
            {
                UnityEngine.Debug.LogError("Story file not found.");
                // An empty story keeps Story non-null, but every StartConversation call then fails
                // as not found.
                Story = new StoryData();
            }

            // Setup quest manager.
            Quests = GetComponent<QuestManager>();
            if (!Quests)
            {
                Quests = gameObject.AddComponent<QuestManager>();
            }

            // Counts are stored as strings so text can show them through $ActiveQuestCount and
            // $CompletedQuestCount.
            DAO.variables["$ActiveQuestCount"] = QuestManager.DAO.activeQuests.Count.ToString();
            DAO.variables["$CompletedQuestCount"] = QuestManager.DAO.completedQuests.Count.ToString();

            // Plays the line held back by a LoadLevel action once any scene finishes loading.
            UnityEngine.SceneManagement.SceneManager.sceneLoaded += (scene, mode) => SceneLoaded();
            // After each scene unload, handlers listed by GetNullTargets are removed from the four
            // events.
            SceneManager.sceneUnloaded += _ => CleanEvents();
        }
        #endregion

        #region Conversation progression
        /// <summary>
        /// Gets the active conversation.
        /// </summary>
        List<ConversationLine> CurrentConversation
        {
            get
            {
                // Throws before the first StartConversation, because LastConversationStarted is
                // still null; after a conversation ends it still names that conversation.
                return Story.Conversations[LastConversationStarted];
            }
        }

        /// <summary>
        /// Gets the active conversation line.
        /// </summary>
        ConversationLine CurrentConversationLine
        {
            get
            {
                return CurrentConversation[_CurrentLine];
            }
        }

        /// <summary>
        /// Gets the next valid line of the conversation.
        /// </summary>
        int AdvanceConversationLine()
        {
            // Skips the whole reply block that starts at the current line, or one line otherwise.
            // With replies at 4, 5 and 6, choosing 5 gives 5 + 2 = 7 and choosing 4 gives 4 + 3 =
            // 7.
            var nextLine = _CurrentLine + Math.Max(GetPlayerResponses().Count(), 1);
            // Lines whose condition fails are skipped; running past the end means the conversation
            // is over.
            while (nextLine < CurrentConversation.Count && !CurrentConversation[nextLine].Condition.Test())
            {
                ++nextLine;
            }
            return nextLine;
        }

        /// <summary>
        /// Continue playing the conversation.
        /// </summary>
        void ContinueInternal()
        {
            _CurrentLine = AdvanceConversationLine();
            if (_CurrentLine >= CurrentConversation.Count)
            {
                // Reached when no later line passes its condition.
                EndConversation();
            }
            else if (!_PendingSceneLoad)
            {
                // While a scene load is pending the index still advances, but SceneLoaded plays
                // the line instead.
                PlayLine();
            }
        }

        /// <summary>
        /// Ends the current conversation without performing any actions.
        /// </summary>
        void EndConversation()
        {
            // Clears a pending load so SceneLoaded will not play a line of an ended conversation.
            _PendingSceneLoad = false;
            _CurrentLine = -1;
            // Stored lower-cased for IsConversationDisplayed; the name counts as played even when
            // End, Trigger or StopConversation cut it short.
            DAO.displayedConversations.Add(LastConversationStarted.ToLowerInvariant());
            if (OnConversationEnd != null)
            {
                // While this flag is set, StartConversation calls from a handler are queued; the
                // queued one starts here after every handler has run.
                _InvokingEndCallbacks = true;
                OnConversationEnd();
                _InvokingEndCallbacks = false;

                if (!string.IsNullOrEmpty(_StartConversationAfterEndCallbacks))
                {
                    // Cleared first, so a queued conversation that ends during its start is not
                    // started again by its own end.
                    var queued = _StartConversationAfterEndCallbacks;
                    _StartConversationAfterEndCallbacks = null;
                    StartConversation(queued);
                }
            }
        }

        /// <summary>
        /// Raises a conversation event to handle the current conversation line.
        /// </summary>
        void PlayLine()
        {
            var playerResponses = GetPlayerResponses();
            if (playerResponses.Any())
            {
                if (OnConversationResponses != null)
                {
                    // Handlers get a lazy sequence, so conditions are tested when they enumerate
                    // it; with no handler attached, playback waits with nothing shown.
                    OnConversationResponses(playerResponses.Where(R => R.Condition.Test()));
                }
            }
            else if (string.IsNullOrEmpty(CurrentConversationLine.MasterText) && !CurrentConversationLine.RequiresUserInput)
            {
                // A line with no text and no input is silent: its actions run and playback moves
                // on without raising any event, by recursing through ContinueInternal.
                Continue();
            }
            else if (OnConversationLine != null)
            {
                // Lines with text or an input action wait here for the UI to call Continue or
                // UserInput.
                OnConversationLine(CurrentConversationLine);
            }
        }

        /// <summary>
        /// Performs the actions associated with the current line, aborting if one of them
        /// requires a pause in playback.
        /// </summary>
        bool PerformAllActions()
        {
            // Note that we return true if we have an (unknown) action to perform.
            var continuePlayback = true;

            foreach (var actionDetails in CurrentConversationLine.Actions)
            {
                // PerformAction is called before the &&, so every action on the line runs even
                // after one returns false, and the result is false if any did; for example, a line
                // with Set and End runs both and returns false.
                continuePlayback = PerformAction(actionDetails) && continuePlayback;
            }
            return continuePlayback;
        }

        bool PerformAction(ConversationActionDetails actionDetails)
        {
            switch (actionDetails.Action)
            {
            // Returning false stops Continue from advancing the newly started conversation, whose
            // first line has already been played.
            case ConversationAction.Trigger:
                var nextConversation = actionDetails.Operand;
                // Ending first clears _CurrentLine; without this, StartConversation would refuse
                // because a conversation is still active.
                EndConversation();
                StartConversation(nextConversation);
                return false;
            case ConversationAction.End:
                EndConversation();
                return false;
            case ConversationAction.NumericInput:
            case ConversationAction.TextInput:
                // Break and wait for user input.
                return false;

            case ConversationAction.LoadLevel:
                LoadingScreen.Instance.Show(actionDetails.Operand, string.Empty);
                // Returns true so the index advances, but ContinueInternal holds back playing the
                // next line until SceneLoaded.
                _PendingSceneLoad = true;
                return true;

            case ConversationAction.ActivateMission:
                MissionManager.Instance.ActivateMission(actionDetails.Operand);
                return true;

            case ConversationAction.CompleteMission:
                MissionManager.Instance.CompleteMission(actionDetails.Operand);
                return true;

            case ConversationAction.Set:
                // The operand splits at its first space, so '$Weather light rain' sets $Weather to
                // 'light rain'; a bare name is set to an empty string.
                int spaceIndex = actionDetails.Operand.IndexOf(' ');
                if (spaceIndex != -1)
                {
                    var name = actionDetails.Operand.Substring(0, spaceIndex);
                    var value = actionDetails.Operand.Substring(spaceIndex + 1);
                    DAO.variables[name] = value;
                }
                else
                {
                    DAO.variables[actionDetails.Operand] = string.Empty;
                }
                return true;

            case ConversationAction.Give:
                // The operand must name an ItemType; the pickup is announced at the player's
                // position, or at the origin when there is no player.
                var itemToGive = GenericUtils.ParseEnum<ItemType>(actionDetails.Operand, true);
                Inventory.Add(itemToGive);
                Messenger<UnityEngine.Vector3, ItemType>.Invoke("OnItemFound", Singleton<CharacterLookup>.Instance.Player ? Singleton<CharacterLookup>.Instance.Player.transform.position : UnityEngine.Vector3.zero, itemToGive);
                return true;

            case ConversationAction.EmotionalCheckIn:
                EmotionalCheckIn.Instance.Show();
                return true;

            case ConversationAction.TriggerQuest:
                Quests.TriggerQuest();
                return true;

            case ConversationAction.AcceptQuest:
                // The conversation is closed before the quest is accepted, and false keeps
                // Continue from advancing it.
                EndConversation();
                Quests.AcceptQuest();
                return false;

            case ConversationAction.UnlockStory:
                DAO.unlockedStories.Add(actionDetails.Operand);
                // Falls out of the switch to the common return true, so playback continues.
                break;

            default:
                // No action.
                return true;
            }
            return true;
        }
        
        /// <summary>
        /// Gets the explicit player response lines that follow the current line.
        /// </summary>
        IEnumerable<ConversationLine> GetPlayerResponses()
        {
            // With no conversation there is no line to read, so an empty sequence is returned.
            if (_CurrentLine == -1)
            {
                // No conversation.
                return new ConversationLine[0];
            }
            // Replies are the current line and the player lines right after it; a current line
            // that is not a player line gives none.
            return CurrentConversation.Skip(_CurrentLine).TakeWhile(R => R.IsPlayer);
        }
        #endregion

        #region Text variable interpolation
        /// <summary>
        /// Replaces dollar variables with their value, if any.
        /// </summary>
        static string ReplaceVariables(string text)
        {
            // Scan text for replacements made in the format $variableName
            for (var firstIndex = FindNextVariable(text); firstIndex != -1; firstIndex = FindNextVariable(text, firstIndex))
            {
                // Scan for the end of the variable, including the dollar sign.
                var nextIndex = firstIndex + 1;
                // The name runs over letters and digits after the $, so in '$Gold.' it stops at
                // the dot.
                while (nextIndex < text.Length && char.IsLetterOrDigit(text, nextIndex))
                {
                    ++nextIndex;
                }

                // A lone $, or one followed by punctuation or a space, is left in the text as it
                // is.
                if (nextIndex - firstIndex > 1)
                {
                    // Found a non-empty name.
                    var beforeText = text.Substring(0, firstIndex);
                    // The lookup key includes the dollar sign, for example '$Gold'.
                    var variableName = text.Substring(firstIndex, nextIndex - firstIndex);
                    string variableValue;
                    if (!DAO.variables.TryGetValue(variableName, out variableValue))
                    {
                        UnityEngine.Debug.LogError("Missing story variable '" + variableName + "' in '" + text + "'.");
                        // A missing variable is logged and replaced by nothing.
                        variableValue = string.Empty;
                    }

                    // 'You have $Gold coins' with $Gold set to 5 becomes 'You have 5 coins';
                    // scanning then resumes one character after where the name started, in the new
                    // text.
                    var afterText = nextIndex == text.Length ? string.Empty : text.Substring(nextIndex);
                    text = beforeText + variableValue + afterText;
                }
            }
            return text;
        }

        /// <summary>
        /// Searches for the next variable in the sequence that follows <paramref name="previousIndex"/>.
        /// </summary>
        static int FindNextVariable(string text, int previousIndex = -1)
        {
            // Stops when the previous $ was the last character, so IndexOf never starts past the
            // end of the text.
            if (previousIndex < text.Length - 1)
            {
                return text.IndexOf('$', previousIndex + 1);
            }
            return -1;
        }
        #endregion

        #region Scene (de)initialisation
        void SceneLoaded()
        {
            // Only a line held back by LoadLevel is played; other scene loads do nothing here.
            if (_PendingSceneLoad)
            {
                _PendingSceneLoad = false;
                PlayLine();
            }
        }

        void CleanEvents()
        {
            foreach (var target in OnConversationStart.GetNullTargets())
            {
                OnConversationStart -= target;
            }
            foreach (var target in OnConversationLine.GetNullTargets())
            {
                OnConversationLine -= target;
            }
            foreach (var target in OnConversationResponses.GetNullTargets())
            {
                OnConversationResponses -= target;
            }
            foreach (var target in OnConversationEnd.GetNullTargets())
            {
                OnConversationEnd -= target;
            }
        }
        #endregion

        #region Conversation state
        /// <summary>
        /// -1 means no conversation is playing; otherwise this indexes CurrentConversation.
        /// </summary>
        int _CurrentLine = -1;

        /// <summary>
        /// Set by LoadLevel and cleared by SceneLoaded or EndConversation.
        /// </summary>
        bool _PendingSceneLoad;

        // True if end callbacks are currently being invoked.
        bool _InvokingEndCallbacks;

        // User wants to start a conversation while invoking end callbacks,
        // so start it after we've finished invoking.
        string _StartConversationAfterEndCallbacks;
        #endregion
    }
}
