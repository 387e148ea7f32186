// Rules of StoryData: headings, conversation ids, rows and actions of the story spreadsheet.
using System;
using System.Globalization;
using System.Linq;
using EvnoVia;
using Xunit;

namespace Tests
{
    public class StoryDataTests : World
    {
        /// <summary>
        /// Parses the CSV text, then builds the story from its rows.
        /// </summary>
        static StoryData Unpack(string csv) { return StoryData.Unpack(Csv.Parse(csv)); }

        /// <summary>
        /// The expected heading: four fixed columns, then one column per culture.
        /// </summary>
        const string Heading = "Conversation,Character,Condition,Action,en-US,fr-FR\n";

        [Fact]
        public void HeadingsGiveCulturesAndTheSystemLanguageIsActive()
        {
            // The cultures are saved so the finally block can restore them after this test changes
            // them.
            var culture = CultureInfo.CurrentCulture;
            var ui = CultureInfo.CurrentUICulture;
            try
            {
                CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = new CultureInfo("fr-FR");
                // A wrong heading ("Who") is only logged as an error, and unpacking goes on.
                var story = Unpack("Conversation,Who,Condition,Action,en-US,fr-FR\nA,Guide,,,Hello,Bonjour\n");
                Assert.Contains("Error: Expected 'Character' column but got 'Who' instead.", Out);
                Assert.Equal(new[] { "en-US", "fr-FR" }, story.StringTable.SupportedCultures.Select(c => c.Name));
                Assert.Equal("Bonjour", story.StringTable["Hello"]);
                // With the UI culture still fr-FR but CurrentCulture set to the unsupported sw-KE,
                // the text falls back to the en-US master. The active language therefore follows
                // CurrentCulture.
                CultureInfo.CurrentCulture = new CultureInfo("sw-KE");
                Assert.Equal("Hello", Unpack(Heading + "A,Guide,,,Hello,Bonjour\n").StringTable["Hello"]);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
                CultureInfo.CurrentUICulture = ui;
            }
        }

        [Fact]
        public void RowsFillConversationsAndDuplicateIdsAreDropped()
        {
            // Rows without an id continue the current conversation and reuse its character. "b" is
            // kept in B. The repeated "A" row is dropped, and the blank-id row after it lands in B
            // as Player:Hello.
            var story = Unpack(Heading +
                "A,Guide,,,Hello,Bonjour\n,,,,How are you?,Ca va?\n\n" +
                "B,Player,,,Fine,Bien\nb,,,,Good,Bon\nA,Guide,,,Again,Encore\n,,,,Hello,Salut\n");
            Assert.Equal(new[] { "A", "B" }, story.Conversations.Keys);
            Assert.Equal(new[] { "Guide:Hello", "Guide:How are you?" }, story.Conversations["A"].Select(l => l.Character + ":" + l.MasterText));
            Assert.Equal(new[] { "Player:Fine", "Player:Good", "Player:Hello" }, story.Conversations["B"].Select(l => l.Character + ":" + l.MasterText));
            Assert.Contains("Error: Duplicate conversation id 'A'.", Out);
            // "Hello" keeps its first translation, Bonjour, not the later Salut; the dropped row's
            // "Again" never enters the table.
            Assert.Equal(new[] { "Hello", "Bonjour" }, story.StringTable.Text["Hello"]);
            Assert.False(story.StringTable.Text.ContainsKey("Again"));
        }

        [Fact]
        public void ActionsSplitAtCommasAndFirstSpace()
        {
            // The quoted action cell splits at commas. Each action splits at its first space, so
            // an operand keeps its later spaces.
            var line = Unpack(Heading + "A,Guide,,\"Set $Mood very happy,Give net\",Hi,Salut\n").Conversations["A"][0];
            Assert.Equal(new[] { "Set:$Mood very happy", "Give:net" }, line.Actions.Select(a => a.Action + ":" + a.Operand));
            // An empty action cell still yields one action, None.
            var plain = Unpack(Heading + "A,Guide,,,Hi,Salut\n").Conversations["A"][0];
            Assert.Equal(ConversationAction.None, plain.Actions.Single().Action);
        }

        [Fact]
        public void TwoInputActionsOnALineAreRefused()
        {
            // A second input action on the same line throws while unpacking.
            Assert.Throws<InvalidOperationException>(() => Unpack(Heading + "A,Guide,,\"TextInput $name,NumericInput $age\",Hi,Salut\n"));
        }

        [Fact]
        public void MismatchedParenthesesAreRefused()
        {
            // Unbalanced parentheses in the Condition column throw ArgumentException while
            // unpacking.
            Assert.Throws<ArgumentException>(() => Unpack(Heading + "A,Guide,Not(HasItem(Net),,Hi,Salut\n"));
        }
    }
}
