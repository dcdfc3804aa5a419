/*
 * Fills one news row from a feed template and acts on it when tapped. SetInfoFromTemplate formats
 * the template title and body with up to three arguments, picks an icon sprite from the template's
 * icon key and records a NewsType from the template's id. OnSelected later reads that NewsType to
 * decide which screen or panel to open. Start routes the row's button messages to the NewsPanel in
 * the scene, which calls OnSelected back.
 */
using UnityEngine;
using ObjectPersistence;

public class NewsPanelItem : MonoBehaviour {

	[SerializeField]
	private UISprite icon;
	[SerializeField]
	private UILabel headerLabel;
	[SerializeField]
	private UILabel bodyLabel;

	private DataManager dataManager;
	/// <summary>
	/// Set by template id in SetInfoFromTemplate and read by OnSelected.
	/// </summary>
	private NewsType newsType;

	/// <summary>
	/// Sprite names for the icon keys; several keys share one sprite, as PLAY, MULTIPLAYER and
	/// OPTIONS all use play_button.
	/// </summary>
	private static readonly string IconPlay				= "play_button";
	private static readonly string IconTrain				= "menu_icon_training";
	private static readonly string IconMultiplayer		= "play_button";
	private static readonly string IconPromotionVG		= "icon_goals";
	private static readonly string IconPromotionG			= "icon_goals";
	private static readonly string IconPromotionS			= "icon_goals";
	private static readonly string IconPromotionB			= "icon_goals";
	private static readonly string IconPromotionVB		= "icon_goals";
	private static readonly string IconEquipBreaking		= "icon_bats";
	private static readonly string IconEquipBroke			= "icon_bats";
	private static readonly string IconRest				= "icon_franchise";
	private static readonly string IconAd					= "icon_cyvera";
	private static readonly string IconOption				= "play_button";
	
	// Use this for initialization
	void Start () {
	    // Points this row's UIButtonMessage at the NewsPanel's GameObject so taps reach its click
	    // handler; a NewsPanel must exist in the scene.
	    var controller = (FindObjectOfType(typeof(NewsPanel)) as NewsPanel).gameObject;
		GetComponent<UIButtonMessage>().target = controller;
	}
	
	/// <summary>
	/// Awake runs as soon as NGUITools.AddChild instantiates the prefab, so dataManager is ready
	/// for SetInfoFromTemplateId right after creation, before Start.
	/// </summary>
	void Awake() {
		dataManager = FindObjectOfType(typeof(DataManager)) as DataManager;
	}
	
	/// <summary>
	/// Looks up the template by id in the DataManager's news store, then formats it with the given
	/// args.
	/// </summary>
	public void SetInfoFromTemplateId(NewsItemID id, params object[] args)
	{
		FeedItemTemplate template = dataManager.NewsFeedStore.GetFeedItem(id);
		
		SetInfoFromTemplate(template, args);
	}
	
	public void SetInfoFromTemplate(FeedItemTemplate template, params object[] args)
	{
		// Rest stays the type for any id the switch below doesn't list.
		newsType = NewsType.Rest;
		
		// One string.Format call per argument count; a template naming a placeholder beyond the
		// args given throws FormatException, and more than three args leave both labels unchanged.
		// NewsPanel passes Arg0, Arg1 and Arg2, so it takes the three-argument branch.
		if (args.Length == 0) {
			headerLabel.text = string.Format(template.title);
			bodyLabel.text = string.Format(template.body);
		}
		else if (args.Length == 1) {
			headerLabel.text = string.Format(template.title, args[0]);
			bodyLabel.text = string.Format(template.body, args[0]);
		}
		else if (args.Length == 2) {
			headerLabel.text = string.Format(template.title, args[0], args[1]);
			bodyLabel.text = string.Format(template.body, args[0], args[1]);
		}
		else if (args.Length == 3){
		headerLabel.text = string.Format(template.title, args[0], args[1], args[2]);
		bodyLabel.text = string.Format(template.body, args[0], args[1], args[2]);
		}
	
// The icon is re-enabled first so that only an unrecognised key, through the default case, leaves
// it hidden.
icon.gameObject.SetActive(true);
switch (template.icon)

		{
			case "TRAIN": 				icon.spriteName = IconTrain; break;
			case "PLAY": 					icon.spriteName = IconPlay; break;
			case "REST":					icon.spriteName = IconRest; break;
			case "MULTIPLAYER":			icon.spriteName = IconMultiplayer; break;
			case "PROMOTION_VG":		icon.spriteName = IconPromotionVG; break;
			case "PROMOTION_G":		icon.spriteName = IconPromotionG; break;
			// PROMOTION_M uses IconPromotionS; all five promotion constants hold icon_goals, so
			// they draw the same sprite.
			case "PROMOTION_M":		icon.spriteName = IconPromotionS; break;
			case "PROMOTION_B":		icon.spriteName = IconPromotionB; break;
			case "PROMOTION_VB":		icon.spriteName = IconPromotionVB; break;
			case "EQUIP_BREAKING":	icon.spriteName = IconEquipBreaking; break;
			case "EQUIP_BROKE":		icon.spriteName = IconEquipBroke; break;
			case "OPTIONS":			icon.spriteName = IconOption; break;
			
			default:	icon.gameObject.SetActive(false); break;
		}
		
		// Resizes the sprite to match the newly set sprite name.
		icon.MakePixelPerfect();
		
		// Maps ids to the action taken on tap: Training, Play, Rest, Multiplayer or Options; every
		// id set to None makes the row do nothing when tapped, and DAYOFF sets Rest just as the
		// default does.
		switch (template.id)
		{
			case "TRAINING_SESSION":		newsType = NewsType.Training; break;
			case "NEXTGAME_REG":			newsType = NewsType.Play; break;
			case "DAYOFF":					newsType = NewsType.Rest; break;
			case "NEXTGAME_AS":				newsType = NewsType.Play; break;
			case "SPRINGTRAINING":			newsType = NewsType.Play; break;
			case "MULTI_RESULTS":			newsType = NewsType.Multiplayer; break;
			case "MULTI_NEWCHALLANGE":		newsType = NewsType.Multiplayer; break;
			case "MULTI_ACCEPTED":			newsType = NewsType.Multiplayer; break;
			case "MULTI_DROPPED":			newsType = NewsType.Multiplayer; break;
			case "EVALUATION_GREAT":		newsType = NewsType.None; break;
			case "EVALUATION_GOOD":			newsType = NewsType.None; break;
			case "EVALUATION_FAIR":			newsType = NewsType.None; break;
			case "EVALUATION_POOR":			newsType = NewsType.None; break;
			case "EVALUATION_AWFUL":		newsType = NewsType.None; break;
			case "EQUIPMENT_DURABILITY":    newsType = NewsType.None; break;
			case "EQUIPMENT_BREAKING":      newsType = NewsType.None; break;
			case "EQUIPMENT_BROKEN":        newsType = NewsType.None; break;
			case "ALLSTARGAME_STARTING":    newsType = NewsType.None; break;
			case "ALLSTARGAME_RESERVE":	    newsType = NewsType.None; break;
			case "ALLSTARGAME_FAILURE":	    newsType = NewsType.None; break;
			case "ALLSTARGAME_SOON":		newsType = NewsType.None; break;
			case "MILESTONE_S_RBI": 		newsType = NewsType.None; break;
			case "MILESTONE_C_RBI":		newsType = NewsType.None; break;
			case "MILESTONE_S_HR":			newsType = NewsType.None; break;
			case "MILESTONE_C_HR":			newsType = NewsType.None; break;
			case "MILESTONE_S_H":			newsType = NewsType.None; break;
			case "MILESTONE_C_H":			newsType = NewsType.None; break;
			case "MILESTONE_S_2B":			newsType = NewsType.None; break;
			case "MILESTONE_C_2B":			newsType = NewsType.None; break;
			case "MILESTONE_S_3B":			newsType = NewsType.None; break;
			case "MILESTONE_C_3B":			newsType = NewsType.None; break;
			case "MILESTONE_S_PO":			newsType = NewsType.None; break;
			case "MILESTONE_C_PO":			newsType = NewsType.None; break;
			case "MILESTONE_S_A":			newsType = NewsType.None; break;
			case "MILESTONE_C_A":			newsType = NewsType.None; break;
			case "MILESTONE_S_DP":			newsType = NewsType.None; break;
			case "MILESTONE_C_DP":			newsType = NewsType.None; break;
			case "MILESTONE_S_SO":			newsType = NewsType.None; break;
			case "MILESTONE_C_SO":			newsType = NewsType.None; break;
			case "MILESTONE_S_SV":			newsType = NewsType.None; break;
			case "MILESTONE_C_SV":          newsType = NewsType.None; break;	
			case "MILESTONE_C_G":		    newsType = NewsType.None; break;
			case "MILESTONE_C_W":		    newsType = NewsType.None; break;
			case "MILESTONE_C_AB":		    newsType = NewsType.None; break;
			case "MILESTONE_C_H3000":		newsType = NewsType.None; break;
			case "STATS_MAKETOP10":		    newsType = NewsType.None; break;
			case "STATS_LEAVETOP10":		newsType = NewsType.None; break;
			case "STATS_MAKETOP1":			newsType = NewsType.None; break;
			case "STATS_LEAVETOP1":	        newsType = NewsType.None; break;
			case "MLBDOTCOM":   			    newsType = NewsType.None; break;	
			case "SALE_EQUIP":				newsType = NewsType.None; break;
			case "SALE_FACILITY":			newsType = NewsType.None; break;
			case "SALE_ITEM":			    newsType = NewsType.None; break;
			case "SALE_IAP":                newsType = NewsType.None; break;   
			case "SALE_IAP_ALL":	    	newsType = NewsType.None; break;
			case "SALE_EQUIP_ALL":			newsType = NewsType.None; break;
			case "SALE_ITEM_ALL":			newsType = NewsType.None; break;
			case "SALE_FACILITY_ALL":		newsType = NewsType.None; break;
			case "GOAL_COMPLETE":			newsType = NewsType.None; break;
			case "STANDING_START_GREAT":      newsType = NewsType.None; break;
			case "STANDING_START_GOOD":       newsType = NewsType.None; break;
			case "STANDING_START_POOR":       newsType = NewsType.None; break;
			case "STANDING_EARLY_GREAT":      newsType = NewsType.None; break;
			case "STANDING_EARLY_GOOD":       newsType = NewsType.None; break;
			case "STANDING_EARLY_POOR":       newsType = NewsType.None; break;
			case "STANDING_MID_GREAT":        newsType = NewsType.None; break;
			case "STANDING_MID_GOOD":         newsType = NewsType.None; break;
			case "STANDING_MID_POOR":         newsType = NewsType.None; break;
			case "STANDING_LATE_GREAT":       newsType = NewsType.None; break;
			case "STANDING_LATE_GOOD":        newsType = NewsType.None; break;
			case "STANDING_LATE_POOR":        newsType = NewsType.None; break;
			case "OPTIONS":        			  newsType = NewsType.Options; break;
			case "MULTI_DEFAULT":        	  newsType = NewsType.Multiplayer; break;
		}
	}
	
	/// <summary>
	/// Dispatches on the type set by SetInfoFromTemplate; None and any other value do nothing.
	/// </summary>
	public void OnSelected()
	{
		if (newsType == NewsType.Play)
		{
			Hub.Play();
		}
		else if (newsType == NewsType.Training)
		{
			// Toggles the player info panel, then selects its training tab.
			PlayerInfoPanel.Toggle();
			PlayerInfoPanel.SelectInfoTab("training");
		}
		else if (newsType == NewsType.Rest)
		{
			// The post-event screen is prepared for a day off before it is shown.
			PostEvent.PrepareForDayOff();
			ScreenManager.ShowScreen("PostEvent");
		}
		else if (newsType == NewsType.Multiplayer)
		{
			// With no logged-in network session, the login screen is shown in place of the
			// multiplayer screen.
			if (CYVERA.Network.DynastyNetwork.Instance.IsLoggedIn()) {
				ScreenManager.ShowScreen("Multiplayer");
			} else {
				ScreenManager.ShowScreen("Login");
			}
		}
		else if (newsType == NewsType.Options)
		{
			OptionsPanel.Show();	
		}
	}
}
