using System.Collections.Generic;
using ObjectPersistence;

/// <summary>
/// One team for the length of a match: the lineup of SimPlayers in batting order, the designated
/// hitter, the batting position and the team morale.
/// </summary>
public class SimTeam
{
    private ITeam                   m_team;
    private TeamSide                m_side;
    private List<SimPlayer>         m_lineup                    = new List<SimPlayer>();
    private SimPlayer               m_designatedHitter          = null;
    private SimPlayer               m_humanSimPlayer            = null;
    private int                     m_currentBattingPosition    = -1;
    private float                   m_morale                    = 1.0f;
    private bool                    m_bUseDesignatedHitter      = false;
    private bool                    m_bIsUserBenched            = false;

    public SimTeam( ITeam team, TeamSide side )
    {
        m_team = team;
        m_side = side;

        // The home side starts with the home advantage, which MatchSimulation.MoraleScore divides out.
        m_morale = ( side == TeamSide.Home ) ? Constants.HomeTeamAdvantage : 1.0f;

        SetupLineup( team.GetCleverLineUp( false, this.IsUserGame ) );
    }

    public ITeam ITeam { get { return m_team; } }
    public TeamSide Side { get { return m_side; } }
    public string Name { get { return m_team.Name; } }
    public List<SimPlayer> Lineup { get { return m_lineup; } }
    public SimPlayer DesignatedHitter { get { return m_designatedHitter; } }
    public SimPlayer HumanSimPlayer { get { return m_humanSimPlayer; } }
    public int CurrentBattingPosition { get { return m_currentBattingPosition; } }
    public bool IsUserBenched { get { return m_bIsUserBenched; } }

    public float Morale
    {
        get { return m_morale; }
        set { m_morale = value; }
    }

    public bool UseDesignatedHitter
    {
        get { return m_bUseDesignatedHitter; }
        set { m_bUseDesignatedHitter = value; }
    }

    public bool IsUserGame
    {
        get
        {
            IPlayer human = CYVERAGameState.Instance.HumanPlayer;
            return human != null && human.Team != null && human.Team.Id == m_team.Id;
        }
    }

    public SimPlayer CurrentBatter
    {
        get { return m_lineup[ m_currentBattingPosition ]; }
    }

    /// <summary>
    /// The fielder holding the ball, as set by Match.UpdateBallHolder.
    /// </summary>
    public SimPlayer CurrentFielder
    {
        get { return m_lineup.Find( player => player.HasBall ); }
    }

    /// <summary>
    /// Rebuilds the lineup for the user's team with the benched check. A benched human is replaced
    /// by a clone, so HumanSimPlayer stays null.
    /// </summary>
    public void SetupUserTeam()
    {
        m_bIsUserBenched = CYVERAGameState.Instance.WillPlayerBeBenched();

        SetupLineup( m_team.GetCleverLineUp( m_bIsUserBenched, true ) );
    }

    /// <summary>
    /// Returns true when the batting order starts over at the top.
    /// </summary>
    public bool AdvanceBattingPosition()
    {
        m_currentBattingPosition = ( m_currentBattingPosition + 1 ) % m_lineup.Count;

        return m_currentBattingPosition == 0;
    }

    public SimPlayer GetPlayer( PlayerRole role )
    {
        if( role == PlayerRole.DesignatedHitter )
        {
            return m_designatedHitter;
        }

        return m_lineup.Find( player => player.Role == role );
    }

    /// <summary>
    /// The fielder covering a ball location, the same mapping as CatchAction.Setup.
    /// </summary>
    public SimPlayer GetPlayer( BallLocation? location )
    {
        if( location == null )
        {
            return null;
        }

        switch( location.Value )
        {
            case BallLocation.CatcherZone:              return GetPlayer( PlayerRole.Catcher );
            case BallLocation.PitcherZone:              return GetPlayer( PlayerRole.Pitcher );
            case BallLocation.FarRightInfield:          return GetPlayer( PlayerRole.FirstBaseman );
            case BallLocation.RightInfield:             return GetPlayer( PlayerRole.SecondBaseman );
            case BallLocation.LeftInfield:              return GetPlayer( PlayerRole.Shortstop );
            case BallLocation.FarLeftInfield:           return GetPlayer( PlayerRole.ThirdBaseman );
            case BallLocation.ShallowLeftOutfield:
            case BallLocation.DeepLeftOutfield:         return GetPlayer( PlayerRole.LeftFielder );
            case BallLocation.ShallowCenterOutfield:
            case BallLocation.DeepCenterOutfield:       return GetPlayer( PlayerRole.CenterFielder );
            default:                                    return GetPlayer( PlayerRole.RightFielder );
        }
    }

    private void SetupLineup( List<IPlayer> players )
    {
        IPlayer human = CYVERAGameState.Instance.HumanPlayer;

        m_lineup.Clear();
        m_humanSimPlayer = null;
        m_designatedHitter = null;

        foreach( IPlayer player in players )
        {
            SimPlayer simPlayer = new SimPlayer( player );
            m_lineup.Add( simPlayer );

            if( player == human )
            {
                m_humanSimPlayer = simPlayer;
            }
        }

        // A human designated hitter bats unless benched; otherwise the first other one on the roster.
        foreach( IPlayer player in m_team.GetPlayersByRole( PlayerRole.DesignatedHitter ) )
        {
            if( player == human && m_bIsUserBenched )
            {
                continue;
            }

            if( m_designatedHitter == null || player == human )
            {
                m_designatedHitter = new SimPlayer( player );
            }
        }

        if( m_designatedHitter != null && m_designatedHitter.IPlayer == human )
        {
            m_humanSimPlayer = m_designatedHitter;
        }

        m_currentBattingPosition = -1;
    }
}
