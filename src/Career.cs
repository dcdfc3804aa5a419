/*
 * Runs the career stats screen, which shows the human player's season and career value and rank
 * for each rankable stat of their role and lets the user sort by either rank column. OnAwake
 * builds a pool of StatRow objects once. Each OnShow calls RefreshInfo, which fills a prefix of
 * that pool into statRowsUsed, hides the rest and sorts with the Default order. SortStats reorders
 * statRowsUsed, renames the rows so their names carry a two-digit position, stripes them, sets the
 * header arrows and calls statRowGrid.Reposition. Layout sizes the clip area, scroll bar and tabs
 * from the bar heights and screen size, and arms the frame countdown that OnUpdate uses to reset
 * the scroll position once more.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ObjectPersistence;

/// <summary>
/// This class is the "controller" class for the Career screen. It is responsible for
/// populating all events and labels on the screen in accordance with user choice of various levels
/// of detail for stat rankings. It is also responsible for animating in all relevant UI elements,
/// and animating out all relevant UI elements.
/// </summary>
public class Career : ScreenBase
{
	/// <summary>
	/// Default plus an ascending and a descending order for each rank column; the two rank tab
	/// handlers flip between the pair for their column.
	/// </summary>
	public enum SortOrder
	{
		Default,
		YearRankAscending,
		YearRankDescending,
		CareerRankAscending,
		CareerRankDescending
	}
	
	[SerializeField]
	private UIDraggablePanel scrollPanel;
	
	[SerializeField]
	private UISprite scrollBarBackground;
	
	[SerializeField]
	private TransitionTargets topTransition;
	[SerializeField]
	private TransitionTargets bottomTransition;
	
	[SerializeField]
	private BoxButton tabStat;
	[SerializeField]
	private BoxButton tabYear;
	[SerializeField]
	private BoxButton tabYearRank;
	[SerializeField]
	private BoxButton tabCareer;
	[SerializeField]
	private BoxButton tabCareerRank;
	
	/// <summary>
	/// SortStats indexes this array only at 0, 2 and 4, for the stat, year-rank and career-rank
	/// columns.
	/// </summary>
	[SerializeField]
	private GameObject[] sortArrows;
	private static readonly float InactiveArrowAlpha = 0.65f;
	
	[SerializeField]
	private TeamUI.ColorLookup baseColor = TeamUI.ColorLookup.NormalText;
	
	[SerializeField]
	private TeamUI.ColorLookup focusColor = TeamUI.ColorLookup.ButtonHighlightBackground;
	
	[SerializeField]
	private GameObject statRowPrefab;
	
	[SerializeField]
	private UIGrid statRowGrid;
	
	/// <summary>
	/// Pool of rows created once by InitializeRows; RefreshInfo reuses rows from the front and
	/// deactivates the remainder.
	/// </summary>
	private List<StatRow> statRows;
	private static readonly float CareerTabPanelHeight = 48f;
	/// <summary>
	/// Sizes columnHeaders and is the divisor for tab width in Layout.
	/// </summary>
	private static int tabCount = 4;
	
	private SortOrder statSortOrder;
	private ButtonWrapper[] columnHeaders = new ButtonWrapper[tabCount];
	
	/// <summary>
	/// The active rows in display order; SortStats reorders this list and renames its rows, and
	/// RefreshInfo clears and refills it.
	/// </summary>
	List<StatRow> statRowsUsed = new List<StatRow>();
	
	/// <summary>
	/// RefreshInfo skips these types even though GamesPlayed and AtBats appear in the display
	/// lists.
	/// </summary>
	private static readonly PlayerStatType[] RankinglessPlayerStatTypes =
		new PlayerStatType[] { PlayerStatType.AtBats, PlayerStatType.InningsPitched, PlayerStatType.GamesPlayed };

	/// <summary>
	/// A value of -1 means idle; Layout sets it to 1 and OnUpdate counts it down.
	/// </summary>
	private int resetPositionFrameCountdown = -1;

	// Stats to display per position
	public static List<PlayerStatType>[] DisplayStatsForPos =  {
 						
		//Pitcher
		new List<PlayerStatType>{ PlayerStatType.GamesPlayed, PlayerStatType.Wins, PlayerStatType.Losses, PlayerStatType.PlayerOfGame,
			PlayerStatType.EarnedRunsAllowed, PlayerStatType.InningsPitched, PlayerStatType.HitsAllowed, PlayerStatType.RunsAllowed, 
			PlayerStatType.EarnedRuns, PlayerStatType.HomeRunsAllowed, PlayerStatType.Walks, PlayerStatType.PitcherStrikeOuts, 
			
			PlayerStatType.AtBats, PlayerStatType.Runs, PlayerStatType.Hits, PlayerStatType.Doubles, PlayerStatType.Triples, 
			PlayerStatType.HomeRuns, PlayerStatType.RunsBattedIn, PlayerStatType.BasesOnBalls, PlayerStatType.BatterStrikeOuts, 
			PlayerStatType.StolenBases, PlayerStatType.Average,

			PlayerStatType.FieldingChances, PlayerStatType.PlayersPutOut, 
			PlayerStatType.FieldingAssists, PlayerStatType.Errors, PlayerStatType.DoublePlays, PlayerStatType.FieldingPercentage },
		
		//Designated Hitter
		new List<PlayerStatType>{ PlayerStatType.GamesPlayed, PlayerStatType.Wins, PlayerStatType.Losses, PlayerStatType.PlayerOfGame,
			
			PlayerStatType.AtBats, PlayerStatType.Runs, PlayerStatType.Hits, PlayerStatType.Doubles, PlayerStatType.Triples, 
			PlayerStatType.HomeRuns, PlayerStatType.RunsBattedIn, PlayerStatType.BasesOnBalls, PlayerStatType.BatterStrikeOuts, 
			PlayerStatType.StolenBases, PlayerStatType.Average},
		
		//Position Player
		new List<PlayerStatType>{ PlayerStatType.GamesPlayed, PlayerStatType.Wins, PlayerStatType.Losses, PlayerStatType.PlayerOfGame,
			
			PlayerStatType.AtBats, PlayerStatType.Runs, PlayerStatType.Hits, PlayerStatType.Doubles, PlayerStatType.Triples, 
			PlayerStatType.HomeRuns, PlayerStatType.RunsBattedIn, PlayerStatType.BasesOnBalls, PlayerStatType.BatterStrikeOuts, 
			PlayerStatType.StolenBases, PlayerStatType.Average,

			PlayerStatType.FieldingChances, PlayerStatType.PlayersPutOut, 
			PlayerStatType.FieldingAssists, PlayerStatType.Errors, PlayerStatType.DoublePlays, PlayerStatType.FieldingPercentage  }
	};
	
	/// <summary>
	/// columnHeaders receives four wrappers and tabCareerRank is not among them; the array is later
	/// passed to each StatRow.Layout.
	/// </summary>
	public override void OnAwake()
	{
		statSortOrder = SortOrder.Default;
		columnHeaders[0] = tabStat.GetComponent<ButtonWrapper>();
		columnHeaders[1] = tabYear.GetComponent<ButtonWrapper>();
		columnHeaders[2] = tabYearRank.GetComponent<ButtonWrapper>();
		columnHeaders[3] = tabCareer.GetComponent<ButtonWrapper>();
		
		// Unity runs a coroutine up to its first yield inside StartCoroutine, so every pooled row
		// exists when OnAwake returns.
		StartCoroutine(InitializeRows());
	}
	
	private IEnumerator InitializeRows()
	{
		// The pitcher list is the longest (29 entries, against 15 for designated hitter and 21 for
		// position player), and RefreshInfo fills a row only for types in the role's list, so this
		// pool covers every role as long as the player's stats hold each type once.
		int maxNumRows = DisplayStatsForPos[0].Count; //Done for maximum rows for the three positions
		statRows = new List<StatRow>(maxNumRows);
		for (int i = 0; i < maxNumRows; ++i)
		{
			GameObject statRowGO = NGUITools.AddChild(statRowGrid.gameObject, statRowPrefab);
			StatRow statRow = statRowGO.GetComponent<StatRow>();
			statRows.Add(statRow);
		}
		yield return null;
	}
	

	/// <summary>
	/// Trace after Layout sets 1: the first update only decrements to 0; the second resets and
	/// restricts the scroll panel, sets -1 and then decrements to -2, which stays below 0, so the
	/// reset runs once, two updates after Layout.
	/// </summary>
	public override void OnUpdate()
	{
		if (resetPositionFrameCountdown >= 0)
		{
			if (resetPositionFrameCountdown == 0)
			{
				resetPositionFrameCountdown = -1;
				scrollPanel.ResetPosition();
				scrollPanel.RestrictWithinBounds(true);
			}
			
			resetPositionFrameCountdown--;
		}
	}
	
	protected override void OnShow()
	{
		// The single argument is only a filler for the params overload, which never reads args.
		OnShow(0);
	}
	
	protected override void OnShow(params object[] args)
	{
		Background.Show(Background.Opacity.Dark);
		CurrencyBar.Show();
		NavigationBar.Show(NavigationBar.GetBackButton(gameObject, "OnBackClicked"), null, null, null);
		
		// Layout sets the "Show" targets from the current bar heights, so it has to run before the
		// transitions below are started.
		Layout();
		
		topTransition.TransitionToTarget("Show");
		bottomTransition.TransitionToTarget("Show");
		
		// During screen show logic
		RefreshInfo();
	}
	
	protected override void OnHide()
	{
		topTransition.TransitionToTarget("Hide");
		bottomTransition.TransitionToTarget("Hide");
	}
	
	// Back button
	private void OnBackClicked()
	{
		ScreenManager.ShowScreen("MainMenu");
	}
	
	private void OnStatTabClicked()
	{
		// Always selects Default, so clicking the stat tab again just re-sorts in the same order.
		SortStats(SortOrder.Default);
	}
	
	private void OnYearRankTabClicked()
	{
		// Starts from the current order so any other column's order, or Default, switches to year
		// rank ascending and repeated clicks flip between ascending and descending.
		SortOrder newSortOrder = statSortOrder;

		// always default to ascending order 
		switch (statSortOrder)
		{
			case SortOrder.Default:
			case SortOrder.CareerRankAscending:
			case SortOrder.CareerRankDescending:
			// Default to ascending year on year rank arrow state...
				newSortOrder = SortOrder.YearRankAscending;
				break;
			case SortOrder.YearRankDescending:
				newSortOrder = SortOrder.YearRankAscending;
				break;
			case SortOrder.YearRankAscending:
				newSortOrder = SortOrder.YearRankDescending;
				break;
		}

		SortStats(newSortOrder);
	}
	
	private void OnCareerRankTabClicked()
	{
		// Same toggle as the year rank tab, for the career rank pair.
		SortOrder newSortOrder = statSortOrder;

		// always default to ascending order 
		switch (statSortOrder)
		{
			case SortOrder.Default:
			case SortOrder.YearRankAscending:
			case SortOrder.YearRankDescending:
				// Default to ascending career rank arrow state...
				newSortOrder = SortOrder.CareerRankAscending;
				break;
			case SortOrder.CareerRankDescending:
				newSortOrder = SortOrder.CareerRankAscending;
				break;
			case SortOrder.CareerRankAscending:
				newSortOrder = SortOrder.CareerRankDescending;
				break;
		}

		SortStats(newSortOrder);
	}
	
	private void SortStats(SortOrder newSortOrder)
	{
		// Stored first so the next tab click toggles relative to this order.
		statSortOrder = newSortOrder;
		switch(statSortOrder)
		{
			
		case SortOrder.Default:
			StatPosPriorityComparer cmp = new StatPosPriorityComparer();
			statRowsUsed.Sort(cmp);
			for(int i=0; i < statRowsUsed.Count ; i++)
			{
				// Rows come out of RefreshInfo named "___" plus the label, and Substring(3) drops
				// whatever three-character prefix is present; for example "___HITS" at position 3
				// becomes "03_HITS", and sorting it to position 0 later gives "00_HITS".
				statRowsUsed[i].name = i.ToString("00") + "_" + statRowsUsed[i].name.Substring(3);
			}
			FocusColumn(0);
			break;
		case SortOrder.YearRankAscending:
			statRowsUsed.Sort(delegate(StatRow x, StatRow y)
			{
				// A "---" label parses as 0 and so sorts first, and "300+" loses the plus and
				// parses as 300, tying with every other capped rank.
				float valueX = float.Parse((x.YearRankLabel == "---" ? "0" : x.YearRankLabel.Replace("+", string.Empty)));
				float valueY = float.Parse((y.YearRankLabel == "---" ? "0" : y.YearRankLabel.Replace("+", string.Empty)));
				return valueX.CompareTo(valueY);
			});
			
			for(int i=0; i < statRowsUsed.Count ; i++)
			{
				statRowsUsed[i].name = i.ToString("00") + "_" + statRowsUsed[i].name.Substring(3);
			}
			FocusColumn(2);
			break;
		case SortOrder.YearRankDescending:
			statRowsUsed.Sort(delegate(StatRow x, StatRow y)
			{
				// Here "---" parses as 500, above any capped rank of 300, so in descending order
				// the "---" rows again come first.
				float valueY = float.Parse((y.YearRankLabel == "---" ? "500" : y.YearRankLabel.Replace("+", string.Empty)));
				float valueX = float.Parse((x.YearRankLabel == "---" ? "500" : x.YearRankLabel.Replace("+", string.Empty)));
				return valueY.CompareTo(valueX);
			});
			for(int i=0; i < statRowsUsed.Count ; i++)
			{
				statRowsUsed[i].name = i.ToString("00") + "_" + statRowsUsed[i].name.Substring(3);
			}
			FocusColumn(2);
			break;
		case SortOrder.CareerRankAscending:
			statRowsUsed.Sort(delegate(StatRow x, StatRow y)
			{
				// The "---" test reads YearRankLabel while the value parsed is CareerRankLabel;
				// RefreshInfo sets both labels to "---" for exactly the same stat types.
				float valueX = float.Parse((x.YearRankLabel == "---" ? "0" : x.CareerRankLabel.Replace("+", string.Empty)));
				float valueY = float.Parse((y.YearRankLabel == "---" ? "0" : y.CareerRankLabel.Replace("+", string.Empty)));
				return valueX.CompareTo(valueY);
			});
			for(int i=0; i < statRowsUsed.Count ; i++)
			{
				statRowsUsed[i].name = i.ToString("00") + "_" + statRowsUsed[i].name.Substring(3);
			}
			FocusColumn(4);
			break;
		case SortOrder.CareerRankDescending:
			statRowsUsed.Sort(delegate(StatRow x, StatRow y)
			{
				float valueY = float.Parse((y.YearRankLabel == "---" ? "500" : y.CareerRankLabel.Replace("+", string.Empty)));
				float valueX = float.Parse((x.YearRankLabel == "---" ? "500" : x.CareerRankLabel.Replace("+", string.Empty)));
				return valueY.CompareTo(valueX);
			});
			for(int i=0; i < statRowsUsed.Count ; i++)
			{
				statRowsUsed[i].name = i.ToString("00") + "_" + statRowsUsed[i].name.Substring(3);
			}
			break;
		}
		// Assign rows their alternating background image state...
		for(int i=0;i<statRowsUsed.Count;i++)
		{
			// Rows at even positions get a backing, so positions 0, 2 and 4 are striped whatever
			// the sort order.
			if( i%2 == 0 )
			{
				statRowsUsed[i].BackingEnabled = true;
			}
			else
			{
				statRowsUsed[i].BackingEnabled = false;
			}
		}
		
		// The active column's arrow is fully opaque, upright for Default or ascending and turned
		// 180 degrees for descending; inactive arrows use InactiveArrowAlpha and are turned 90
		// degrees.
		switch (statSortOrder)
		{
			case SortOrder.Default:
				sortArrows[0].GetComponent<UISprite>().alpha = 1f;
				sortArrows[0].transform.localRotation = Quaternion.identity;

				sortArrows[2].GetComponent<UISprite>().alpha = InactiveArrowAlpha;
				sortArrows[2].transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 90f));

				sortArrows[4].GetComponent<UISprite>().alpha = InactiveArrowAlpha;
				sortArrows[4].transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 90f));
				break;
			case SortOrder.YearRankAscending:
				sortArrows[0].GetComponent<UISprite>().alpha = InactiveArrowAlpha;
				sortArrows[0].transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 90));

				sortArrows[2].GetComponent<UISprite>().alpha = 1f;
				sortArrows[2].transform.localRotation = Quaternion.identity;
				
				sortArrows[4].GetComponent<UISprite>().alpha = InactiveArrowAlpha;
				sortArrows[4].transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 90));
				break;
			case SortOrder.YearRankDescending:
				sortArrows[0].GetComponent<UISprite>().alpha = InactiveArrowAlpha;
				sortArrows[0].transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 90));

				sortArrows[2].GetComponent<UISprite>().alpha = 1f;
				sortArrows[2].transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 180));
				
				sortArrows[4].GetComponent<UISprite>().alpha = InactiveArrowAlpha;
				sortArrows[4].transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 90));
				break;
			case SortOrder.CareerRankAscending:
				sortArrows[0].GetComponent<UISprite>().alpha = InactiveArrowAlpha;
				sortArrows[0].transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 90));

				sortArrows[2].GetComponent<UISprite>().alpha = InactiveArrowAlpha;
				sortArrows[2].transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 90));
				
				sortArrows[4].GetComponent<UISprite>().alpha = 1f;
				sortArrows[4].transform.localRotation = Quaternion.identity;
				break;
			case SortOrder.CareerRankDescending:
				sortArrows[0].GetComponent<UISprite>().alpha = InactiveArrowAlpha;
				sortArrows[0].transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 90));

				sortArrows[2].GetComponent<UISprite>().alpha = InactiveArrowAlpha;
				sortArrows[2].transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 90));
				
				sortArrows[4].GetComponent<UISprite>().alpha = 1f;
				sortArrows[4].transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 180));
				break;
		}
		// Lays the rows out again after the reorder and renaming above.
		statRowGrid.Reposition();
	}
	
	/// <summary>
	/// Highlights one column: each active row focuses cell index, then the header tabs at that
	/// index are pressed.
	/// </summary>
	private void FocusColumn(int index)
	{
		foreach (StatRow row in statRowsUsed)
		{
			row.FocusCell(index);
		}
		
		// Holds all five tabs, but the loop below runs over the four columnHeaders entries, so
		// tabCareerRank at index 4 is never changed here.
		BoxButton[] arr = new BoxButton[5]{tabStat, tabYear, tabYearRank, tabCareer, tabCareerRank};
		
		for (int i = 0; i < columnHeaders.Length; ++i)
		{
			if (i == index)
			{
				arr[i].SetState(BoxButton.eButtonState.Pressed);
				if(arr[i] == tabStat)
				{
					// The stat tab's collider is disabled while it is the pressed column.
					arr[i].gameObject.GetComponent<BoxCollider>().enabled = false;
				}
			}
			else
			{
				// The year and career value tabs are left in whatever state they already had.
				if(arr[i] != tabYear && arr[i] != tabCareer )
					arr[i].SetState(BoxButton.eButtonState.Enabled);
			}
		}
	}
	
	/// <summary>
	/// Rebuilds every visible row from the human player's current stats and the ranking data, then
	/// sorts in Default order and runs Layout.
	/// </summary>
	private void RefreshInfo()
	{
		IPlayer humanPlayer = CYVERAGameState.Instance.HumanPlayer;
		StatRanking statRankingData = DataManager.Instance.StatRanking;
		IPlayerStat gamesPlayedCareerStat = humanPlayer.GetStat(PlayerStatType.GamesPlayed);
		float gamesPlayedCareerstatValue = gamesPlayedCareerStat.Value;
		IPlayerStat gamesPlayedSeasonStat = humanPlayer.GetSeasonStat(PlayerStatType.GamesPlayed);
		float gamesPlayedSeasonstatValue = gamesPlayedSeasonStat.Value;
		// The number of players in the player's team tier, handed to both ranking lookups.
		int playersInTier = DataManager.Instance.PlayerDataStore.GetPlayersByTier(humanPlayer.Team.TeamTier).ToList().Count;
		IPlayerStat[] stats = humanPlayer.Stats.ToArray();
	
		List<PlayerStatType> displayStatsToUse;
		// Pitchers use list 0, designated hitters list 1 and every other role list 2.
		if (humanPlayer.Role == PlayerRole.Pitcher)
		{
			displayStatsToUse = DisplayStatsForPos[0];
		}
		else if (humanPlayer.Role == PlayerRole.DesignatedHitter)
		{
			displayStatsToUse = DisplayStatsForPos[1];
		}
		else
		{
			displayStatsToUse = DisplayStatsForPos[2];
		}
		
		//Adding and removing altered to optimize stat rows used
		statRowsUsed.Clear();
		
		// Next free row in the pool; after the loop it also equals the number of rows in use.
		int statRowIndex = 0;
		for (int i = 0; i < stats.Length; i++) 
		{
			// Ranking data...
			if(RankinglessPlayerStatTypes.Contains(stats[i].Type) == false)
			{
				
				// A stat gets a row only if it has ranking data for this player and is listed for
				// the player's role.
				if( statRankingData.PlayerHasRankingForStat(humanPlayer, stats[i].Type) && displayStatsToUse.Contains(stats[i].Type) )
				{
					//Adding and removing altered to optimize stat rows used
					statRowsUsed.Add(statRows[statRowIndex]);
					// The same pooled row is added to statRowsUsed and filled in, and the
					// post-increment moves to the next free row.
					StatRow statRow = statRows[statRowIndex++];
					
					
					statRow.Type = stats[i].Type;
					
					switch (statRow.Type)
					{
					// Specific stat names with acronyms...
						case PlayerStatType.Average:
						case PlayerStatType.Doubles:
						case PlayerStatType.Triples:
						case PlayerStatType.HomeRuns:
						case PlayerStatType.RunsBattedIn:
						case PlayerStatType.BasesOnBalls:
						case PlayerStatType.BatterStrikeOuts:
						case PlayerStatType.StolenBases:

							// These stats use their short name, upper-cased, instead of the split
							// display name.
							statRow.StatLabel = stats[i].ShortName.ToUpper();
							break;
					// All life and season stats...
						default:
							// InsertNewlines must run before ToUpper, because it breaks at
							// uppercase letters; the symbol swap runs after, because it matches
							// the uppercase word. A display name such as "FieldingPercentage"
							// would become "FIELDING", a newline and "%".
							statRow.StatLabel = ReplaceWordsWithSymbols( InsertNewlines(stats[i].DisplayName).ToUpper() );
							break;
						
					}
					
					statRow.YearLabel = humanPlayer.GetSeasonStat(stats[i].Type).DisplayValue;
					
					// The year rank uses the season games-played value; the career rank below uses
					// the career value and omits the final argument.
					int rank = statRankingData.GetPlayerRanking(humanPlayer, stats[i].Type, (int)gamesPlayedSeasonstatValue, playersInTier, true);
					
					// These three types show "---" in place of a rank, which the rank sorts treat
					// as a special value.
					if( stats[i].Type == PlayerStatType.PlayerOfGame || stats[i].Type == PlayerStatType.SuccessfulFieldingPlays || stats[i].Type == PlayerStatType.Shutouts )
					{
						statRow.YearRankLabel = "---";
					}
					else
					{
						// Ranks are capped for display, so 312 shows "300+" and 45 shows "45".
						if (rank >= 300)
						{
							statRow.YearRankLabel = "300+";
						}
						else
						{
							statRow.YearRankLabel = rank.ToString();
						}
					
					}
					
					statRow.CareerLabel = stats[i].DisplayValue;
					rank = statRankingData.GetPlayerRanking(humanPlayer, stats[i].Type, (int)gamesPlayedCareerstatValue, playersInTier);
					
					if( stats[i].Type == PlayerStatType.PlayerOfGame || stats[i].Type == PlayerStatType.SuccessfulFieldingPlays || stats[i].Type == PlayerStatType.Shutouts )
					{
						statRow.CareerRankLabel = "---";
					}
					else
					{
						if (rank >= 300)
						{
							statRow.CareerRankLabel = "300+";
						}
						else
						{
							statRow.CareerRankLabel = rank.ToString();
						}
					}
					
					// The row is laid out against the four header wrappers.
					statRow.Layout(columnHeaders);
					// The three-underscore prefix is the slot that SortStats replaces with a
					// two-digit position.
					statRow.name = "___" + statRow.StatLabel;
					
					
					statRow.gameObject.SetActive(true);
				}
			}
			
			
		}
	
		// Pool rows past the last filled one are hidden so stale rows from an earlier refresh do
		// not show.
		for (int i = statRowIndex; i < statRows.Count; i++)
		{
			statRows[i].gameObject.SetActive(false);
		}
		
		// Each refresh restores Default order, which also renames, stripes and refocuses the new
		// rows.
		SortStats(SortOrder.Default);
		
		// Final setup...
		Layout();
		
	}
		//Inserts new line before every uppercase letter except the first one
	private string InsertNewlines(string name)
	{
		// The flag records whether an uppercase letter has been seen yet; a newline goes before
		// each uppercase letter after the first, so "HitsAllowed" becomes "Hits", a newline and
		// "Allowed".
		StringBuilder buf = new StringBuilder(name.Length);
		bool first = false; 
		foreach (char ch in name)
		{
			if (char.IsUpper(ch))
			{
				if (first)
				{
					buf.AppendLine();
					
				}
				else
				{
					first = true;
				}
			}
			buf.Append(ch);
		}
		return buf.ToString();
	}
	
	private string ReplaceWordsWithSymbols(string name)
	{
		// Only the uppercase word matches, which is why RefreshInfo upper-cases the name first.
		return name.Replace("PERCENTAGE", "%");
	}
	
	// Prepare screen layout for non standard iPhone screen types
	private void Layout()
	{
		(tabCareerRank).GetComponent<ButtonWrapper>().Text = "CAREER\nRANK";
		
		// Adjust the panel clip range to account for the controller bar...
		Vector4 clipRange = scrollPanel.panel.clipRange;
		// The visible list height is what is left of the screen after both bars and the tab row;
		// with a 568 screen, a 40 currency bar and a 50 navigation bar it is 568 - 40 - 50 - 48 =
		// 430.
		clipRange.w = (ScreenManager.ScreenDipHeight - CurrencyBar.Height - NavigationBar.Height - CareerTabPanelHeight);
		// Moves the clip centre toward the bottom by half the difference between top and bottom
		// chrome; with the same numbers, (50 - (40 + 48)) / 2 = -19, the midpoint of the region
		// from -234 to 196.
		clipRange.y = ((NavigationBar.Height - (CurrencyBar.Height + CareerTabPanelHeight)) / 2.0f);
		scrollPanel.panel.clipRange = clipRange;
		
		// Adjust the scroll bar...
		Vector3 scrollBarBackgroundScale = scrollBarBackground.transform.localScale;
		// The scroll bar track is 4 units shorter than the clip height.
		scrollBarBackgroundScale.y = (clipRange.w - 4);
		scrollBarBackground.transform.localScale = scrollBarBackgroundScale;
		
		Vector3 scrollBarBackgroundPos = scrollBarBackground.transform.parent.localPosition;
		// Puts the track against the right edge, inset 5 units from the screen edge.
		scrollBarBackgroundPos.x = ((ScreenManager.ScreenDipWidth / 2.0f) - (scrollBarBackgroundScale.x / 2.0f) - 5.0f);
		// Aligns the track's top with the bottom of the tab row; with the numbers above, 284 - 40
		// - 48 = 196.
		scrollBarBackgroundPos.y = ((ScreenManager.ScreenDipHeight / 2.0f) - CurrencyBar.Height - CareerTabPanelHeight);
		scrollBarBackground.transform.parent.localPosition = scrollBarBackgroundPos;
		
		scrollBarBackground.transform.parent.GetComponent<UIScrollBar>().ForceUpdate();
		
		// The "Show" targets sit the top group below the currency bar and the bottom group above
		// the navigation bar, both at z -10.
		topTransition.SetTarget("Show", new Vector3(0, -CurrencyBar.Height, (0 - 10)));
		bottomTransition.SetTarget("Show", new Vector3(0, NavigationBar.Height, (0 - 10)));
		
		// Snapping to "Hide" makes the next TransitionToTarget("Show") animate in from the hidden
		// position.
		topTransition.ForceToTarget("Hide");
		bottomTransition.ForceToTarget("Hide");

		scrollPanel.transform.localPosition = Vector3.zero;
		// Arms OnUpdate to repeat the reset below two updates later.
		resetPositionFrameCountdown = 1;
		scrollPanel.ResetPosition();
		scrollPanel.RestrictWithinBounds(true);
		
		// Every tab gets the screen width divided by tabCount, so a 320-wide screen gives 80-wide
		// tabs, 48 high.
		Vector2 tabSize = new Vector2(ScreenManager.ScreenDipWidth / Career.tabCount, Career.CareerTabPanelHeight);
		(tabStat).GetComponent<ButtonWrapper>().Size = tabSize;
		(tabYear).GetComponent<ButtonWrapper>().Size = tabSize;
		// The year tabs are labelled from the current in-game date, and the year rank tab adds a
		// second "RANK" line.
		string yearTabLabel = "YEAR " + CYVERAGameState.Instance.CurrentDate.Year;
		(tabYear).GetComponent<ButtonWrapper>().Text = yearTabLabel;
		(tabYearRank).GetComponent<ButtonWrapper>().Size = tabSize;
		(tabYearRank).GetComponent<ButtonWrapper>().Text = (yearTabLabel + "\nRANK");
		(tabCareer).GetComponent<ButtonWrapper>().Size = tabSize;
		(tabCareerRank).GetComponent<ButtonWrapper>().Size = tabSize;
		
		// Repositions the table that holds the tabs so the new sizes and labels take effect.
		NGUITools.FindInParents<UITablePositioned>(tabStat.gameObject).Reposition();
				
	}
	
}
