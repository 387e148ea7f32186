// Stand-in for the Unity engine (core): Resources (prefabs the host registered; text assets read from
// Resources/<path>.json|.csv|.txt|.bytes beside the assembly), TextAsset, PlayerPrefs (a JSON file in
// persistentDataPath).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] m_Bytes;
		public TextAsset() : this(string.Empty) { }
		public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text); }
		internal TextAsset(byte[] bytes) { m_Bytes = bytes; }
		public byte[] bytes { get { return m_Bytes; } }
		public string text
		{
			get { using (var r = new StreamReader(new MemoryStream(m_Bytes), Encoding.UTF8, true)) return r.ReadToEnd(); }
		}
		public override string ToString() { return text; }
	}

	public static class Resources
	{
		static readonly string[] s_Extensions = { ".json", ".csv", ".txt", ".bytes" };

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type type)
		{
			Object registered;
			if (EngineHost.s_Prefabs.TryGetValue(path, out registered) && registered)
			{
				if (type.IsInstanceOfType(registered)) return registered;
				var go = registered as GameObject;
				return go != null && typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : null;
			}
			if (!type.IsAssignableFrom(typeof(TextAsset))) return null;
			foreach (string ext in s_Extensions)
			{
				string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
				// Each call reads the file again and returns a new TextAsset, while Unity returns
				// the same loaded asset instance on repeated loads of one path.
				if (File.Exists(file)) return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
			}
			return null;
		}
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, object> s_Values;
		static string s_File;

		static Dictionary<string, object> Values
		{
			get
			{
				if (s_Values != null) return s_Values;
				s_Values = new Dictionary<string, object>();
				s_File = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
				if (File.Exists(s_File))
					foreach (JProperty p in JObject.Parse(File.ReadAllText(s_File)).Properties())
						s_Values[p.Name] = p.Value.Type == JTokenType.Integer ? (object)p.Value.Value<int>()
							: p.Value.Type == JTokenType.Float ? (object)p.Value.Value<float>() : p.Value.ToString();
				return s_Values;
			}
		}

		// Read again from the file on next use (EngineHost.DestroyAll).
		internal static void Forget() { s_Values = null; }

		public static void Save() { if (s_Values != null) File.WriteAllText(s_File, JsonConvert.SerializeObject(s_Values, Formatting.Indented)); }
		public static void DeleteAll() { Values.Clear(); Save(); }
		public static int GetInt(string key, int defaultValue = 0) { object v; return Values.TryGetValue(key, out v) && v is int i ? i : defaultValue; }
		public static void SetInt(string key, int value) { Values[key] = value; }
	}
}
