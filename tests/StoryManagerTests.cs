// Rules of StoryManager: responses, input, Trigger/End, queued starts and $variable interpolation.
using System;
using System.Collections.Generic;
using System.Linq;
using EvnoVia;
using Xunit;

namespace Tests
{
    public class StoryManagerTests : World
    {
        /// <summary>
        /// Ask offers three Player replies, with the middle one needing a Net. Name sets $x and
        /// asks for text. One triggers Two. Two's empty line sets $done and ends before "Never".
        /// Quiet has only an action.
        /// </summary>
        const string Rows =
            "Ask,Guide,,,Pick one\n,Player,,Set $pick red,Red\n,Player,HasItem(Net),Set $pick net,Net\n" +
            ",Player,,Set $pick blue,Blue\n,Guide,,,You picked $pick.\n" +
            "Name,Guide,,\"Set $x 1,TextInput $name\",What is your name?\n,Guide,,,Hello $name\n" +
            "One,Guide,,Trigger Two,Go to two\nTwo,Guide,,,In two\n,Guide,,\"Set $done 1,End\",\n,Guide,,,Never\n" +
            "Bye,Guide,,,Bye\nQuiet,Guide,,Set $q 1,\n";

        /// <summary>
        /// Collects in order each formatted line, each reply set joined by "|", and "end" for each
        /// finished conversation.
        /// </summary>
        readonly List<string> Shown = new List<string>();
        StoryManager Manager;

        /// <summary>
        /// Builds the manager over Rows and subscribes the three handlers.
        /// </summary>
        void Play()
        {
            Manager = Story(Rows);
            Manager.OnConversationLine += l => Shown.Add(Manager.FormatMasterText(l.MasterText));
            Manager.OnConversationResponses += r => Shown.Add(string.Join("|", r.Select(l => l.MasterText)));
            Manager.OnConversationEnd += () => Shown.Add("end");
        }

        [Fact]
        public void ResponsesOfferPassingRepliesAndSkipTheBlock()
        {
            Play();
            Manager.StartConversation("Ask");
            // Without a Net the replies are Red|Blue, so index 1 picks Blue and sets $pick to
            // "blue".
            Manager.Continue();
            Manager.PlayerResponse(1);
            Manager.Continue();
            Manager.Continue();
            Assert.Equal(new[] { "Pick one", "Red|Blue", "You picked blue.", "end" }, Shown);
            // The displayed check ignores case. Continue after the end throws.
            Assert.True(Manager.IsConversationDisplayed("ASK"));
            Assert.Throws<InvalidOperationException>(() => Manager.Continue());
        }

        [Fact]
        public void InputLinesWaitForInputAndStoreIt()
        {
            Play();
            Manager.StartConversation("Name");
            // The input line waits: Continue leaves it current.
            Assert.True(Manager.GetCurrentLine().RequiresUserInput);
            Manager.Continue();
            Assert.Equal("What is your name?", Manager.GetCurrentLine().MasterText);
            // UserInput stores $name and moves on. Hello Ann is then current, so a second input
            // throws.
            Manager.UserInput("Ann");
            Assert.Equal(new[] { "What is your name?", "Hello Ann" }, Shown);
            Assert.Equal("Ann", Session.Story.variables["$name"]);
            Assert.Throws<InvalidOperationException>(() => Manager.UserInput("Bob"));
        }

        [Fact]
        public void TriggerSwitchesAndEndStopsAfterTheLinesActions()
        {
            Play();
            Manager.StartConversation("One");
            // Trigger ends One ("end") and starts Two. The next Continue runs the empty line's
            // actions, setting $done before End, so "Never" is never shown.
            Manager.Continue();
            Manager.Continue();
            Assert.Equal(new[] { "Go to two", "end", "In two", "end" }, Shown);
            Assert.Equal("1", Session.Story.variables["$done"]);
            Assert.False(Manager.IsConversationActive);
            Assert.True(Manager.IsConversationDisplayed("one"));
        }

        [Fact]
        public void StartsDuringEndCallbacksAreQueuedAndTheLastWins()
        {
            Play();
            var quietStarts = 0;
            // Asserting inside the handler fails the test if Quiet starts more than once.
            Manager.OnConversationStart += c => { if (Manager.LastConversationStarted == "Quiet") Assert.Equal(1, ++quietStarts); };
            Action queue = null;
            // The handler removes itself and then starts Quiet from inside the end callbacks,
            // where the start is queued.
            queue = () => { Manager.OnConversationEnd -= queue; Manager.StartConversation("Quiet"); };
            Manager.OnConversationEnd += queue;
            Manager.StartConversation("Bye");
            Manager.Continue();
            Assert.Equal(1, quietStarts);
            Shown.Clear();
            // Starting One and then Ask in the same callback logs an error, yet Ask is what starts
            // ("Pick one"), so the last request wins.
            queue = () => { Manager.OnConversationEnd -= queue; Manager.StartConversation("One"); Manager.StartConversation("Ask"); };
            Manager.OnConversationEnd += queue;
            Manager.StartConversation("Bye");
            Manager.Continue();
            Assert.Contains("Error: Tried to start conversation 'Ask' while invoking end callbacks but 'One' was already queued.", Out);
            Assert.Equal(new[] { "Bye", "end", "Pick one" }, Shown);
            // Starting while Ask is active only logs an error.
            Manager.StartConversation("Bye");
            Assert.Contains("Error: Tried to start conversation 'Bye' while 'Ask' was active.", Out);
        }

        [Fact]
        public void VariablesAreFilledAfterLocalisation()
        {
            Play();
            Session.Story.variables["$name"] = "Ann";
            Session.Story.variables["$Gold"] = "5";
            // Known variables are filled in; "$ 3" and a trailing "$" stay as written.
            Assert.Equal("Ann has 5. $ 3, 4$", Manager.FormatMasterText("$name has $Gold. $ 3, 4$"));
            // A missing variable becomes empty and is logged.
            Assert.Equal("Hi !", Manager.FormatMasterText("Hi $Nope!"));
            Assert.Contains("Error: Missing story variable '$Nope' in 'Hi $Nope!'.", Out);
        }
    }
}
