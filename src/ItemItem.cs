/*
 * Fills one row of the item shop list. SetInfo counts the player's purchased copies of the item,
 * checks whether it sits in one of three item slots, and sets a use banner and a buy banner. The
 * use banner shows ACTIVE/INACTIVE durability, USE or ASSIGN; the buy banner shows the cost. Start
 * points both banners at the ItemsScreen found among the parents, and SetInfo names the handler
 * for each state through functionName. Start also records the frame's inspector sprite and colour,
 * so each SetInfo can restore them before applying a state.
 */
using UnityEngine;
using ObjectPersistence;

public class ItemItem : MonoBehaviour {
	
	[SerializeField] private UISprite icon;
	[SerializeField] private UILabel itemName;
	[SerializeField] private UISprite frame;
	[SerializeField] private UILabel description;
	[SerializeField] private UILabel quantity;
	
	[SerializeField] private BannerButton buyBannerButton;
	[SerializeField] private BannerButton useBannerButton;
	
	[SerializeField] private GameObject equippedRoot;
	[SerializeField] private UILabel equippedLabel;
	
	private ObjectPersistence.Item item;
	
	private UIAudioSFX audioScriptUse;
	private UIAudioSFX audioScriptBuy;
	
	/// <summary>
	/// Captured in Start and restored at the top of SetInfo. If SetInfo runs before Start, they are
	/// still white and empty.
	/// </summary>
	private Color defaultFrameColor = Color.white;
	private string defaultFrameSpriteName = string.Empty;
	[SerializeField]
	private string equippedFrameSpriteName = "TeamColouredButton";
	
	
	public ObjectPersistence.Item Item {
		get {
			return item;
		}
	}
	
	
	
	private void Start() {
		defaultFrameColor = frame.color;
		defaultFrameSpriteName = frame.spriteName;
		
		// Both banners target the parent ItemsScreen; their handler names stay blank until SetInfo
		// picks one.
		buyBannerButton.target = NGUITools.FindInParents<ItemsScreen>(gameObject).gameObject;
		buyBannerButton.functionName = string.Empty;
		
		useBannerButton.target = NGUITools.FindInParents<ItemsScreen>(gameObject).gameObject;
		useBannerButton.functionName = string.Empty;

		audioScriptBuy = buyBannerButton.GetComponent<UIAudioSFX>();
		audioScriptUse= useBannerButton.GetComponent<UIAudioSFX>();
	}

	
	/// <summary>
	/// currentSlot is the item slot (0 to 2) being edited. When the item sits in that slot, the
	/// banner switches to its "screen open" look.
	/// </summary>
	public void SetInfo(ObjectPersistence.Item item, int currentSlot) {
		DataManager data = DataManager.Instance;
		
		equippedRoot.SetActive(false);
		quantity.gameObject.SetActive(false);
		this.item = item;
		
		frame.spriteName = defaultFrameSpriteName;
		frame.color = defaultFrameColor;
		buyBannerButton.IconSpriteName = string.Empty;
		
		if (item == null) {
			icon.gameObject.SetActive(false);
			buyBannerButton.gameObject.SetActive(false);
            useBannerButton.gameObject.SetActive(false);
			itemName.text = "(null)";
			description.text = string.Empty;
			return;
		}
		
		// Counts entries in ItemsPurchased with this item's Id, e.g. three matching purchases give
		// 3.
		int itemsOwned = System.Array.FindAll(CYVERAGameState.Instance.ItemsPurchased, (i) => i.Id == item.Id).Length;
		
		ObjectPersistence.Item actualItemInSlot = null;
		
		int actualItemQuantity = 0;
		bool equipmentScreenOpen = false;
		int slot = 0;
		// Stops at the first of slots 0 to 2 holding this item. equipmentScreenOpen is reassigned
		// on each pass, so afterwards it reflects the matching slot, or slot 2 if none matched.
		// actualItemInSlot may then hold a different item, which is why its Id is checked again
		// below.
		for (int i = 0; i < 3; i++) {
			equipmentScreenOpen = i == currentSlot;
			
			actualItemInSlot = CYVERAGameState.Instance.GetItemInSlot(i);
			
			if (actualItemInSlot != null && actualItemInSlot.Id == item.Id) {
				slot = i;
				actualItemQuantity = CYVERAGameState.Instance.GetNumItemsOwned(item.Id);
				break;
			}
		}
		// Used items show their durability through P0 as a whole-number percentage, e.g. 0.75
		// becomes 75%. A null Durability leaves the percentage blank. The label is ACTIVE when the
		// item is slotted and INACTIVE otherwise.
		if (item.Used) {
			if (actualItemInSlot != null && actualItemInSlot.Id == item.Id) {
				equippedLabel.text = string.Format("SLOT {0}", slot + 1);
				equippedRoot.SetActive(true);
				useBannerButton.gameObject.SetActive(true);
				// In the slot being edited, the active banner cannot be clicked: its collider is
				// off and it names no handler. Elsewhere it offers OnAssignClicked.
				if (equipmentScreenOpen) {
					frame.spriteName = equippedFrameSpriteName;
                    useBannerButton.collider.enabled = false;
                    useBannerButton.BannerSpriteName = "Repair_Banners";
					useBannerButton.LabelText = string.Format("ACTIVE\n{0:P0}", item.Durability != null ? (object)item.Durability.CurrentPercentageLeft : string.Empty);
					useBannerButton.IconSpriteName = string.Empty;
					useBannerButton.functionName = string.Empty;
				}
				else {
					frame.spriteName = "HintBacking_Dark";
                    useBannerButton.collider.enabled = true;
                    useBannerButton.BannerSpriteName = "Repair_Banners";
                    useBannerButton.LabelText = string.Format("ACTIVE\n{0:P0}", item.Durability != null ? (object)item.Durability.CurrentPercentageLeft : string.Empty);
					useBannerButton.IconSpriteName = string.Empty;
					useBannerButton.functionName = "OnAssignClicked";
				}
			}
			else {
                useBannerButton.collider.enabled = true;
                useBannerButton.gameObject.SetActive(true);
                useBannerButton.BannerSpriteName = "Repair_Banners";
                useBannerButton.LabelText = string.Format("INACTIVE\n{0:P0}", item.Durability != null ? (object)item.Durability.CurrentPercentageLeft : string.Empty);
				useBannerButton.IconSpriteName = string.Empty;
				useBannerButton.functionName = "OnAssignClicked";
			}
		}
		else {
            useBannerButton.collider.enabled = true;
            // For unused items, the use banner is hidden when none are owned. Otherwise it reads
            // USE (purchase-confirm sound) in the slot being edited, and ASSIGN (equip sound)
            // anywhere else.
            if (itemsOwned == 0) {
				useBannerButton.gameObject.SetActive(false);
			}
			else if (itemsOwned >= 1) {
                useBannerButton.gameObject.SetActive(true);
				if (actualItemInSlot != null && actualItemInSlot.Id == item.Id) {
					equippedLabel.text = string.Format("SLOT {0}", slot + 1);
					equippedRoot.SetActive(true);
					if (equipmentScreenOpen) {
						frame.spriteName = equippedFrameSpriteName;
						useBannerButton.BannerSpriteName = "AssignUse_Banners";
						useBannerButton.LabelText = "USE";
						useBannerButton.IconSpriteName = "Equip_Icon_Large";
						useBannerButton.functionName = "OnUseClicked";
						audioScriptUse.buttonType = UIAudioSFX.ButtonType.purchaseConfirm;
					}
					else {
						frame.spriteName = "HintBacking_Dark";
						useBannerButton.BannerSpriteName = "Repair_Banners";
						useBannerButton.LabelText = "ASSIGN";
						useBannerButton.IconSpriteName = "CheckMark_White";
						useBannerButton.functionName = "OnAssignClicked";
                        audioScriptUse.buttonType = UIAudioSFX.ButtonType.equip;
					}
				}
				else {	
					useBannerButton.BannerSpriteName = "Repair_Banners";
					useBannerButton.LabelText = "ASSIGN";
					useBannerButton.IconSpriteName = "CheckMark_White";
					useBannerButton.functionName = "OnAssignClicked";
                    audioScriptUse.buttonType = UIAudioSFX.ButtonType.equip;
				}
			}
		}
		
		// The label is set before the used-item decrement, so it counts every purchase, e.g. X3.
		if (itemsOwned >= 1) {
			quantity.gameObject.SetActive(true);
			quantity.text = string.Format("X{0}", itemsOwned);
			
			// dont count the used item in the total owned left to buy
			if (item.Used) {
				itemsOwned--;
			}
		}
		
		// MakePixelPerfect sizes the icon to its sprite's native pixel size.
		icon.gameObject.SetActive(true);
		icon.spriteName = item.IconName;
		icon.MakePixelPerfect();
		
		// Every non-null item gets a BUY banner wired to OnBuyClicked, with the cost text from
		// Cost.ToString.
		buyBannerButton.gameObject.SetActive(true);
		buyBannerButton.BannerSpriteName = "Buy_Banners";
		buyBannerButton.functionName = "OnBuyClicked";
		buyBannerButton.LabelText = "BUY";
        audioScriptBuy.buttonType = UIAudioSFX.ButtonType.purchase;

		ObjectPersistence.Cost cost = item.Cost;
		buyBannerButton.CostLabelText = cost.ToString();
		buyBannerButton.CurrencyIconSpriteName = string.Empty;
		
		itemName.text = item.Title.ToUpper();
		description.text = item.Description;
	}
}
