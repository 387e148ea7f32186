/*
 * One action of a conversation line: the action and the text after its first space, as
 * StoryData.UnpackActions reads them from the story's Action column.
 */
namespace EvnoVia
{
    public class ConversationActionDetails
    {
        public ConversationActionDetails(ConversationAction action, string operand)
        {
            Action = action;
            Operand = operand;
        }

        public ConversationAction Action { get; private set; }
        public string Operand { get; private set; }

        /// <summary>
        /// Input actions wait for StoryManager.UserInput, which stores the answer in the variable
        /// named by the operand.
        /// </summary>
        public static bool IsInputAction(ConversationAction action)
        {
            return action == ConversationAction.NumericInput || action == ConversationAction.TextInput;
        }
    }
}
