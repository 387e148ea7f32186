// Stand-in for the Unity engine (services): Analytics prints each event; RemoteSettings reads
// remote-settings.json (a JSON object of name: value) in Application.persistentDataPath on every Get, and
// raises Updated on the first frame after a handler is added, and at once on ForceUpdate. Handlers whose
// target object was destroyed are dropped.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok = 0 }

    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName) => CustomEvent(customEventName, null);
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            string data = eventData == null ? "{}" : "{" + string.Join(", ", eventData.Select(kv => kv.Key + "=" + Convert.ToString(kv.Value, CultureInfo.InvariantCulture))) + "}";
            Console.Out.WriteLine("Analytics: " + customEventName + " " + data);
            return AnalyticsResult.Ok;
        }
    }
}

namespace UnityEngine
{
    public static class RemoteSettings
    {
        public delegate void UpdatedEventHandler();
        static UpdatedEventHandler s_Updated;
        static bool s_Pending;
        public static event UpdatedEventHandler Updated { add { s_Updated += value; s_Pending = true; } remove { s_Updated -= value; } }

        internal static void FrameTick() { if (s_Pending) { s_Pending = false; Raise(); } }
        static void Raise()
        {
            if (s_Updated == null) return;
            foreach (UpdatedEventHandler h in s_Updated.GetInvocationList())
                if (h.Target is Object o && o == null) s_Updated -= h; else h();
        }

        static JToken Value(string key)
        {
            string path = Path.Combine(Application.persistentDataPath, "remote-settings.json");
            if (!File.Exists(path)) return null;
            return JObject.Parse(File.ReadAllText(path))[key];
        }
        static T Get<T>(string key, T defaultValue) { JToken v = Value(key); try { return v == null ? defaultValue : v.ToObject<T>(); } catch (Exception) { return defaultValue; } }
        public static bool GetBool(string key, bool defaultValue = false) => Get(key, defaultValue);
        public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
    }
}
