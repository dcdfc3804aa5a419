/*
 * Parses stat requirement XML from a string, a Unity TextAsset or a file into one list of
 * StatRequirement objects that is kept across loads. Every entry point parses a document and
 * passes it to LoadFromDocument, which skips stat and position combinations already held and pairs
 * the matching HIGH and LOW elements through createStatRequirement.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Globalization;
using SmartFoxClientAPI.Data;
using UnityEngine;

namespace ObjectPersistence
{
	/// <summary>
	/// Reads StatRequirements under the CYVERA root, where each stat and position has a HIGH and a LOW
	/// element. The two are merged into one StatRequirement.
	/// </summary>
	public class StatRequirementStore
	{
		private List<StatRequirement> _requirements = new List<StatRequirement>();
		private static readonly string CYVERA_ROOT_XML = "CYVERA";


		/// <summary>
		/// Uses the text before the first underscore as the enum name; Enum.Parse throws on an
		/// unknown name.
		/// </summary>
		public static PlayerRole GetPlayerRole(string str)
		{
			return (PlayerRole) Enum.Parse(typeof (PlayerRole), str.Split('_')[0]);
		}

		public static string GetLeague(string positionStr)
		{
			var tokens = positionStr.Split('_');
			if (tokens.Length < 2)
			{
				return null;
			}

			// Example: "X_AL" gives "American", any other second token, such as "X_NL", gives
			// "National", and "X" alone gives null.
			return tokens[1] == "AL" ? "American" : "National";
		}

		public static PlayerStatType GetStatType(string str)
		{
			return (PlayerStatType) Enum.Parse(typeof (PlayerStatType), str);
		}

		private static StatRequirement createStatRequirement(XElement reqHigh, XElement reqLow)
		{
			float highValue = Convert.ToSingle(reqHigh.Attribute("value").Value, CultureInfo.InvariantCulture);
			float lowValue = Convert.ToSingle(reqLow.Attribute("value").Value, CultureInfo.InvariantCulture);

			string positionStr = reqHigh.Attribute("position").Value;
			PlayerRole role = GetPlayerRole(positionStr);

			string league = GetLeague(positionStr);
			PlayerStatType stat = GetStatType(reqHigh.Attribute("stat").Value);

			return new StatRequirement(league, role, stat, highValue, lowValue);
		}

		public void LoadFromString(string text)
		{
			var document = XDocument.Parse(text);
			LoadFromDocument(document);
		}

		private void LoadFromDocument(XDocument document)
		{
			// Throws if the root or the StatRequirements element is missing, and a second load
			// appends to the existing list.
			List<XElement> reqs = new List<XElement>(document.Element(CYVERA_ROOT_XML).Element("StatRequirements").Elements());

			// A stored entry with an empty league matches every league, so it blocks later
			// league-specific entries for the same stat and role.
			foreach (var req in reqs)
			{
				//Don't add it if we already have one for this combination of stat, position and league
				bool exists = _requirements.Where(r => r.Role == GetPlayerRole(req.Attribute("position").Value) &&
				                                       r.Type == GetStatType(req.Attribute("stat").Value) &&
				                                       (String.IsNullOrEmpty(r.League) ||
				                                        r.League == GetLeague(req.Attribute("position").Value))).Count() > 0;

				// An element whose value is "x" never starts a new requirement.
				if (req.Attribute("value").Value != "x" && !exists)
				{
					// Takes the first HIGH element in document order with this stat and position,
					// with the type compared case-insensitively; ToList()[0] throws if there is
					// none.
					var reqHigh =
						reqs.Where(
							r => r.Attribute("type").Value.ToUpper() == "HIGH" &&
							     r.Attribute("stat").Value == req.Attribute("stat").Value &&
							     r.Attribute("position").Value == req.Attribute("position").Value).ToList()[0];
					var reqLow =
						reqs.Where(
							r => r.Attribute("type").Value.ToUpper() == "LOW" &&
							     r.Attribute("stat").Value == req.Attribute("stat").Value &&
							     r.Attribute("position").Value == req.Attribute("position").Value).ToList()[0];
					_requirements.Add(createStatRequirement(reqHigh, reqLow));
				}
			}
		}

		public void LoadFromTextAsset(UnityEngine.TextAsset asset)
		{
			var document = XDocument.Parse(asset.text);
			LoadFromDocument(document);
		}

		public void LoadFromFile(string pathToFile)
		{
			var document = XDocument.Load(pathToFile);
			LoadFromDocument(document);
		}

		/// <summary>
		/// Returns the store's own list, so changes made by callers show up in the store.
		/// </summary>
		public List<StatRequirement> Requirements { get { return _requirements; } }
	}
}
