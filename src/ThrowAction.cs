using ObjectPersistence;

/// <summary>
/// Holds one throw of a play: the fielder with the ball, the runner thrown at, the baseman covering
/// the target base and the outcome. Setup picks the lead runner still running.
/// </summary>
public class ThrowAction
{
	private DataManager					m_dataManager = null;
	private Match						m_match = null;

	private CatchAction					m_catchAction = null;
	private SimPlayer					m_runner = null;
	private SimPlayer					m_fielder = null;
	private SimPlayer					m_baseman = null;
	private BaseThrowOutcome?			m_targetBase;
	private BallLocation?				m_destBallLocation;
	private ThrowOutOutcome?			m_throwOutcome;
	private bool						m_bTagOutAttempt;
	private bool						m_bUseDatabase = true;
	private float						m_score;
	private float						m_buffEffect;
	private int							m_thrownOutOnPlay;

	// Lead runner first: home, then third, second and first.
	private static readonly int[]		s_targetOrder = new int[] { 0, 3, 2, 1 };
	private static readonly PlayerRole[] s_basemanRoles = new PlayerRole[] { PlayerRole.Catcher, PlayerRole.FirstBaseman, PlayerRole.SecondBaseman, PlayerRole.ThirdBaseman };
	private static readonly BallLocation[] s_baseLocations = new BallLocation[] { BallLocation.CatcherZone, BallLocation.FarRightInfield, BallLocation.RightInfield, BallLocation.FarLeftInfield };

	public ThrowAction( Match match, DataManager dataManager )
	{
		m_dataManager = dataManager;
		m_match = match;
	}

	public Match						Match { get { return m_match; } }
	public DataManager					DataManager { get { return m_dataManager; } }
	public CatchAction					CatchAction { get { return m_catchAction; } }
	public SimPlayer					Runner { get { return m_runner; } }
	public SimPlayer					Fielder { get { return m_fielder; } }
	public SimPlayer					Baseman { get { return m_baseman; } }
	public BaseThrowOutcome?			TargetBase { get { return m_targetBase; } }
	public BallLocation?				DestBallLocation { get { return m_destBallLocation; } }
	public ThrowOutOutcome?				ThrowOutcome { get { return m_throwOutcome; } set { m_throwOutcome = value; } }
	public bool							TagOutAttempt { get { return m_bTagOutAttempt; } }
	public bool							UseDatabase { get { return m_bUseDatabase; } set { m_bUseDatabase = value; } }
	public float						Score { get { return m_score; } set { m_score = value; } }
	public float						BuffEffect { get { return m_buffEffect; } set { m_buffEffect = value; } }
	public int							ThrownOutOnPlay { get { return m_thrownOutOnPlay; } set { m_thrownOutOnPlay = value; } }

	public void Reset()
	{
		m_catchAction = null;
		m_runner = null;
		m_fielder = null;
		m_baseman = null;
		m_targetBase = null;
		m_destBallLocation = null;
		m_throwOutcome = null;
		m_bTagOutAttempt = false;
		m_score = 0.0f;
		m_buffEffect = 0.0f;
		m_thrownOutOnPlay = 0;
	}

	/// <summary>
	/// Runner stays null when no runner is left to throw at, which ends the throwing loop.
	/// </summary>
	public void Setup( CatchAction catchAction )
	{
		m_catchAction = catchAction;
		m_runner = null;
		m_targetBase = null;
		m_throwOutcome = null;

		SimPlayer[] targets = m_match.GetThrowTargets();
		int target = -1;
		foreach (int baseIndex in s_targetOrder)
		{
			if (targets[baseIndex] != null && targets[baseIndex].DesiredBasesToRun > 0)
			{
				target = baseIndex;
				break;
			}
		}

		if (target == -1)
		{
			return;
		}

		m_runner = targets[target];
		m_targetBase = (BaseThrowOutcome)target;
		m_destBallLocation = s_baseLocations[target];
		m_bTagOutAttempt = !m_runner.ForcedRun;

		// The ball holder throws: the fielder of the catch, the catcher on a steal, or the last baseman.
		m_fielder = m_match.FieldingTeam.CurrentFielder;

		// Basemen are only set at the first change of sides, so the roles stand in before that.
		m_baseman = m_match.BaseManager.GetBaseman(target);
		if (m_baseman == null)
		{
			m_baseman = m_match.FieldingTeam.GetPlayer(s_basemanRoles[target]);
		}
		// A baseman who fielded the ball himself is covered by the pitcher.
		if (m_baseman == m_fielder)
		{
			m_baseman = m_match.FieldingTeam.GetPlayer(PlayerRole.Pitcher);
		}
		m_baseman.IsBaseman = true;
	}

	public void Simulate()
	{
		// NGUITools.RandomRange is inclusive, so out and safe are even.
		m_throwOutcome = (NGUITools.RandomRange(0, 1) == 0) ? ThrowOutOutcome.Out : ThrowOutOutcome.Safe;

		if (m_throwOutcome == ThrowOutOutcome.Out)
		{
			m_thrownOutOnPlay++;

			// Retiring a runner ahead of a batter who put the ball in play is a fielder's choice.
			if (m_catchAction != null && m_catchAction.BatAction != null &&
				m_catchAction.Result == FieldResult.Fielded && m_runner != m_catchAction.BatAction.Batter)
			{
				m_match.FieldersChoice = true;
			}
		}
	}
}
