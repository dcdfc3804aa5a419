/*
 * Shows one item slot on the hub or during play. SetInfo shows a grey "tap to add" state when
 * there is no item or the quantity is zero. Otherwise it shows the icon, title and count, plus an
 * apply button for hub-usable items that are not yet active. SetInfoForMidGame runs SetInfo first,
 * then replaces the label and apply-button state with the mid-game rules.
 */
using UnityEngine;
using ObjectPersistence;

public class ItemSlot : MonoBehaviour {
	
	[SerializeField]
	private IconButton itemButton;
	[SerializeField]
	private UILabel quantityLabel;
	[SerializeField]
	private BoxButton applyButton;
	[SerializeField]
	private UILabel description;
	[SerializeField]
	private UISprite backing;
	[SerializeField]
	private UISprite backingUsed;
	
	[SerializeField]
	private UILabel noItemLabel;
	public UILabel NoItemLabel {
		get {
			return noItemLabel;
		}
	}
	
	private static readonly string IconBackgroundSpriteOff = "Item_Circle_NotUsed_inside";
	private static readonly string IconBackgroundSpriteUsed = "Item_Circle_Used_Inside";
	private static readonly string IconFrameSpriteOff = "Item_Circle_NotUsed_Outside";
	private static readonly string IconFrameSpriteUsed = "Item_Circle_Used";
	
	
	
	[SerializeField]
	private int index;
	
	public int Index {
		get {
			return index;
		}
	}
	
	private Item item;
	private int quantity;
	
	public Item Item {
		get {
			return item;
		}
	}
	
	/// <summary>
	/// quantity is the number owned. The used, active copy is subtracted before display.
	/// </summary>
	public void SetInfo(Item item, int quantity) {
		this.item = item;
		BoxCollider box = itemButton.collider as BoxCollider;
		
		if (item == null || quantity == 0) {
			quantityLabel.gameObject.SetActive(false);
			applyButton.gameObject.SetActive(false);
			noItemLabel.gameObject.SetActive(true);
			
			noItemLabel.text = "TAP SLOT\nto add item";
			noItemLabel.color = new Color(0.5568628f, 0.6f, 0.58431375f, 1);
			
			backingUsed.gameObject.SetActive(false);
			backing.gameObject.SetActive(true);
			
			itemButton.IconBackground = IconBackgroundSpriteOff;
			itemButton.IconFrame = IconFrameSpriteOff;
			
			itemButton.IconName = string.Empty;
			
            // The empty hit area is 70x90 and shifted 21 down to cover the prompt. The filled one
            // is 54x54 on the icon.
            box.center = new Vector3(0, -21, 0);
            box.size = new Vector3(70, 90, 1);
			
			if (description != null)
				description.gameObject.SetActive(false);
			
			return;
		}
		
		if (description != null) {
			description.text = item.Title;
			description.gameObject.SetActive(true);
		}
		
		backingUsed.gameObject.SetActive(true);
		backing.gameObject.SetActive(false);
		
		itemButton.IconBackground = IconBackgroundSpriteUsed;
		itemButton.IconFrame = IconFrameSpriteUsed;
		
		noItemLabel.gameObject.SetActive(false);
		
		box.center = new Vector3(0.5f, 0.5f, -0.75f);
		box.size = new Vector3(54, 54, 1);
		
		quantityLabel.gameObject.SetActive(true);
		// An active copy is not counted as spare, e.g. 3 owned with one in use shows x2.
		if (item.Used)
			quantity--;
		
		quantityLabel.text = string.Format("x{0}", quantity);
		
		// The apply button starts hidden and is shown only for hub-usable items that are not in
		// use. Active items show their remaining durability in the label instead.
		applyButton.gameObject.SetActive(false);
		if (item.CanUseFromHUB) {
			if (item.Used) {
				applyButton.gameObject.SetActive(false);
				noItemLabel.gameObject.SetActive(true);
				
				noItemLabel.color = Color.black;
				noItemLabel.text = string.Format("ACTIVE\n{0:P0} remaining", item.Durability.CurrentPercentageLeft);
			} 
			else {
				applyButton.gameObject.SetActive(true);
			}
		}
			
		itemButton.IconName = item.IconName;
	}
	
	public void SetInfoForMidGame(Item item, int quantity) {
		SetInfo(item, quantity);
		
		// Empty slots keep SetInfo's empty layout but read EMPTY.
		if (item == null || quantity == 0) {
			noItemLabel.text = "EMPTY";
			return;
		}
		
		if (item.CanUseMidGame) {
			if (item.Used) {
				applyButton.gameObject.SetActive(false);
				noItemLabel.gameObject.SetActive(true);
				
				noItemLabel.text = string.Format("ACTIVE\n{0:P0} remaining", item.Durability.CurrentPercentageLeft);
			} 
			else {
				applyButton.gameObject.SetActive(true);
			}
		}
		else {
			applyButton.gameObject.SetActive(false);
			noItemLabel.gameObject.SetActive(true);
			if (item.Used) {
				noItemLabel.text = string.Format("ACTIVE\n{0:P0} remaining", item.Durability.CurrentPercentageLeft);
			}
			else {
				noItemLabel.text = "Not useable\nduring play";
			}
		}
	}
}
