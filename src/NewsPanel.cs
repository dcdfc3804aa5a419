/*
 * Builds and shows the hub's scrolling news list from the game state's news feed, and slides the
 * panel in and out. Other code drives it through static calls that forward to the single instance
 * set in Awake, so none of them work before a NewsPanel has woken. A refresh first triggers the
 * day's standard feed items, then rebuilds the table as item rows separated by break rows. Layout
 * and clipping work wait for LateUpdate through the hasChanged and updateClipping flags, so
 * several requests in one frame cost one pass.
 */
using UnityEngine;
using ObjectPersistence;

public class NewsPanel : MonoBehaviour {

	// Singleton reference to the Controller
	private static NewsPanel instance;

	[SerializeField]
	private GameObject newsItemPrefab;
	[SerializeField]
	private GameObject newsBreakPrefab;
	/// <summary>
	/// When true, LateUpdate recomputes the clip region once and clears the flag; a UI resize sets
	/// it.
	/// </summary>
	[SerializeField]
	private bool updateClipping = false;
	[SerializeField]
	private float topMargin = 20.0f;
	[SerializeField]
	private float bottomMargin = 20.0f;
	[SerializeField]
	private float leftMargin = 20.0f;
	[SerializeField]
	private float rightMargin = 20.0f;
	
	private UIPanel panel;
	
	[SerializeField]
	private TransitionTargets transition;
	
	private UITablePositioned newsTable;
	private UIDraggablePanelWithSwipes dragPanel;
	
	private bool hasChanged = false;
	private SimManager simManager;
	
	private DataManager dataManager;
	
	private bool isVisible = false;
	
	/// <summary>
	/// Reads the instance assigned in Awake; false until Show runs, and false again after Hide.
	/// </summary>
	public static bool IsVisible {
		get {
			return instance.isVisible;
		}
	}
	
	// Use this for initialization
	void Awake () {
		// Assign the panel to the singleton
		instance = this;
		panel = GetComponent<UIPanel>();
		newsTable = GetComponentInChildren<UITablePositioned>();
		dragPanel = panel.GetComponent<UIDraggablePanelWithSwipes>();
	}
	
	void Start () {
		// The panel starts forced to its Hide target, before any Show call.
		transition.ForceToTarget("Hide");
		dragPanel.onSwipe = OnSwipe;
		simManager = FindObjectOfType(typeof(SimManager)) as SimManager;
		dataManager = FindObjectOfType(typeof(DataManager)) as DataManager;
	}
	
	private void LateUpdate()
	{
		if (updateClipping)
		{
			updateClipping = false;
			UpdateClippingRegion();
		}
		
		if (hasChanged)
		{
			hasChanged = false;
			
			newsTable.Reposition();
		}
		
	}
	
	// Called by other objects to update our information based on the current state
	public static void UpdateInfo()
	{
		instance.DoUpdateInfo();
	}
	
	private void DoUpdateInfo()
	{
		if(simManager == null)
		{
			simManager = FindObjectOfType(typeof(SimManager)) as SimManager;
		}
		
		if(dataManager == null)
		{
			dataManager = FindObjectOfType(typeof(DataManager)) as DataManager;
		}
		
		dragPanel.ResetPosition();
		// Old rows are hidden at once and handed to Object.Destroy, which removes them only at the
		// end of the frame, so the child count doesn't shrink while this loop walks it.
		for (int i = 0; i < newsTable.transform.GetChildCount(); i++)
		{
			newsTable.transform.GetChild(i).gameObject.SetActive (false);
			Object.Destroy(newsTable.transform.GetChild(i).gameObject);
		}

	    NewsFeed newsFeed = CYVERAGameState.Instance.NewsFeed;
		
		// Trigger item check
		bool hasTraining = !CYVERAGameState.Instance.Training.LastTrainingDate.LessThan(CYVERAGameState.Instance.CurrentDate);
		// A training item is triggered only when the last training date is earlier than the
		// current date.
		if (!hasTraining)
		{
			newsFeed.TriggerItem(NewsItemID.TRAINING_SESSION, CYVERAGameState.Instance.CurrentDate);
		}
		
		// Check if we have a game today
		if (simManager.UserSim != null)
		{
			IBallGame scheduledGame = simManager.UserSim.BallGame;
			var nextGameDate = scheduledGame.Date.ToString();
			newsFeed.TriggerItem(NewsItemID.NEXTGAME_REG, CYVERAGameState.Instance.CurrentDate, nextGameDate, scheduledGame.VisitorTeam.Name, scheduledGame.HomeclubTeam.Name);
		}
		else {
			newsFeed.TriggerItem(NewsItemID.DAYOFF, CYVERAGameState.Instance.CurrentDate);
		}
		
		// Multiplayer check
		newsFeed.TriggerItem(NewsItemID.MULTI_DEFAULT, CYVERAGameState.Instance.CurrentDate);
		
		// Options
		newsFeed.TriggerItem(NewsItemID.OPTIONS, CYVERAGameState.Instance.CurrentDate);
		
		// Counts rows placed so far; a break goes before every item except the first, so three
		// items give two breaks.
		int itemCount = 0;
		
		foreach (var item in newsFeed.VisibleItems())
		{
			if (itemCount > 0)
			{
				var itemBreak = NGUITools.AddChild(newsTable.gameObject, newsBreakPrefab);
				// Zero-padded names keep each break ahead of its item in name order: index 2 gives
				// 002_A_NewsBreak and then 002_B_NewsItem.
				itemBreak.name = string.Format("{0:D3}_A_NewsBreak", itemCount);
			}
			
			var newsItem = NGUITools.AddChild(newsTable.gameObject, newsItemPrefab);
			newsItem.name = string.Format("{0:D3}_B_NewsItem", itemCount);
			var newsItemPanelItem = newsItem.GetComponent<NewsPanelItem>();
			newsItemPanelItem.SetInfoFromTemplate(item.Template, item.Arg0, item.Arg1, item.Arg2);
			
			itemCount++;
		}
		
		// The reposition waits for LateUpdate so the new children are in place first.
		hasChanged = true;
	}
	
	private void OnSwipe (UIDraggablePanelWithSwipes.SwipeDirection direction)
	{
		// A left swipe toggles the career panel; any other direction toggles the store.
		if (direction == UIDraggablePanelWithSwipes.SwipeDirection.Left)
		{
			CareerPanel.Toggle();
		}
		else
		{
			StorePanel.Toggle();
		}
	}
	
	/// <summary>
	/// Reached through each row's UIButtonMessage, which NewsPanelItem.Start points at this panel's
	/// GameObject.
	/// </summary>
	private void OnNewsItemClicked(GameObject newsItemGo)
	{
		var item = newsItemGo.GetComponent<NewsPanelItem>();
		item.OnSelected();
	}
	
	// Handle screen/UI resize
	public static void OnUIResized()
	{
		instance.DoOnUIResized();
	}
	
	private void DoOnUIResized()
	{
		updateClipping = true;
	}
	
	private void UpdateClippingRegion()
	{
		transform.localPosition = Vector3.zero;
		
		UIDraggablePanelWithSwipes dragPanel = GetComponent<UIDraggablePanelWithSwipes>();
		
		// Width and height are the screen size less the margins on each side.
		float width = ScreenManager.ScreenDipWidth - rightMargin - leftMargin;
		float height = ScreenManager.ScreenDipHeight - topMargin - bottomMargin;
		
		Vector4 clip = panel.clipRange;
		clip.x = 0; 
		// Centres the clip so its top edge sits topMargin below the screen top: with a 480-high
		// screen and margins of 20, height is 440 and clip.y is 240 - 20 - 220 = 0.
		clip.y = ScreenManager.ScreenDipHeight / 2.0f - topMargin - height / 2.0f;
		
		clip.z = width;
		clip.w = height;
		panel.clipRange = clip;
		
		Vector3 position = newsTable.transform.localPosition;
		// Pins the table's top 4 units inside the clip's top edge: 0 + 440 / 2 - 4 = 216 in the
		// example above.
		position.y = clip.y + clip.w / 2.0f - 4.0f;
		newsTable.transform.localPosition = position;

		dragPanel.RestrictWithinBounds(false);
	}
	
	// Visibility
	
	public static void Show()
	{
		instance.DoShow();
	}
	
	private void DoShow()
	{
		transition.TransitionToTarget("Show");
		isVisible = true;
	}
	
	public static void Hide(Vector3 direction)
	{
		instance.DoHide(direction);
	}
	
	private void DoHide(Vector3 direction)
	{
		// direction is given in screen units, so (0, 1, 0) on a 480-high screen moves the Hide
		// target to (0, 480, 0).
		direction.x *= ScreenManager.ScreenDipWidth;
		direction.y *= ScreenManager.ScreenDipHeight;
		
		transition.SetTarget("Hide", direction);
		// The target is always updated, but the slide only plays if the panel was showing.
		if (isVisible)
		{
			transition.TransitionToTarget("Hide");
		}
		isVisible = false;
	}
}
