/*
 * Shows one skill level of the human player as a number, with an optional group icon. It refreshes
 * only while the player's InteractiveSim flag is set, and writes to the UI only when the level or
 * group changes.
 */
using UnityEngine;

public class PlayerInfoSkill : MonoBehaviour 
{
	[SerializeField] private UILabel valueLabel;
	[SerializeField] private UISprite icon;
    public ObjectPersistence.SkillGroupType skillGroup;
	
    private ObjectPersistence.SkillGroupType lastSkillGroup;
	/// <summary>
	/// Starts at -1, so the first refresh writes the label for any non-negative level.
	/// </summary>
	private int lastSkillLevel = -1;
	
	void Update()
	{
		if(ObjectPersistence.CYVERAGameState.Instance.HumanPlayer.InteractiveSim == false)
		{
			return;
		}

        int skillLevel = 0;
        // None means the OVR skill. Otherwise the first skill in the group stands for it, so the
        // group must hold at least one skill.
        if (skillGroup == ObjectPersistence.SkillGroupType.None)
        {
            skillLevel = ObjectPersistence.CYVERAGameState.Instance.HumanPlayer.GetSkill(ObjectPersistence.SkillType.OVR).ToEffectiveLevel();
        }
        else
        {
            skillLevel = ObjectPersistence.CYVERAGameState.Instance.HumanPlayer.GetSkillsInGroup(skillGroup)[0].ToEffectiveLevel();
        }

        // The public skillGroup is also compared, so changing it while running updates both label
        // and icon.
        if (skillLevel != lastSkillLevel || skillGroup != lastSkillGroup)
        {
            lastSkillLevel = skillLevel;
            lastSkillGroup = skillGroup;

            valueLabel.text = skillLevel.ToString();

            if (icon != null)
            {
                // Groups not listed keep their current sprite and are only resized.
                switch (skillGroup)
                {
                    case ObjectPersistence.SkillGroupType.Batting:
                        icon.spriteName = "Batting_Small";
                        break;

                    case ObjectPersistence.SkillGroupType.Fielding:
                        icon.spriteName = "Fielding_Small";
                        break;

                    case ObjectPersistence.SkillGroupType.Pitching:
                        icon.spriteName = "Pitching_Small";
                        break;

                    case ObjectPersistence.SkillGroupType.Running:
                        icon.spriteName = "Running_Small";
                        break;
                }
                icon.MakePixelPerfect();
            }
        }
	}	
}
