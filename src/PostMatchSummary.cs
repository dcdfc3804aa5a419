/*
 * Runs the post-match summary screen: OnShow(args) records the played game, refreshes the
 * last-game news item, sizes the stat list and starts the PlayAnimation coroutine, which drives
 * every later step in sequence. That coroutine fills stat rows and shows the performance label. It
 * counts coins and bucks up through iTween callbacks that share the earned totals and completion
 * flags with it, then shows skill groups that changed since CacheSkills stored a snapshot. Last it
 * runs the energy and career panels, saves the game state and enables the NEXT button. While it
 * runs, a press sets Time.timeScale to 20 to fast-forward, and several later steps put it back to
 * 1. The static helpers turn a performance score into a rating index, a morale score into a letter
 * grade, and a rating plus team tier into a coin award.
 */
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using ObjectPersistence;
using MoreLinq;

public class PostMatchSummary : ScreenBase
{
	[SerializeField] private TransitionTargets performanceTransition;
	[SerializeField] private TransitionTargets statPanelTransition;
	[SerializeField] private UIPanel statPanel;
	[SerializeField] private UIPanel skillAnimationPanel;
	/// <summary>
	/// Only its x scale is read, and it is passed to each stat row.
	/// </summary>
	[SerializeField] private UISprite teamColumn;
	[SerializeField] private GameObject performanceRoot;
	[SerializeField] private UILabel lastGameLabel;
	[SerializeField] private UILabel performanceLabel;

	[SerializeField] private UILabel doublerCoinsLabel;
	[SerializeField] private UILabel earnedCoinsLabel;
	[SerializeField] private UILabel currentCoinsLabel;
	
	[SerializeField] private UILabel doublerBucksLabel;
	[SerializeField] private UILabel earnedBucksLabel;
	[SerializeField] private UILabel currentBucksLabel;
	
	/// <summary>
	/// Used in turn for changed skill groups; PlayAnimation flips currentSkillItemIndex between 0
	/// and 1, so the array needs at least two entries.
	/// </summary>
	[SerializeField] private PMSSkillItem[] skillItems = new PMSSkillItem[2];
	private int currentSkillItemIndex;
	
	[SerializeField] private EnergyFormPanel efPanel;
	[SerializeField] private PMSCareerProgression careerProgression;
	
	[SerializeField] private UIFont normalPerformanceFont;
	[SerializeField] private UIFont pogPerformanceFont;
	
	/// <summary>
	/// Ordered best to worst; PerformanceRatingMap holds one threshold per member in the same
	/// order.
	/// </summary>
	public enum PerformanceRating
	{
		PlayerOfTheGame,
		Masterful,
		Proficient,
		Decent,
		Acceptable,
		Disappointing,
		Awful,
		Abysmal,
	}
	
	/// <summary>
	/// Lower bounds for GetRatingIndexFromMap: a score must be strictly above an entry to get that
	/// index, so exactly 85 falls to index 1.
	/// </summary>
	public static readonly float[] PerformanceRatingMap = new float[]{ 85f, 70f, 55f, 40f, 25f, 10f, -10f, -100f };

	/// <summary>
	/// Upper bounds for the grade at the same index of MoraleScoreGrade, read by
	/// GetClutchFactorFromMap from the F end upward.
	/// </summary>
	public static readonly float[] MoraleScoreMap = new float[]{ 1.4f, 1.25f, 1.15f, 1.05f, 0.99f, 0.96f, 0.93f, 0.9f, 0.87f, 0.84f, 0.81f, 0.78f, 0f };
	public static readonly string[] MoraleScoreGrade = new string[]{ "A+", "A", "A-", "B+", "B", "B-", "C+", "C", "C-", "D+", "D", "D-", "F" };

	/// <summary>
	/// Returns a flat coin amount for the human player's team tier. The Player of the Game flag
	/// wins over the rating when the tier is one of the four listed; otherwise the rating picks a
	/// row, e.g. Decent at AA gives 175. A PlayerOfTheGame rating without the flag, or a tier
	/// missing from a row, reaches the final return and gives 0.
	/// </summary>
	public static int GetCoinAwardFromPerformanceRating(PerformanceRating rating, bool isPlayerOfTheGame)
	{
		Tier teamTier = CYVERAGameState.Instance.HumanPlayer.Team.TeamTier;
		if (isPlayerOfTheGame)
		{
			switch(teamTier)
			{
			case Tier.A_Advanced: return 200;
			case Tier.AA: return 250;
			case Tier.AAA: return 300;
			case Tier.CYVERA: return 350;
			}
		}
		switch(rating)
		{
		case PerformanceRating.Masterful:
			{
				switch(teamTier)
				{	
				case Tier.A_Advanced: return 170;
				case Tier.AA: return 225;
				case Tier.AAA: return 270;
				case Tier.CYVERA: return 310;	
				}
			}
			break;
		case PerformanceRating.Proficient:
			{
				switch(teamTier)
				{	
				case Tier.A_Advanced: return 150;
				case Tier.AA: return 200;
				case Tier.AAA: return 240;
				case Tier.CYVERA: return 275;	
				}
			}
			break;
		case PerformanceRating.Decent:
			{
				switch(teamTier)
				{	
				case Tier.A_Advanced: return 130;
				case Tier.AA: return 175;
				case Tier.AAA: return 210;
				case Tier.CYVERA: return 240;	
				}
			}
			break;
		case PerformanceRating.Acceptable:
			{
				switch(teamTier)
				{	
				case Tier.A_Advanced: return 110;
				case Tier.AA: return 150;
				case Tier.AAA: return 180;
				case Tier.CYVERA: return 205;	
				}
			}
			break;
		case PerformanceRating.Disappointing:
			{
				switch(teamTier)
				{	
				case Tier.A_Advanced: return 90;
				case Tier.AA: return 125;
				case Tier.AAA: return 150;
				case Tier.CYVERA: return 170;	
				}
			}
			break;
		case PerformanceRating.Awful:
			{
				switch(teamTier)
				{	
				case Tier.A_Advanced: return 70;
				case Tier.AA: return 100;
				case Tier.AAA: return 120;
				case Tier.CYVERA: return 135;	
				}
			}
			break;
		case PerformanceRating.Abysmal:
			{
				switch(teamTier)
				{	
				case Tier.A_Advanced: return 50;
				case Tier.AA: return 75;
				case Tier.AAA: return 90;
				case Tier.CYVERA: return 100;	
				}
			}
			break;
		}		
		return 0;
	}
	
	/// <summary>
	/// Scans thresholds from best to worst and returns the first index whose threshold the score
	/// exceeds; e.g. 60 is not above 85 or 70 but is above 55, giving 2 (Proficient). A score at or
	/// below every threshold (-100 or less) keeps the starting 6; the Min only caps the result at
	/// the last enum index.
	/// </summary>
	public static int GetRatingIndexFromMap(float performance)
	{
		int ratingIndex = 6;
		// The loop bound comes from the enum, so PerformanceRatingMap must have at least as many
		// entries as PerformanceRating has members.
		for (int i = 0; i < Enums.Length<PerformanceRating>(); ++i)
		{
			if (performance > PerformanceRatingMap[i])
			{
				ratingIndex = i;
				break;
			}
		}
		return Mathf.Min(ratingIndex, Enums.Length<PerformanceRating>()-1);
	}

	/// <summary>
	/// Walks down from the last index (0f, F) while the score is above the current entry, stopping
	/// at the first entry the score does not exceed or at index 0. Example: 1.0 passes 0f through
	/// 0.99 and stops at 1.05, index 3, giving B+; a score of 0 or below stays at F, and anything
	/// above 1.25 reaches A+.
	/// </summary>
	public static string GetClutchFactorFromMap(float moraleScore)
	{
		int ratingIndex = MoraleScoreMap.Length-1;
		
		for (; ratingIndex > 0 && moraleScore > MoraleScoreMap[ratingIndex]; --ratingIndex)
		{
		}
		
		return MoraleScoreGrade[ratingIndex];
	}
	
	/// <summary>
	/// Height of one stat row, used by Layout to work out how many rows fit in the clip region.
	/// </summary>
	private static readonly float StatRowHeight = 42f;
	private PMSStatItem[] statItems;
	/// <summary>
	/// Set in OnAwake; CacheSkills writes through it, so that static call only works once an
	/// instance has woken.
	/// </summary>
	private static PostMatchSummary instance = null;
	private int coinsEarned;
	private int bucksEarned;
	private PerformanceRating performanceRating;
	private float morale;
	/// <summary>
	/// Handles for the looping count-up sounds, kept so the completion callbacks can stop them.
	/// </summary>
	private AudioObject coinLoop, buckLoop;
	/// <summary>
	/// True only when OnShow gets exactly two arguments and the second is true; switches
	/// PlayAnimation to the simulated-games summary.
	/// </summary>
	private bool fromCalendar;
	

	public override void OnAwake()
	{
		instance = this;
	}

	/// <summary>
	/// Snapshot to compare against after the match; while it is null PlayAnimation skips the
	/// skill-change step.
	/// </summary>
	private ObjectPersistence.Skill[] startingSkills = null;
	public static void CacheSkills(ObjectPersistence.Skill[] startingSkills)
	{
		instance.startingSkills = startingSkills;
	}

	/// <summary>
	/// Parameterless show: caches every SkillType at level 0 as the snapshot, then shows the first
	/// game listed for the human team, which is indexed at 0 with no check, so the list must not be
	/// empty. The params overload reads only args[0] and, with exactly two args, args[1]; with four
	/// args here fromCalendar stays false and the last three values are not read.
	/// </summary>
	protected override void OnShow()
	{
		System.Collections.Generic.List<ObjectPersistence.Skill> skills = new System.Collections.Generic.List<Skill>();
		foreach (SkillType skillType in Enums.Get<SkillType>())
		{
			skills.Add(new ObjectPersistence.Skill()
			{
				RawValue = (int)ObjectPersistence.Skill.LevelToRawValue(0),
				Type = skillType,
			});
		}
		CacheSkills(skills.ToArray());
		OnShow(DataManager.Instance.BallGameDataStore.GetBallGamesWithTeam(CYVERAGameState.Instance.HumanPlayer.Team)[0],5000,4, PerformanceRating.Decent);
	}
	
	/// <summary>
	/// Cleared by the two completion callbacks; PlayAnimation waits until both are false.
	/// </summary>
	private bool earningCoinsAnim, earningBucksAnim;
	/// <summary>
	/// True while PlayAnimation runs; OnPress only speeds time up while it is set.
	/// </summary>
	private bool animating;
	
	protected override void OnShow(params object[] args)
	{
		// Refreshes the human player's records for the current date before PlayAnimation reads
		// LastMatchRecord and season stats.
		CYVERAGameState.Instance.HumanPlayer.CalculateAndSmoothRecords(CYVERAGameState.Instance.CurrentDate);
		
		// Enables this object's collider so presses reach OnPress during the animation;
		// OnNextClicked and the end of PlayAnimation disable it again.
		collider.enabled = true;
		
		ballGame = (IBallGame)args[0];
		coinsEarned = 0;
		bucksEarned = 0;
		
		// With a null game the earned totals stay 0, and performanceRating and morale keep the
		// values from the previous show.
		if (ballGame != null)
		{
			coinsEarned = ballGame.CurrencyEarned;
			bucksEarned = ballGame.MLBucksEarned;
			performanceRating = ballGame.PerformanceRating;
			morale = ballGame.MoraleScore;

			//Remove old news items and add the new item.
			CYVERAGameState.Instance.NewsFeed.RemoveItem(NewsItemID.LASTGAME_HOMEWON);
			CYVERAGameState.Instance.NewsFeed.RemoveItem(NewsItemID.LASTGAME_AWAYWON);
			CYVERAGameState.Instance.NewsFeed.RemoveItem(NewsItemID.LASTGAME_HOMELOST);
			CYVERAGameState.Instance.NewsFeed.RemoveItem(NewsItemID.LASTGAME_AWAYLOST);
			
			NewsItemID gameResult = NewsItemID.NONE;
			
			// A tie counts as a loss in both branches because the win test is strictly greater.
			if (ballGame.HomeclubTeam == CYVERAGameState.Instance.HumanPlayer.Team)
			{
				if (ballGame.HomeclubScore > ballGame.AwayScore)
					gameResult = NewsItemID.LASTGAME_HOMEWON;
				else
					gameResult = NewsItemID.LASTGAME_HOMELOST;
			}
			else
			{
				if (ballGame.AwayScore > ballGame.HomeclubScore)
					gameResult = NewsItemID.LASTGAME_AWAYWON;
				else
					gameResult = NewsItemID.LASTGAME_AWAYLOST;
			}
				
			// Arguments give the date, visitor name, home name and an away-home score string such
			// as "3 - 5".
			CYVERAGameState.Instance.NewsFeed.TriggerItem(gameResult, ballGame.Date, ballGame.VisitorTeam.Name, ballGame.HomeclubTeam.Name, String.Format("{0} - {1}",ballGame.AwayScore, ballGame.HomeclubScore));
		}
		
		fromCalendar = false;
		if (args.Length == 2)
            fromCalendar = (bool)args[1];
		
		if (fromCalendar)
		{
			// Find most recently played game
			IBallGame recentGame = null;
			List<IBallGame> games = DataManager.Instance.BallGameDataStore.GetBallGamesWithTeam(CYVERAGameState.Instance.HumanPlayer.Team);
			// Keeps the non-scheduled game with the latest Date; on equal dates the later one in
			// the list replaces the earlier.
			foreach (IBallGame game in games)
			{
				if (game.Status != BallGameStatus.Scheduled)
				{
					if (recentGame == null)
						recentGame = game;
					else if (game.Status == BallGameStatus.Scheduled || game.Date.CompareTo(recentGame.Date) < 0)
						continue;
					else
						recentGame = game;
				}
			}
				
			if (recentGame != null)
			{
				NewsItemID gameResult = NewsItemID.NONE;
				
				if (recentGame.HomeclubTeam == CYVERAGameState.Instance.HumanPlayer.Team)
				{
					if (recentGame.HomeclubScore > recentGame.AwayScore)
						gameResult = NewsItemID.LASTGAME_HOMEWON;
					else
						gameResult = NewsItemID.LASTGAME_HOMELOST;
				}
				else
				{
					if (recentGame.AwayScore > recentGame.HomeclubScore)
						gameResult = NewsItemID.LASTGAME_AWAYWON;
					else
						gameResult = NewsItemID.LASTGAME_AWAYLOST;
				}
					
				CYVERAGameState.Instance.NewsFeed.TriggerItem(gameResult, recentGame.Date, recentGame.VisitorTeam.Name, recentGame.HomeclubTeam.Name, String.Format("{0} - {1}",recentGame.AwayScore, recentGame.HomeclubScore));
			}
		}
		
		lastGameLabel.text = fromCalendar ? "SIMMED GAMES" : "LAST GAME";
		
		// Includes inactive children, so rows hidden by a previous show are found and reused.
		statItems = GetComponentsInChildren<PMSStatItem>(true);
		
		// Must run before PlayAnimation starts: it sets numStatsToShow and snaps both transitions
		// to Hide so the Show transitions below animate in from hidden.
		Layout();
		
		Background.Show(Background.Opacity.Dark);
		
		// The NEXT button calls this method by name, so renaming OnNextClicked breaks it; the
		// button starts disabled and PlayAnimation enables it at the end.
		string clickHandler = "OnNextClicked";         
		NavigationBar.Show(null, null, null, new NavigationBar.NavBarButtonData(gameObject, clickHandler, "NEXT", "Next",false, BoxButton.eButtonState.Disabled,false), false);
		
		NewsFeedPanel.Hide();
		
		performanceTransition.TransitionToTarget("Show");
		statPanelTransition.TransitionToTarget("Show");
		
		StartCoroutine(PlayAnimation());
	}
	
	protected override void OnHide()
	{
		performanceTransition.TransitionToTarget("Hide");
		statPanelTransition.TransitionToTarget("Hide");

		efPanel.Hide();
	}
	
	/// <summary>
	/// Stops presses, puts time back to normal speed, shows the news feed again and marks the
	/// calendar as opened on the currency bar.
	/// </summary>
	private void OnReturnToCalendarClicked()
	{
		collider.enabled = false;
		
		NewsFeedPanel.Show();
		
		Time.timeScale = 1f;

        AddMilestonesToNewsFeed();

        ((CurrencyBar)ScreenManager.GetLoadedScreen("CurrencyBar")).ToggleCalendarOpened(true);
	}

	private IBallGame ballGame;

	/// <summary>
	/// Leaves for the main menu, then logs energy, coins, bucks, tier and the device identifier as
	/// one Flurry analytics event.
	/// </summary>
	private void OnNextClicked()
	{
		collider.enabled = false;
		
		NewsFeedPanel.Show();
		
		Time.timeScale = 1f;

        AddMilestonesToNewsFeed();

        ScreenManager.ShowScreen("MainMenu");
		
		Dictionary<string, string> currencyParams = new Dictionary<string, string>();
        currencyParams.Add(FlurryEvents.InGame_Currency_Tracking_Energy, CYVERAGameState.Instance.HumanPlayer.Energy.ToString());
        currencyParams.Add(FlurryEvents.InGame_Currency_Tracking_Coins, CYVERAGameState.Instance.InGameCurrency.ToString());
        currencyParams.Add(FlurryEvents.InGame_Currency_Tracking_MLBucks, CYVERAGameState.Instance.MLBucks.ToString());
        currencyParams.Add(FlurryEvents.InGame_Currency_Tracking_Tier, CYVERAGameState.Instance.HumanPlayer.Team.TeamTier.ToString());
        currencyParams.Add(FlurryEvents.User_Id, SystemInfo.deviceUniqueIdentifier);
        FlurryEvents.LogEvent(FlurryEvents.InGame_Currency_Tracking, currencyParams, false);
	}

    private void AddMilestonesToNewsFeed()
    {
        foreach (MilestoneAwarded ma in DataManager.Instance.MilestonesStore.MilestoneAwarded)
        {
        }
    }

    /// <summary>
    /// Places the performance panel's Show target just below the navigation bar, snaps both panels
    /// to Hide, and sizes the stat clip region to the screen height left after the bar and 100 more
    /// units.
    /// </summary>
    private void Layout()
	{
		performanceTransition.SetTarget("Show", new Vector3(0f, NavigationBar.HeightWithoutNewsFeed, -20f));
		performanceTransition.ForceToTarget("Hide");

		statPanelTransition.ForceToTarget("Hide");
		
		// Determine how many stats to show
		Vector4 clipRange = statPanel.clipRange;
		// Clip height is what remains of the screen; e.g. a 768-unit screen with a 100-unit bar
		// gives 568.
		clipRange.w = ScreenManager.ScreenDipHeight - NavigationBar.HeightWithoutNewsFeed - 30f - 70f;
		// NGUI clip ranges are centre-based, so moving the centre down by half the height puts the
		// region's top edge at the panel origin.
		clipRange.y = -clipRange.w / 2f;
		statPanel.clipRange = clipRange;
		// Whole rows only: 568 / 42 = 13.5, so 13 rows.
		numStatsToShow = Mathf.FloorToInt(clipRange.w / StatRowHeight);
	}
	
	/// <summary>
	/// Set by Layout; caps how many stat rows PlayAnimation fills.
	/// </summary>
	private int numStatsToShow;
	
	/// <summary>
	/// Runs each summary step in sequence, waiting on timers, the count-up flags and the child
	/// panels' animations. WaitForSeconds uses scaled time, so the 20x speed-up from OnPress
	/// shortens every wait until the time scale is reset.
	/// </summary>
	private IEnumerator PlayAnimation()
	{
		animating = true;
		
		foreach (PMSSkillItem si in skillItems)
			si.Hide();

        efPanel.ForceToTarget("HideRight");

		careerProgression.ForceHide();

		PlayerStatType[] pStats = new PlayerStatType[]{
			PlayerStatType.InningsPitched,
			PlayerStatType.EarnedRuns,
			PlayerStatType.HitsAllowed,
			PlayerStatType.HomeRunsAllowed,
			PlayerStatType.Walks,
			PlayerStatType.PitcherStrikeOuts,
			PlayerStatType.EarnedRunsAllowed,
			PlayerStatType.FieldingPercentage,
			PlayerStatType.FieldingAssists,
			PlayerStatType.Errors,
			PlayerStatType.FieldingChances };

		PlayerStatType[] iStats = new PlayerStatType[]{
			PlayerStatType.InningsPitched,
			PlayerStatType.EarnedRuns,
			PlayerStatType.HitsAllowed,
			PlayerStatType.Walks,
			PlayerStatType.PitcherStrikeOuts,
			PlayerStatType.EarnedRunsAllowed,
			PlayerStatType.Average,
			PlayerStatType.Hits,
			PlayerStatType.Runs,
			PlayerStatType.RunsBattedIn,
			PlayerStatType.FieldingAssists };

		PlayerStatType[] bStats = new PlayerStatType[]{
			PlayerStatType.AtBats,
			PlayerStatType.Hits,
			PlayerStatType.Runs,
			PlayerStatType.Doubles,
			PlayerStatType.HomeRuns,
			PlayerStatType.RunsBattedIn,
			PlayerStatType.Average,
			PlayerStatType.BatterStrikeOuts,
			PlayerStatType.StolenBases,
			PlayerStatType.BasesOnBalls };

		PlayerStatType[] fStats = new PlayerStatType[]{
			PlayerStatType.AtBats,
			PlayerStatType.Hits,
			PlayerStatType.Runs,
			PlayerStatType.HomeRuns,
			PlayerStatType.RunsBattedIn,
			PlayerStatType.Average,
			PlayerStatType.StolenBases,
			PlayerStatType.FieldingAssists,
			PlayerStatType.BatterStrikeOuts,
			PlayerStatType.Errors,
			PlayerStatType.FieldingChances };

        // Indexed by statGroupIndex below: 0 for pitchers at the CYVERA tier, 1 for pitchers at
        // other tiers, 2 for designated hitters, 3 for everyone else.
        PlayerStatType[][] statsForPosition = new PlayerStatType[][]{pStats, iStats, bStats, fStats};
		int statGroupIndex = 0;
		
		IPlayer human = CYVERAGameState.Instance.HumanPlayer;
		
		if (human.RoleGroup == PlayerRoleGroup.Pitcher)
		{
			if (human.Team.TeamTier == Tier.CYVERA)
				statGroupIndex = 0; // Pitcher CYVERA stats
			else
				statGroupIndex = 1; // Pitcher minor league states
		}
		else if (human.RoleGroup == PlayerRoleGroup.DesignatedHitter)
			statGroupIndex = 2; // DH stats
		else
            statGroupIndex = 3;
		
		performanceRoot.SetActive(true);
		performanceLabel.gameObject.SetActive(false);
		doublerCoinsLabel.gameObject.SetActive(false);
		earnedCoinsLabel.gameObject.SetActive(false);
		// Game state already includes the earnings, so the balance label starts at balance minus
		// earned and the count-up later brings it to the full amount; e.g. 1500 coins with 200
		// earned starts at 1300.
		currentCoinsLabel.text = (new Cost((CYVERAGameState.Instance.InGameCurrency - coinsEarned), CurrencyType.InGameCurrency)).ToString();
		
		doublerBucksLabel.gameObject.SetActive(false);
		earnedBucksLabel.gameObject.SetActive(false);
		currentBucksLabel.text = (new Cost((CYVERAGameState.Instance.MLBucks - bucksEarned), CurrencyType.MLBucks)).ToString();

		int statIndex = 0;
		int simmedItems = 0;
		float delay = 0.5f;
		
		// Calendar path: hides the single-game performance section and fills the first three stat
		// rows with Games, Wins and Losses for the simulated games against the team totals, so
		// statItems needs at least three entries.
		if (fromCalendar)
		{
			performanceRoot.SetActive(false);
			
			int wins = 0, losses = 0;
			int gamesPlayed = SimManager.Instance.SimToDateGames.Count;
			
			foreach (IBallGame game in SimManager.Instance.SimToDateGames)
			{
				// Adds every simulated game's earnings on top of whatever OnShow set from args[0].
				coinsEarned += game.CurrencyEarned;
				bucksEarned += game.MLBucksEarned;
				
				// Tied games count as neither win nor loss, so wins plus losses can be less than
				// gamesPlayed.
				if (game.HomeclubScore > game.AwayScore)
				{
					if (CYVERAGameState.Instance.HumanPlayer.Team == game.HomeclubTeam)
						wins++;
					else
						losses++;
				}
				else if (game.HomeclubScore < game.AwayScore)
				{
					if (CYVERAGameState.Instance.HumanPlayer.Team == game.HomeclubTeam)
						losses++;
					else
						wins++;
				}
			}
			
			currentCoinsLabel.text = (new Cost((CYVERAGameState.Instance.InGameCurrency - coinsEarned), CurrencyType.InGameCurrency)).ToString();
			currentBucksLabel.text = (new Cost((CYVERAGameState.Instance.MLBucks - bucksEarned), CurrencyType.MLBucks)).ToString();
			
			int careerWins = (int)(CYVERAGameState.Instance.HumanPlayer.Team.GetStat(TeamStatType.Wins).Value);
			int careerLosses = (int)(CYVERAGameState.Instance.HumanPlayer.Team.GetStat(TeamStatType.Losses).Value);

			string[] statNames = new string[]{"Games", "Wins", "Losses"};
			int[] simmedStatValues = new int[]{gamesPlayed, wins, losses};
			int[] careerStatValues = new int[]{careerWins + careerLosses, careerWins, careerLosses};

			for (int i = 0; i < simmedStatValues.Length; ++i)
			{
				PMSStatItem statItem = statItems[simmedItems];
				statItem.gameObject.SetActive(true);
				statItem.SetCustomInfo(statNames[i], simmedStatValues[i], careerStatValues[i], teamColumn.gameObject.transform.localScale.x);
				statItem.AnimateStat(delay);			
				delay += 0.4f;
			
				simmedItems++;
			}
		}
		
		// Fills rows after any calendar rows, stopping at whichever runs out first: row objects,
		// rows that fit the clip height, or stats for the position. Each row starts its animation
		// 0.4 s after the previous one.
		while (statIndex + simmedItems < statItems.Length && statIndex + simmedItems < numStatsToShow && statIndex < statsForPosition[statGroupIndex].Length)
		{
			PMSStatItem statItem = statItems[statIndex + simmedItems];
			statItem.gameObject.SetActive(true);
			statItem.SetInfo(human.LastMatchRecord.GetStat(statsForPosition[statGroupIndex][statIndex]), human.GetSeasonStat(statsForPosition[statGroupIndex][statIndex]), teamColumn.gameObject.transform.localScale.x);
			statItem.AnimateStat(delay);
			
			delay += 0.4f;
			statIndex++;			
		}
		
		// Hides leftover rows, reusing simmedItems as the running offset.
		while (statIndex + simmedItems < statItems.Length)
			statItems[statIndex+simmedItems++].gameObject.SetActive(false);
		
		// Waits out the accumulated delay, which is 0.4 s past the start time of the last row
		// filled.
		yield return new WaitForSeconds(delay);

		// Drops any press speed-up so the following steps start at normal speed.
		Time.timeScale = 1f;
		
		if (!fromCalendar)
		{
			performanceLabel.gameObject.SetActive(true);

			if (performanceRating == PerformanceRating.PlayerOfTheGame)
			{
				performanceLabel.font = pogPerformanceFont;
				performanceLabel.MakePixelPerfect();
			}
			else
			{
				performanceLabel.font = normalPerformanceFont;
				performanceLabel.MakePixelPerfect();
			}

            // Benched players get a tier-based share of MaxEnergy, rounded up; e.g. a share of
            // 0.25 of 100 would add 25.
            if (CYVERAGameState.Instance.WasPlayerBenched)
            {
                float benchedEnergy = 0f;
                Tier teamTier = CYVERAGameState.Instance.HumanPlayer.Team.TeamTier;
                switch(teamTier)
                {
                    case Tier.A_Advanced: benchedEnergy = Constants.BenchedEnergyPercentage_A; break;
                    case Tier.AA: benchedEnergy = Constants.BenchedEnergyPercentage_AA; break;
                    case Tier.AAA: benchedEnergy = Constants.BenchedEnergyPercentage_AAA; break;
                    case Tier.CYVERA: benchedEnergy = Constants.BenchedEnergyPercentage_CYVERA; break;
                }
				performanceLabel.text = Language.Get("PerformanceRating_Benched", "Terms").ToUpper();
                CYVERAGameState.Instance.HumanPlayer.IncreaseEnergy(Mathf.CeilToInt(benchedEnergy * Constants.MaxEnergy));
            }
			else if (bucksEarned > 0)
			{
				// Any bucks earned, not performanceRating, selects the Player of the Game text and
				// sound here; the font set above follows performanceRating.
				performanceLabel.text = Language.Get("PerformanceRating_PlayerOfTheGame", "Terms").ToUpper();
				AudioController.Play("UI_PlayerOfGame");
			}
			else
			{
				// Localization key built from the enum name, e.g. PerformanceRating_Decent.
				performanceLabel.text = Language.Get("PerformanceRating_" + performanceRating.ToString(), "Terms").ToUpper();
			}

			iTween.MoveFrom(performanceLabel.gameObject, iTween.Hash("x", -100f, "islocal", true, "easetype", "easeOutQuint", "time", 0.2f));
			yield return new WaitForSeconds(0.2f);
		}
		
		if (coinsEarned > 0)
		{
			// With a doubler the label first shows half, then the doubler badge, then the full
			// amount again; e.g. 300 shows +150 and then +300.
			if (CYVERAGameState.Instance.HasCoinDoubler)
				coinsEarned /= 2;
				
			earnedCoinsLabel.gameObject.SetActive(true);
			earnedCoinsLabel.text = string.Format("{0}+{1}", "(coin)", coinsEarned);
			AudioController.Play("UI_StatTick");
			iTween.ScaleFrom(earnedCoinsLabel.gameObject, iTween.Hash("y", 0.001f, "time", 0.5f, "easetype", "easeOutElastic"));
			
			if (CYVERAGameState.Instance.HasCoinDoubler)
			{
				yield return new WaitForSeconds(0.2f);
				
				doublerCoinsLabel.gameObject.SetActive(true);
				AudioController.Play("UI_StatTick");
				iTween.ScaleFrom(doublerCoinsLabel.gameObject, iTween.Hash("y", 0.001f, "time", 0.5f, "easetype", "easeOutElastic"));
				
				yield return new WaitForSeconds(0.2f);
				
				coinsEarned *= 2;
				earnedCoinsLabel.text = string.Format("{0}+{1}", "(coin)", coinsEarned);
				AudioController.Play("UI_StatTick");
				iTween.ScaleFrom(earnedCoinsLabel.gameObject, iTween.Hash("y", 0.001f, "time", 0.5f, "easetype", "easeOutElastic"));
			}

			yield return new WaitForSeconds(0.2f);
		}
		
		if (bucksEarned > 0)
		{
			// Same half-then-double sequence as for coins.
			if (CYVERAGameState.Instance.HasMLBuckDoubler)
				bucksEarned /= 2;
				
			earnedBucksLabel.gameObject.SetActive(true);
			earnedBucksLabel.text = string.Format("{0}+{1}", "(buck)", bucksEarned);
			AudioController.Play("UI_StatTick");
			iTween.ScaleFrom(earnedBucksLabel.gameObject, iTween.Hash("y", 0.001f, "time", 0.5f, "easetype", "easeOutElastic"));
			
			if (CYVERAGameState.Instance.HasMLBuckDoubler)
			{
				yield return new WaitForSeconds(0.2f);
				
				doublerBucksLabel.gameObject.SetActive(true);
				AudioController.Play("UI_StatTick");
				iTween.ScaleFrom(doublerBucksLabel.gameObject, iTween.Hash("y", 0.001f, "time", 0.5f, "easetype", "easeOutElastic"));
				
				yield return new WaitForSeconds(0.2f);
				
				bucksEarned *= 2;
				earnedBucksLabel.text = string.Format("{0}+{1}", "(buck)", bucksEarned);
				AudioController.Play("UI_StatTick");
				iTween.ScaleFrom(earnedBucksLabel.gameObject, iTween.Hash("y", 0.001f, "time", 0.5f, "easetype", "easeOutElastic"));
			}

			yield return new WaitForSeconds(0.2f);
		}
		
		yield return new WaitForSeconds(0.4f);
		
		Time.timeScale = 1f;
		
		// Coin count-up lasts 0.5 s plus 0.2 ms per coin; e.g. 1000 coins take 0.7 s.
		float timeForAnim = 0.5f + coinsEarned/5000f;
		
		if (coinsEarned > 0)
		{
			earningCoinsAnim = true;
			coinLoop = AudioController.Play("UI_StatLoop");
			// iTween calls the onupdate and oncomplete methods by name on this object, so those
			// names must match the methods below.
			iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", coinsEarned,  "time", timeForAnim, "onupdate", "OnCoinsEarnedUpdate", "oncomplete", "OnCoinsEarnedComplete"));
		}
		
		if (bucksEarned > 0)
		{
			earningBucksAnim = true;
			buckLoop = AudioController.Play("UI_StatLoop");
			// Bucks count 0.3 s per buck and start after the coin duration plus 0.5 s, even when
			// no coins were earned; e.g. 4 bucks with no coins wait 1 s and run 1.2 s.
			iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", bucksEarned,  "time", 0.30f * bucksEarned, "delay", timeForAnim + 0.5f, "onupdate", "OnBucksEarnedUpdate", "oncomplete", "OnBucksEarnedComplete"));
		}
		
		// Blocks until both completion callbacks have cleared their flags; a flag left true would
		// stall the coroutine here.
		while (earningCoinsAnim || earningBucksAnim)
		{
			yield return null;
		}
		
		// check for and display skill upgrades
		if (startingSkills != null)
		{
			SkillGroupType[] skillGroups;
			// Pitchers see pitching changes first; everyone else sees batting first.
			if (CYVERAGameState.Instance.HumanPlayer.RoleGroup == PlayerRoleGroup.Pitcher)
				skillGroups = new SkillGroupType[]{SkillGroupType.Pitching, SkillGroupType.Fielding, SkillGroupType.Batting, SkillGroupType.Running};
			else
				skillGroups = new SkillGroupType[]{SkillGroupType.Batting, SkillGroupType.Running, SkillGroupType.Fielding, SkillGroupType.Pitching};

			foreach (var sgt in skillGroups)
			{
				if (sgt == SkillGroupType.Catching)
				{
					continue;
				}

                Skill[] newSkills = human.GetSkillsInGroup(sgt);
				Skill[] oldSkills = new Skill[newSkills.Length];
				
				bool changed = false;
				for (int i = 0; i < newSkills.Length; ++i)
				{
					// Matches each current skill to the snapshot by type; a type missing from the
					// snapshot leaves null and does not count as a change.
					oldSkills[i] = Array.Find(startingSkills, s => s.Type == newSkills[i].Type);
					if (oldSkills[i] == null)
						continue;
					
					if (newSkills[i].RawValue != oldSkills[i].RawValue)
						changed = true;
				}
				
				if (!changed)
					continue;
				
				SkillGroup newSkill = new SkillGroup(sgt, CYVERAGameState.Instance.HumanPlayer);
				// Built from the snapshot values so ShowInfo can animate from the old group to the
				// new one.
				SkillGroup oldSkill = new SkillGroup(sgt, oldSkills, human);
				// Yields what ShowInfo returns for each changed group in turn, alternating between
				// the two skill items.
				yield return skillItems[currentSkillItemIndex].ShowInfo(oldSkill, newSkill, fromCalendar, skillAnimationPanel);
				currentSkillItemIndex = 1 - currentSkillItemIndex;
			}
		}
	
		// energy and career progression
		yield return efPanel.DoPostMatchAnimation();
		yield return careerProgression.DoPostMatchAnimation();
		
		// Saves once all rewards are shown, to CYVERAGameState.xml under the persistent data path.
		CYVERAGameState.Instance.SaveAsThread(Application.persistentDataPath + "/" + "CYVERAGameState.xml");
		
		Time.timeScale = 1f;
		// Presses no longer speed anything up from here.
		collider.enabled = false;
		yield return new WaitForSeconds(0.3f);
		NavigationBar.GetNavButton(3).SetState (BoxButton.eButtonState.Enabled);
		animating = false;
		Time.timeScale = 1f;
		
		Promotion.CheckForAndShow("MainMenu");
	}

    /// <summary>
    /// Remaining amount is earned minus ceil(current), so the earned label counts down to 0 while
    /// the balance counts up to the full amount; e.g. 200 earned at 50.3 shows +149 and balance
    /// minus 149.
    /// </summary>
    private void OnCoinsEarnedUpdate(float currentValue)
	{
		float coinsToShow = coinsEarned - Mathf.Ceil(currentValue);
		earnedCoinsLabel.text = string.Format("{0}+{1}", "(coin)", coinsToShow);
		currentCoinsLabel.text = (new Cost(CYVERAGameState.Instance.InGameCurrency - coinsToShow, CurrencyType.InGameCurrency)).ToString();
	}
	
	/// <summary>
	/// Clears the flag PlayAnimation waits on, hides the earned and doubler labels, stops the loop
	/// sound and shows the final balance.
	/// </summary>
	private void OnCoinsEarnedComplete()
	{
		earningCoinsAnim = false;
		earnedCoinsLabel.gameObject.SetActive(false);
		doublerCoinsLabel.gameObject.SetActive(false);
		if (coinLoop != null)
			coinLoop.Stop();
		AudioController.Play("UI_StatEnd");
		currentCoinsLabel.text = (new Cost(CYVERAGameState.Instance.InGameCurrency, CurrencyType.InGameCurrency)).ToString();
	}
	
	/// <summary>
	/// Same countdown as OnCoinsEarnedUpdate, applied to bucks.
	/// </summary>
	private void OnBucksEarnedUpdate(float currentValue)
	{
		float bucksToShow = bucksEarned - Mathf.Ceil(currentValue);
		earnedBucksLabel.text = string.Format("{0}+{1}", "(buck)", bucksToShow);
		currentBucksLabel.text = (new Cost(CYVERAGameState.Instance.MLBucks - bucksToShow, CurrencyType.MLBucks)).ToString();
	}
	
	private void OnBucksEarnedComplete()
	{
		earningBucksAnim = false;
		earnedBucksLabel.gameObject.SetActive(false);
		doublerBucksLabel.gameObject.SetActive(false);
		if (buckLoop != null)
			buckLoop.Stop();
		AudioController.Play("UI_StatEnd");
		currentBucksLabel.text = (new Cost(CYVERAGameState.Instance.MLBucks, CurrencyType.MLBucks)).ToString();
	}
	
	/// <summary>
	/// Press handler on this object's collider: while the coroutine runs, a press sets time to 20x,
	/// speeding up scaled-time waits and animations until PlayAnimation resets it to 1.
	/// </summary>
	private void OnPress(bool isPressed)
	{
		if (animating)
			Time.timeScale = 20f;
	}
}
