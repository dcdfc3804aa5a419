/*
 * Shows one skill's level, boost and progress toward the next level, and toggles its paired
 * description row when tapped. PISkillsPage assigns the description GameObject; its active state
 * drives UpdateVisuals, which switches between highlighted and plain colours.
 */
using UnityEngine;
using ObjectPersistence;

public class PISkillItem : MonoBehaviour {

	static readonly string ActiveSprite = "SimpleWhiteSquare";
	
	static readonly string InactiveSprite = "backing_square";

	[SerializeField] private UILabel valueLabel;
	[SerializeField] private UILabel skillLabel;
	[SerializeField] private UISlider levelProgress;
	[SerializeField] private UILabel bonusLabel;
	[SerializeField] private UILabel nextLevelLabel;
	[SerializeField] private UISprite frame;
	
	public GameObject description;
	
	private UITablePositioned table;
	private UIDraggablePanelWithSwipes dragPanel;
	
	private Skill skill;

	// Use this for initialization
	void Start () {
		// OnItemClicked needs this table, so taps rely on Start having run.
		table = NGUITools.FindInParents<UITablePositioned>(gameObject);
		dragPanel = NGUITools.FindInParents<UIDraggablePanelWithSwipes>(gameObject);
	}
	
	public void SetInfo(Skill skill)
	{
		this.skill = skill;
		valueLabel.text = skill.ToLevel().ToString();
		nextLevelLabel.text = (skill.ToLevel() + 1).ToString();
		if (skill.Boost != 0)
		{
			// The format string shows the sign: a boost of 3 gives "(+3)" and -2 gives "(-2)";
			// zero is skipped above, leaving the label empty.
			bonusLabel.text = "(" + skill.Boost.ToString("+#;-#;0") + ")";
		}
		else {
			bonusLabel.text = string.Empty;
		}
		skillLabel.text = skill.Type.ToString();
		
		levelProgress.sliderValue = skill.percentageNeededForNextLevel();
		
		UpdateVisuals();
	}
	
	private void OnItemClicked()
	{
		// Flips the paired description row, then repositions the table so the rows below shift for
		// the shown or hidden row.
		description.SetActive(!description.activeSelf);
		table.Reposition();
		UpdateVisuals();
	}
	
	private void OnUpgradeClicked()
	{
		BuySkill.SetupForSkill(skill);
		ScreenManager.ShowScreen("BuySkill");
	}
	
	private void UpdateVisuals()
	{
		// Expanded rows get the highlight text and background colours; collapsed rows go back to
		// gray-text colour, the plain sprite and a white frame with the tint off.
		if (description.activeSelf)
		{
			var color = valueLabel.GetComponent<TeamColorWidget>();
			color.colorLookup = TeamUI.ColorLookup.ButtonHighlightText;
			color.UpdateWidget();
			
			color = frame.GetComponent<TeamColorWidget>();
			frame.spriteName = ActiveSprite;
			frame.MakePixelPerfect();
			color.colorLookup = TeamUI.ColorLookup.ButtonHighlightBackground;
			color.enabled = true;
		}
		else {
			var color = valueLabel.GetComponent<TeamColorWidget>();
			color.colorLookup = TeamUI.ColorLookup.TextOnGray;
			color.UpdateWidget();
			
			color = frame.GetComponent<TeamColorWidget>();
			frame.spriteName = InactiveSprite;
			frame.MakePixelPerfect();
			color.enabled = false;
			frame.color = Color.white;
		}
	}
}
