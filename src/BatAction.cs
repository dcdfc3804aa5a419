/*
 * Decides the outcome of one at-bat for the match it was built with. Setup picks the batter,
 * pitcher and catcher and hands the ball to the pitcher; Simulate then fills in the result and,
 * for a hit, its depth, direction and ball location. Outcomes come from the data manager's weight
 * tables, from a hit aimed at the human player's fielding role when a fielding game is forced, or
 * from a random roll when the database is off. Reset clears the per-at-bat state so one instance
 * can be reused, and ForceResult lets a caller set the outcome directly.
 */
using UnityEngine;
using System;
using ObjectPersistence;
using MoreLinq;

public class BatAction
{
	private DataManager m_dataManager = null;
	private Match m_match = null;

	private AtBat? 						m_result;
	private HitDepth?					m_depth;
	private HitDirection?				m_direction;
	private BallLocation?				m_ballLocation;
	private int							m_strikeCount;
	private int							m_ballCount;
	
	private bool						m_bIsGrounder;
	private bool						m_isLowTrajectory;
	/// <summary>
	/// When true and the database is in use, Simulate skips the at-bat weights and always produces
	/// a hit aimed at the human player's position. Set by Setup, cleared by Reset.
	/// </summary>
	private bool						m_bForceFieldingGame = false;
		
	private SimPlayer					m_batter = null;

	private SimPlayer					m_pitcher = null;
	
	private SimPlayer					m_catcher = null;
	
	/// <summary>
	/// When false, Simulate rolls results and hit depths randomly instead of reading the weight
	/// tables.
	/// </summary>
	public bool							m_bUseDatabase = true;

	private float                       m_score;

	private float                       m_buffEffect;

	public BatAction( Match match, DataManager dataManager  )
	{
		m_dataManager = dataManager;
		m_match = match;
	}
	
	public Match						Match { get { return m_match; } }
	public DataManager					DataManager { get { return m_dataManager; } }
	public SimPlayer					Batter { get { return m_batter; } }
	public SimPlayer					Pitcher { get { return m_pitcher; } }
	public SimPlayer					Catcher { get { return m_catcher; } }

	public AtBat?						AtBatResult { get { return m_result; } set { m_result = value; } }
	public HitDepth?					Depth { get { return m_depth; } set { m_depth = value; } }
	public HitDirection?				Direction { get { return m_direction; } set { m_direction = value; } }
	public BallLocation?				CurrentBallLocation { get { return m_ballLocation; } set { m_ballLocation = value; } }
	
	public int							StrikeCount { get { return m_strikeCount; } set { m_strikeCount = value; } }
	public int							BallCount { get { return m_ballCount; } set { m_ballCount = value; } }
	public bool							IsGrounder { get { return m_bIsGrounder; } set { m_bIsGrounder = value; } }
	public bool 						IsLowTrajectory { get { return m_isLowTrajectory; } set { m_isLowTrajectory = value; } }
	public bool							UseDatabase { get { return m_bUseDatabase; } set { m_bUseDatabase = value; } }

	public float						Score {  get { return m_score;}  set{ m_score = value;} }

	public float						BuffEffect { get { return m_buffEffect; } set { m_buffEffect = value; } }


	/// <summary>
	/// Call before Setup so a new at-bat does not inherit the last one's result, counts or
	/// forced-fielding flag.
	/// </summary>
	public void Reset()
	{
		m_batter = null;
		m_pitcher = null;
		m_catcher = null;
		m_result = null;
		m_depth = null;
		m_direction = null;
		m_ballLocation = null;
		m_strikeCount = 0;
		m_ballCount = 0;
		m_bIsGrounder = false;
		m_score = 0.0f;
		m_buffEffect = 0.0f;
		m_bForceFieldingGame = false;
	}

	public void Setup( bool bForceFieldingGame )
	{
		m_bForceFieldingGame = bForceFieldingGame;
		// The ball starts with the pitcher. In a forced fielding game this value survives into
		// Simulate and is replaced only by the role-based location.
		m_ballLocation = BallLocation.PitcherZone;
		var battingTeam = m_match.BattingTeam;
		var fieldingTeam = m_match.FieldingTeam;
		IsLowTrajectory = false;

		// A pitcher due up is replaced by the designated hitter when the team uses one.
		if (battingTeam.CurrentBatter.Role == PlayerRole.Pitcher && battingTeam.UseDesignatedHitter )
		{
			m_batter = battingTeam.DesignatedHitter;
		}
		else
		{
			m_batter = m_match.BattingTeam.CurrentBatter;
		}

		m_pitcher  = fieldingTeam.GetPlayer( PlayerRole.Pitcher );
		m_catcher  = fieldingTeam.GetPlayer( PlayerRole.Catcher );

		// Tell the match where the ball is
		m_match.UpdateBallHolder( m_pitcher, false );
	}

	public void Simulate()
	{
		int inning = m_match.CurrentInning + 1;
		int outs = m_match.BattingTeamOuts;
		int scoreDifference = m_match.BattingTeamTotalRuns - m_match.FieldingTeamTotalRuns;
		// Occupancy of first, second and third only; index 0 of the match's bases is home and is
		// left out.
		bool[] bases = new bool[] { (m_match.GetPlayerOnBase(1) != null), (m_match.GetPlayerOnBase(2) != null), (m_match.GetPlayerOnBase(3) != null) };
		bool inningBottom = m_match.IsInningBottom;

		if (m_bUseDatabase && m_bForceFieldingGame == false)
		{
			m_result = m_dataManager.AtBatWeights.GetAtBatOutcome( m_batter.IPlayer, m_pitcher.IPlayer, m_catcher.IPlayer, m_match.BattingTeam.Morale, m_match.FieldingTeam.Morale, 0, m_match );
		}
		else if (m_bUseDatabase && m_bForceFieldingGame)
		{
			m_result = AtBat.HitBall;
		}
		else
		{
			// Rolls 0 to 4 map to specific outcomes and every other roll is a hit, so hits are the
			// most likely result.
			switch (NGUITools.RandomRange(0,12))
			{
			case 0: m_result = AtBat.HitByPitch; break;
			case 1: m_result = AtBat.HitBall; break;
			case 2: m_result = AtBat.Walk; break;			
			case 3: m_result = AtBat.Out; break;
			case 4: m_result = AtBat.WildPitch; break;
			default: m_result = AtBat.HitBall; break;
			}
		}

		var result = m_result;
		// Depth, direction and location are worked out only for hits. Other results leave them as
		// they were, which is null after Reset.
		if (result == AtBat.HitBall && result != null)
		{
			if (m_bUseDatabase && m_bForceFieldingGame == false)
			{
                m_depth = m_dataManager.AtBatWeights.GetHitDepthOutcome(m_batter.IPlayer, inning, inningBottom, outs, scoreDifference, bases, 0, m_match);
				m_direction = m_dataManager.AtBatWeights.GetHitDirectionOutCome( m_pitcher.IPlayer.Hand, m_batter.IPlayer.Hand, m_match );
			}
			else if (m_bUseDatabase && m_bForceFieldingGame)
			{
				// The role helper may fix the location itself (pitcher and catcher zones). For
				// other roles it returns a null location, which the check below then fills from
				// the weights.
				ForceAtBatResultsByPlayerRole( CYVERAGameState.Instance.HumanPlayer.Role, out m_depth, out m_direction, out m_ballLocation );
			 }
			 else
			 {
				// Roll 0 gives a home run and any other roll an outfield hit; direction is always
				// center.
				switch (NGUITools.RandomRange(0,12))
				{
				case 0: m_depth = HitDepth.HomeRun; break;
				case 2: m_depth = HitDepth.Outfield; break;
				default: m_depth = HitDepth.Outfield; break;
				}
				
				m_direction = HitDirection.Center;
			}
			
			// Example: forced game with a first baseman gives Infield and FarRight with a null
			// location, so the location comes from GetBallLocationByHit(Infield, FarRight).
			if (m_bForceFieldingGame == false || (m_bForceFieldingGame && m_ballLocation == null) )
			{
				m_ballLocation = m_dataManager.AtBatWeights.GetBallLocationByHit(m_depth, m_direction);
			}
		}
	}

	/// <summary>
	/// A non-hit result leaves depth, direction and location untouched. For a hit the location is
	/// derived from the given depth and direction, which may be null.
	/// </summary>
	public void ForceResult( AtBat? result, HitDepth? depth = null, HitDirection? direction = null )
	{
		m_result = result;
		if (m_result == AtBat.HitBall && m_result != null)
		{
			m_depth = depth;
			m_direction = direction;
			m_ballLocation = m_dataManager.AtBatWeights.GetBallLocationByHit(m_depth, m_direction);
		}
	}

	/// <summary>
	/// Aims the hit at the given fielder. Infielders get an infield depth and a matching direction.
	/// Outfielders get a 50/50 pick between two raw enum values for depth and, for left and right
	/// field, for direction, since Random.Range(0, 2) returns 0 or 1. An unknown role logs an error
	/// and leaves all three outputs null.
	/// </summary>
	private void ForceAtBatResultsByPlayerRole( PlayerRole role, out HitDepth? depth, out HitDirection? direction, out BallLocation? location )
	{
		depth = null;
		direction = null;
		location = null;
		if (role == PlayerRole.Pitcher)
		{
			depth = HitDepth.Infield;
			direction = HitDirection.Center;
			location = BallLocation.PitcherZone;
		}
		else if (role == PlayerRole.Catcher)
		{
			depth = HitDepth.Infield;
			direction = HitDirection.Center;
			location = BallLocation.CatcherZone;
		}
		else if (role == PlayerRole.FirstBaseman)
		{
			depth = HitDepth.Infield;
			direction = HitDirection.FarRight;
		}
		else if (role == PlayerRole.SecondBaseman)
		{
			depth = HitDepth.Infield;
			direction = HitDirection.Right;
		}
		else if (role == PlayerRole.Shortstop)
		{
			depth = HitDepth.Infield;
			direction = HitDirection.Left;
		}
		else if (role == PlayerRole.ThirdBaseman)
		{
			depth = HitDepth.Infield;
			direction = HitDirection.FarLeft;
		}
		else if (role == PlayerRole.LeftFielder)
		{
			depth = (HitDepth)(UnityEngine.Random.Range( 0, 2 ) == 0 ? 2 : 3);
			direction = (HitDirection)(UnityEngine.Random.Range( 0, 2 ) == 0 ? 1 : 0);
		}
		else if (role == PlayerRole.CenterFielder)
		{
			depth = (HitDepth)(UnityEngine.Random.Range( 0, 2 ) == 0 ? 2 : 3);
			direction = HitDirection.Center;
		}
		else if (role == PlayerRole.RightFielder)
		{
			depth = (HitDepth)(UnityEngine.Random.Range( 0, 2 ) == 0 ? 2 : 3);
			direction = (HitDirection)(UnityEngine.Random.Range( 0, 2 ) == 0 ? 3 : 4);
		}
		else
		{
			Debug.LogError("Invalid Player role!");
		}
	}
}
