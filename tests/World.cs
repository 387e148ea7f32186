// Shared base of the tests: a destroyed world, a fresh data folder and captured printing per test.
using System;
using System.IO;
using EvnoVia;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public abstract class World : IDisposable
    {
        protected readonly string Data = Path.Combine(Path.GetTempPath(), "evnovia-tests", Guid.NewGuid().ToString("N"));
        readonly StringWriter _Out = new StringWriter();
        readonly TextWriter _Old = Console.Out;

        protected World()
        {
            Directory.CreateDirectory(Data);
            Environment.SetEnvironmentVariable("EVNOVIA_DATA_PATH", Data);
            Console.SetOut(_Out);
            EngineHost.DestroyAll();
            EngineHost.ScreenSize(1280, 720);
            // A static of the scripts that a fresh process would start with.
            PlayerMovementController.movementMode = PlayerMovementController.MovementMode.Hold;
        }

        public void Dispose()
        {
            EngineHost.DestroyAll();
            Console.SetOut(_Old);
            try { Directory.Delete(Data, true); } catch (IOException) { }
        }

        /// <summary>Everything printed since the test began.</summary>
        protected string Out { get { return _Out.ToString(); } }

        protected static PlayerSessionDAO Session { get { return ApplicationManager.Instance.PlayerSessionDAO; } }

        /// <summary>An application manager and a story manager playing the given story rows.</summary>
        protected static StoryManager Story(string rows)
        {
            EngineHost.RegisterPrefab("Story", new TextAsset("Conversation,Character,Condition,Action,en-US\n" + rows));
            Example.Kit.Add<ApplicationManager>("App", null);
            return Example.Kit.Add<StoryManager>("Story", null);
        }

        /// <summary>Runs host commands and returns what they printed; a command that threw or found nothing to act on
        /// fails the test.</summary>
        protected string Run(params string[] lines)
        {
            var mark = _Out.GetStringBuilder().Length;
            foreach (var line in lines)
                Example.Host.Execute(line);
            var printed = _Out.ToString().Substring(mark);
            Assert.DoesNotContain("Exception", printed);
            Assert.DoesNotContain("Error: no active", printed);
            return printed;
        }

        /// <summary>Starts the program (again) and returns what it printed.</summary>
        protected string Launch()
        {
            var mark = _Out.GetStringBuilder().Length;
            Example.Host.Start();
            return _Out.ToString().Substring(mark);
        }

        /// <summary>Launches and enters the island through the intro, the guide's intro done and the player Ann
        /// (and what setup adds to the session first).</summary>
        protected void Island(Action setup = null)
        {
            Launch();
            Session.Story.isIntroComplete = true;
            Session.Story.variables["$name"] = "Ann";
            if (setup != null)
                setup();
            Run("touch 640 360", "wait 3");
            Assert.Equal("island", EngineHost.ActiveSceneName);
        }

        /// <summary>The screen's lines.</summary>
        protected string[] Screen() { return Run("screen").Split('\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries); }

        /// <summary>Clicks Continue while the conversation panel offers it.</summary>
        protected void Finish()
        {
            for (var i = 0; i < 10 && Array.IndexOf(Screen(), "Button Continue: Continue") >= 0; i++)
                Run("click Continue");
        }

        protected void Shows(string line) { Assert.Contains(line, Screen()); }
        protected void Hides(string line) { Assert.DoesNotContain(line, Screen()); }
    }
}
