/*
 * Panel where the player picks an owned item to apply. Show marks it running and fills the slots.
 * A chosen slot, or a mid-game cancel, calls Hide, which ends WaitForCompletion so the caller's
 * callback receives the selected item and slot index. Mid-game, the panel sits centered and hidden
 * until it is shown.
 */
using System;
using System.Collections;

using UnityEngine;
using ObjectPersistence;
using System.Collections.Generic;

public class UseItemPanel : MonoBehaviour
{
    private bool isRunning = false;
    private Item m_selectedItem = null;
    /// <summary>
    /// This index is not reset after completion, so it only has meaning when the item passed
    /// alongside it is not null.
    /// </summary>
    private int m_selectedIndex = 0;

    private string useItemText = "Tap an item to apply it.";
    private string noItemText = "No items available.";

    [SerializeField]
    ItemSlot[] m_itemSlots;
    [SerializeField] MatchButtonBar m_matchButtonBar;

    [SerializeField]
    UILabel m_textLabel;
    [SerializeField]
    UILabel m_noItemsLabel;

    public bool IsMidGame { get; set; }

    public void Show()
    {
        isRunning = true;
        gameObject.SetActive(true);
        Populate();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
        isRunning = false;
    }

    public bool IsShowing()
    {
        return isRunning;
    }

    /// <summary>
    /// Coroutine that polls once per frame. After Hide it passes the item (null when cancelled
    /// without a pick) and the index, then clears the item for the next use.
    /// </summary>
    public IEnumerator WaitForCompletion(Action<object[]> onComplete)
    {
        while (isRunning)
        {
            yield return null;
        }
        onComplete(new object[]{m_selectedItem, m_selectedIndex});
        m_selectedItem = null;
    }

    public void MatchStart()
    {
        Populate();
    }


    public ItemSlot[] GetItemSlots()
    {
        return m_itemSlots;
    }

    private void Start()
    {
        if (IsMidGame)
        {
            var pos = transform.localPosition;
            pos.x = 0f;
            pos.y = 0f;
            transform.localPosition = pos;
            gameObject.SetActive(false);
        }
    }
	
	public void Populate()
	{
		// Set when any slot holds an item. If none do, the panel-wide empty message replaces the
		// per-slot ones.
		bool textToDisplay = false;
		foreach (ItemSlot itemSlot in m_itemSlots)
		{
			var item = CYVERAGameState.Instance.GetItemInSlot(itemSlot.Index);
			int count = 0;
			if (item != null)
			{
				textToDisplay = true;
				count = CYVERAGameState.Instance.GetNumItemsOwned(item.Id);
			}
            if (IsMidGame)
                itemSlot.SetInfoForMidGame(item, count);
            else
			    itemSlot.SetInfo(item, count);
		}
		if (textToDisplay)
        {
            m_textLabel.text = useItemText;
            m_noItemsLabel.gameObject.SetActive(false);
        }
        else
        {
            m_textLabel.text = noItemText;
            m_noItemsLabel.gameObject.SetActive(true);
            foreach (ItemSlot itemSlot in m_itemSlots)
            {
                itemSlot.NoItemLabel.gameObject.SetActive(false);
            }
        }
	}
    
    private void OnItemSlotApplyClicked(GameObject go)
    {
        // While an item is active, the player is offered a one-currency unlock. After the
        // purchase, the handler runs again for the same button.
        if (m_matchButtonBar != null && m_matchButtonBar.IsItemActivated == true)
        {
            PurchasePopup.ShowBuy(new PurchasePopup.BasicPopupData("ITEM COOLDOWN", "Item usage is on cooldown. Unlock?", new Cost(1, CurrencyType.MLBucks), "Item", "UseItemIcon"),
                    1, (purchased) => { m_matchButtonBar.UnlockPurchased();
                                      this.OnItemSlotApplyClicked(go); },
                    null /*OnCancelCallback*/
                );

        }
        else
        {
            // The clicked button's parent carries the ItemSlot.
            ItemSlot slot = go.transform.parent.GetComponent<ItemSlot>();
            m_selectedItem = slot.Item;
            m_selectedIndex = slot.Index;
            Hide();
        }
    }

    private void OnCancelClicked()
    {
        // Mid-game, Hide ends the wait with no item, and otherwise the panel transitions out.
        if (IsMidGame)
            Hide();
        else
            GetComponent<TransitionTranslation>().TransitionOut();
    }

    public void OnSkillFilterItemClicked(GameObject go)
    {

    }
}
