/*
 * Assigns skill groups to the summary entries by position. Pitchers get pitching first and batters
 * get batting first.
 */
using UnityEngine;
using ObjectPersistence;

public class SkillsSummaryBar : MonoBehaviour
{
    [SerializeField]
    private PlayerInfoSkill[] m_skills;
    [SerializeField]
    private PlayerInfoSkill m_OVR;

    // Use this for initialization
    void Start()
    {
        SkillGroupType[] sgtArr;
        if (ObjectPersistence.CYVERAGameState.Instance.HumanPlayer.RoleGroup == PlayerRoleGroup.Pitcher)
        {
            SkillGroupType[] pitcherArr = { SkillGroupType.Pitching, SkillGroupType.Fielding, SkillGroupType.Batting, SkillGroupType.Running };
            sgtArr = pitcherArr;
        }
        else
        {
            SkillGroupType[] batterArr = { SkillGroupType.Batting, SkillGroupType.Running, SkillGroupType.Fielding, SkillGroupType.Pitching };
            sgtArr = batterArr;
        }

        // Entry i takes the i-th group, and the order arrays hold four groups, so more than four
        // entries would index past them.
        for (int i = 0; i < m_skills.Length; i++)
        {
            m_skills[i].skillGroup = sgtArr[i];
        }       
    }
}
