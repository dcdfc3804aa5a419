/*
 * Holds player-creation ranges parsed from XML, grouped by franchise, position and tier, in one
 * lazily created shared instance. A load call parses the three groups and then derives the widest
 * per-skill range across all franchises. GenerateSkill multiplies a random draw from the tier,
 * franchise and position ranges for a skill and turns the product into a Skill. All four
 * dictionaries stay null until a load runs, and every load replaces them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;

namespace ObjectPersistence {
  public class PlayerCreationStore {

    private static PlayerCreationStore _store;
    private PlayerCreationStore() {}
    public Dictionary<String, PlayerCreationObject> Franchises { get; private set; }
    public Dictionary<String, PlayerCreationObject> Positions { get; private set; }
    public Dictionary<String, PlayerCreationObject> Tiers { get; private set; }
    public Dictionary<String, MinMax> FranchiseSkillBounds { get; private set; }

		/// <summary>
		/// Created on first access and reused after that; the private constructor makes this the
		/// only way to get an instance.
		/// </summary>
		public static PlayerCreationStore Instance {
			get {
				if(_store == null) {
					_store = new PlayerCreationStore();
				}

				return _store;
			}
		}

    public void LoadFromString(string text) {
			XDocument doc = XDocument.Parse(text);

      //parse data from doc
			Franchises = this.LoadCreationObjects(doc, "ByFranchise", "Franchise");
			Positions = this.LoadCreationObjects(doc, "ByPosition", "Position");
			Tiers = this.LoadCreationObjects(doc, "ByTier", "Tier");

      // This must run after Franchises is assigned, because it iterates the freshly loaded
      // franchise entries.
      SetFranchiseSkillBounds();
    }

		public void LoadFromTextAsset(TextAsset asset) {
			XDocument doc = XDocument.Parse(asset.text);

			//parse data from doc
			Franchises = this.LoadCreationObjects(doc, "ByFranchise", "Franchise");
			Positions = this.LoadCreationObjects(doc, "ByPosition", "Position");
			Tiers = this.LoadCreationObjects(doc, "ByTier", "Tier");

      // Same steps as LoadFromString, reading the text out of a Unity TextAsset.
      SetFranchiseSkillBounds();
		}

    public Skill GenerateSkill(IPlayer player, SkillType type) {
      float skillMod = 1.0f;
      try {
        // Lookups use ToString of the tier, franchise id, role and skill type, so XML ids and
        // element names must match those strings exactly. Unity's float Range includes both ends;
        // for example tier 0.8–1.2, franchise 1–1 and position 5–5 give a product between 4 and 6.
        skillMod =
          UnityEngine.Random.Range(
            Tiers[player.Team.TeamTier.ToString()].Skills[type.ToString()].Min,
            Tiers[player.Team.TeamTier.ToString()].Skills[type.ToString()].Max) *
          UnityEngine.Random.Range(
            Franchises[player.Team.TeamFranchise.Id.ToString()].Skills[type.ToString()].Min,
            Franchises[player.Team.TeamFranchise.Id.ToString()].Skills[type.ToString()].Max) *
          UnityEngine.Random.Range(
            Positions[player.Role.ToString()].Skills[type.ToString()].Min,
            Positions[player.Role.ToString()].Skills[type.ToString()].Max);
      } catch (Exception) {
      }

      float skillValue = -1;
      if (type == SkillType.ENERGY) {
        // Convert.ToInt32 rounds to the nearest integer, ties to even (2.5 becomes 2, 3.5 becomes
        // 4), before energy and form are clamped into their ranges.
        skillValue = (UnityEngine.Mathf.Clamp(System.Convert.ToInt32(skillMod), 0, Constants.MaxEnergy));
      } else if (type == SkillType.FORM) {
        skillValue = (UnityEngine.Mathf.Clamp(System.Convert.ToInt32(skillMod), 0, Constants.MaxForm));
      } else {
        skillValue = (Skill.LevelToValue(System.Convert.ToInt32(skillMod)));
      }

      return new Skill {
        Type = type,
        RawValue = (int)skillValue
      };
    }

    /// <summary>
    /// Widens a per-skill range over every franchise: the lowest min and highest max seen for each
    /// skill name. Lowering Min or raising Max here always passes MinMax's crossing check, since
    /// the range only grows.
    /// </summary>
    private void SetFranchiseSkillBounds() {
      FranchiseSkillBounds = new Dictionary<string, MinMax>();
      
      foreach (var i in Franchises.Values) {
        foreach (var j in i.Skills.Keys) {
          MinMax checkEntry = i.Skills[j];
          if (FranchiseSkillBounds.ContainsKey(j)) {
            if (checkEntry.Min < FranchiseSkillBounds[j].Min) {
              FranchiseSkillBounds[j].Min = checkEntry.Min;
            }
            if (checkEntry.Max > FranchiseSkillBounds[j].Max) {
              FranchiseSkillBounds[j].Max = checkEntry.Max;
            }
          } else {
            // A new MinMax is stored rather than checkEntry itself, so widening the bound later
            // never alters that franchise's own range.
            FranchiseSkillBounds.Add(j, new MinMax(checkEntry.Min, checkEntry.Max));
          }
        }
      }
    }
    /// <summary>
    /// Expects the path CYVERA/parentElement/name, with an "id" attribute on each entry. Each child
    /// element is named after a skill and has "low" and "high" attributes. A missing element or
    /// attribute throws.
    /// </summary>
    private Dictionary<String, PlayerCreationObject> LoadCreationObjects(XDocument dataDoc, String parentElement, String name) {

      XElement[] creationObjects = dataDoc.Element("CYVERA")
				.Element(parentElement)
				.Elements(name).ToArray();

			Dictionary<String, PlayerCreationObject> data = new Dictionary<string, PlayerCreationObject>();
			foreach (var creationObject in creationObjects) {
				String id = creationObject.Attribute("id").Value;
				PlayerCreationObject creation = new PlayerCreationObject(id);

				XElement[] skills = creationObject.Elements().ToArray();
				foreach (var skill in skills) {
					String skillType = skill.Name.LocalName.ToString();
					// float.Parse uses the invariant culture, so the file must use a dot as the
					// decimal separator.
					float minimum = float.Parse(skill.Attribute("low").Value, CultureInfo.InvariantCulture);
					float maximum = float.Parse(skill.Attribute("high").Value, CultureInfo.InvariantCulture);

					creation.Skills.Add(skillType, new MinMax(minimum, maximum));
				}

				// Add throws on a repeated id, and the Skills.Add above throws on a skill element
				// repeated within one entry.
				data.Add(id, creation);
			}

			return data;
    }
  }
}
