/*
 * Training kinds from Rest at 0 through Skill, SkillGroup and PlayerRoleGroup to Super at 4.
 */
namespace ObjectPersistence
{
    public enum TrainingType
    {
        Rest,
        Skill,
        SkillGroup,
        PlayerRoleGroup,
        Super
    }
}
