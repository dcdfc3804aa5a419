/*
 * Runs a screen for assigning, buying and using items across three equipment slots. OnShow lays
 * out the scroll panel and tab bar, plays the show transitions and calls RefreshInfo. RefreshInfo
 * redraws the slot tabs and binds each ItemItem row to the store's item list for the current slot.
 * An optional second argument either picks a slot or opens the buy popup. Row buttons route to the
 * assign, buy and use handlers, which change the game state's slots, refresh the screen and save
 * the state file. currentSlot is the shared state every refresh reads, and tierBeforeItemUsed must
 * be captured before an item takes effect so UsedPromotionItem can detect a tier change.
 */
using UnityEngine;
using System.Collections.Generic;

using ObjectPersistence;
using CYVERA;
using CYVERA.Network;

public class ItemsScreen : ScreenBase
{
    [SerializeField] UIDraggablePanel scrollPanel;
    [SerializeField] UISprite scrollBarBackground;

    [SerializeField] TransitionTargets topTransition;
    [SerializeField] TransitionTargets bottomTransition;

    [SerializeField] BoxButton tabSlotA;
    [SerializeField] BoxButton tabSlotB;
    [SerializeField] BoxButton tabSlotC;

    [SerializeField] UISprite slotAIcon;
    [SerializeField] UISprite slotBIcon;
    [SerializeField] UISprite slotCIcon;

    [SerializeField] UISprite slotAIconBacking;
    [SerializeField] UISprite slotBIconBacking;
    [SerializeField] UISprite slotCIconBacking;

    [SerializeField] UISprite slotAIconFrame;
    [SerializeField] UISprite slotBIconFrame;
    [SerializeField] UISprite slotCIconFrame;

    [SerializeField] BoxCollider energyBarCollider;

    /// <summary>
    /// Selected slot index, 0 to 2; tab clicks and OnShow set it, and RefreshInfo passes it to
    /// every row.
    /// </summary>
    int currentSlot = 0;
    /// <summary>
    /// Row components gathered in OnStart, including inactive ones, so RefreshInfo can switch each
    /// row on or off.
    /// </summary>
    ItemItem[] items;

    /// <summary>
    /// Item whose use animation is playing; UseItemAnimComplete reads its effects.
    /// </summary>
    private ObjectPersistence.Item usedItem = null;
    /// <summary>
    /// Team tier recorded before an item is used or removed, then compared with the current tier by
    /// UsedPromotionItem.
    /// </summary>
    private ObjectPersistence.Tier tierBeforeItemUsed;

    //==========================================================================
    // METHODS
    //==========================================================================

    #region show/hide
    public override void OnStart()
    {
        // Passing true includes inactive children, so rows hidden by an earlier refresh are still
        // found; RefreshInfo needs this array filled before the first show.
        items = gameObject.GetComponentsInChildren<ItemItem>(true);
    }

    protected override void OnShow()
    {
        // The parameterless show opens on slot 0 with no item to look for.
        OnShow(new object[]{ 0 });
    }
    protected override void OnShow(params object[] args)
    {
        Background.Show( Background.Opacity.Dark );
        CurrencyBar.Show();
        NavigationBar.Show( NavigationBar.GetBackButton( gameObject, "OnBackClicked" ), null, null, null );
        // args[0] must be a boxed int slot index, or this cast throws.
        currentSlot = (int)args[0];
        // Layout sets the Show targets and snaps both transitions to Hide, so it has to run before
        // the transitions below animate to Show.
        Layout();
        topTransition.TransitionToTarget("Show");
        bottomTransition.TransitionToTarget("Show");
        RefreshInfo();

        // A second argument names the item or items to bring into view, as an int or an int[] of
        // ids. With ids {7, 9}, where no slot holds 7 but slot 1 holds 9 and some are owned, the
        // screen switches to slot 1. If neither is equipped but 7 is owned, the slot stays as
        // given. If none is owned, the buy popup opens for 7.
        if ( args.Length == 2 )
        {
            // Holds one placeholder entry that the else branch overwrites with the single id.
            int[] itemIdsToHetero = new int[]{ 0 };
            if ( args[1] is int[] )
                itemIdsToHetero = (int[])args[1];
            else
                itemIdsToHetero[0] = (int)args[1];

            bool foundPlayableItem = false;

            // search for the item in an equipped slot.
            foreach ( int nextItemIdToHetero in itemIdsToHetero )
            {
                // The first slot holding an owned copy of the id wins, and the outer loop stops as
                // well.
                for ( int i = 0; i <= 2; ++i )
                {
                    if(    CYVERAGameState.Instance.GetItemInSlot(i) != null
                        && CYVERAGameState.Instance.GetItemInSlot(i).Id == nextItemIdToHetero
                        && CYVERAGameState.Instance.GetNumItemsOwned( nextItemIdToHetero ) > 0 )
                    {
                        foundPlayableItem = true;
                        currentSlot = i;
                        RefreshInfo();
                        break;
                    }
                }

                if ( foundPlayableItem )
                    break;
            }

            // if we haven't found it equipped, search all of the items
            if ( !foundPlayableItem )
            {
                // An owned but unequipped id counts as playable, but it leaves currentSlot
                // unchanged.
                foreach ( int nextItemIdToHetero in itemIdsToHetero )
                {
                    if( CYVERAGameState.Instance.GetNumItemsOwned( nextItemIdToHetero ) > 0 )
                    {
                        foundPlayableItem = true;
                        break;
                    }
                }
            }

            // go directly to the buy view.
            if ( !foundPlayableItem )
            {
                // Only the first id is offered for purchase, even when several were passed.
                Item itemForBuyView = DataManager.Instance.ItemStore.GetItemById( itemIdsToHetero[0] );
                PurchasePopup.ShowBuy( itemForBuyView, 1 );
            }
        }
    }

    protected override void OnHide()
    {
        topTransition.TransitionToTarget("Hide");
        bottomTransition.TransitionToTarget("Hide");
    }
    private void UpdateTabs()
    {
        // Exactly one tab is focused; a slot outside 0 to 2 leaves the tab states untouched.
        switch (currentSlot)
        {
            case 0: tabSlotA.SetState(BoxButton.eButtonState.Focused); tabSlotB.SetState(BoxButton.eButtonState.Enabled); tabSlotC.SetState(BoxButton.eButtonState.Enabled); break;
            case 1: tabSlotA.SetState(BoxButton.eButtonState.Enabled); tabSlotB.SetState(BoxButton.eButtonState.Focused); tabSlotC.SetState(BoxButton.eButtonState.Enabled); break;
            case 2: tabSlotA.SetState(BoxButton.eButtonState.Enabled); tabSlotB.SetState(BoxButton.eButtonState.Enabled); tabSlotC.SetState(BoxButton.eButtonState.Focused); break;
        }

        // Each of the three slot indicators shows the equipped item's icon over the used backing
        // and frame. An empty slot hides the icon and shows the unused sprites instead.
        Item item = CYVERAGameState.Instance.GetItemInSlot(0);
        if (item != null)
        {
            slotAIcon.gameObject.SetActive(true);
            slotAIcon.spriteName = item.IconName;
            slotAIcon.MakePixelPerfect();
            slotAIconBacking.spriteName = "Item_Circle_Used_Inside";
            slotAIconFrame.spriteName = "Item_Circle_Used";
        }
        else
        {
            slotAIcon.gameObject.SetActive(false);
            slotAIconBacking.spriteName = "Item_Circle_NotUsed_inside";
            slotAIconFrame.spriteName = "Item_Circle_NotUsed_Outside";
        }

        item = CYVERAGameState.Instance.GetItemInSlot(1);
        if (item != null)
        {
            slotBIcon.gameObject.SetActive(true);
            slotBIcon.spriteName = item.IconName;
            slotBIcon.MakePixelPerfect();
            slotBIconBacking.spriteName = "Item_Circle_Used_Inside";
            slotBIconFrame.spriteName = "Item_Circle_Used";
        }
        else
        {
            slotBIcon.gameObject.SetActive(false);
            slotBIconBacking.spriteName = "Item_Circle_NotUsed_inside";
            slotBIconFrame.spriteName = "Item_Circle_NotUsed_Outside";
        }

        item = CYVERAGameState.Instance.GetItemInSlot(2);
        if (item != null)
        {
            slotCIcon.gameObject.SetActive(true);
            slotCIcon.spriteName = item.IconName;
            slotCIcon.MakePixelPerfect();
            slotCIconBacking.spriteName = "Item_Circle_Used_Inside";
            slotCIconFrame.spriteName = "Item_Circle_Used";
        }
        else
        {
            slotCIcon.gameObject.SetActive(false);
            slotCIconBacking.spriteName = "Item_Circle_NotUsed_inside";
            slotCIconFrame.spriteName = "Item_Circle_NotUsed_Outside";
        }
    }
    private void RefreshInfo()
    {
        UpdateTabs();

        int i = 0;
        int j = 0;
        Item[] lowItems;

        // Rows follow the store's item order, but each row gets the game state's copy of that
        // item, looked up by id.
        lowItems = DataManager.Instance.ItemStore.GetItems();

        // Stops at whichever list runs out first. With 5 store items and 8 rows, rows 0 to 4 are
        // shown and the next loop hides rows 5 to 7; with 10 items only the first 8 appear.
        for ( ; j < lowItems.Length && i < items.Length; ++i, ++j )
        {
            Item item = CYVERAGameState.Instance.GetItemById(lowItems[j].Id);
            items[i].gameObject.SetActive(true);
            items[i].SetInfo( item, currentSlot );
        }
        
        for ( ; i < items.Length; ++i )
        {
            items[i].gameObject.SetActive( false );
        }
        // Stays 0 for any tier not listed in the switch.
        float EnergyRestorePct = 0;
        Tier tier = CYVERAGameState.Instance.HumanPlayer.Team.TeamTier;
        switch( tier)
        {
            case Tier.A_Advanced    : EnergyRestorePct = ObjectPersistence.Constants.BenchedEnergyPercentage_A; break;
            case Tier.AA            : EnergyRestorePct = ObjectPersistence.Constants.BenchedEnergyPercentage_AA; break;
            case Tier.AAA           : EnergyRestorePct = ObjectPersistence.Constants.BenchedEnergyPercentage_AAA; break;
            case Tier.CYVERA           : EnergyRestorePct = ObjectPersistence.Constants.BenchedEnergyPercentage_CYVERA;break;
        }
        // The energy bar collider is enabled only when uncapped energy as a fraction of MaxEnergy
        // is at or below the tier's benched percentage. For example, with MaxEnergy 100 and a
        // constant of 0.4, energy 40 enables it and 41 disables it.
        if ((float)CYVERAGameState.Instance.HumanPlayer.EnergyUncapped / (float)ObjectPersistence.Constants.MaxEnergy <= (EnergyRestorePct))
        {
            energyBarCollider.enabled = true;
        }
        else
        {
            energyBarCollider.enabled = false;
        }
    }
    private void OnBackClicked()
    {
        ScreenManager.ShowScreen("MainMenu");
    }
    private void Layout()
    {
        Vector4 clipRange = scrollPanel.panel.clipRange;
        // Clip height is the screen height less the currency bar, the navigation bar and the tab
        // row.
        clipRange.w = ScreenManager.ScreenDipHeight - CurrencyBar.Height - NavigationBar.Height - EquipmentTabPanel.ItemHeight;
        // Moves the clip centre by half the difference between the bottom bar and the top bars, so
        // the visible area sits between them; a 60 navigation bar with a 40 currency bar and 48
        // tabs gives (60 - 88) * 0.5 = -14.
        clipRange.y = (NavigationBar.Height - (CurrencyBar.Height + EquipmentTabPanel.ItemHeight) ) * 0.5f;
        scrollPanel.panel.clipRange = clipRange;

        Vector3 scale = scrollBarBackground.transform.localScale;
        // The scrollbar track spans the clip height less 4.
        scale.y = clipRange.w - 4;
        scrollBarBackground.transform.localScale = scale;

        Vector3 position = scrollBarBackground.transform.parent.localPosition;
        // Places the scrollbar 5 units in from the right edge, with its top just under the
        // currency bar and tabs.
        position.x = (ScreenManager.ScreenDipWidth / 2f) - (scale.x / 2) - 5;
        position.y = (ScreenManager.ScreenDipHeight / 2f) - CurrencyBar.Height - EquipmentTabPanel.ItemHeight;
        scrollBarBackground.transform.parent.localPosition = position;
        // ForceUpdate makes the scrollbar pick up the new scale and position immediately.
        scrollBarBackground.transform.parent.GetComponent<UIScrollBar>().ForceUpdate();

        topTransition.SetTarget( "Show", new Vector3( 0, -CurrencyBar.Height, -10 ) );
        bottomTransition.SetTarget( "Show", new Vector3( 0, NavigationBar.Height, -10 ) );
        // Snapping to Hide gives OnShow's Show transitions their starting point.
        topTransition.ForceToTarget("Hide");
        bottomTransition.ForceToTarget("Hide");

        scrollPanel.transform.localPosition = Vector3.zero;
        // Zeroing the panel's position before resetting means the list does not stay scrolled from
        // an earlier visit.
        scrollPanel.ResetPosition();
        scrollPanel.RestrictWithinBounds( true );

        // The three tabs split the screen width equally at a height of 48, and the parent table
        // then repositions them.
        Vector2 size = new Vector2( ScreenManager.ScreenDipWidth / 3.0f, 48 );
        tabSlotA.GetComponent<ButtonWrapper>().Size = size;
        tabSlotB.GetComponent<ButtonWrapper>().Size = size;
        tabSlotC.GetComponent<ButtonWrapper>().Size = size;
        NGUITools.FindInParents<UITablePositioned>( tabSlotA.gameObject ).Reposition();
    }

    void OnAssignClicked( GameObject source )
    {
        // The clicked control sits inside a row, and that row's ItemItem supplies the item to
        // assign.
        ItemItem ii = NGUITools.FindInParents<ItemItem>(source);
        Item equippedItem = CYVERAGameState.Instance.GetItemInSlot( currentSlot );
        
        // Replacing an item already in use loses its remaining effect, so the swap needs
        // confirmation and is refused during playoffs.
        if( equippedItem != null && equippedItem.Used )
        {
            if ( SimManager.Instance.IsPlayoffs )
            {
                InfoPopup.Show( "CAN'T REMOVE AGENTS DURING PLAYOFFS!", 0.75f );
            }
            else
            {
                ModalPopup popup = PopupFactory.CreateModalPopup("Remaining effect will be lost. Continue?",
                                                          equippedItem.Title,
                                                          PopupFactory.DefaultSize,
                                                          PopupButtons.YesNo, 
                                                          UIWidget.Pivot.Center);
                StartCoroutine(popup.GetResult((popupResult) => {
                    if (popupResult == PopupResult.Yes)
                    {
                        // Tier captured before removal so UsedPromotionItem can report a tier
                        // change with direction -1.
                        tierBeforeItemUsed = CYVERAGameState.Instance.HumanPlayer.Team.TeamTier;
                        equippedItem.Remove();
                        CYVERAGameState.Instance.SetItemToSlot(ii.Item, currentSlot);
                        RefreshInfo();
                        // Persists the slot change by saving the state file on a background
                        // thread.
                        CYVERAGameState.Instance.SaveAsThread( Application.persistentDataPath + "/CYVERAGameState.xml" );
                        UsedPromotionItem( -1 );
                    }
                    // Closes the popup whichever answer was chosen.
                    popup.Close();
                }));
            }
        }
        else
        {
            CYVERAGameState.Instance.SetItemToSlot(ii.Item, currentSlot);
            RefreshInfo();

            CYVERAGameState.Instance.SaveAsThread( Application.persistentDataPath + "/CYVERAGameState.xml" );
        }
    }

    void OnBuyClicked( GameObject source )
    {
        ItemItem ii = NGUITools.FindInParents<ItemItem>(source);
        Item itemToBuy = ii.Item;

        // OnPurchased is handed over as the callback, and it expects an Item as its argument.
        PurchasePopup.ShowBuy(itemToBuy, 1, OnPurchased );
    }

    void OnPurchased( object target )
    {
        // Buying the item already in the current slot only refreshes and saves. An empty current
        // slot receives the item. Otherwise the item goes into the first empty slot from 0 to 2,
        // and if all three are taken nothing is assigned or saved.
        Item item = target as Item;
        Item eItem = CYVERAGameState.Instance.GetItemInSlot(currentSlot);

        if (eItem != null && eItem.Id == item.Id)
        {
            RefreshInfo();
            CYVERAGameState.Instance.SaveAsThread( Application.persistentDataPath + "/CYVERAGameState.xml" );
        }
        else if (eItem == null)
        {
            // no slot assigned, allow update
            CYVERAGameState.Instance.SetItemToSlot(item, currentSlot);
            RefreshInfo();
            CYVERAGameState.Instance.SaveAsThread(Application.persistentDataPath + "/CYVERAGameState.xml");
        }
        else
        {
            for (int i = 0; i < 3; ++i)
            {
                eItem = CYVERAGameState.Instance.GetItemInSlot(i);

                if (eItem == null)
                {
                    CYVERAGameState.Instance.SetItemToSlot(item, i);
                    RefreshInfo();
                    CYVERAGameState.Instance.SaveAsThread(Application.persistentDataPath + "/CYVERAGameState.xml");
                    return;
                }
            }
        }
    }

    void OnUseClicked( GameObject source )
    {
        ItemItem ii = NGUITools.FindInParents<ItemItem>(source);
        usedItem = ii.Item;
        // The tier is recorded before use so a change can be detected once the animation finishes.
        tierBeforeItemUsed = CYVERAGameState.Instance.HumanPlayer.Team.TeamTier;

        // UseItemAnimComplete is the callback handed over here, and it reads usedItem.
        UseItemUI.Use( usedItem, UseItemAnimComplete );
    }

    private void UseItemAnimComplete()
    {
        // Only items with a PreventDemotionEffect lead to the tier check, and it runs once per
        // use.
        foreach (IEffect effect in usedItem.Effects)
        {
            if (effect.EffectType == EffectType.PreventDemotionEffect)
            {
                UsedPromotionItem(1);
                break;
            }
        }
    }

    private void UsedPromotionItem( int direction )
    {
        // Opens the Promotion screen only when the tier actually changed. It passes the new tier,
        // the direction (1 after use, -1 after removal), this screen's name and the old tier.
        if(    tierBeforeItemUsed != CYVERAGameState.Instance.HumanPlayer.Team.TeamTier )
        {
            ScreenManager.ShowScreen( "Promotion", CYVERAGameState.Instance.HumanPlayer.Team.TeamTier, direction, "Items", tierBeforeItemUsed );
        }
    }

    /// <summary>
    /// Rebuilds the rows and tabs without changing the slot.
    /// </summary>
    void OnRefresh()
    {
        RefreshInfo();
    }
    /// <summary>
    /// Each slot tab sets the selected slot and rebuilds the rows for it.
    /// </summary>
    void OnSlotAClicked()
    {
        currentSlot = 0;
        RefreshInfo();
    }
    void OnSlotBClicked()
    {
        currentSlot = 1;
        RefreshInfo();
    }
    void OnSlotCClicked()
    {
        currentSlot = 2;
        RefreshInfo();
    }
    #endregion

}
