/*
 * Loads notification settings from a JSON text resource as profile, then code, then details, and
 * keeps them in nested dictionaries whose keys match ignoring case at both levels. The constructor
 * starts with an empty table and Parse replaces it. ConvertToCaseInsensitive rebuilds the
 * deserialized maps so that lookups such as "Guide" and "guide" reach the same entry.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using Newtonsoft.Json;

namespace EvnoVia
{
	public class NotificationDAO
	{
		public IDictionary<string,IDictionary<string,NotificationDetails>> NotificationConfig { get; private set; }

		public NotificationDAO ()
		{
			NotificationConfig = new Dictionary<string,IDictionary<string,NotificationDetails>> (StringComparer.InvariantCultureIgnoreCase);
		}

		public void Parse (string notificationFilePath)
		{
			var textAsset = UnityEngine.Resources.Load<UnityEngine.TextAsset> (notificationFilePath);
			NotificationConfig = ConvertToCaseInsensitive (Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string,IDictionary<string,NotificationDetails>>> (textAsset.text));
		}

		private static IDictionary<string,IDictionary<string,NotificationDetails>> ConvertToCaseInsensitive (IDictionary<string,IDictionary<string,NotificationDetails>> input)
		{
			IDictionary<string,IDictionary<string,NotificationDetails>> result = new Dictionary<string,IDictionary<string,NotificationDetails>> (StringComparer.InvariantCultureIgnoreCase);
			foreach (var profile in input.Keys) {
				// Profiles that differ only by case collapse into one entry, and the later inner
				// map replaces the earlier one.
				result [profile] = new Dictionary<string,NotificationDetails> (StringComparer.InvariantCultureIgnoreCase);
				foreach (var code in input [profile].Keys) {
					result [profile] [code] = input [profile] [code];
				}
			}
			return result;
		}
	}
}
