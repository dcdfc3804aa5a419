using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Xml.Linq;
using SmartFoxClientAPI.Data;

namespace ObjectPersistence
{
	/// <summary>
	/// Store for skill change requirements.  This allows the client to display the user skill change requirements
	/// without having to go back to the server to request them.
	/// </summary>
	public class SkillRequirementStore
	{
		private List<SkillRequirement> _requirements = new List<SkillRequirement>();
		private static readonly string CYVERA_ROOT_XML = "CYVERA";

		/// <summary>
		/// Builds one requirement from an element's value, skill and position attributes. Position
		/// is "Role" or "Role_League", e.g. "Pitcher_AL".
		/// </summary>
		private static SkillRequirement createSkillRequirement(XElement req)
		{
			float value = Convert.ToSingle(req.Attribute("value").Value, CultureInfo.InvariantCulture);

			SkillType skill = (SkillType) Enum.Parse(typeof (SkillType), req.Attribute("skill").Value);
			string positionStr = req.Attribute("position").Value;
			PlayerRole role = GetPlayerRole(positionStr);

			string league = GetLeague(positionStr);

			return new SkillRequirement(league, role, skill, value);
		}

		public static PlayerRole GetPlayerRole(string str)
		{
			// The role is the text before the first underscore. Enum.Parse is case-sensitive and
			// throws on an unknown name.
			return (PlayerRole) Enum.Parse(typeof (PlayerRole), str.Split('_')[0]);
		}

		public static string GetLeague(string positionStr)
		{
			var tokens = positionStr.Split('_');
			if (tokens.Length < 2)
			{
				return null;
			}

			// Any second token other than "AL" maps to "National". A position with no second token
			// gives a null league.
			return tokens[1] == "AL" ? "American" : "National";
		}

		public static SkillType GetSkillType(string str)
		{
			return (SkillType) Enum.Parse(typeof (SkillType), str);
		}

		public void LoadFromString(string text)
		{
			var document = XDocument.Parse(text);
			LoadFromDocument(document);
		}

		private void LoadFromDocument(XDocument document)
		{
			// Needs an CYVERA root with a SkillRequirements child. Loading again appends to the list,
			// and the check below skips combinations already stored.
			var reqs = new List<XElement>(document.Element(CYVERA_ROOT_XML).Element("SkillRequirements").Elements());

			foreach (var req in reqs)
			{
				//Don't add it if we already have one for this combination of skill, position and league
				bool exists = _requirements.Where(r => r.Role == GetPlayerRole(req.Attribute("position").Value) &&
				                                       r.Skill == GetSkillType(req.Attribute("skill").Value) &&
				                                       (String.IsNullOrEmpty(r.League) ||
				                                        r.League == GetLeague(req.Attribute("position").Value))).Count() > 0;

				// A value of "x" means no requirement, so that element is skipped.
				if (req.Attribute("value").Value != "x" && !exists)
				{
					// The first element in document order with this skill and position and a value
					// other than "x" supplies the value.
					var element =
						reqs.Where(
							r => r.Attribute("value").Value != "x" &&
							     r.Attribute("skill").Value == req.Attribute("skill").Value &&
							     r.Attribute("position").Value == req.Attribute("position").Value).ToList()[0];
					_requirements.Add(createSkillRequirement(element));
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

		public List<SkillRequirement> Requirements { get { return _requirements; } }
	}
}
