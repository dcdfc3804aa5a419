/*
 * Shows a month view of 42 cells (6 weeks of 7 days) with the games of one tier. Initialize
 * creates the cells once. InitializeForTier loads and caches the tier's regular-season games
 * followed by its playoff games, along with the first, last and playoff-start dates. GoToGameDate
 * filters that cache to the month and either rebuilds every cell or only moves the selection. The
 * selection queries read m_selectedCell, so the calls must run in this order: Initialize,
 * InitializeForTier, GoToGameDate, then the queries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ObjectPersistence;

public class MonthlyCalendar : MonoBehaviour
{
	// Constants
	private static readonly int WeeksOnCalendar = 6;
	private static readonly int DaysPerWeek = 7;
	public static readonly int Height = 220;
	
	// Fields
	[SerializeField] GameObject m_cellRoot;
	[SerializeField] GameObject m_cellPrefab;
	private DateTime m_activeDateTime;
	private Tier m_activeTier;
	private IPlayer m_activeUser;
	private CalendarCell m_selectedCell;
	private List<IBallGame> m_allGamesForTier;
	private List<IBallGame> m_gamesForMonthInTier;
	
	// Cached references
	private CalendarCell[] m_cells = new CalendarCell[WeeksOnCalendar * DaysPerWeek];
	/// <summary>
	/// The sentinels let the first game replace them; a playoff start left at MaxValue means no
	/// date counts as a playoff date.
	/// </summary>
	private DateTime m_firstGame = DateTime.MaxValue;
	private DateTime m_lastGame = DateTime.MinValue;
	private DateTime m_playoffStartDate = DateTime.MaxValue;
	
	// Accessors
	public DateTime Date { get { return m_activeDateTime; } }
	public DateTime FirstGameDate { get { return m_firstGame; } }
	public DateTime LastGameDate { get { return m_lastGame; } }
	
	
	// Functions
	public void Initialize(GameObject clickTarget)
	{
		for (int i = 0; i < WeeksOnCalendar*DaysPerWeek; i++)
		{
			GameObject child = NGUITools.AddChild(m_cellRoot, m_cellPrefab);
			// The names run from 00_Day to 41_Day, so two-digit padding keeps alphabetical order
			// the same as index order.
			child.name = string.Format("{0:D2}_Day", i);
			m_cells[i] = child.GetComponent<CalendarCell>();
			m_cells[i].Target = clickTarget;
		}

		// Reposition into 7 x 6 grid
		var grid = m_cellRoot.GetComponent<UIGrid>();
		grid.Reposition();
	}
	
	public void InitializeForTier(Tier tier)
	{
		// The cache is dropped when the human player instance or the tier changes.
		if (m_activeUser != ObjectPersistence.CYVERAGameState.Instance.HumanPlayer || m_activeTier != tier)
		{
			m_allGamesForTier = null;
		}
		
		if (m_allGamesForTier == null)
		{
			m_firstGame = DateTime.MaxValue;
			m_lastGame = DateTime.MinValue;
			m_playoffStartDate = DateTime.MaxValue;
			
			// Get the regular season games and find the play off games
			m_allGamesForTier = DataManager.Instance.BallGameDataStore.GetBallGamesInTier(tier);
			m_gamesForMonthInTier = null;
			// Clearing these makes the next GoToGameDate refilter the month and rebuild the grid.
			m_activeDateTime = DateTime.MinValue;
			
			// Recorded before playoffs are appended; with 80 regular games this is 79, and the
			// playoffs begin at index 80.
			int lastRegularSeasonIdx = m_allGamesForTier.Count-1;
			
			Tier userTier = tier;
			if (userTier == Tier.CYVERA)
			{
				m_allGamesForTier.AddRange(DataManager.Instance.PlayoffDataStore.GetDisplayGames());
			}
			else if (userTier == Tier.AAA)
			{
				m_allGamesForTier.AddRange(DataManager.Instance.AAAPlayoffStore.GetDisplayGames());
			}
			else
			{
				// For tiers other than CYVERA, AAA, AA and A_Advanced this array stays null and the
				// foreach throws.
				ObjectPersistence.LowerTiersPlayoffStore[] lowerPlayoffs = null;
				if (userTier == Tier.AA)
				{
					lowerPlayoffs = DataManager.Instance.AAPlayoffStores.Values.ToArray();
				}
				else if (userTier == Tier.A_Advanced)
				{
					lowerPlayoffs = DataManager.Instance.SingleAPlayoffStores.Values.ToArray();
				}
				
				foreach (var playoff in lowerPlayoffs)
				{
					m_allGamesForTier.AddRange(playoff.GetDisplayGames());
				}
			}

			// Determine start date of play offs
			if (lastRegularSeasonIdx < m_allGamesForTier.Count - 1)
			{
				m_playoffStartDate = m_allGamesForTier[lastRegularSeasonIdx+1].Date.ToDateTime();
			}
			
			m_activeTier = tier;
			// Scans every game, so the order of the games does not matter for the first and last
			// dates.
			foreach (var ballGame in m_allGamesForTier)
			{
				var date = ballGame.Date.ToDateTime();
				if (date.CompareTo(m_firstGame) < 0)
				{
					m_firstGame = date;
				}
				if (date.CompareTo(m_lastGame) > 0)
				{
					m_lastGame = date;
				}
			}
		}
	}
	
	public List<IBallGame> GetGamesOnSelectedDate()
	{
		return m_selectedCell.Games;
	}
	
	public bool IsUserGameOnSelectedDate()
	{
		var result = false;
		if (m_selectedCell.Games.Exists(SimManager.IsUserGame))
		{
			result = true;
		}
		return result;
	}
	
	public bool IsPlayoffDate()
	{
		// The playoff start date itself counts as a playoff date.
		if (m_selectedCell.Date.CompareTo(m_playoffStartDate) >= 0)
		{
			return true;
		}
		return false;
	}

	public void UpdateSimmedCell(DateTime date)
	{
		foreach (var cell in m_cells)
		{
			// Only the first cell with that date is refreshed.
			if (cell.Date == date)
			{
				cell.UpdateCell();
				break;
			}
		}
	}
	
	public void UpdateAllCells()
	{
		var today = CYVERAGameState.Instance.CurrentDate.ToDateTime();

		foreach (var cell in m_cells)
		{
			// Only cells strictly before the current game date are refreshed.
			if (cell.Date < today)
			{
				cell.UpdateCell();
			}
		}
	}
	
	public void GoToNextMonth()
	{
		var nextDate = m_activeDateTime.AddMonths(1);
		// AddMonths clamps the day, and subtracting Day − 1 then goes to day 1: January 31 becomes
		// February 28, then February 1.
		GoToGameDate(nextDate.AddDays(-(nextDate.Day - 1)), m_activeTier);
	}
	
	public void GoToPrevMonth()
	{
		var nextDate = m_activeDateTime.AddMonths(-1);
		GoToGameDate(nextDate.AddDays(-(nextDate.Day - 1)), m_activeTier);	
	}
	
	public void GoToGameDate(DateTime gameDate, Tier tier)
	{
		// Set up array of games for month corresponding to days
		if (m_gamesForMonthInTier == null ||
			m_gamesForMonthInTier.Count == 0 ||
		    (m_gamesForMonthInTier != null &&
		    	(m_gamesForMonthInTier[0].Date.Month != gameDate.Month || 
		     	 m_gamesForMonthInTier[0].Date.YearActual != gameDate.Year)))
		{
			m_gamesForMonthInTier = m_allGamesForTier.Where(ballGame => ballGame.Date.YearActual == gameDate.Year &&
				ballGame.Date.Month == gameDate.Month).ToList();
		}
		
		// A new tier or a new month rebuilds every cell; the same month only moves the selection.
		if (m_activeTier != tier || m_activeDateTime.Month != gameDate.Month || m_activeDateTime.Year != gameDate.Year)
		{	
			ConfigureForGameDate(gameDate, tier);
		}
		else
		{
			SelectDay(gameDate);
		}
	}

	// Private methods
	void SelectDay(DateTime gameDate)
	{
		m_activeDateTime = gameDate;
		
		// De-select old cell
		if (m_selectedCell != null) { m_selectedCell.Deselect(); }
		
		foreach (var cell in m_cells)
		{
			if (cell.Date == gameDate)
			{
				m_selectedCell = cell;
				break;
			}
		}
		
		// If no cell has gameDate, the previous cell stays selected and is selected again.
		m_selectedCell.Select();
	}
	
	void ConfigureForGameDate(DateTime gameDate, Tier tier)
	{
		m_activeTier = tier;
		
		var firstDayOfMonth = new DateTime(gameDate.Year, gameDate.Month, 1);
		var daysInMonth = DateTime.DaysInMonth(gameDate.Year, gameDate.Month);
		
		var firstDayOfWeek = (int)firstDayOfMonth.DayOfWeek;
		var calendarDay = 0;
		// Days of the earlier month shown in the top row; a month starting on Sunday gets a full
		// week, so day 1 falls on the second row. If the month starts on Wednesday (3), cells 0 to
		// 2 hold the earlier month and cell 3 is day 1.
		var prevMonthEndDays = firstDayOfWeek == (int)DayOfWeek.Sunday ? DaysPerWeek : firstDayOfWeek;

		for (; calendarDay < WeeksOnCalendar * DaysPerWeek; calendarDay++)
		{
			var cellDate = firstDayOfMonth.AddDays(calendarDay - prevMonthEndDays);
			var currentCellDate = new BallGameDate(cellDate);
			// Matches games to a day through BallGameDate equality, filtering the month list once
			// per cell.
			var cellGames = m_gamesForMonthInTier.Where(ballGame => ballGame.Date.Equals(currentCellDate)).ToList();
			m_cells[calendarDay].SetInfo(cellGames, cellDate, gameDate);
		}
		
		// Select the clicked on date
		SelectDay(gameDate);
	}
}
