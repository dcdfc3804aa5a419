/*
 * Rebuilds the skills list for one skill group: each skill in the human player's group gets an
 * item row followed by a hidden description row, linked so the item can toggle it. Layout waits
 * for LateUpdate, which repositions the table and then tells the skill list to resize.
 */
using UnityEngine;
using ObjectPersistence;

public class PISkillsPage : MonoBehaviour {

	[SerializeField] private GameObject skillItemPrefab;
	[SerializeField] private GameObject skillDescriptionPrefab;
	[SerializeField] private UILabel headingLabel;
	
	private UIDraggablePanelWithSwipes dragPanel;
	private PISkillsTabSkillList skillList;
	private UITablePositioned table;
	private bool hasChanged = false;
	
	// Use this for initialization
	void Awake () {
		// The true argument includes inactive children, and [0] takes the first match of each
		// type.
		dragPanel = GetComponentsInChildren<UIDraggablePanelWithSwipes>(true)[0];
		skillList = GetComponentsInChildren<PISkillsTabSkillList>(true)[0];
		table = GetComponentsInChildren<UITablePositioned>(true)[0];
	}
	
	public void PopulateForSkillGroup(SkillGroupType skillGroup)
	{
		// Fetched again here so the method still works if it runs before this page's Awake.
		dragPanel = GetComponentsInChildren<UIDraggablePanelWithSwipes>(true)[0];
		skillList = GetComponentsInChildren<PISkillsTabSkillList>(true)[0];
		table = GetComponentsInChildren<UITablePositioned>(true)[0];
		for (int i = 0; i < table.transform.GetChildCount(); i++)
		{
			table.transform.GetChild(i).gameObject.SetActive (false);
			Object.Destroy(table.transform.GetChild(i).gameObject);
		}
		
		headingLabel.text = skillGroup.ToString().ToUpper();
		Skill[] allSkillsInGroup = CYVERAGameState.Instance.HumanPlayer.GetSkillsInGroup(skillGroup);
		for (int i = 0; i < allSkillsInGroup.Length; i++)
		{
			var skill = allSkillsInGroup[i];
			var newItem = NGUITools.AddChild(table.gameObject, skillItemPrefab);
			// Names sort each item ahead of its description: index 3 gives 03_SkillItem then
			// 03d_SkillDescription, since '_' orders before 'd'.
			newItem.name = string.Format("{0:D2}_SkillItem", i);
			var skillItem = newItem.GetComponent<PISkillItem>();
			
			var newDescription = NGUITools.AddChild(table.gameObject, skillDescriptionPrefab);
			newDescription.name = string.Format("{0:D2}d_SkillDescription", i);
			newDescription.SetActive(false);
			var skillDescription = newDescription.GetComponent<PISkillDescription>();
			skillDescription.SetInfo(skill);
			
			// The description must be assigned before SetInfo, because SetInfo's UpdateVisuals
			// reads its active state.
			skillItem.description = newDescription;
			skillItem.SetInfo(skill);
		}
		
		hasChanged = true;
	}
	
	void LateUpdate()
	{
		if (hasChanged)
		{
			hasChanged = false;
			table.Reposition();
			skillList.OnUIResized();
		}
	}
	
	private void OnDescriptionClicked(GameObject descriptionGameObject)
	{
	}
}
