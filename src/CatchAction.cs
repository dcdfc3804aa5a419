/*
 * Resolves the fielding side of a batted ball: Setup picks the fielder from where the ball landed
 * and hands them the ball, then Simulate decides the FieldResult. Simulate reads m_fielder and
 * m_batAction, so Setup must run first for each play. The result comes from weighted database
 * outcomes or, when UseDatabase is off, a simple random draw. Reset clears the bat action, result
 * and score between plays but leaves the fielder and buff effect as they were.
 */
using ObjectPersistence;
using UnityEngine;

// This file handles catching information of a baller.

public class CatchAction {
	private DataManager m_dataManager;
	private Match m_match;

	private SimPlayer m_fielder;
	private BatAction m_batAction;
	/// <summary>
	/// Stays null until Simulate, ForceResult or the Result setter assigns it, so callers can tell
	/// an unresolved play.
	/// </summary>
	private FieldResult? m_fieldResult = null;
	private float m_score;
	private float m_buffEffect = 0f;

	private bool m_bUseDatabase = true;

	public CatchAction(Match match, DataManager dataManager) {
		m_dataManager = dataManager;
		m_match = match;
	}

	public Match Match { get { return m_match; } }
	public DataManager DataManager { get { return m_dataManager; } }
	public FieldResult? Result { get { return m_fieldResult; } set { m_fieldResult = value; } }
	public BatAction BatAction { get { return m_batAction; } }
	public SimPlayer Fielder { get { return m_fielder; } }
	public bool UseDatabase { get { return m_bUseDatabase; } set { m_bUseDatabase = value; } }
    public float Score { get { return m_score; } set { m_score = value; } }
    public float BuffEffect { get { return m_buffEffect; } set { m_buffEffect = value; } }

	public void Reset() {
		m_batAction = null;
		m_fieldResult = null;
		m_score = 0f;
	}

	public void Setup(BatAction action) {
		m_batAction = action;

		// Set fielder
		if(m_batAction.CurrentBallLocation != null)
		switch((long)m_batAction.CurrentBallLocation) {
			// Each infield zone maps to one position, while shallow and deep outfield zones share
			// the fielder for their side.
			case (long)BallLocation.CatcherZone:
				m_fielder = m_match.FieldingTeam.GetPlayer(PlayerRole.Catcher);
				break;
			case (long)BallLocation.PitcherZone:
				m_fielder = m_match.FieldingTeam.GetPlayer(PlayerRole.Pitcher);
				break;
			case (long)BallLocation.FarRightInfield:
				m_fielder = m_match.FieldingTeam.GetPlayer(PlayerRole.FirstBaseman);
				break;
			case (long)BallLocation.RightInfield:
				m_fielder = m_match.FieldingTeam.GetPlayer(PlayerRole.SecondBaseman);
				break;
			case (long)BallLocation.LeftInfield:
				m_fielder = m_match.FieldingTeam.GetPlayer(PlayerRole.Shortstop);
				break;
			case (long)BallLocation.FarLeftInfield:
				m_fielder = m_match.FieldingTeam.GetPlayer(PlayerRole.ThirdBaseman);
				break;
			case (long)BallLocation.ShallowLeftOutfield:
			case (long)BallLocation.DeepLeftOutfield:
				m_fielder = m_match.FieldingTeam.GetPlayer(PlayerRole.LeftFielder);
				break;
			case (long)BallLocation.ShallowCenterOutfield:
			case (long)BallLocation.DeepCenterOutfield:
				m_fielder = m_match.FieldingTeam.GetPlayer(PlayerRole.CenterFielder);
				break;
			case (long)BallLocation.ShallowRightOutfield:
			case (long)BallLocation.DeepRightOutfield:
				m_fielder = m_match.FieldingTeam.GetPlayer(PlayerRole.RightFielder);
				break;
		}
		// Reached when the location is null or GetPlayer returned null; since m_fielder is kept
		// from earlier plays, an unmapped location reuses the last fielder instead.
		if (m_fielder == null) {
			Debug.LogError("Setting up catch action and fielder was null! (Ball location: " + m_batAction.CurrentBallLocation.ToString() + ")");
			m_fielder = m_match.FieldingTeam.GetPlayer(PlayerRole.Catcher);
		}

		m_match.UpdateBallHolder(m_fielder, true);
	}

	public void Simulate() {
		// The database path weighs both players, both teams' morale, hit depth, grounder status
		// and the bat action's BuffEffect, not this object's BuffEffect.
		if(m_bUseDatabase)
			m_fieldResult = m_dataManager.CaughtOutWeights.GetCaughtOutOutcome(m_fielder.IPlayer, m_batAction.Batter.IPlayer, m_match.FieldingTeam.Morale, m_match.BattingTeam.Morale, m_batAction.Depth, m_batAction.IsGrounder, m_batAction.BuffEffect, m_match);
		else {
			// A roll of 0 gives Error, 1 gives Fielded, and every other value gives CaughtOut, so
			// CaughtOut is the most likely outcome.
			int rand = NGUITools.RandomRange(0,4);
			switch (rand) {
			case 0: m_fieldResult = FieldResult.Error; break;
			case 1: m_fieldResult = FieldResult.Fielded; break;
			default: m_fieldResult = FieldResult.CaughtOut; break;
			}
		}
	}

	/// <summary>
	/// Passing null clears the result back to the unresolved state.
	/// </summary>
	public void ForceResult(FieldResult? result) {
		m_fieldResult = result;
	}
}
