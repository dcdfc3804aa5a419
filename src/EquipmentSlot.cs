/*
 * Shows one equipment slot. SetInfo either shows an empty "tap to equip" prompt or the equipped
 * item's icon, name, repair bar and one SkillMod row for each skill group the item affects. Start
 * renames the four skill rows with A_ to D_ prefixes: pitchers get pitching then fielding first,
 * and every other role gets batting then running first.
 */
using UnityEngine;
using ObjectPersistence;

public class EquipmentSlot : MonoBehaviour {
	

	
	public static readonly Color EmptySlotBackingColor = new Color(0.6f, 0.6f, 0.6f, 0.8f);
	public static readonly Color FilledSlotBackingColor = new Color(1f, 1f, 1f, 0.8f);
	
	/// <summary>
	/// Sprite names for the icon's inner background and outer frame, in the unused (empty) state
	/// and the used (filled) state.
	/// </summary>
	private static readonly string IconBackgroundSpriteOff = "Item_Circle_NotUsed_inside";
	private static readonly string IconBackgroundSpriteUsed = "Item_Circle_Used_Inside";
	private static readonly string IconFrameSpriteOff = "Item_Circle_NotUsed_Outside";
	private static readonly string IconFrameSpriteUsed = "Item_Circle_Used";
	
	
	
	[SerializeField]
	private GameObject equipmentStatsRoot;
	[SerializeField]
	private UILabel noEquipmentLabel;
	[SerializeField]
	private UISprite backing;

	[SerializeField]
	private UILabel itemNameLabel;
	
	[SerializeField]
	private UITablePositioned skillTable;
	
	[SerializeField]
	private IconButton iconButton;
	
	[SerializeField]
	private RepairBar repairBar;
	
	[SerializeField]
	private SkillMod skillFielding;
	[SerializeField]
	private SkillMod skillRunning;
	[SerializeField]
	private SkillMod skillPitching;
	[SerializeField]
	private SkillMod skillBatting;
	
	[SerializeField]
	private UISprite backingUsed;
	
	/// <summary>
	/// Equipment type this slot accepts; its lowercased name ends the empty-slot prompt, e.g.
	/// "accessory".
	/// </summary>
	[SerializeField]
	private EquipmentType slotType = EquipmentType.Accessory;
	
	public EquipmentType SlotType {
		get {
			return slotType;
		}
	}
	
	/// <summary>
	/// Last equipment passed to SetInfo; null for an empty slot.
	/// </summary>
	private Equipment equipment;
	
	
	// Use this for initialization
	void Start() {
		if (CYVERAGameState.Instance.HumanPlayer.Role == PlayerRole.Pitcher) {
			skillPitching.gameObject.name = "A_Pitching";
			skillFielding.gameObject.name = "B_Fielding";
			skillBatting.gameObject.name = "C_Batting";
			skillRunning.gameObject.name = "D_Running";
		} else {
			skillBatting.gameObject.name = "A_Batting";
			skillRunning.gameObject.name = "B_Running";
			skillFielding.gameObject.name = "C_Fielding";
			skillPitching.gameObject.name = "D_Pitching";
		}
	}
	
	public void SetInfo(Equipment equipment) {
		this.equipment = equipment;
		// The icon button's collider is treated as a BoxCollider so its hit area can be resized
		// for each state below.
		BoxCollider box = iconButton.collider as BoxCollider;
		
		// The repair bar gets the equipment before the null check, so it is updated for empty
		// slots too.
		repairBar.SetInfo(equipment);
		
		if (equipment == null) {
			noEquipmentLabel.gameObject.SetActive(true);
			// For the default slot type the prompt reads "TAP SLOT", "to equip", "accessory" on
			// three lines.
			noEquipmentLabel.text = "TAP SLOT\nto equip\n" + slotType.ToString().ToLower();
			
			equipmentStatsRoot.SetActive(false);
			iconButton.IconName = string.Empty;
			
			backingUsed.gameObject.SetActive(false);
			backing.gameObject.SetActive(true);
			
			iconButton.IconBackground = IconBackgroundSpriteOff;
			iconButton.IconFrame = IconFrameSpriteOff;
			
			// An empty slot gets a taller 70x100 hit area shifted 35 down, so it covers the prompt
			// below the icon. A filled slot gets 54x54 centred on the icon.
			box.center = new Vector3(0, -35, -0.75f);
			box.size = new Vector3(70, 100, 0);
		}
		else {
			backingUsed.gameObject.SetActive(true);
			backing.gameObject.SetActive(false);
			
			
			iconButton.IconBackground = IconBackgroundSpriteUsed;
			iconButton.IconFrame = IconFrameSpriteUsed;
			
			noEquipmentLabel.gameObject.SetActive(false);
			
			box.center = new Vector3(0.5f, 0.5f, -0.75f);
			box.size = new Vector3(54, 54, 1);
			
			equipmentStatsRoot.SetActive(true);
			iconButton.IconName = equipment.IconName;
			itemNameLabel.text = equipment.Name;
			
			// Each group's value is read before the AffectsSkillGroup check and rounded up for
			// display, e.g. 2.1 shows as 3. amtActive counts the rows left visible.
			float modifierValue;
			int amtActive = 0;
				
			modifierValue = equipment.GetValueForSkillGroup(SkillGroupType.Fielding);
			if (equipment.AffectsSkillGroup(SkillGroupType.Fielding)) {
				skillFielding.gameObject.SetActive(true);
				skillFielding.SetInfo(SkillGroupType.Fielding, Mathf.CeilToInt(modifierValue), equipment.IsSkillGroupEffectReduced(SkillGroupType.Fielding));
				amtActive++;
			} else {
				skillFielding.gameObject.SetActive(false);
			}
			
			modifierValue = equipment.GetValueForSkillGroup(SkillGroupType.Running);
			if (equipment.AffectsSkillGroup(SkillGroupType.Running)) {
				skillRunning.gameObject.SetActive(true);
				skillRunning.SetInfo(SkillGroupType.Running, Mathf.CeilToInt(modifierValue), equipment.IsSkillGroupEffectReduced(SkillGroupType.Running));
				amtActive++;
			}
			else {
				skillRunning.gameObject.SetActive(false);
			}
			
			modifierValue = equipment.GetValueForSkillGroup(SkillGroupType.Pitching);
			if (equipment.AffectsSkillGroup(SkillGroupType.Pitching)) {
				skillPitching.gameObject.SetActive(true);
				skillPitching.SetInfo(SkillGroupType.Pitching, Mathf.CeilToInt(modifierValue), equipment.IsSkillGroupEffectReduced(SkillGroupType.Pitching));
				amtActive++;
			}
			else {
				skillPitching.gameObject.SetActive(false);
			}
			
			modifierValue = equipment.GetValueForSkillGroup(SkillGroupType.Batting);
			if (equipment.AffectsSkillGroup(SkillGroupType.Batting)) {
				skillBatting.gameObject.SetActive(true);
				skillBatting.SetInfo(SkillGroupType.Batting, Mathf.CeilToInt(modifierValue), equipment.IsSkillGroupEffectReduced(SkillGroupType.Batting));
				amtActive++;
			}
			else {
				skillBatting.gameObject.SetActive(false);
			}
			
			// When three or four skill rows are shown, the table's horizontal padding drops from 1
			// to 0 before the rows are laid out again.
			if (amtActive >= 3)
				skillTable.padding.x = 0;
			else
				skillTable.padding.x = 1;
			skillTable.Reposition();
		}
	}
}
