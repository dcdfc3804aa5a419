/*
 * Fills five facility slots, one per item type, in an order set by the player's role: pitchers see
 * pitching first and everyone else sees batting first. OnStart collects the FacilityItem widgets
 * once, UpdateInfo fills them on every show or refresh, and a buy click opens the purchase popup
 * for that slot's facility.
 */
using ObjectPersistence;
using UnityEngine;

public class Facilities : ScreenBase
{
	[SerializeField] private GameObject listRoot;

    /// <summary>
    /// Row 0 is for non-pitchers and row 1 for pitchers; column i gives the type for the i-th
    /// widget.
    /// </summary>
    static readonly ItemType[][] itemTypes = new ItemType[][]
    { 
        new ItemType[] { ItemType.Batting, ItemType.Running, ItemType.Fielding, ItemType.Pitching, ItemType.Miscellaneous }, 
        new ItemType[] { ItemType.Pitching, ItemType.Fielding, ItemType.Batting, ItemType.Running, ItemType.Miscellaneous } };

    private FacilityItem[] facilityItems = new FacilityItem[0];

    public override void OnStart()
    {        
        facilityItems = GetComponentsInChildren<FacilityItem>(true);
    }

    protected override void OnShow()
	{		
		Background.Show(Background.Opacity.Dim);
        CurrencyBar.Show();
        NavigationBar.Show(NavigationBar.GetBackButton(gameObject, "OnBackClicked"), null, null, null);
		Layout();
		UpdateInfo();
    }

    void OnBackClicked()
    {
        ScreenManager.ShowScreen("MainMenu");
    }

    void OnRefresh()
    {
        UpdateInfo();
    }

    void Layout()
    {
        Vector3 vec = (Vector3)listRoot.transform.localPosition;
        // Puts the list 2 units below the currency bar.
        vec.y = -CurrencyBar.Height - 2;
        listRoot.transform.localPosition = vec;
    }

    void UpdateInfo()
    {   	

    	int typeIndex = 0;
    	if(CYVERAGameState.Instance.HumanPlayer.RoleGroup == PlayerRoleGroup.Pitcher)
    	{
    		typeIndex = 1;
    	}

        // If the widget count differs from the row length, an error is logged and no slot is
        // filled.
        if (facilityItems.Length != itemTypes[typeIndex].Length)
        {
            Debug.LogError("There must be " + itemTypes[typeIndex].Length + " FacilityItems in this screen.", this);
            return;
        }

        for (int i = 0; i < itemTypes[typeIndex].Length; i++)
        {
            facilityItems[i].SetInfo(DataManager.Instance.FacilityStore.GetVisibleFacilityByType(itemTypes[typeIndex][i]));
        }
    }
	
    void OnBuyClicked(GameObject source)
	{
        FacilityItem item = NGUITools.FindInParents<FacilityItem>(source);
        PurchasePopup.ShowBuy(item.facility, 1, null, null);		
	}
}
