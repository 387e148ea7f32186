/*
 * One row of a conversation: who speaks, the condition that lets the line play, its actions and
 * the master text, which is also the line's key in the story's string table. Lines spoken by
 * "Player" are the replies offered to the player.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace EvnoVia
{
    public class ConversationLine
    {
        const string PlayerCharacter = "Player";

        public ConversationLine(string character, StoryCondition condition, IList<ConversationActionDetails> actions, string masterText)
        {
            Character = character;
            Condition = condition;
            Actions = actions;
            MasterText = masterText;
        }

        public string Character { get; private set; }
        public StoryCondition Condition { get; private set; }
        public IList<ConversationActionDetails> Actions { get; private set; }
        public string MasterText { get; private set; }

        public bool IsPlayer
        {
            get { return string.Equals(Character, PlayerCharacter, StringComparison.OrdinalIgnoreCase); }
        }

        public bool RequiresUserInput
        {
            get { return Actions.Any(A => ConversationActionDetails.IsInputAction(A.Action)); }
        }
    }
}
