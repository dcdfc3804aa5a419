/*
 * Lists the player's purchased items in a scrollable grid, one row per distinct item Id, adding
 * rows one at a time with a short pause between them. Using an item from a row updates the game
 * state, shows a confirmation popup, and rebuilds the list when the popup is closed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ObjectPersistence;
public class InventoryList : MonoBehaviour
{
	#region Serialized
	[SerializeField] UIDraggablePanel dragPanel;
	[SerializeField] float topMargin = 0;
	[SerializeField] float bottomMargin = 0;
	[SerializeField] InventoryItem inventoryItemPrefab;
	#endregion

	static readonly float PopulateDelay = 0.1f;//Duration (seconds) between adding inventory items to the grid. "Animation."

	UIGrid grid;
	EquipItem selectedItem;

	void Awake()
	{	
		grid = GetComponent<UIGrid>();
	}

	#region API
	public void Refresh()
	{
		// The coroutine is started by name so it can also be stopped by name; a refresh already in
		// progress is cancelled before the rows are cleared.
		StopCoroutine("RefreshCoroutine");
		for(int i = 0; i < grid.transform.GetChildCount(); i++)
		{
			GameObject go = grid.transform.GetChild(i).gameObject;
			// Destroy only takes effect at the end of the frame, so the child count stays the same
			// during this loop, and deactivating each row hides it at once.
			go.SetActive(false);
			Destroy(go);
		}
		StartCoroutine("RefreshCoroutine");
	}
	IEnumerator RefreshCoroutine()
	{
		List<Item> itemsFound = new List<Item>();
		int j = 0;
		Item[] items = ObjectPersistence.CYVERAGameState.Instance.ItemsPurchased;
		foreach(Item i in items)
		{
			// Later purchases with an Id already listed are skipped, so the row shows the first
			// one found.
			if(itemsFound.Find((Item t) => { return t.Id == i.Id; }) != null)
				continue;
			else
			{
				itemsFound.Add(i);
				GameObject go = NGUITools.AddChild(grid.gameObject, inventoryItemPrefab.gameObject);
				InventoryItem ii = go.GetComponent<InventoryItem>();
				// Zero-padded names such as 002_Item keep the rows in order by name, and each row
				// is placed j cell heights down.
				go.name = string.Format("{0:D3}_Item", j);
				go.transform.localPosition = new Vector3(0, -j * grid.cellHeight, 0);
				ii.SetInfo(i);
				j++;
				// With 10 distinct items, the list takes about one second to fill.
				yield return new WaitForSeconds(PopulateDelay);
			}
		}
	}
	#endregion

	public void OnUIResized()
	{
		Vector4 clipRange = dragPanel.GetComponent<UIPanel>().clipRange;
		float hDip = ScreenManager.ScreenDipHeight - bottomMargin - topMargin;
		clipRange.y = -hDip / 2;
		clipRange.w = hDip;
		dragPanel.GetComponent<UIPanel>().clipRange = clipRange;
	}

	void OnUseItemClicked(GameObject go)
	{
		// go is the clicked button, and the row is found among its parents.
		InventoryItem clicked = NGUITools.FindInParents<InventoryItem>(go);
		CYVERAGameState.Instance.UseItem(clicked.item);
		string message = string.Format("{0} activated!\n\n({1})", clicked.item.Title, clicked.item.Description, clicked.item);
		UiPlayerModel playerModel = (UiPlayerModel)FindObjectOfType(typeof(UiPlayerModel));
		playerModel.gameObject.SetActive(false);
		ModalPopup popup = PopupFactory.CreateModalPopup(message, "USE ITEM", new Vector2(180, 200), PopupButtons.OK, UIWidget.Pivot.Center);
		StartCoroutine(popup.GetResult((result) =>
		{
			// Refresh rebuilds the rows so the quantities reflect the used item.
			Refresh();
			popup.Close();
			playerModel.gameObject.SetActive(true);
		}));
	}
}
