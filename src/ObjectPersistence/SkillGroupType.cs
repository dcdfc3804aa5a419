/*
 * Skill groupings with None at 0 as the default, followed by five groups.
 */
namespace ObjectPersistence
{
    public enum SkillGroupType
    {
        None,
        Batting,
        Pitching,
        Fielding,
        Running,
        Catching
    }
}
