/*
 * Fills one store row for an item, facility, equipment piece or currency pack. The row keeps the
 * source object and its cost for the description view and points its click message at a parent.
 * Equipment rows also build a colored stat comparison against the human player's equipped gear,
 * choosing the comparison piece by equipment type when none is given. A null equipment stands for
 * an empty slot, listed as losses only. Rows without a cost label belong to the equipment change
 * panel; they show durability instead and send clicks there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ObjectPersistence;

public class StoreItem : MonoBehaviour {

    public enum Type
    {
        Item,
        Facility,
        Equipment,
        Currency,
    }

    private static readonly string UnselectedSpriteName = "backing_square";
    private static readonly string SelectedSpriteName = "SimpleWhiteSquare";
    private static readonly string EmptySprite = "inventory_active_circle";

    [SerializeField] private UILabel costLabel;
    [SerializeField] private UILabel nameLabel;
    [SerializeField] private UILabel descriptionLabel;
    [SerializeField] private UISprite icon;
	[SerializeField] private UISprite frame;
    [SerializeField] private GameObject repair;
    [SerializeField] private UIFilledSprite durability;

    /// <summary>
    /// NGUI color codes that open each stat entry; the [-] in the formats closes them.
    /// </summary>
    private static readonly string DecreaseColor = "[ff3333]";
    private static readonly string SameColor = "[ffffff]";
    private static readonly string IncreaseColor = "[33ff33]";

    /// <summary>
    /// Says which of the item, facility, currency or equipment fields the last SetInfoFor call set;
    /// the other fields keep older values.
    /// </summary>
    public StoreItem.Type type;
    public StoreItemDescription description;
    public Item item;
    public Facility facility;
    public CurrencyItem currency;
    public Equipment equipment;
    public Cost cost;

    /// <summary>
    /// Every SetInfoFor method ends with SetSelected(false), so a reused row starts unselected.
    /// </summary>
    public void SetInfoForItem(GameObject parent, StoreItemDescription storeItemDescription, Item item)
    {
        type = StoreItem.Type.Item;
        this.item = item;
        description = storeItemDescription;
        cost = item.Cost;
        costLabel.text = cost.ToString();
        nameLabel.text = item.Title;
        descriptionLabel.text = string.Empty;
        GetComponent<UIButtonMessage>().target = parent;
        SetSelected(false);
    }

    public void SetInfoForFacility(GameObject parent, StoreItemDescription storeItemDescription, Facility facility)
    {
        type = StoreItem.Type.Facility;
        this.facility = facility;
        description = storeItemDescription;
        cost = facility.Cost;
        costLabel.text = cost.ToString();
        nameLabel.text = facility.Title;
        descriptionLabel.text = string.Empty;
        GetComponent<UIButtonMessage>().target = parent;
        SetSelected(false);
    }

    public void SetInfoForEquipment(GameObject parent, StoreItemDescription storeItemDescription, Equipment equipment)
    {
        // Passes Accessory and no comparison piece, so the comparison is chosen from the player's
        // equipment; a null equipment is then compared with the first equipped accessory.
        SetInfoForEquipment(parent, storeItemDescription, equipment, EquipmentType.Accessory, null);
    }

    public void SetInfoForEquipment(GameObject parent, StoreItemDescription storeItemDescription, Equipment equipment, EquipmentType equipmentType, Equipment equipmentToCompare)
    {
        type = StoreItem.Type.Equipment;
        this.equipment = equipment;
        description = storeItemDescription;
        if (equipment != null)
        {
			cost = equipment.Cost;
        }
        else
        {
            // An empty slot costs nothing and is shown as free.
            cost = new Cost(0, CurrencyType.Free, 0);
        }
		// A cost label means a store row; a row without one shows repair and durability instead,
		// which are hidden for an empty slot.
		if (costLabel != null)
		{
			costLabel.text = cost.ToString();
		}
        else if (equipment == null)
        {
            repair.SetActive(false);
        }
        else
        {
            repair.SetActive(true);
            durability.fillAmount = equipment.Durability.CurrentPercentageLeft;
        }

        if (equipment != null)
		{
			nameLabel.text = equipment.Name;

            IPlayer player = CYVERAGameState.Instance.HumanPlayer;

            // Without an explicit comparison piece, one is picked by type; for a Bat when no bat
            // is equipped, an accessory may be compared instead.
            Equipment equipmentFromPlayer = equipmentToCompare;
            if (equipmentFromPlayer == null)
            {
                if (equipment.EquipmentType == EquipmentType.Bat)
                {
                    equipmentFromPlayer = player.EquipmentList.Find(e => e.EquipmentType == EquipmentType.Bat);
                    if (equipmentFromPlayer == null)
                    {
                        List<Equipment> accessories = player.EquipmentList.FindAll(e => e.EquipmentType == EquipmentType.Accessory);
                        // Zero or one accessory gives no comparison; with more, the accessory
                        // whose effect values sum lowest is compared. For example, sums of 4 and 2
                        // pick the second; ties keep the earlier one.
                        if (accessories.Count <= 1)
                        {
                            equipmentFromPlayer = null;
                        }
                        else
                        {
                            float lowestSkillValue = float.MaxValue;
                            Equipment lowestRatedAccessory = null;
                            foreach (Equipment accessory in accessories)
                            {
                                float thisValue = 0;
                                foreach (float value in accessory.EffectValues.Values)
                                {
                                    thisValue += value;
                                }
                                if (thisValue < lowestSkillValue)
                                {
                                    lowestSkillValue = thisValue;
                                    lowestRatedAccessory = accessory;
                                }
                            }
                            equipmentFromPlayer = lowestRatedAccessory;
                        }
                    }
                }
                else if (equipment.EquipmentType == EquipmentType.Accessory)
                {
                    List<Equipment> accessories = player.EquipmentList.FindAll(e => e.EquipmentType == EquipmentType.Accessory);
                    Equipment bat = player.EquipmentList.Find(e => e.EquipmentType == EquipmentType.Bat);

                    // With several accessories, compare against the lowest sum; with one accessory
                    // plus a bat, compare against that accessory. Otherwise compare against the
                    // bat, which is null when none is equipped, so a lone accessory without a bat
                    // gets no comparison.
                    if (accessories.Count > 1)
                    {
                        float lowestSkillValue = float.MaxValue;
                        Equipment lowestRatedAccessory = null;
                        foreach (Equipment accessory in accessories)
                        {
                            float thisValue = 0;
                            foreach (float value in accessory.EffectValues.Values)
                            {
                                thisValue += value;
                            }
                            if (thisValue < lowestSkillValue)
                            {
                                lowestSkillValue = thisValue;
                                lowestRatedAccessory = accessory;
                            }
                        }
                        equipmentFromPlayer = lowestRatedAccessory;
                    }
                    else if (accessories.Count == 1 && bat != null)
                    {
                        equipmentFromPlayer = accessories[0];
                    }
                    else
                    {
                        equipmentFromPlayer = bat;
                    }
                }
                else
                {
                    // Other types compare with the first equipped piece of the same type, or with
                    // nothing.
                    equipmentFromPlayer = player.EquipmentList.Find(e => e.EquipmentType == equipment.EquipmentType);
                }
            }

            string desc = string.Empty;
			// Builds one entry per skill, where diff is the new effect minus the old. With old 2
			// and new 5 the entry is a green +3; with old 5 and new 2 it is a red -3.
			foreach (SkillType skillType in Enums.Get<SkillType>())
			{
                float old = 0;
                float nu = 0;
                if (equipmentFromPlayer != null && equipmentFromPlayer.EffectValues.ContainsKey(skillType))
                {
                    old = equipmentFromPlayer.EffectValues[skillType];
                }
				if (equipment.EffectValues.ContainsKey(skillType))
				{
					nu = equipment.EffectValues[skillType];
				}
                float diff = nu - old;
                // Against no comparison piece, any nonzero new value takes the green branch.
                if ((equipmentFromPlayer == null && nu != 0) || diff > 0)
                {
                    desc += string.Format("{1}{0}{2:+#;-#}[-]  ", skillType.ToString(), IncreaseColor, diff);
                }
                else
                {
                    if (diff < 0)
                    {
                        desc += string.Format("{1}{0}{2:+#;-#}[-]  ", skillType.ToString(), DecreaseColor, diff);
                    }
                    else
                    {
                        // Equal values get an = entry only when both sides are nonzero; skills
                        // absent from both are left out.
                        if (old != 0 && nu != 0)
                        {
                            desc += string.Format("{1}{0}=[-]  ", skillType.ToString(), SameColor);
                        }
                    }
                }
            }
			descriptionLabel.text = desc;
		}
		else
		{
			nameLabel.text = "(NONE)";
			icon.spriteName = EmptySprite;

            IPlayer player = CYVERAGameState.Instance.HumanPlayer;
            // An empty slot lists in red each skill the currently equipped piece of this type
            // would stop giving; for example, an old value of 4 shows as -4.
            Equipment equipmentFromPlayer = player.EquipmentList.Find(e => e.EquipmentType == equipmentType);

			string desc = string.Empty;
			foreach (SkillType skillType in Enums.Get<SkillType>())
			{
				float old = 0;
				if (equipmentFromPlayer != null && equipmentFromPlayer.EffectValues.ContainsKey(skillType))
				{
					old = equipmentFromPlayer.EffectValues[skillType];
				}
				float diff = 0 - old;
				if (diff < 0)
				{
					desc += string.Format("{1}{0}{2:+#;-#}[-]  ", skillType.ToString(), DecreaseColor, diff);
                }
			}
			descriptionLabel.text = desc;
		}

		GetComponent<UIButtonMessage>().target = parent;
		// Rows without a cost label override the parent target with the nearest EquipChangePanel
		// ancestor.
		if (costLabel == null)
		{
			GetComponent<UIButtonMessage>().target = NGUITools.FindInParents<EquipChangePanel>(gameObject).gameObject;
		}

        SetSelected(false);
    }

    public void SetInfoForCurrency(GameObject parent, StoreItemDescription storeItemDescription, CurrencyItem currency)
    {
        type = StoreItem.Type.Currency;
        this.currency = currency;
        description = storeItemDescription;
        cost = currency.Cost;
        costLabel.text = cost.ToString();
        nameLabel.text = currency.Title;
        descriptionLabel.text = string.Empty;
        GetComponent<UIButtonMessage>().target = parent;
        SetSelected(false);
    }

    /// <summary>
    /// Selected rows use the white square tinted by the frame's TeamColorWidget; unselected rows
    /// disable that widget and reset the frame to white.
    /// </summary>
    public void SetSelected(bool selected)
    {
        if (selected)
        {
            frame.spriteName = SelectedSpriteName;
			TeamColorWidget tcw = frame.GetComponent<TeamColorWidget>(); tcw.enabled = true; tcw.UpdateWidget();
        }
        else
        {
            frame.spriteName = UnselectedSpriteName;
			TeamColorWidget tcw = frame.GetComponent<TeamColorWidget>(); tcw.enabled = false;
			frame.color = Color.white;
        }
    }
}
