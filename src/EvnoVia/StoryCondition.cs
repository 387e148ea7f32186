/*
 * The condition of a conversation line, parsed from the story's Condition column. A blank cell is
 * always true; Not(c), And(c, ...) and Or(c, ...) nest; Kind(operand) and bare Kind names read the
 * player session; `$variable op value` compares a story variable, as numbers when both sides are
 * numbers. Kinds are matched to StoryConditionType ignoring case, and an unknown one throws.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace EvnoVia
{
    public class StoryCondition
    {
        /// <summary>
        /// The two-character operators come first because ParseComparison takes the first one that
        /// the text starts with: for `$x &lt;= 3` this gives "&lt;=" and not "&lt;", which would
        /// leave "= 3" as the value.
        /// </summary>
        static readonly string[] Operators = { "==", "!=", "<=", ">=", "<", ">" };

        /// <summary>
        /// _Type decides which other fields Test reads: _Operand for most kinds, _Item for HasItem,
        /// _Number for XpLevel and Random, _Operator and _Value for Comparison, and _Children for
        /// Not, And and Or.
        /// </summary>
        StoryConditionType _Type;
        string _Operand = string.Empty;
        string _Operator;
        string _Value;
        float _Number;
        ItemType _Item;
        readonly List<StoryCondition> _Children = new List<StoryCondition>();

        #region Parsing
        public static StoryCondition Parse(string text)
        {
            var condition = new StoryCondition();
            text = text.Trim();
            if (text.Length == 0)
            {
                condition._Type = StoryConditionType.None;
            }
            else if (text[0] == '$')
            {
                ParseComparison(text, condition);
            }
            else
            {
                // The kind is the text before the first '(' and its arguments lie between that '('
                // and the last ')'. For example, `And(HasItem(Key), Not(Displayed(Intro)))` gives
                // an And with two children. An opening parenthesis with no closing one makes the
                // Substring length negative, so Parse throws.
                var open = text.IndexOf('(');
                var close = text.LastIndexOf(')');
                condition._Type = GenericUtils.ParseEnum<StoryConditionType>(open == -1 ? text : text.Substring(0, open).Trim(), true);
                // With no parentheses the argument list is empty, so a bare kind name gets an
                // empty operand. For instance, a bare `HasStory` tests for any unlocked story.
                var arguments = open == -1 ? new List<string>() : SplitArguments(text.Substring(open + 1, close - open - 1));
                switch (condition._Type)
                {
                case StoryConditionType.Not:
                case StoryConditionType.And:
                case StoryConditionType.Or:
                    // Each argument is parsed on its own. Empty parentheses still give one blank
                    // argument, which parses as None and tests true, so `Not()` is false and
                    // `And()` and `Or()` are true.
                    condition._Children.AddRange(arguments.Select(Parse));
                    break;
                default:
                    // Other kinds keep only the first argument, and any further ones are dropped.
                    condition._Operand = arguments.FirstOrDefault() ?? string.Empty;
                    break;
                }
                // Operands are read here, so a malformed one fails while the story is loaded.
                switch (condition._Type)
                {
                case StoryConditionType.HasItem:
                    condition._Item = GenericUtils.ParseEnum<ItemType>(condition._Operand, true);
                    break;
                case StoryConditionType.XpLevel:
                case StoryConditionType.Random:
                    // The invariant culture reads "0.25" the same way on every device.
                    // Random(0.25) is then true when UnityEngine.Random.value is below 0.25, about
                    // one test in four.
                    condition._Number = float.Parse(condition._Operand, CultureInfo.InvariantCulture);
                    break;
                }
            }
            return condition;
        }

        /// <summary>
        /// For example, `$Gold &gt;= 10` gives operand "$Gold" (the $ is kept, as in the variable
        /// keys), operator "&gt;=" and value "10". A name with an underscore ends at the
        /// underscore, so the rest matches no operator and the parse throws.
        /// </summary>
        static void ParseComparison(string text, StoryCondition condition)
        {
            // The name runs over letters and digits, as StoryManager reads $variables in text.
            var end = 1;
            while (end < text.Length && char.IsLetterOrDigit(text, end))
            {
                ++end;
            }
            var rest = text.Substring(end).TrimStart();
            var op = Operators.FirstOrDefault(O => rest.StartsWith(O, StringComparison.Ordinal));
            if (op == null)
            {
                throw new ArgumentException("Missing comparison operator in story condition '" + text + "'.", "text");
            }
            condition._Type = StoryConditionType.Comparison;
            condition._Operand = text.Substring(0, end);
            condition._Operator = op;
            // If nothing follows the operator, the value is empty, so `$x ==` is true only when $x
            // is missing or empty.
            condition._Value = rest.Substring(op.Length).Trim();
        }

        /// <summary>
        /// Splits at the commas that are not inside parentheses.
        /// </summary>
        static List<string> SplitArguments(string text)
        {
            var output = new List<string>();
            // depth counts the open parentheses, so `A(b, c), D` splits into "A(b, c)" and "D".
            var depth = 0;
            var start = 0;
            for (var i = 0; i < text.Length; ++i)
            {
                if (text[i] == '(') ++depth;
                else if (text[i] == ')') --depth;
                else if (text[i] == ',' && depth == 0)
                {
                    output.Add(text.Substring(start, i - start).Trim());
                    start = i + 1;
                }
            }
            // The last piece is added after the loop, so empty input gives one empty string rather
            // than an empty list.
            output.Add(text.Substring(start).Trim());
            return output;
        }
        #endregion

        #region Testing
        /// <summary>
        /// The condition is evaluated again against the live session and story variables on every
        /// call, and nothing is cached. Random therefore draws a new number on each call.
        /// </summary>
        public bool Test()
        {
            var session = ApplicationManager.Instance.PlayerSessionDAO;
            switch (_Type)
            {
            case StoryConditionType.Not:
                return !_Children[0].Test();
            case StoryConditionType.And:
                // A bare `And` with no parentheses has no children, so it is true, while a bare
                // `Or` is false.
                return _Children.All(C => C.Test());
            case StoryConditionType.Or:
                return _Children.Any(C => C.Test());
            case StoryConditionType.Displayed:
                return StoryManager.Instance.IsConversationDisplayed(_Operand);
            case StoryConditionType.HasItem:
                return session.Story.inventory.Contains(_Item);
            case StoryConditionType.LocationDiscovered:
                return session.Map.discoveredPins.Contains(_Operand);
            case StoryConditionType.MissionActive:
                var phase = MissionManager.GetMissionPhase(_Operand);
                // Every phase other than NotStarted and Completed counts as active.
                return phase != MissionPhase.NotStarted && phase != MissionPhase.Completed;
            case StoryConditionType.MissionComplete:
                return MissionManager.GetMissionPhase(_Operand) == MissionPhase.Completed;
            case StoryConditionType.ActiveQuests:
                return session.Quest.activeQuests.Count > 0;
            case StoryConditionType.AllQuestsComplete:
                // The quests are all complete only when none is active and nextQuest has reached
                // the end of the current path's list, which is the list TriggerQuest offers from.
                return session.Quest.activeQuests.Count == 0 &&
                    session.Quest.nextQuest >= QuestManager.GetQuestList(StoryManager.Instance.Quests.CurrentQuestPath).Count;
            case StoryConditionType.XpLevel:
                // XpLevel(3) is true from level 3 upward.
                return session.Player.level >= _Number;
            case StoryConditionType.Random:
                return UnityEngine.Random.value < _Number;
            case StoryConditionType.HasStory:
                return string.IsNullOrEmpty(_Operand) ? session.Story.unlockedStories.Count > 0 : session.Story.unlockedStories.Contains(_Operand);
            case StoryConditionType.HasSosCrystal:
                return session.Pool.SosCrystalPlaced;
            case StoryConditionType.Comparison:
                return Compare();
            // None, and any kind not listed above, tests true.
            default:
                return true;
            }
        }

        bool Compare()
        {
            // A missing variable compares as empty text.
            string actual;
            if (!StoryManager.DAO.variables.TryGetValue(_Operand, out actual))
            {
                actual = string.Empty;
            }
            double left, right;
            // The sides are compared as numbers only when both parse. For example, "10" against
            // "9" gives 10 > 9, whereas as ordinal text "10" sorts before "9". If either side is
            // not a number, the whole comparison is ordinal text.
            var result = double.TryParse(actual, NumberStyles.Float, CultureInfo.InvariantCulture, out left) &&
                double.TryParse(_Value, NumberStyles.Float, CultureInfo.InvariantCulture, out right)
                ? left.CompareTo(right)
                : string.CompareOrdinal(actual, _Value);
            switch (_Operator)
            {
            case "==": return result == 0;
            case "!=": return result != 0;
            case "<": return result < 0;
            case ">": return result > 0;
            case "<=": return result <= 0;
            // ">=" lands here, since ParseComparison stores only the listed operators.
            default: return result >= 0;
            }
        }
        #endregion
    }
}
