/*
 * Shows a scrolling list of equipment for one category tab, using a fixed pool of item widgets
 * that OnStart collects once. Showing the screen reads the category from the first argument
 * (Accessory when none is given), sizes the clip area, scroll bar, tabs and transitions to the
 * current screen, and then fills the list. RefreshInfo walks the store's equipment, drops entries
 * that do not suit the player's role group or league, swaps in the player's owned copy where one
 * exists, fills widgets in order and hides the rest. The tab, equip and refresh handlers change
 * the filter or game state and then rebuild the list through RefreshInfo.
 */
using ObjectPersistence;
using UnityEngine;

public class EquipmentScreen : ScreenBase
{
    [SerializeField] private UIDraggablePanel scrollPanel;
    [SerializeField] private UISprite scrollBarBackground;
    [SerializeField] private TransitionTargets topTransition;
    [SerializeField] private TransitionTargets bottomTransition;
    [SerializeField] private BoxButton tabGlove;
    [SerializeField] private BoxButton tabHat;
    [SerializeField] private BoxButton tabBoot;
    [SerializeField] private BoxButton tabAccessory;

    /// <summary>
    /// Widget pool filled by OnStart; RefreshInfo needs it, and the list can show at most
    /// items.Length entries because filling stops when the pool runs out.
    /// </summary>
    private NewEquipItem[] items;

    /// <summary>
    /// Only equipment of this type is listed; OnShow and the tab handlers overwrite it.
    /// </summary>
    private EquipmentType equipmentFilter = EquipmentType.Accessory;

    public override void OnStart()
    {
        // Inactive children are included so widgets that RefreshInfo has hidden stay in the pool.
        items = gameObject.GetComponentsInChildren<NewEquipItem>(true);
    }

    protected override void OnShow()
    {
        OnShow(EquipmentType.Accessory);
    }

    protected override void OnShow(params object [] args)
    {
        Background.Show(Background.Opacity.Dark);	   	   
        CurrencyBar.Show();
        NavigationBar.Show(NavigationBar.GetBackButton(gameObject, "OnBackClicked"), null, null, null);   
        // args[0] must be a boxed EquipmentType, or this cast throws.
        equipmentFilter = (EquipmentType)args[0];

        // Layout runs first because it sets the "Show" targets and snaps both groups to "Hide", so
        // the transitions below slide in from hidden to the new positions.
        Layout();        

        topTransition.TransitionToTarget("Show");
        bottomTransition.TransitionToTarget("Show");

        RefreshInfo();
    }

    protected override void OnHide()
    {
        topTransition.TransitionToTarget("Hide");
        bottomTransition.TransitionToTarget("Hide");
    }

    /// <summary>
    /// Focuses the tab that matches the filter and enables the other three; a value outside these
    /// four cases leaves every tab as it was.
    /// </summary>
    void UpdateTabs()
    {
    	switch (equipmentFilter)
    	{
    		case EquipmentType.Glove:
    			tabGlove.SetState(BoxButton.eButtonState.Focused);
    			tabHat.SetState(BoxButton.eButtonState.Enabled);
    			tabBoot.SetState(BoxButton.eButtonState.Enabled);
    			tabAccessory.SetState(BoxButton.eButtonState.Enabled);
    			break;
    		case EquipmentType.HeadWear:
    			tabGlove.SetState(BoxButton.eButtonState.Enabled);
    			tabHat.SetState(BoxButton.eButtonState.Focused);
    			tabBoot.SetState(BoxButton.eButtonState.Enabled);
    			tabAccessory.SetState(BoxButton.eButtonState.Enabled);
    			break;
    		case EquipmentType.Footwear:
    			tabGlove.SetState(BoxButton.eButtonState.Enabled);
    			tabHat.SetState(BoxButton.eButtonState.Enabled);
    			tabBoot.SetState(BoxButton.eButtonState.Focused);
    			tabAccessory.SetState(BoxButton.eButtonState.Enabled);
    			break;
    		case EquipmentType.Accessory:
    			tabGlove.SetState(BoxButton.eButtonState.Enabled);
    			tabHat.SetState(BoxButton.eButtonState.Enabled);
    			tabBoot.SetState(BoxButton.eButtonState.Enabled);
    			tabAccessory.SetState(BoxButton.eButtonState.Focused);
    			break;    		   		
    	}    	
    }

    void RefreshInfo()
    {
    	UpdateTabs();

        PlayerRoleGroup roleGroup = CYVERAGameState.Instance.HumanPlayer.RoleGroup;
        bool isAmPlayer = CYVERAGameState.Instance.HumanPlayer.Team.TeamFranchise.MainTeam.LeagueEnum == eLeague.American;
     
        // j counts the widgets filled so far and is also the index of the next free widget.
        int j = 0;        
        Equipment[] equipment = DataManager.Instance.EquipmentStore.GetEquipment();
        for (int i =0; i < equipment.Length && j < items.Length; i++)
        {   
            Equipment eq = equipment[i];      
            
            // Non-pitchers never see equipment that only affects pitching.
            if (roleGroup != PlayerRoleGroup.Pitcher && eq.OnlyAffectsSkillGroup(SkillGroupType.Pitching))
            {
                continue;
            }

            // Pitchers whose franchise's main team is in the American league skip equipment that
            // only affects batting.
            if (roleGroup == PlayerRoleGroup.Pitcher && isAmPlayer && eq.OnlyAffectsSkillGroup(SkillGroupType.Batting))
            {
                continue;
            }

            // Catchers skip Fielding gloves and everyone else skips Catching gloves, so each role
            // sees only one of the two; gloves in other categories pass for every role.
            if(eq.EquipmentType == EquipmentType.Glove)
            {
                if (roleGroup == PlayerRoleGroup.Catcher && eq.SkillCategory == SkillGroupType.Fielding)
                {
                    continue;
                }
                else if (roleGroup != PlayerRoleGroup.Catcher && eq.SkillCategory == SkillGroupType.Catching)
                {
                    continue;
                }
            }

            // Catching head wear is listed only for catchers.
            if (eq.EquipmentType == EquipmentType.HeadWear && roleGroup != PlayerRoleGroup.Catcher && eq.SkillCategory == SkillGroupType.Catching)
            {
                continue;
            }

            // The role checks above run first, so only equipment that passed them and matches the
            // tab takes a widget.
            if (eq.EquipmentType == equipmentFilter)            
            {
                NewEquipItem item = items[j];      
                item.gameObject.SetActive(true);
                // When the player owns equipment with the same Id, the widget is given that owned
                // object instead of the store entry.
                Equipment owned = CYVERAGameState.Instance.EquipmentOwned.Find(find => find.Id == eq.Id);
                if (owned != null)
                {
                    eq = owned;
                }
                item.SetInfo(eq);
                j++;
            }
        }

        //Clear remaining
        for ( ; j < items.Length; j++)
        {                       
            // Continues from where filling stopped; if the pool was filled, this loop does
            // nothing.
            items[j].gameObject.SetActive(false);
        }
    }

    void OnBackClicked()
    {
        ScreenManager.ShowScreen("MainMenu");
    }

    void Layout()
    {
        // Clip height is the screen minus the three bars, and the centre shifts by half the
        // difference between the bottom and top bars. With height 480, currency 40, navigation 50
        // and tabs 48: w = 342 and y = (50 − 88) / 2 = −19.
        Vector4 range = scrollPanel.panel.clipRange;
        range.w = ScreenManager.ScreenDipHeight - CurrencyBar.Height - NavigationBar.Height - EquipmentTabPanel.Height;
        range.y = (NavigationBar.Height - (CurrencyBar.Height+EquipmentTabPanel.Height)) / 2.0f;
        scrollPanel.panel.clipRange = range;        

        Vector3 barScale = scrollBarBackground.transform.localScale;
        // The scroll bar background is 4 units shorter than the clip area.
        barScale.y = range.w - 4.0f;
        scrollBarBackground.transform.localScale = barScale;

        Vector3 barPosition = scrollBarBackground.transform.parent.localPosition;
        // Places the bar at the right edge with a 5-unit margin, and its top just under the
        // currency bar and tab panel.
        barPosition.x = ScreenManager.ScreenDipWidth / 2.0f - barScale.x / 2.0f - 5;
        barPosition.y = ScreenManager.ScreenDipHeight / 2.0f - CurrencyBar.Height - EquipmentTabPanel.Height;

        scrollBarBackground.transform.parent.localPosition = barPosition;
        scrollBarBackground.transform.parent.GetComponent<UIScrollBar>().ForceUpdate();




        // The top group rests below the currency bar and the bottom group above the navigation
        // bar.
        topTransition.SetTarget("Show", new Vector3(0, -CurrencyBar.Height, -10));
        bottomTransition.SetTarget("Show", new Vector3(0, NavigationBar.Height, -10));

        topTransition.ForceToTarget("Hide");
		bottomTransition.ForceToTarget("Hide");

        // Returns the list to its start so a fresh show does not keep an old scroll offset.
        scrollPanel.transform.localPosition = Vector3.zero;
        scrollPanel.ResetPosition();
        scrollPanel.RestrictWithinBounds(true);

        // The four tabs split the screen width equally; at width 320 each is 80 by 48.
        Vector2 buttonSize = new Vector2(ScreenManager.ScreenDipWidth / 4f, 48);
        
        tabHat.GetComponent<ButtonWrapper>().Size = buttonSize;
        tabGlove.GetComponent<ButtonWrapper>().Size = buttonSize;
        tabBoot.GetComponent<ButtonWrapper>().Size = buttonSize;
        tabAccessory.GetComponent<ButtonWrapper>().Size = buttonSize;

        // Re-lays the table holding the tabs so the new sizes take effect.
        NGUITools.FindInParents<UITablePositioned>(tabHat.gameObject).Reposition();
    }

    void OnEquipClicked(GameObject source)
    {
        // The click comes from a child button, so this walks up to the owning item widget.
        NewEquipItem item = NGUITools.FindInParents<NewEquipItem>(source);
        Equipment equipment = item.Equipment;
        
        // Whatever is worn in the clicked item's category is taken off before the new piece goes
        // on; the list is rebuilt, and then the state is saved to the persistent data folder.
        CYVERAGameState.Instance.TakeOffEquipmentByType(equipment.EquipmentType);
        CYVERAGameState.Instance.PutOnEquipment(equipment);        
        RefreshInfo();
        CYVERAGameState.Instance.SaveAsThread(Application.persistentDataPath + "/CYVERAGameState.xml");		
    }

    void OnBuyClicked(GameObject source)
    {
        NewEquipItem item = NGUITools.FindInParents<NewEquipItem>(source);
        Equipment equipment = item.Equipment;
        PurchasePopup.ShowBuy(equipment, 1, null, null);
    }

    void OnRepairClicked(GameObject source)
    {
        NewEquipItem item = NGUITools.FindInParents<NewEquipItem>(source);        
        // Repair is handled by the item's own repair bar.
        item.repairBar.OnRepairClicked();
    }

    void OnRefresh()
    {
        RefreshInfo();
    }

    void OnGloveTabClicked()
    {
    	equipmentFilter = EquipmentType.Glove;
        // The scroll is reset before refilling so the new category starts at the top.
        scrollPanel.ResetPosition();
        scrollPanel.RestrictWithinBounds(true);
    	RefreshInfo();
    }

    void OnHatTabClicked()
    {
    	equipmentFilter = EquipmentType.HeadWear;
        scrollPanel.ResetPosition();
        scrollPanel.RestrictWithinBounds(true);
    	RefreshInfo();
    }

    void OnBootTabClicked()
    {
    	equipmentFilter = EquipmentType.Footwear;
        scrollPanel.ResetPosition();
        scrollPanel.RestrictWithinBounds(true);
    	RefreshInfo();
    }

    void OnAccessoryTabClicked()
    {
    	equipmentFilter = EquipmentType.Accessory;
        scrollPanel.ResetPosition();
        scrollPanel.RestrictWithinBounds(true);
    	RefreshInfo();
    }
}
