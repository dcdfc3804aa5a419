/*
 * Shows the human player's equipped items in five slots inside a scrollable grid, and handles
 * selecting a slot, changing its equipment and repairing it. Refresh reads the player's equipment
 * list from the shared game state and fills the slots. Clicking a slot toggles a single selection
 * and shows an options row beside it. Changing and repairing both end by calling Refresh, and a
 * repair also spends currency and saves the game state to disk. OnUIResized fits the scroll clip
 * area to the screen height minus the margins.
 */
using UnityEngine;
using System.Collections.Generic;
using ObjectPersistence;
public class EquipList : MonoBehaviour
{
	#region Serialized
	[SerializeField] UIDraggablePanel dragPanel;
	[SerializeField] float topMargin = 0;
	[SerializeField] float bottomMargin = 0;
	[SerializeField] EquipItem equipHead;
	[SerializeField] EquipItem equipHands;
	[SerializeField] EquipItem equipFeet;
	[SerializeField] EquipItem equipAccA;
	[SerializeField] EquipItem equipAccB;
	[SerializeField] GameObject equipOptions;
	#endregion

	/// <summary>
	/// Taken from this object in Awake; the click handler repositions it after showing or hiding
	/// the options row.
	/// </summary>
	UIGrid grid;
	/// <summary>
	/// The one slot currently selected, or null; OnCancelClicked and OnChangeClicked act on it.
	/// </summary>
	EquipItem selectedItem;

	void Awake()
	{	
		grid = GetComponent<UIGrid>();
	}
	
	#region API
	public void Refresh()
	{
		Equipment equipment;
		ObjectPersistence.IPlayer p = ObjectPersistence.CYVERAGameState.Instance.HumanPlayer;
		
		// List.Find returns null when no item of this type is equipped, and that null is passed on
		// to the slot.
		equipment = p.EquipmentList.Find((Equipment e) => { return e.EquipmentType == EquipmentType.HeadWear; } );
		equipHead.SetInfo(equipment, EquipmentType.HeadWear);
		equipment = p.EquipmentList.Find((Equipment e) => { return e.EquipmentType == EquipmentType.Glove; } );
		equipHands.SetInfo(equipment, EquipmentType.Glove);
		equipment = p.EquipmentList.Find((Equipment e) => { return e.EquipmentType == EquipmentType.Footwear; } );
		equipFeet.SetInfo(equipment, EquipmentType.Footwear);
		// The bat goes in the first accessory slot, and the accessory branches below may overwrite
		// it.
		Equipment bat = p.EquipmentList.Find((Equipment e) => { return e.EquipmentType == EquipmentType.Bat; } );
		equipAccA.SetInfo(bat, EquipmentType.Bat);
		List<Equipment> accessories = p.EquipmentList.FindAll((Equipment e) => { return e.EquipmentType == EquipmentType.Accessory; } );
		// With one accessory, AccA keeps the bat (or null) and AccB gets the accessory. With two
		// or more, both slots show accessories and the bat is not displayed; for example, a bat
		// plus two accessories logs the bat warning and AccA shows accessories[0].
		if(accessories.Count == 0)
		{
			if(bat == null)
				equipAccA.SetInfo(null, EquipmentType.Bat);
			equipAccB.SetInfo(null, EquipmentType.Accessory);
		}
		else if(accessories.Count == 1)
		{
			equipAccB.SetInfo(accessories[0], EquipmentType.Accessory);
		}
		else
		{
			if(accessories.Count > 2)
				Debug.LogWarning(accessories.Count + " accessories equipped, but only 2 are allowed.");
			if(bat != null)
				Debug.LogWarning(accessories.Count + " accessories equipped, but only 1 is allowed (due to bat).");
			equipAccA.SetInfo(accessories[0], EquipmentType.Accessory);
			equipAccB.SetInfo(accessories[1], EquipmentType.Accessory);
		}
	}
	#endregion

	/// <summary>
	/// Passing the selected slot back to the click handler deselects it, because that handler
	/// toggles off a slot that is already selected.
	/// </summary>
	void OnCancelClicked() { OnEquipItemClicked(selectedItem.gameObject); }
	void OnChangeClicked()
	{
		EquipChangePanel.Show(selectedItem.equipmentType, selectedItem.equipment);
		// When the change panel finishes, the slot is deselected first, then Refresh reloads every
		// slot from the updated equipment list.
		StartCoroutine(EquipChangePanel.WaitForCompletion(() =>
		{
			OnEquipItemClicked(selectedItem.gameObject);
			Refresh();
		}));
	}

	void OnEquipItemClicked(GameObject go)
	{
		EquipItem item = go.GetComponent<EquipItem>();
		// Clicking the selected slot again clears the selection and hides the options row.
		if(item == selectedItem)
		{
			item.SetSelected(false);
			selectedItem = null;
			equipOptions.SetActive(false);
			grid.Reposition();
		}
		else
		{
			item.SetSelected(true);
			selectedItem = item;
			equipOptions.SetActive(true);
			// The options object takes the slot's name plus a suffix, so a grid that orders
			// children by name places it right after the selected slot.
			equipOptions.name = item.name+"zzz";
			// Only one slot stays highlighted, because every other slot is unselected.
			if(item != equipHead)
				equipHead.SetSelected(false);
			if(item != equipHands)
				equipHands.SetSelected(false);
			if(item != equipFeet)
				equipFeet.SetSelected(false);
			if(item != equipAccA)
				equipAccA.SetSelected(false);
			if(item != equipAccB)
				equipAccB.SetSelected(false);

			grid.Reposition();
			// Scrolls the panel with spring strength 13 to a y of minus the slot's y minus 7,
			// which brings the selected slot toward the top of the view.
			SpringPanel.Begin(dragPanel.gameObject, new Vector3(dragPanel.transform.localPosition.x, -item.transform.localPosition.y - 7, 0), 13f);
		}
	}

	void OnRepairButtonClicked(GameObject go)
	{
		// The player model is hidden while a repair popup is open, and every popup callback below
		// shows it again.
		UiPlayerModel playerModel = (UiPlayerModel)FindObjectOfType(typeof(UiPlayerModel));
		playerModel.gameObject.SetActive(false);
		EquipItem item = NGUITools.FindInParents<EquipItem>(go);
		// A percentage of 1 or more counts as full, so only an OK popup is shown and nothing is
		// charged.
		if(item.equipment.Durability.CurrentPercentageLeft >= 1f)
		{
			string s = string.Format("{0} is already at full durability.", item.equipment.Name);
			ModalPopup popup = PopupFactory.CreateModalPopup(s, "REPAIR", new Vector2(180, 200), PopupButtons.OK, UIWidget.Pivot.Center);
			StartCoroutine(popup.GetResult((result) =>
			{
				popup.Close();
				playerModel.gameObject.SetActive(true);
			}));
		}
		else
		{
			Cost repairCost = item.equipment.RefillCost;
			Cost availableFunds;
			// MLBucks costs are paid from MLBucks; every other currency type is checked against
			// in-game currency.
			switch(repairCost.CurrencyType)
			{
			case CurrencyType.MLBucks:
				availableFunds = new Cost(CYVERAGameState.Instance.MLBucks, CurrencyType.MLBucks);
				break;
			default:
				availableFunds = new Cost(CYVERAGameState.Instance.InGameCurrency, CurrencyType.InGameCurrency);
				break;
			}
			// Funds are compared when the popup is built, and the popup text shows both the cost
			// and the balance.
			if(availableFunds.Amount >= repairCost.Amount)
			{
				string s = string.Format("Repair {0} to full for {1}?\n\n(Funds: {2})", item.equipment.Name, repairCost.ToString(), availableFunds.ToString());
				ModalPopup popup = PopupFactory.CreateModalPopup(s, "REPAIR", new Vector2(180, 200), PopupButtons.YesNo, UIWidget.Pivot.Center);
				StartCoroutine(popup.GetResult((result) =>
				{
					if(result == PopupResult.Yes)
					{
						switch(repairCost.CurrencyType)
						{
						case CurrencyType.MLBucks:
							// Whole units are deducted, so a cost of 12.4 removes 12.
							CYVERAGameState.Instance.MLBucks -= Mathf.RoundToInt(repairCost.Amount);
							break;
						default:
							CYVERAGameState.Instance.InGameCurrency -= Mathf.RoundToInt(repairCost.Amount);
							break;
						}
						// The item is refilled and the game state saved before Refresh redraws the
						// slots.
						item.equipment.Refill();
						CYVERAGameState.Instance.SaveAsThread(Application.persistentDataPath + "/CYVERAGameState.xml");
						Refresh();
					}
					popup.Close();
					playerModel.gameObject.SetActive(true);
				}));
			}
			else
			{
				string s = string.Format("{0} would cost {1} to repair to full. Insufficient funds!\n\n[ff3333](Funds: {2})[-]\n\nWould you like to go to the Currency Store?", item.equipment.Name, repairCost.ToString(), availableFunds.ToString());
				ModalPopup popup = PopupFactory.CreateModalPopup(s, "REPAIR", new Vector2(180, 200), PopupButtons.YesNo, UIWidget.Pivot.Center);
				StartCoroutine(popup.GetResult((result) =>
				{
					popup.Close();
					playerModel.gameObject.SetActive(true);
					// On Yes, the store opens after the popup has closed and the model is shown
					// again.
					if(result == PopupResult.Yes)
						StorePanel.Toggle();
				}));
			}
		}
	}

	public void OnUIResized()
	{
		Vector4 clipRange = dragPanel.GetComponent<UIPanel>().clipRange;
		// Clip height is the screen height less both margins. With a height of 480 and margins of
		// 40 and 60 it is 380, and a centre y of -190 puts the clip's top edge at the panel
		// origin.
		float hDip = ScreenManager.ScreenDipHeight - bottomMargin - topMargin;
		clipRange.y = -hDip / 2;
		clipRange.w = hDip;
		dragPanel.GetComponent<UIPanel>().clipRange = clipRange;
	}
}
