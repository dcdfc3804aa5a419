/*
 * Builds players' skills from three ranges per player: one for the team's tier, one for the team
 * and one for the player's role. LoadFromDocument fills a dictionary for each from the ByTeam,
 * ByPlayerRole and ByTier sections of an XML document. Each Value element supplies a key, a skill
 * name and low and high bounds. GenerateSkill multiplies a random draw from each of the player's
 * three ranges and converts the product into a Skill, the same way PlayerCreationStore does.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;

namespace ObjectPersistence {
  /// <summary>
  /// One low/high range tagged with the skill it was read for.
  /// </summary>
  public class GenerationValue {
    public SkillType Type;
    public float Low;
    public float High;
  }

  public class PlayerGenerator {
    [SerializeField]
    private TextAsset _franchisesAsset;
    [SerializeField]
    private TextAsset _teamsAsset;

    private UnityEngine.Random _random;
    private Dictionary<Tier, GenerationValue> _tierValues = new Dictionary<Tier, GenerationValue>();
    private Dictionary<ITeam, GenerationValue> _teamValues = new Dictionary<ITeam, GenerationValue>();
    private Dictionary<PlayerRole, GenerationValue> _playerRoleValues = new Dictionary<PlayerRole, GenerationValue>();

    public PlayerGenerator() {
      
    }

    private static int attributeAsInt(XElement element, string attributeName) {
      return Convert.ToInt32(element.Attribute(attributeName).Value);
    }

    private static float attributeAsFloat(XElement element, string attributeName) {
      // Parsed with the invariant culture, so bounds in the XML must use a dot as the decimal
      // separator.
      return Convert.ToSingle(element.Attribute(attributeName).Value, CultureInfo.InvariantCulture);
    }

    private void LoadFromDocument(XDocument document, TeamStore store) {
      XElement[] valueElements = document
        .Element("CYVERA")
        .Element("ByTeam")
        .Elements("Value").ToArray();

      foreach (var el in valueElements) {
        // Each section holds one entry per key, since Dictionary.Add throws when a team, role or
        // tier appears twice. The team key is whatever the TeamStore returns for the numeric team
        // attribute.
        _teamValues.Add(store.GetTeamById(attributeAsInt(el, "team")), new GenerationValue {
          Low = attributeAsFloat(el, "low"),
          High = attributeAsFloat(el, "high"),
          Type = (SkillType)System.Enum.Parse(typeof(SkillType), el.Attribute("skill").Value, true)
        });
      }

      valueElements = document
          .Element("CYVERA")
          .Element("ByPlayerRole")
          .Elements("Value").ToArray();

      foreach (var el in valueElements) {
        // Enum.Parse is case-insensitive here, so "catcher" and "Catcher" name the same role; an
        // unknown name throws.
        _playerRoleValues.Add((PlayerRole)System.Enum.Parse(typeof(PlayerRole), el.Attribute("playerRole").Value, true), new GenerationValue {
          Low = attributeAsFloat(el, "low"),
          High = attributeAsFloat(el, "high"),
          Type = (SkillType)System.Enum.Parse(typeof(SkillType), el.Attribute("skill").Value, true)
        });
      }

      valueElements = document
          .Element("CYVERA")
          .Element("ByTier")
          .Elements("Value").ToArray();

      foreach (var el in valueElements) {
        _tierValues.Add((Tier)System.Enum.Parse(typeof(Tier), el.Attribute("tier").Value, true), new GenerationValue {
          Low = attributeAsFloat(el, "low"),
          High = attributeAsFloat(el, "high"),
          Type = (SkillType)System.Enum.Parse(typeof(SkillType), el.Attribute("skill").Value, true)
        });
      }
    }

    public Skill GenerateSkill(IPlayer player, SkillType type) {
      // Lookups use only the team's tier, the team and the role, and a missing key throws
      // KeyNotFoundException. The type parameter only chooses the conversion step below.
      float skillMod = UnityEngine.Random.Range(
        _tierValues[player.Team.TeamTier].Low,
        _tierValues[player.Team.TeamTier].High) * UnityEngine.Random.Range(
        _teamValues[player.Team].Low,
        _teamValues[player.Team].High) * UnityEngine.Random.Range(
        _playerRoleValues[player.Role].Low,
        _playerRoleValues[player.Role].High);

      float skillValue = -1;
      if (type == SkillType.ENERGY) {
        // Same rounding as Convert.ToInt32 elsewhere, to nearest with ties to even, then clamped;
        // other skills go through Skill.LevelToValue.
        skillValue = Mathf.Clamp(Convert.ToInt32(skillMod), 0, Constants.MaxEnergy);
      } else if (type == SkillType.FORM) {
        skillValue = Mathf.Clamp(Convert.ToInt32(skillMod), 0, Constants.MaxForm);
      } else {
        skillValue = Skill.LevelToValue(Convert.ToInt32(skillMod));
      }

      return new Skill {
        Type = type,
        RawValue = (int)skillValue
      };
    }
  }
}
