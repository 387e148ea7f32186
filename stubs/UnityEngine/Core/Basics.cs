// Stand-in for the Unity engine (core): Time (stepped by EngineHost), Debug (prints to Console.Out), Random,
// Application (persistentDataPath, systemLanguage, OpenURL), UnityException.
using System;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public class UnityException : Exception { public UnityException(string message) : base(message) { } }

	public static class Time
	{
		internal static float s_Time, s_UnscaledTime, s_DeltaTime, s_UnscaledDeltaTime, s_FixedTime, s_FixedDeltaTime = 0.02f, s_TimeScale = 1f;
		internal static int s_FrameCount;
		internal static bool s_InFixedStep;

		public static float time { get { return s_InFixedStep ? s_FixedTime : s_Time; } }
		public static float deltaTime { get { return s_InFixedStep ? s_FixedDeltaTime : s_DeltaTime; } }
		public static float unscaledDeltaTime { get { return s_UnscaledDeltaTime; } }
		public static float fixedDeltaTime { get { return s_FixedDeltaTime; } set { s_FixedDeltaTime = value; } }
		public static float timeScale { get { return s_TimeScale; } set { s_TimeScale = Math.Max(0f, value); } }
		public static int frameCount { get { return s_FrameCount; } }

		internal static void BeginFrame(float frame)
		{
			s_FrameCount++;
			s_UnscaledDeltaTime = frame; s_UnscaledTime += frame;
			s_DeltaTime = frame * s_TimeScale; s_Time += s_DeltaTime;
		}
		internal static bool NextFixedStep()
		{
			// Unity caps a frame's fixed steps and its deltaTime with Time.maximumDeltaTime, but
			// nothing caps them here, so a long frame runs every fixed step it owes.
			if (s_FixedDeltaTime <= 0f || s_FixedTime + s_FixedDeltaTime > s_Time + 1e-5f) return false;
			s_FixedTime += s_FixedDeltaTime;
			return true;
		}
		internal static void Reset()
		{
			s_Time = s_UnscaledTime = s_DeltaTime = s_UnscaledDeltaTime = s_FixedTime = 0f;
			s_FixedDeltaTime = 0.02f; s_TimeScale = 1f; s_FrameCount = 0;
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Console.Out.WriteLine(message == null ? "Null" : message.ToString()); }
		public static void LogWarning(object message) { Console.Out.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.Out.WriteLine("Error: " + message); }
		public static void LogException(Exception exception) { Console.Out.WriteLine("Error: " + exception); }
		// Nothing is drawn here.
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f, bool depthTest = true) { }
	}

	public static class Random
	{
		static System.Random s_Random = new System.Random();
		/// <summary>
		/// System.Random.NextDouble never reaches 1, so value and the float Range never return
		/// their upper end, while in Unity both ends are inclusive.
		/// </summary>
		public static float value { get { return (float)s_Random.NextDouble(); } }
		public static float Range(float min, float max) { return min + (max - min) * value; }
		public static int Range(int min, int max) { return max <= min ? min : s_Random.Next(min, max); }
	}

	// The languages that StringTable can match to a culture here; any other is Unknown.
	public enum SystemLanguage { English, French, German, Spanish, Unknown }

	public static class Application
	{
		// The folder named by EVNOVIA_DATA_PATH (read on each access), else one under the temp folder; created.
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("EVNOVIA_DATA_PATH");
				if (string.IsNullOrEmpty(path)) path = Path.Combine(Path.GetTempPath(), "EvnoVia");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		// The machine's culture's language (the invariant culture is English-based).
		public static SystemLanguage systemLanguage
		{
			get
			{
				CultureInfo c = CultureInfo.CurrentCulture;
				if (c.Name.Length == 0) return SystemLanguage.English;
				SystemLanguage lang;
				return Enum.TryParse(new CultureInfo(c.TwoLetterISOLanguageName).EnglishName, out lang) ? lang : SystemLanguage.Unknown;
			}
		}

		/// <summary>
		/// Unlike Unity, no URL is opened; the address is only printed.
		/// </summary>
		public static void OpenURL(string url) { Console.Out.WriteLine("OpenURL: " + url); }
	}
}
