/*
 * Shows one equipment entry and sets its banner to Repair, Equip or Buy, depending on whether the
 * human player has it equipped, owns it or neither. Start caches the frame's default sprite and
 * colour, points the banner at the parent EquipmentScreen and orders the skill rows by player
 * role. SetInfo relies on those values and on audioScript, so Start must have run first. The same
 * item can receive several SetInfo calls, so each call resets the frame, banner icon and equipped
 * marker before choosing a branch.
 */
using UnityEngine;
using System.Linq;
using ObjectPersistence;

public class NewEquipItem : MonoBehaviour
{
	[SerializeField]
	private UISprite icon;

	[SerializeField]
	private UISprite banner;

	[SerializeField]
	private UILabel itemName;

	[SerializeField]
	private UISprite frame;

	[SerializeField]
	private UITablePositioned skillTable;

	[SerializeField]
	private SkillMod skillFielding;

	[SerializeField]
	private SkillMod skillRunning;

	[SerializeField]
	private SkillMod skillPitching;

	[SerializeField]
	private SkillMod skillBatting;

	public RepairBar repairBar;
	
	public UILabel durabilityRating;

	[SerializeField]
	private BannerButton bannerButton;

	private UIAudioSFX audioScript;

	[SerializeField]
	private GameObject equippedRoot;
	
	public string[] durabilityRatings;

	public ObjectPersistence.Equipment Equipment {
		get {
			return equipment;
		}
	}

	private ObjectPersistence.Equipment equipment;

	private ObjectPersistence.Equipment equipmentTemplate;

	private Color defaultFrameColor = Color.white;

	private string defaultFrameSpriteName = string.Empty;

	[SerializeField]
	private string equippedFrameSpriteName = "TeamColouredButton";

	private static readonly string RepairBannerSpriteName = "Repair_Banners";

	private static readonly string EquipBannerSpriteName = "AssignUse_Banners";

	private static readonly string EquipIconSpriteName = "Equip_Icon_Large";

	private static readonly string BuyBannerSpriteName = "Buy_Banners";

	private void Start()
	{
		defaultFrameColor = frame.color;
		defaultFrameSpriteName = frame.spriteName;

		bannerButton.target = NGUITools.FindInParents<EquipmentScreen>(gameObject).gameObject;
		bannerButton.functionName = string.Empty;
		audioScript = bannerButton.GetComponent<UIAudioSFX>();
		ReOrderSkillMods ();
	}

	public void SetInfo(ObjectPersistence.Equipment equipment)
	{
		var dataManager = DataManager.Instance;

		this.equippedRoot.SetActive (false);
		this.equipment = equipment;

	
		if(equipment != null)
			repairBar.SetInfo(equipment);
		
		if(equipment != null)
			durabilityRating.text = durabilityRatings[Mathf.Clamp((equipment.DurabilityRating - 1), 0, durabilityRatings.Length - 1)];
		
		// equippedRoot was just deactivated, so this always takes the else branch and shows the
		// durability display. The equipped branch below hides it again.
		if(equippedRoot.gameObject.activeInHierarchy)
		{
			durabilityRating.gameObject.transform.parent.gameObject.SetActive(false);
		}
		else
		{
			durabilityRating.gameObject.transform.parent.gameObject.SetActive(true);
		}
		
		// Skill values come from the store template with the same Id, not from the passed
		// instance. The skill reads below therefore need such a template to exist.
		this.equipmentTemplate = equipment == null ? null : System.Array.Find(dataManager.EquipmentStore.GetEquipment(), (e)=>{return e.Id == equipment.Id;});
		

		frame.spriteName = defaultFrameSpriteName;
		frame.color = defaultFrameColor;
		bannerButton.IconSpriteName = string.Empty;

		// With no equipment, the row shows (null) with icon and banner hidden, and returns before
		// the skill rows are touched.
		if(equipment == null)
		{
			icon.gameObject.SetActive(false);
			bannerButton.gameObject.SetActive(false);
			itemName.text = "(null)";
			return;
		}

		icon.gameObject.SetActive(true);
		icon.spriteName = equipment.IconName;
		icon.MakePixelPerfect();
		bannerButton.gameObject.SetActive(true);
		itemName.text = equipment.Name.ToUpper();

		var player = ObjectPersistence.CYVERAGameState.Instance.HumanPlayer;

		float value = equipmentTemplate.GetValueForSkillGroup(ObjectPersistence.SkillGroupType.Fielding);


		// Values are rounded up, so 2.1 shows as 3.
		skillFielding.SetInfo(ObjectPersistence.SkillGroupType.Fielding, Mathf.CeilToInt(value), false);

		value = equipmentTemplate.GetValueForSkillGroup(ObjectPersistence.SkillGroupType.Running);
		skillRunning.SetInfo(ObjectPersistence.SkillGroupType.Running, Mathf.CeilToInt(value), false);

		value = equipmentTemplate.GetValueForSkillGroup(ObjectPersistence.SkillGroupType.Pitching);
		skillPitching.SetInfo(ObjectPersistence.SkillGroupType.Pitching, Mathf.CeilToInt(value), false);

		value = equipmentTemplate.GetValueForSkillGroup(ObjectPersistence.SkillGroupType.Batting);
		skillBatting.SetInfo(ObjectPersistence.SkillGroupType.Batting, Mathf.CeilToInt(value), false);

		var e = player.GetEquipmentInSlot(equipment.EquipmentType);

		if(e == equipment)
		{

			equippedRoot.SetActive (true);
			
			durabilityRating.gameObject.transform.parent.gameObject.SetActive(false);
			
			// At full durability (1 or more) there is nothing to repair and the banner is hidden.
			// Below that, the banner offers REPAIR at RefillCost.
			if(equipment.Durability.CurrentPercentageLeft >= 1f)
			{
				bannerButton.gameObject.SetActive(false);
				bannerButton.DisableCostElements();
			
			}else{
				bannerButton.BannerSpriteName = RepairBannerSpriteName;
				bannerButton.functionName = "OnRepairClicked";
				audioScript.buttonType = UIAudioSFX.ButtonType.purchase;
				bannerButton.EnableCostElements();
				bannerButton.LabelText = "REPAIR";
				ObjectPersistence.Cost cost = equipment.RefillCost;
				bannerButton.CostLabelText = cost.ToString();
				bannerButton.CurrencyIconSpriteName = string.Empty;
				
			}
			
			// The equipped frame sprite replaces the default, and the return skips the owned and
			// buy branches.
			frame.spriteName = equippedFrameSpriteName;
			return;
		}
		
		// Owned but not equipped gives a cost-free EQUIP banner. Anything else is offered as BUY
		// at its Cost.
		if(ObjectPersistence.CYVERAGameState.Instance.EquipmentOwned.Contains(equipment))
		{
			bannerButton.DisableCostElements();
			bannerButton.BannerSpriteName = EquipBannerSpriteName;
			bannerButton.IconSpriteName = EquipIconSpriteName;
			bannerButton.LabelText = "EQUIP";
			bannerButton.functionName = "OnEquipClicked";
			audioScript.buttonType = UIAudioSFX.ButtonType.equip;
			return;
			
		}else{
			bannerButton.BannerSpriteName = BuyBannerSpriteName;
			audioScript.buttonType = UIAudioSFX.ButtonType.purchase;
			bannerButton.EnableCostElements();
			bannerButton.LabelText = "BUY";
			ObjectPersistence.Cost cost = equipment.Cost;
			bannerButton.CostLabelText = cost.ToString();
			bannerButton.CurrencyIconSpriteName = string.Empty;
			bannerButton.functionName = "OnBuyClicked";
		}
	}
	
	private void ReOrderSkillMods()
	{
		// The A_ to D_ prefixes put Pitching first for pitchers and Batting first for everyone
		// else in name order, and the table is then repositioned.
		if(CYVERAGameState.Instance.HumanPlayer.Role == PlayerRole.Pitcher)
		{
			skillPitching.gameObject.name = "A_Pitching";
			skillFielding.gameObject.name = "B_Fielding";
			skillBatting.gameObject.name = "C_Batting";	
			skillRunning.gameObject.name = "D_Running";
		}else{
			skillBatting.gameObject.name = "A_Batting";
			skillRunning.gameObject.name = "B_Running";
			skillFielding.gameObject.name = "C_Fielding";	
			skillPitching.gameObject.name = "D_Pitching";
		}
		
		skillTable.Reposition();
	}
}
