/*
 * Holds one required skill value for a role in a named league; the constructor sets all four
 * properties, which stay writable afterwards.
 */
namespace ObjectPersistence
{
	public class SkillRequirement
	{
		public SkillRequirement(string league, PlayerRole role, SkillType skill, float requiredValue)
		{
			League = league;
			Role = role;
			Skill = skill;
			RequiredValue = requiredValue;
		}

		public string League { get; set; }
		public PlayerRole Role { get; set; }
		public SkillType Skill { get; set; }
		public float RequiredValue { get; set; }
	}
}
