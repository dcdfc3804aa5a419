/*
 * Fills the store's detail view for a selected StoreItem with the description and cost of the
 * object its type names, adds a durability word for equipment, and aims the buy and cancel buttons
 * at the given parent.
 */
using System;
using UnityEngine;
using ObjectPersistence;

public class StoreItemDescription : MonoBehaviour {

    /// <summary>
    /// Indexed by the equipment's DurabilityRating, which must be 0 to 7; any other value throws
    /// IndexOutOfRangeException.
    /// </summary>
    private static readonly string[] DurabilityText = new string[]{ "Very Low", "Low", "Medium Low", "Medium", "Medium High", "High", "Very High", "Nearly Unbreakable" };

    [SerializeField] private UILabel descriptionLabel;
    [SerializeField] private UILabel costLabel;
    [SerializeField] private GameObject buyButton;
    [SerializeField] private GameObject cancelButton;

    public StoreItem storeItem;

    public void SetInfo(GameObject parent, StoreItem storeItem)
    {
        this.storeItem = storeItem;
        Cost cost = null;
        bool selectable = true;

        // Each case reads the object set by the matching StoreItem.SetInfoFor call, and that
        // object must be non-null.
        switch (storeItem.type)
        {
            case StoreItem.Type.Item:
                descriptionLabel.text = storeItem.item.Description;
                cost = storeItem.item.Cost;
                break;
            case StoreItem.Type.Facility:
                descriptionLabel.text = storeItem.facility.Description;
                cost = storeItem.facility.Cost;
                break;
            case StoreItem.Type.Equipment:
                descriptionLabel.text = storeItem.equipment.Description;
                cost = storeItem.equipment.Cost;
                break;
            case StoreItem.Type.Currency:
                descriptionLabel.text = storeItem.currency.Description;
                cost = storeItem.currency.Cost;
                break;
            // Unknown types show a zero in-game currency cost and leave the description text
            // unchanged.
            default:
                cost = new Cost(0, CurrencyType.InGameCurrency, 0);
                break;
        }

        costLabel.text = cost.ToString();
        if (storeItem.type == StoreItem.Type.Equipment)
        {
            costLabel.text += " (Durability: " + DurabilityText[storeItem.equipment.DurabilityRating] + ")";
        }
        buyButton.GetComponent<UIButtonMessage>().target = parent;
        cancelButton.GetComponent<UIButtonMessage>().target = parent;
    }
}
