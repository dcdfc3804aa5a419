/*
 * Shows the expandable description row under a skill and, when tapped, opens the BuySkill screen
 * set up for that skill; SetInfo must run first so the tap has a skill.
 */
using UnityEngine;
using ObjectPersistence;

public class PISkillDescription : MonoBehaviour {

	[SerializeField] private UILabel descriptionLabel;
	[SerializeField] private UILabel bonusLabel;
	
	private Skill skill;
	
	public void SetInfo(Skill skill)
	{
		descriptionLabel.text = "(Description for " + skill.Type.ToString() + " goes here. Tap to purchase level!)";
		bonusLabel.text = string.Empty;
		this.skill = skill;
	}
	
	private void OnDescriptionClicked()
	{
		BuySkill.SetupForSkill(skill);
		ScreenManager.ShowScreen("BuySkill");
	}
	
}
