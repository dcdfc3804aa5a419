/*
 * Holds the analytics API keys and the event-name and parameter-key strings used to log events,
 * along with the logging entry points. Event names and their parameter keys sit together in
 * groups. A parameter key only needs to be unique within one event's dictionary, which is why
 * short keys such as "Name" and "Cost" repeat across groups. All fields are public static and not
 * readonly, so any code can reassign one at runtime, and every later reader then sees the new
 * text.
 */
using UnityEngine;

public static class FlurryEvents {

	//===================
	// MARK: API Keys
	//===================
	// API Key you got when you set up your app at http://www.flurry.com/
	public static string Key_iOS = "FLURRY_IOS_API_KEY";
	/// <summary>
	/// FlurryAndroidManager reads this each time it starts a session, both at Start and on resume.
	/// </summary>
	public static string Key_Android = "FLURRY_ANDROID_API_KEY";

	//================================================
	// MARK: Flurry Analytics Event and Parameter Keys
	//================================================
	public static string Player_Position = "Player_Position";
	public static string Chosen_Position = "Chosen_Position";

	public static string Player_Team = "Player_Team";
	public static string Chosen_Team = "Chosen_Team";

	public static string Player_Skintone = "Player_Skintone";
	public static string Chosen_Skintone = "Chosen_Skintone";

	public static string Player_Sim_Speed = "Player_Sim_Speed";
	public static string Player_Sim_Speed_Value = "Player_Sim_Speed_Value";

	public static string Player_Effort = "Player_Effort";
	public static string Player_Effort_Value = "Player_Effort_Value";


	// MARK: Currency Events

	// Flurry Currency Event Keys
	public static string Purchase = "Purchase";

	// Purchase Parameter Keys
	public static string Purchase_PCostType = "Cost_Type";
	/// <summary>
	/// The field names carry a P prefix, but the strings sent are the bare words, such as "Cost".
	/// </summary>
	public static string Purchase_PCost = "Cost";
	public static string Purchase_PItemName = "Name";
	public static string Purchase_PAmount = "Amount";

	// PVP Currency Events
	public static string IAP_Initiated = "IAP_Initiated";
	public static string IAP_Confirmed = "IAP_Confirmed";
	public static string IAP_Cancelled = "IAP_Cancelled";

	// PVP Currency Event Param Keys
	public static string IAP_PId = "Id";
	/// <summary>
	/// IAP_PName has the same text as Purchase_PItemName, so the two keys are interchangeable in
	/// one parameter dictionary.
	/// </summary>
	public static string IAP_PPrice = "Price";
	public static string IAP_PName = "Name";
	public static string IAP_PMLBucks = "MLBucks";
	public static string IAP_PCoins = "Coins";

	// Repaired Equipment
	public static string Repaired_Equipment = "Repaired_Equipment";
	public static string Repaired_Equipment_Name = "Name";
	public static string Repaired_Equipment_Cost = "Cost";
	/// <summary>
	/// The key text records the durability percentage before the repair, not after it.
	/// </summary>
	public static string Repaired_Equipment_Durability = "Durability_Percentage_Before_Repairing";

	// Purchased Equipment
	public static string Purchased_Equipment = "Purchased_Equipment";
	public static string Purchased_Equipment_Name = "Name";
	public static string Purchased_Equipment_Cost = "Cost";

	// PVP Currency Events
	public static string Currency_Purchase = "Currency_Purchase";

	// PVP Currency Event Param Keys
	public static string Currency_Purchase_ItemName = "Name";
	public static string Currency_Purchase_Amount = "Amount";

	// PVP Currency Events
	public static string Purchased_Facility = "Purchased_Facility";

	// PVP Currency Event Param Keys
	public static string Purchased_Facility_Name = "Name";
	/// <summary>
	/// Its text is "Cost", the same as the other cost keys.
	/// </summary>
	public static string Purchased_Facilityt_Cost = "Cost";

	// Other Parameters of interest
	public static string First_Purchase_After_IAP = "First_Purchase_After_IAP";

	// MARK: Ads Events
	public static string Ad_Clicked = "Ad_Clicked";
	public static string Ad_Clicked_PName = "Name";
	public static string Ad_Clicked_PAddress = "Address";
	public static string Ad_Served = "Ad_Served";
	/// <summary>
	/// These are copied from the Ad_Clicked keys when the class is initialized. Static field
	/// initializers run in textual order, so the Ad_Clicked fields must stay declared above these.
	/// A later reassignment of Ad_Clicked_PName does not change Ad_Served_PName.
	/// </summary>
	public static string Ad_Served_PName = Ad_Clicked_PName;
	public static string Ad_Served_PAddress = Ad_Clicked_PAddress;

	// MARK: Player Events
	public static string Player_Promoted = "Player_Promoted";
	public static string Player_Demoted = "Player_Demoted";
	public static string Player_Renegotiated = "Player_Renegotiated";
	public static string Player_Declined_Promotion = "Player_Declined_Promotion";
	/// <summary>
	/// The text sent is "Stay_In_Tier", which differs from the field name.
	/// </summary>
	public static string Player_Declined_Promotion_Tier = "Stay_In_Tier";
	public static string Player_Promotion_Date = "Player_Promotion_Date";
	public static string Player_Demotion_Date = "Player_Demotion_Date";
	public static string Player_Destination_League = "Player_Destination_League";

	// MARK: Game Events
	public static string Player_Benched = "Player_Benched";
	public static string Player_Trained = "Player_Trained";
	public static string Player_Training_Type = "Player_Training_Type";
	/// <summary>
	/// The key text records the skill value before training, not after it.
	/// </summary>
	public static string Player_Training_Skill_Value = "Skill_Value_Before_Training";
	public static string Player_Coins_Earned_PostGame = "Player_Coins_Earned_PostGame";
	public static string Player_MLBucks_Earned_PostGame = "Player_MLBucks_Earned_PostGame";
	public static string Player_Currency_Earned_Amount = "Player_Currency_Earned_Amount";
	public static string Player_Batter_Performance_Rating = "Player_Batter_Performance_Rating";
	public static string Player_Pitcher_Performance_Rating = "Player_Pitcher_Performance_Rating";
	public static string Player_Performance_Rating_Value = "Player_Performance_Rating_Value";

	// MARK: Game Types
	public static string Player_Game_Type = "Player_Game_Type";
	/// <summary>
	/// The four strings combine simmed or interactive with benched or not benched.
	/// </summary>
	public static string Player_Game_Type_Simmed_Benched = "Simmed_Benched";
	public static string Player_Game_Type_Interactive_Benched = "Interactive_Benched";
	public static string Player_Game_Type_Simmed = "Simmed";
	public static string Player_Game_Type_Interactive = "Interactive";

	// MARK: Rewards
	public static string Player_Reward = "Player_Reward";
	public static string Player_Reward_Type = "Player_Reward_Type";
	public static string Player_Reward_Value = "Player_Reward_Value";
	public static string Player_Reward_Name = "Player_Reward_Name";
	public static string Player_Reward_Tier = "Player_Reward_Tier";

	// MARK: User Info
	public static string User_Id = "User_Id";
	public static string Batting_Average = "Batting_Average";
	public static string Batting_Average_Tier = "Batting_Average_Tier";
	/// <summary>
	/// These hold range labels, not identifiers. The field suffixes give the bounds in thousandths,
	/// so Batting_Average_50_99 holds ".050 - .099".
	/// </summary>
	public static string Batting_Average_0_49 = "0 - .049";
	public static string Batting_Average_50_99 = ".050 - .099";
	public static string Batting_Average_100_149 = ".100 - .149";
	public static string Batting_Average_150_199 = ".150 - .199";
	public static string Batting_Average_200_249 = ".200 - .249";
	public static string Batting_Average_250_299 = ".250 - .299";
	public static string Batting_Average_300_349 = ".300 - .349";
	public static string Batting_Average_350_399 = ".350 - .399";
	public static string Batting_Average_400_449 = ".400 - .449";
	public static string Batting_Average_450_499 = ".450 - .499";
	/// <summary>
	/// From .500 upward the labels widen from fifty-point to hundred-point ranges, and the last
	/// label covers .800 through 1.000.
	/// </summary>
	public static string Batting_Average_500_599 = ".500 - .599";
	public static string Batting_Average_600_699 = ".600 - .699";
	public static string Batting_Average_700_799 = ".700 - .799";
	public static string Batting_Average_800_1000 = ".800 - 1.000";

	// MARK: Batting Minigame
	public static string Batting_Minigame_Outcome = "Batting_Minigame_Outcome";
	/// <summary>
	/// Each key here repeats the full event name as a prefix, unlike the shorter keys above, so
	/// none of them collides with a "Name" or "Cost" key.
	/// </summary>
	public static string Batting_Minigame_Outcome_Result = "Batting_Minigame_Outcome_Result";
	public static string Batting_Minigame_Outcome_Score = "Batting_Minigame_Outcome_Score";
	public static string Batting_Minigame_Outcome_Buff_Effect = "Batting_Minigame_Outcome_Buff_Effect";
	public static string Batting_Minigame_Outcome_Strike_Count = "Batting_Minigame_Outcome_Strike_Count";
	public static string Batting_Minigame_Outcome_Ball_Count = "Batting_Minigame_Outcome_Ball_Count";

	// MARK: Batting Hit Outcomes
	public static string Batting_Hit_Outcome = "Batting_Hit_Outcome";
	public static string Batting_Hit_Outcome_Rating = "Batting_Hit_Outcome_Rating";
	public static string Batting_Hit_Outcome_Swing_Type = "Batting_Hit_Outcome_Swing_Type";
	public static string Batting_Hit_Outcome_Hit_Feedback = "Batting_Hit_Outcome_Hit_Feedback";
	public static string Batting_Hit_Outcome_Score_Feedback = "Batting_Hit_Outcome_Score_Feedback";

	// MARK: In-game Currency Tracking
	public static string InGame_Currency_Tracking = "InGame_Currency_Tracking";
	public static string InGame_Currency_Tracking_Energy = "InGame_Currency_Tracking_Energy";
	public static string InGame_Currency_Tracking_Coins = "InGame_Currency_Tracking_Coins";
	public static string InGame_Currency_Tracking_MLBucks = "InGame_Currency_Tracking_MLBucks";
	public static string InGame_Currency_Tracking_Tier = "InGame_Currency_Tracking_Tier";

	// MARK: Team Morale
	public static string Team_Morale_A = "Team_Morale_A";
	public static string Team_Morale_AA = "Team_Morale_AA";
	public static string Team_Morale_AAA = "Team_Morale_AAA";
	public static string Team_Morale_CYVERA = "Team_Morale_CYVERA";
	/// <summary>
	/// The text is "Morale_Value" rather than the field name.
	/// </summary>
	public static string Team_Morale_Value = "Morale_Value";

	public static void StartSession()
	{
	}
	
	/// <summary>
	/// Parameters are string to string, so numbers must be formatted as text before logging. timed
	/// defaults to false.
	/// </summary>
	public static void LogEvent(string eventName, System.Collections.Generic.Dictionary<string, string> parameters, bool timed = false)
	{
	}

	/// <summary>
	/// This overload forwards a null parameter dictionary, so the three-argument overload receives
	/// null instead of an empty dictionary.
	/// </summary>
	public static void LogEvent(string eventName, bool timed)
	{
		LogEvent(eventName, null, timed);
	}
}
