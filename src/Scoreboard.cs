/*
 * Keeps the match screen's line score. The setters write counts straight to labels, while
 * per-inning runs are kept in one list per team and redrawn into the fixed inning columns on every
 * change. MatchStart resets everything, sets the team names and shows the top of the first inning;
 * MatchComplete replaces the inning text with FINAL.
 */
using UnityEngine;
using System.Collections.Generic;
using ObjectPersistence;

/// <summary>
/// The line score of the match screen: runs per inning, runs, hits and errors per team, the
/// inning and the outs. An inning a team has not batted in yet holds -1 and shows blank.
/// </summary>
public class Scoreboard : MonoBehaviour
{
	public UISprite m_homeTeamNameBacking;
	public UISprite m_awayTeamNameBacking;

	[SerializeField] private UILabel m_homeTeamNameLabel;
	[SerializeField] private UILabel m_awayTeamNameLabel;
	[SerializeField] private UILabel[] m_homeInningLabels = new UILabel[9];
	[SerializeField] private UILabel[] m_awayInningLabels = new UILabel[9];
	[SerializeField] private UILabel m_homeRunLabel;
	[SerializeField] private UILabel m_awayRunLabel;
	[SerializeField] private UILabel m_homeHitLabel;
	[SerializeField] private UILabel m_awayHitLabel;
	[SerializeField] private UILabel m_homeErrorLabel;
	[SerializeField] private UILabel m_awayErrorLabel;
	[SerializeField] private UILabel m_inningLabel;
	[SerializeField] private UILabel m_outLabel;

	/// <summary>
	/// Index 0 is home and 1 is away, read through (int)side, so TeamSide.Home and TeamSide.Away
	/// must be 0 and 1.
	/// </summary>
	private List<int>[] m_inningScores = new List<int>[] { new List<int>(), new List<int>() };

	public void MatchStart(ITeam home, ITeam away)
	{
		Reset();
		m_homeTeamNameLabel.text = home.ShortName;
		m_awayTeamNameLabel.text = away.ShortName;
		SetInning(InningState.Top, 1);
	}

	public void Reset()
	{
		m_inningScores[0].Clear();
		m_inningScores[1].Clear();
		RefreshInnings();
		SetRunCount(TeamSide.Home, 0);
		SetRunCount(TeamSide.Away, 0);
		SetHitCount(TeamSide.Home, 0);
		SetHitCount(TeamSide.Away, 0);
		SetErrorCount(TeamSide.Home, 0);
		SetErrorCount(TeamSide.Away, 0);
		SetOutCount(0);
		m_inningLabel.text = string.Empty;
	}

	public void MatchComplete()
	{
		m_inningLabel.text = "FINAL";
	}

	public void SetOutCount(int outs)
	{
		// Only 1 takes the singular: "1 OUT", "0 OUTS", "2 OUTS".
		m_outLabel.text = outs + (outs == 1 ? " OUT" : " OUTS");
	}

	public void SetHitCount(TeamSide side, int hits)
	{
		(side == TeamSide.Home ? m_homeHitLabel : m_awayHitLabel).text = hits.ToString();
	}

	public void SetErrorCount(TeamSide side, int errors)
	{
		(side == TeamSide.Home ? m_homeErrorLabel : m_awayErrorLabel).text = errors.ToString();
	}

	public void SetRunCount(TeamSide side, int runs)
	{
		(side == TeamSide.Home ? m_homeRunLabel : m_awayRunLabel).text = runs.ToString();
	}

	public void SetInningScore(TeamSide side, int inning, int runs)
	{
		// Pads with -1 up to the index, e.g. an empty list and inning 2 give [-1, -1, runs]; a
		// negative inning skips the loop and makes the indexer throw.
		List<int> scores = m_inningScores[(int)side];
		while (scores.Count <= inning)
		{
			scores.Add(-1);
		}
		scores[inning] = runs;
		RefreshInnings();
	}

	public int GetInningScore(TeamSide side, int inning)
	{
		List<int> scores = m_inningScores[(int)side];
		// Innings past the end of the list read as -1, the same as an unplayed one.
		return inning < scores.Count ? scores[inning] : -1;
	}

	public void SetInning(InningState state, int inning)
	{
		m_inningLabel.text = (state == InningState.Top ? "TOP " : "BOT ") + inning + Utilities.GetNumberSuffix(inning);
	}

	/// <summary>
	/// Counts and runs come through the setters, so play data changes nothing here.
	/// </summary>
	public void ProcessPlayData<T>(BasePlayByPlayData<T> playByPlayData)
	{
	}

	// With more innings than columns the columns show the latest innings.
	private void RefreshInnings()
	{
		// The shorter label array sets the column count, so no label index overruns.
		int columns = Mathf.Min(m_homeInningLabels.Length, m_awayInningLabels.Length);
		// Example: nine columns and eleven entries give first = 2, so the columns show entries 2
		// to 10; with nine or fewer entries first is 0.
		int first = Mathf.Max(0, Mathf.Max(m_inningScores[0].Count, m_inningScores[1].Count) - columns);

		for (int i = 0; i < columns; ++i)
		{
			m_homeInningLabels[i].text = InningText(TeamSide.Home, first + i);
			m_awayInningLabels[i].text = InningText(TeamSide.Away, first + i);
		}
	}

	private string InningText(TeamSide side, int inning)
	{
		int runs = GetInningScore(side, inning);
		// Any negative count shows blank.
		return runs < 0 ? string.Empty : runs.ToString();
	}
}
