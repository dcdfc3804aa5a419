/*
 * Fills one inventory row from an Item: its title, its description, how many unused copies the
 * player owns, and a use/repair button whose state depends on whether the row is shown during a
 * match. The button's messages go to the enclosing UseItemPanel in a match, or to the enclosing
 * InventoryList in the hub.
 */
using UnityEngine;
using System.Linq;
using ObjectPersistence;

public class InventoryItem : MonoBehaviour
{
	static readonly string EmptySprite = "inventory_active_circle";

	[SerializeField] UISprite frame;
	[SerializeField] UILabel nameLabel;
	[SerializeField] UILabel descriptionLabel;
	[SerializeField] UISprite icon;
	[SerializeField] UILabel quantityLabel;
	[SerializeField] GameObject repairButton;
	[SerializeField] UILabel repairLabel;
	[SerializeField] UIFilledSprite durabilitySprite;

	public Item item;

	public void SetInfo(Item item)
	{
		SetInfo(item, false);
	}

	public void SetInfo(Item item, bool isInMatch)
	{
		this.item = item;

		nameLabel.text = item.Title;
		descriptionLabel.text = item.Description;
		Debug.Log("Setting info");
		// Counts purchased entries with the same Id that are not yet used; three copies with one
		// used shows x2.
		quantityLabel.text = string.Format("x{0}", CYVERAGameState.Instance.ItemsPurchased.Where(i => i.Id == item.Id && !i.Used).ToArray().Length);
		if(isInMatch)
		{
			if(!item.CanUseMidGame)
				Debug.LogWarning("Item showing up for use in match, but is not usable: "+item.Title, this);
			repairButton.SetActive(true);
			// In a match, it is this row's own button message that is aimed at the parent
			// UseItemPanel.
			GetComponent<UIButtonMessage>().target = NGUITools.FindInParents<UseItemPanel>(gameObject).gameObject;
			if(item.Used)
			{
				// For a used item, only the first effect's durability is shown, and only if that
				// effect has one.
				if(item.Effects[0].Durability != null)
				{
					durabilitySprite.fillAmount = item.Effects[0].Durability.CurrentPercentageLeft;
					repairLabel.text = "ACTIVE";
				}
			}
			else
			{
				durabilitySprite.fillAmount = 1f;
				repairLabel.text = "USE";
			}
		}
		else if(!item.Used)
		{
			// Outside a match, an unused item gets a button only if it can be used from the hub.
			if(item.CanUseFromHUB)
			{
				repairButton.SetActive(true);
				repairButton.GetComponent<UIButtonMessage>().target = NGUITools.FindInParents<InventoryList>(gameObject).gameObject;
			}
			else
			{
				repairButton.SetActive(false);
			}
		}
		else
		{
			repairButton.SetActive(true);
			if(item.Durability != null)
				durabilitySprite.fillAmount = item.Durability.CurrentPercentageLeft;
		}
	}
}
