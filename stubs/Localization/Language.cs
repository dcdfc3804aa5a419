// Stands in for the localization plug-in's runtime (Language, LanguageCode): sheets are text assets Resources "Languages/<sheet>" of "key=value" lines.
// Get(key) reads the "Terms" sheet; a missing key answers the key itself.
using System.Collections.Generic;
using UnityEngine;

public enum LanguageCode { EN }

public static class Language
{
	static readonly Dictionary<string, Dictionary<string, string>> sheets = new Dictionary<string, Dictionary<string, string>>();

	public static string Get(string key) { return Get(key, "Terms"); }

	public static string Get(string key, string sheet)
	{
		Dictionary<string, string> s;
		if (!sheets.TryGetValue(sheet, out s))
		{
			sheets[sheet] = s = new Dictionary<string, string>();
			TextAsset asset = Resources.Load("Languages/" + sheet, typeof(TextAsset)) as TextAsset;
			if (asset != null)
				foreach (string line in asset.text.Split('\n'))
				{
					int i = line.IndexOf('=');
					if (i > 0) s[line.Substring(0, i).Trim()] = line.Substring(i + 1).Trim();
				}
		}
		string v;
		return s.TryGetValue(key, out v) ? v : key;
	}
}
