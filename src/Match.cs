/*
 * Runs the bookkeeping and narration for one simulated baseball game. It tracks which team bats,
 * the zero-based inning index, per-inning outs and runs, and game totals for runs, hits and
 * errors, and it turns each simulated action into player stats, scoreboard updates and
 * play-by-play records. SetupMatch must run first to fix the home, away, batting and fielding
 * teams and the designated-hitter rule. The public Handle methods, AdvanceRunners,
 * AttemptBaseSteal and UpdateBases apply each play, StartNewPlay clears per-play state, and
 * SwapBattingTeamsIfNeeded hands the bat over after three outs. Base occupancy and run scoring go
 * through an owned BaseManager, while the per-play out count, error and fielder's-choice flags
 * live in the shared ScreenBlackboard.PlayStatsCache. Narration is built only when a PlayByPlay
 * object is assigned, and it is always delivered through UpdatePlayByPlayView to the MatchScreen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObjectPersistence;
using UnityEngine;

public class Match {

    /// <summary>
    /// When set, narration text is also written to the Unity log, ball locations are printed as raw
    /// enum names, and most lines are prefixed with a team name; SetupMatch passes the flag on to
    /// the BaseManager.
    /// </summary>
    private bool                        m_enableSimDebugLog     = false;
    /// <summary>
    /// Supplies the DataManager used for database-driven base-running outcomes, steal outcomes and
    /// skill experience; it is assigned from outside through the SimManager property.
    /// </summary>
    private SimManager                  m_simManager            = null;
    /// <summary>
    /// Created in the constructor and only exposed through a getter, so this one instance holds
    /// runners, basemen and runs scored for the whole match.
    /// </summary>
    private BaseManager                 m_baseManager           = null;
    /// <summary>
    /// Only tested for presence: when it is null, every PlayByPlay method returns without building
    /// any text.
    /// </summary>
    private PlayByPlay                  m_playByPlay            = null;
    /// <summary>
    /// Receives every play-by-play record through UpdatePlayByPlayView; in AdvanceRunners its
    /// absence also selects a fixed effort value of 2 for skill experience.
    /// </summary>
    private MatchScreen                 m_matchScreen           = null;
    /// <summary>
    /// Optional UI. Each write is guarded by the Unity object bool test, and IsMatchComplete reads
    /// the away inning score from it when present, falling back to the scorecard otherwise.
    /// </summary>
    private Scoreboard                  m_scoreboard            = null;

    /// <summary>
    /// Outs and runs for both halves of one inning. Because this is a struct, a copy read from
    /// m_scorecard must be stored back into the list after it is changed, which the setters below
    /// do.
    /// </summary>
    private struct InningScore
    {
        private int m_homeScore;
        private int m_homeOuts;
        private int m_awayScore;
        private int m_awayOuts;

        public void Reset()
        {
            m_homeScore = 0;
            m_awayScore = 0;
            m_homeOuts = 0;
            m_awayOuts = 0;
        }

        public int HomeScore
        {
            get { return m_homeScore; }
            set { m_homeScore = value; }
        }

        public int AwayScore
        {
            get { return m_awayScore; }
            set { m_awayScore = value; }
        }

        public int HomeOuts
        {
            get { return m_homeOuts; }
            set { m_homeOuts = value; }
        }

        public int AwayOuts
        {
            get { return m_awayOuts; }
            set { m_awayOuts = value; }
        }
    }

	// mini-game type used to notify completion to listeners. this is also
	// storead so match can inspect what play it was for last.
    public enum MiniGameType {
        Batting,
        Catching,
        Pitching,
        Throwing
    };

    // team members
    private List<SimTeam>                   m_teams                         = new List<SimTeam>();
    /// <summary>
    /// Running totals for the whole game, per side. The BattingTeam and FieldingTeam properties
    /// pick the home or away field by comparing the team reference with m_homeTeam.
    /// </summary>
    private int                             m_homeScore                     = 0;
    private int                             m_awayScore                     = 0;
    private int                             m_homeHitCount                  = 0;
    private int                             m_awayHitCount                  = 0;
    private int                             m_homeErrorCount                = 0;
    private int                             m_awayErrorCount                = 0;
    /// <summary>
    /// Zero-based index into m_scorecard; narration, the scoreboard and the weight tables add 1 to
    /// get the displayed inning.
    /// </summary>
    private int                             m_currentInning                 = 0;
    /// <summary>
    /// Every fielder passed to UpdateBallHolder with assist tracking during the current play, in
    /// the order they handled the ball. HandleBaseRun uses it for assists and StartNewPlay for
    /// double and triple plays, then clears it.
    /// </summary>
    private List<SimPlayer>                 m_fieldersThatHandledBall       = new List<SimPlayer>();
    /// <summary>
    /// Cleared by AdvanceInnings at the start of each new inning.
    /// </summary>
    private bool                            m_batterFacedThisInning         = false;
    /// <summary>
    /// Win-probability pair from the batting side's view. CalculateWinPercentage moves the current
    /// value into the old one before computing a new one, and CalculateTeamMoraleMultiplier turns
    /// their difference into morale and then zeroes both.
    /// </summary>
    private float                           m_oldWinPercentage              = 0f;
    private float                           m_winPercentage                 = 0f;
    /// <summary>
    /// Set from outside for the play just finished. CalculateTeamMoraleMultiplier reads both to
    /// pick which team's morale changes, then clears both.
    /// </summary>
    private bool                            m_bDidPlayDefenseMiniGameLastPlay   = false;
    private bool                            m_bDidPlayOffenseMiniGameLastPlay   = false;
        private MiniGameType                    m_lastMiniGamePlayed            = MiniGameType.Batting;
    // game data changes per play
    private Nullable<BallLocation>          m_ballLocation                  = BallLocation.PitcherZone;
    /// <summary>
    /// True while the home team bats; SwapBattingTeams sets it by comparing BattingTeam with
    /// HomeTeam.
    /// </summary>
    private bool                            m_bIsInningBottom               = false; // process away first then home
    /// <summary>
    /// Set in SwapBattingTeams when a tenth or later inning starts tied. It also widens the
    /// decided-game test that suppresses the next at-bat announcement.
    /// </summary>
    private bool                            m_bExtraInnings                 = false;
    /// <summary>
    /// Decided once in SetupMatch and applied to both teams.
    /// </summary>
    private bool                            m_matchUsesDesignatedHitters    = false;

    /// <summary>
    /// One entry per inning, indexed by m_currentInning. Reads past its end would fail, so
    /// SwapBattingTeams appends entries once play runs beyond the prefilled ones.
    /// </summary>
    private List<InningScore>               m_scorecard = new List<InningScore>();
    /// <summary>
    /// Home and away are fixed by SetupMatch; batting and fielding swap every half inning in
    /// SwapBattingTeams.
    /// </summary>
    private SimTeam                         m_battingTeam;
    private SimTeam                         m_fieldingTeam;
    private SimTeam                         m_homeTeam;
    private SimTeam                         m_awayTeam;

    /// <summary>
    /// Creates the owned BaseManager and prefills twelve innings, enough for nine regulation
    /// innings and three extra; SwapBattingTeams adds more only when play goes past them. Teams are
    /// not set here, so SetupMatch must be called before any play is handled.
    /// </summary>
    public Match( bool benableDebugLog )
    {
        m_enableSimDebugLog = benableDebugLog;

        m_baseManager = new BaseManager();

        // setup scorecard
        for( int i = 0; i < 12; ++i )
        {
            m_scorecard.Add( new InningScore() );
        }
    }

    /// <summary>
    /// Returns the live list rather than a copy, so callers see the same entries that StartNewPlay
    /// clears.
    /// </summary>
    public List<SimPlayer> FieldersThatHandledBall
    {
        get { return m_fieldersThatHandledBall; }
    }

    public SimManager SimManager
    {
        get { return m_simManager; }
        set { m_simManager = value; }
    }

    public BaseManager BaseManager
    {
        get { return m_baseManager; }
    }

    public PlayByPlay PlayByPlay
    {
        get { return m_playByPlay; }
        set { m_playByPlay = value; }
    }

    public MatchScreen MatchScreen
    {
        get { return m_matchScreen; }
        set { m_matchScreen = value; }
    }

    public Scoreboard Scoreboard
    {
        get { return m_scoreboard; }
        set { m_scoreboard = value; }
    }

    public int HomeScore
    {
        get { return m_homeScore; }
        set { m_homeScore = value; }
    }

    public int AwayScore
    {
        get { return m_awayScore; }
        set { m_awayScore = value; }
    }

    public int HomeHitCount
    {
        get { return m_homeHitCount; }
        set { m_homeHitCount = value; }
    }

    public int AwayHitCount
    {
        get { return m_awayHitCount; }
        set { m_awayHitCount = value; }
    }

    public int HomeErrorCount
    {
        get { return m_homeErrorCount; }
        set { m_homeErrorCount = value; }
    }

    public int AwayErrorCount
    {
        get { return m_awayErrorCount; }
        set { m_awayErrorCount = value; }
    }

    public int CurrentInning
    {
        get { return m_currentInning; }
        set { m_currentInning = value; }
    }

    /// <summary>
    /// Compares the batting side's outs in the current scorecard entry with three.
    /// </summary>
    public bool IsFrameComplete
    {
        get { return this.BattingTeamOuts == 3; }
    }

    /// <summary>
    /// True when both halves of the current inning have three outs. Once SwapBattingTeams has run
    /// for the home half, the index has already moved on, so this reads the next, empty inning.
    /// </summary>
    public bool IsInningComplete
    {
        get {
            return m_scorecard[m_currentInning].HomeOuts == 3 &&
                m_scorecard[m_currentInning].AwayOuts == 3;
        }
    }

    /// <summary>
    /// Uses the 1-based inning. Regulation end: from the ninth on, with the home side batting and
    /// ahead; for example, CurrentInning 8 in the bottom half with home 4 and away 3 gives true.
    /// Extra-inning end: from the tenth on, in the top half, when the away side has no runs this
    /// inning and the totals differ. The away inning runs come from the scoreboard when one is
    /// assigned, otherwise from m_scorecard.
    /// </summary>
    public bool IsMatchComplete
    {
        get
        {
            // ordinary support for up to 9 innings
            if( this.CurrentInning + 1 >= 9 && this.IsInningBottom &&
                 this.HomeScore > this.AwayScore  )
            {
                return true;
            }

            // extra innings support
            if( this.CurrentInning + 1 >= 10 && !this.IsInningBottom &&
                ( this.m_scoreboard ? this.m_scoreboard.GetInningScore( TeamSide.Away, this.CurrentInning ) : m_scorecard[ this.CurrentInning ].AwayScore ) <= 0 && // away finished batting, they're losing
                this.HomeScore != this.AwayScore ) // not tied
            {
                return true;
            }

            return false;
        }
    }

    public bool BatterFacedThisInning
    {
        get { return m_batterFacedThisInning; }
        set { m_batterFacedThisInning = value; }
    }

    public bool DidPlayDefenseMiniGameLastPlay
    {
        get { return m_bDidPlayDefenseMiniGameLastPlay; }
        set { m_bDidPlayDefenseMiniGameLastPlay = value; }
    }

    public bool DidPlayOffenseMiniGameLastPlay
    {
        get { return m_bDidPlayOffenseMiniGameLastPlay; }
        set { m_bDidPlayOffenseMiniGameLastPlay = value; }
    }

    public MiniGameType LastMiniGamePlayed
    {
        get { return m_lastMiniGamePlayed; }
        set { m_lastMiniGamePlayed = value; }
    }

    public bool IsInningBottom
    {
        get { return m_bIsInningBottom; }
        set { m_bIsInningBottom = value; }
    }

    public Nullable<BallLocation> CurrentBallLocation
    {
        get { return m_ballLocation; }
        set { m_ballLocation = value; }
    }

    public bool ExtraInnings
    {
        get { return m_bExtraInnings; }
        set { m_bExtraInnings = value; }
    }

    public bool MatchUsesDesignatedHitters
    {
        get { return m_matchUsesDesignatedHitters; }
    }

    /// <summary>
    /// Binds both teams and prepares the first half inning. It decides the designated-hitter rule,
    /// makes the away team bat first, and passes the debug flag to the base manager. Tier, league
    /// and franchise data are read from both teams' ITeam, so both must be fully set up.
    /// </summary>
    public void SetupMatch( SimTeam homeTeam, SimTeam awayTeam )
    {
        m_homeTeam = homeTeam;
        m_awayTeam = awayTeam;

        // A designated hitter is used whenever the home team is Class A tier, in CYVERA only when the
        // home team is American League, and in other tiers when either franchise's main team is
        // American League. Both teams always share the same setting.
        m_matchUsesDesignatedHitters = false;
        if( this.HomeTeam.ITeam.TeamTier == Tier.A_Advanced )
        {
            m_matchUsesDesignatedHitters = true;
        }
        else if( this.HomeTeam.ITeam.TeamTier == Tier.CYVERA )
        {
            if( HomeTeam.ITeam.LeagueEnum == eLeague.American )
            {
                m_matchUsesDesignatedHitters = true;
            }
        }
        else if( this.HomeTeam.ITeam.TeamFranchise.MainTeam.LeagueEnum == eLeague.American ||
                 this.AwayTeam.ITeam.TeamFranchise.MainTeam.LeagueEnum ==  eLeague.American )
        {
            m_matchUsesDesignatedHitters = true;
        }

        // use D.H. if playing in the American League.
        if( m_matchUsesDesignatedHitters )
        {
            m_homeTeam.UseDesignatedHitter = true;
            m_awayTeam.UseDesignatedHitter = true;
        }
        else
        {
            m_homeTeam.UseDesignatedHitter = false;
            m_awayTeam.UseDesignatedHitter = false;
        }

        // The away team bats in the top of each inning, which matches the initial false value of
        // m_bIsInningBottom.
        m_battingTeam = m_awayTeam; // away goes first
        m_fieldingTeam = m_homeTeam;

        // reset scorecard
        foreach( InningScore score in m_scorecard )
        {
            score.Reset();
        }

        this.BattingTeam = awayTeam;
        this.FieldingTeam = homeTeam;

        m_baseManager.EnableSimDebugLog = m_enableSimDebugLog;
    }

    public SimTeam BattingTeam
    {
        get { return m_battingTeam; }
        set { m_battingTeam = value; }
    }

    public SimTeam FieldingTeam
    {
        get { return m_fieldingTeam; }
        set { m_fieldingTeam = value; }
    }

    public SimTeam HomeTeam
    {
        get { return m_homeTeam; }
        set { m_homeTeam = value; }
    }

    public SimTeam AwayTeam
    {
        get { return m_awayTeam; }
        set { m_awayTeam = value; }
    }

    /// <summary>
    /// These per-play values are stored in ScreenBlackboard.PlayStatsCache rather than in this
    /// object. StartNewPlay resets that cache, so each value covers a single play, and any other
    /// reader of the cache sees the same values.
    /// </summary>
    public int PlayOutCount
    {
        get { return ScreenBlackboard.PlayStatsCache.OutCount;; }
        set { ScreenBlackboard.PlayStatsCache.OutCount = value; }
    }

    public bool ErrorOnPlay
    {
        get { return ScreenBlackboard.PlayStatsCache.ErrorOnPlay; }
        set { ScreenBlackboard.PlayStatsCache.ErrorOnPlay = value; }
    }

    public bool FieldersChoice
    {
        get { return ScreenBlackboard.PlayStatsCache.FieldersChoice; }
        set { ScreenBlackboard.PlayStatsCache.FieldersChoice = value; }
    }

    /// <summary>
    /// Outs for the side now batting in the current inning, picked by comparing BattingTeam with
    /// the home team reference.
    /// </summary>
    public int BattingTeamOuts
    {
        get
        {
            if( this.BattingTeam == m_homeTeam )
            {
                // Logs an error when the inning index has run past the scorecard entries.
                if( m_currentInning >= m_scorecard.Count )
                {
                    UnityEngine.Debug.LogError( "out of range" );
                }

                return m_scorecard[ m_currentInning ].HomeOuts;
            }
            else
            {
                if( m_currentInning >= m_scorecard.Count )
                {
                    UnityEngine.Debug.LogError( "out of range" );
                }

                return m_scorecard[ m_currentInning ].AwayOuts;
            }
        }
        set
        {
            if( this.BattingTeam == m_homeTeam )
            {
                // The list element is a struct copy, so it is changed and then written back.
                // Changing only the copy would leave the scorecard as it was.
                InningScore inningScore = m_scorecard[ m_currentInning ];
                inningScore.HomeOuts = value;
                m_scorecard[ m_currentInning ] = inningScore;
            }
            else
            {
                InningScore inningScore = m_scorecard[ m_currentInning ];
                inningScore.AwayOuts = value;
                m_scorecard[ m_currentInning ] = inningScore;
            }
        }
    }

    /// <summary>
    /// Hits for the batting side. Both accessors route to the home or away totals by team
    /// reference, so the value follows the swap every half inning.
    /// </summary>
    public int BattingTeamHits
    {
        get
        {
            if( this.BattingTeam == m_homeTeam )
            {
                return this.HomeHitCount;
            }
            else
            {
                return this.AwayHitCount;
            }
        }
        set
        {
            if( this.BattingTeam == m_homeTeam )
            {
                this.HomeHitCount = value;
            }
            else
            {
                this.AwayHitCount = value;
            }
        }
    }
    /// <summary>
    /// Game runs for the batting side. IncreaseRunCount adds to it together with
    /// BattingTeamInningRuns.
    /// </summary>
    public int BattingTeamTotalRuns
    {
        get
        {
            if( this.BattingTeam == m_homeTeam )
            {
                return this.HomeScore;
            }
            else
            {
                return this.AwayScore;
            }
        }
        set
        {
            if( this.BattingTeam == m_homeTeam )
            {
                this.HomeScore = value;
            }
            else
            {
                this.AwayScore = value;
            }
        }
    }

    /// <summary>
    /// Read-only counterpart for the fielding side. It is subtracted from BattingTeamTotalRuns to
    /// form the run margin that the weight tables and win-probability code use.
    /// </summary>
    public int FieldingTeamTotalRuns
    {
        get
        {
            if( this.FieldingTeam == m_homeTeam )
            {
                return this.HomeScore;
            }
            else
            {
                return this.AwayScore;
            }
        }
    }

    /// <summary>
    /// Runs scored by the batting side in the current inning only, kept in the scorecard entry
    /// beside the outs.
    /// </summary>
    public int BattingTeamInningRuns
    {
        get
        {
            if( this.BattingTeam == m_homeTeam )
            {
                return m_scorecard[ m_currentInning ].HomeScore;
            }
            else
            {
                return m_scorecard[ m_currentInning ].AwayScore;
            }
        }
        set
        {
            if( this.BattingTeam == m_homeTeam )
            {
                InningScore inningScore = m_scorecard[ m_currentInning ];
                inningScore.HomeScore = value;
                m_scorecard[ m_currentInning ] = inningScore;
            }
            else
            {
                InningScore inningScore = m_scorecard[ m_currentInning ];
                inningScore.AwayScore = value;
                m_scorecard[ m_currentInning ] = inningScore;
            }
        }
    }

    /// <summary>
    /// Errors are charged to the side in the field, chosen by reference against m_homeTeam.
    /// </summary>
    public int FieldingTeamErrors
    {
        get
        {
            if( this.FieldingTeam == m_homeTeam )
            {
                return this.HomeErrorCount;
            }
            else
            {
                return this.AwayErrorCount;
            }
        }
        set
        {
            if( this.FieldingTeam == m_homeTeam )
            {
                this.HomeErrorCount = value;
            }
            else
            {
                this.AwayErrorCount = value;
            }
        }
    }

    /// <summary>
    /// Records one out in five places, in order: the half-inning count in the scorecard, the
    /// scoreboard display, the per-play count used for double and triple plays, a third of an
    /// inning for each fielder, and the game-state out callback. The scorecard is updated first, so
    /// the scoreboard shows the new total.
    /// </summary>
    public void IncreaseOutCount()
    {
        this.BattingTeamOuts++;

        if( m_scoreboard )
        {
            m_scoreboard.SetOutCount( this.BattingTeamOuts );
        }

        this.PlayOutCount++;

        // when an out happens, all fielders accrue a number of innings
        this.UpdateFielderInningsStat();

        CYVERAGameState.Instance.OnOut();
    }

    /// <summary>
    /// Adds a third of an inning to each player in the fielding lineup, so three outs add one full
    /// inning. The pitcher also gets the same third as innings pitched. IncreaseOutCount calls this
    /// once per out.
    /// </summary>
    public void UpdateFielderInningsStat()
    {
        // For simplicity we'll keep this accurate for 3 outs per inning.
        float fractionalInning = ( 1f / 3f );

        foreach( SimPlayer fielder in this.FieldingTeam.Lineup )
        {
            if(  fielder.Role == PlayerRole.Pitcher )
            {
                fielder.IPlayer.IncrementStat( PlayerStatType.InningsPitched, fractionalInning );
            }

            fielder.IPlayer.IncrementStat( PlayerStatType.InningsFielded, fractionalInning );
        }
    }

    /// <summary>
    /// Charges an error to the fielding side and to the given player, and sets ErrorOnPlay for the
    /// rest of the play. That flag stops IncreaseHitCount from crediting a hit and stops
    /// UpdateBases from counting earned runs and RBIs. The scoreboard receives the new
    /// fielding-side total.
    /// </summary>
    public void IncreaseErrorCount( IPlayer player )
    {
        this.FieldingTeamErrors++;

        this.ErrorOnPlay = true;

        player.IncrementStat( PlayerStatType.Errors, 1 );

        if( m_scoreboard )
        {
            m_scoreboard.SetErrorCount( this.FieldingTeam.Side, this.FieldingTeamErrors );
        }
    }

    /// <summary>
    /// Credits a hit unless the play had an error or a fielder's choice, then picks the extra-base
    /// stat from how many bases the batter was trying to run and whether he was safe. A batter out
    /// going for one more base gets the hit one short of his target: aiming for 3 and out gives a
    /// double, aiming for 2 and out gives a single. Aiming for 1 and out adds a hit but no single.
    /// </summary>
    public void IncreaseHitCount( BatAction action )
    {
        if( !this.ErrorOnPlay && !this.FieldersChoice )
        {
            this.BattingTeamHits++;

            action.Pitcher.IPlayer.IncrementStat( PlayerStatType.HitsAllowed, 1 );

            if( m_scoreboard )
            {
                m_scoreboard.SetHitCount( this.BattingTeam.Side, this.BattingTeamHits );
            }

            // For four bases, being safe on a ball whose depth is not HitDepth.HomeRun counts a
            // home run here. A HitDepth.HomeRun ball adds nothing here, because HandleHomeRun
            // increments HomeRuns itself, and being out at home counts a triple.
            if( action.Batter.DesiredBasesToRun >= 4 )
            {
                if( action.Batter.Safe &&
                    action.Depth != HitDepth.HomeRun )
                {
                    action.Batter.IPlayer.IncrementStat( PlayerStatType.HomeRuns, 1 );
                }
                else if( !action.Batter.Safe )
                {
                    action.Batter.IPlayer.IncrementStat( PlayerStatType.Triples, 1 );
                }
            }
            else if( action.Batter.DesiredBasesToRun == 3 )
            {
                if( action.Batter.Safe )
                {
                    action.Batter.IPlayer.IncrementStat( PlayerStatType.Triples, 1 );
                }
                else
                {
                    action.Batter.IPlayer.IncrementStat( PlayerStatType.Doubles, 1 );
                }
            }
            else if( action.Batter.DesiredBasesToRun == 2 )
            {
                if( action.Batter.Safe )
                {
                    action.Batter.IPlayer.IncrementStat( PlayerStatType.Doubles, 1 );
                }
                else
                {
                    action.Batter.IPlayer.IncrementStat( PlayerStatType.Singles, 1 );
                }
            }
            else if( action.Batter.DesiredBasesToRun == 1 )
            {
                if( action.Batter.Safe )
                {
                    action.Batter.IPlayer.IncrementStat( PlayerStatType.Singles, 1 );
                }
            }
        }
    }

    /// <summary>
    /// Adds runs to the batting side's current-inning and game totals, mirrors both on the
    /// scoreboard, and announces them. For example, a two-run single passes 2, which raises both
    /// totals by 2 and uses the plural wording.
    /// </summary>
    public void IncreaseRunCount( int i )
    {
        this.BattingTeamInningRuns += i;
        this.BattingTeamTotalRuns += i;

        if( m_scoreboard )
        {
            m_scoreboard.SetRunCount( this.BattingTeam.Side, this.BattingTeamTotalRuns );
            m_scoreboard.SetInningScore( this.BattingTeam.Side, m_currentInning, this.BattingTeamInningRuns );
        }

        this.PlayByPlayRunScored( i );
    }

    /// <summary>
    /// Shorthand that sends a record with zero runs attached.
    /// </summary>
    public void UpdatePlayByPlayView<T>( BasePlayByPlayData<T> data )
    {
        this.UpdatePlayByPlayView<T>( data, 0 );
    }

    /// <summary>
    /// Single exit for all narration: it optionally logs the text, then hands the record and its
    /// run count to the MatchScreen. Callers only check m_playByPlay, so the match screen must be
    /// assigned whenever a PlayByPlay object is.
    /// </summary>
    public void UpdatePlayByPlayView<T>( BasePlayByPlayData<T> data, int runsScored )
    {
        if( m_enableSimDebugLog )
        {
            Debug.Log( data.m_text );
        }

        m_matchScreen.ProcessPlayData<T>( data, runsScored );
    }

    /// <summary>
    /// Announces a home run before the runs are added, reading base occupancy while the runners are
    /// still on base. With three or more runners on it becomes a grand slam and the count is capped
    /// at 3; one is then added for the batter, so bases loaded carries 4 runs with the record.
    /// </summary>
    private void PlayByPlayHomeRun( BatAction action )
    {
        // Computer-controlled players are named by team and role, and only the human player is
        // named personally; every narration method below follows the same pattern.
        string batterName = this.BattingTeam.Name + " batter";

        if( action.Batter.IPlayer == CYVERAGameState.Instance.HumanPlayer )
        {
            batterName = action.Batter.Name;
        }

        string formatText = batterName + " hits a HOME RUN!";

        if( m_playByPlay )
        {
            int numRuns = m_baseManager.GetNumPlayersOnBase();

            if( numRuns >= 3 )
            {
                numRuns = 3;
                formatText = batterName + " hits a GRAND SLAM!";
            }

            if( m_enableSimDebugLog )
            {
                formatText = this.BattingTeam.Name + " " + formatText;
            }

            // NOTE: Increment for the current batter
            numRuns++;

            PlayByPlayDataHomeRun data = new PlayByPlayDataHomeRun( formatText, this.BattingTeam, action );
            this.UpdatePlayByPlayView<BatAction>( data, numRuns );
        }
    }

    /// <summary>
    /// Narrates the result of a throw on one runner and is skipped when the runner was not moving.
    /// The runner counts as the batter when he is the batter of the bat action behind the catch. A
    /// runner safe at home gets its own record type. Every other case builds an ending from safe or
    /// out, batter or not, fielder's choice, tag attempt and the fielder's role group, then sends a
    /// PlayByPlayDataRun.
    /// </summary>
    private void PlayByPlayBaseRun( ThrowAction action )
    {
        if( m_playByPlay && action.Runner.DesiredBasesToRun > 0 )
        {
            string baseNumName = GetBaseName( (int)action.TargetBase );

            string ending = " safe!";

            bool isBatter = false;

            string playerName = this.BattingTeam.Name + " runner";

            if( action.CatchAction != null && action.CatchAction.BatAction != null &&
                action.Runner.IPlayer == action.CatchAction.BatAction.Batter.IPlayer )
            {
                playerName = this.BattingTeam.Name + " batter";
                isBatter = true;
            }

            if( action.Runner.IPlayer == CYVERAGameState.Instance.HumanPlayer )
            {
                playerName = action.Runner.Name;
            }

            if( action.Runner.Safe &&
                action.TargetBase == BaseThrowOutcome.Home )
            {
                // Random.Range with int bounds excludes the upper bound, so only a roll of 4
                // passes this test and the sliding wording appears about one time in five.
                ending = UnityEngine.Random.Range( 0, 5 ) > 3 ? " slides safe to " : " safe at ";
                ending = ending + baseNumName + ".";

                string formatText = playerName + ending;

                if( m_enableSimDebugLog )
                {
                    formatText = this.BattingTeam.Name + " " + formatText;
                }

                PlayByPlayDataRunSafeAtHome data = new PlayByPlayDataRunSafeAtHome( formatText, this.BattingTeam, action.Runner );
                this.UpdatePlayByPlayView<object>( data );
            }
            else // default event gen
            {
                if( action.Runner.Safe )
                {
                    if( isBatter )
                    {
                        // A safe batter's text names the hit from his target base count (1 single,
                        // 2 double, 3 triple); any other count falls back to a plain safe.
                        switch( action.Runner.DesiredBasesToRun )
                        {
                            case 1:
                                ending = " hit a Single.";
                                break;
                            case 2:
                                ending = " hit a Double.";
                                break;
                            case 3:
                                ending = " hit a Triple.";
                                break;
                            default: 
                                ending = " is safe!";
                                break;
                        } 
                    }
                    else
                    {
                        ending = " safe at ";
                        if( action.TagOutAttempt && UnityEngine.Random.Range( 0, 5 ) > 3 ) 
                        {
                            ending = " avoids the tag at ";
                        }
                        ending = ending + baseNumName + ".";
                    }
                }
                else if( !action.Runner.Safe )
                {
                    // Looks up the localized role name used in wording such as grounded out to;
                    // the human fielder is named personally instead.
                    string fielderName = Language.Get( "PlayerRole_" + action.Fielder.Role, "Terms" );

                    if( action.Fielder.IPlayer == CYVERAGameState.Instance.HumanPlayer )
                    {
                        fielderName = action.Fielder.Name;
                    }

                    if( action.CatchAction == null )
                    {
                        ending = " thrown out at " + baseNumName + ".";
                    }
                    else if( this.FieldersChoice ) // special rule, the runner is kept on base
                    {
                        // On a fielder's choice the line is about the batter who hit the ball,
                        // named personally only when he is the human player. An infielder's play
                        // reads as a fielder's choice and an outfielder's play as a runner thrown
                        // out.
                        if( action.CatchAction.BatAction != null && 
                            action.CatchAction.BatAction.Batter.IPlayer == CYVERAGameState.Instance.HumanPlayer )
                        {
                            playerName = action.CatchAction.BatAction.Batter.Name;
                        }
                        else
                        {
                            playerName = this.BattingTeam.Name;
                        }

                        if( action.Fielder.IPlayer.RoleGroup != PlayerRoleGroup.Outfielder )
                        {
                            ending = " grounds into fielder's choice at " + baseNumName + ".";
                        }
                        else
                        {
                            ending = " runner thrown out at " + baseNumName + ".";
                        }
                    }
                    else if( action.Fielder.IPlayer.RoleGroup != PlayerRoleGroup.Outfielder )
                    {
                        // For infield outs, a tag attempt reads as tagged out at the base;
                        // otherwise it reads as grounded out to the fielder's role.
                        if( action.TagOutAttempt )
                        {
                            ending = " tagged out at " + baseNumName;
                        }
                        else 
                        {
                            ending = " grounded out to " + fielderName;
                        }
                    }
                    else
                    {
                        ending = " thrown out at " + baseNumName + ".";
                    }
                }

                string formatText = playerName + ending;

                if( m_enableSimDebugLog )
                {
                    formatText = this.BattingTeam.Name + " " + formatText;
                }

                PlayByPlayDataRun data = new PlayByPlayDataRun( formatText, this.BattingTeam, action );
                this.UpdatePlayByPlayView<ThrowAction>( data );
            }
        }
    }

    /// <summary>
    /// Narrates the runners set in motion by AdvanceRunners. First, each runner already in
    /// RunnersScored is reported safe at home. Then each occupied base, from third down, is
    /// reported if its runner has bases to run. The counter i reaches 0 on the last scored runner,
    /// which alone may get the sliding wording; Range(0,5) &gt; 2 picks it on a 3 or 4, about two
    /// times in five.
    /// </summary>
    private void PlayByPlayAttemptBaseRun()
    {
        if( m_playByPlay )
        {
            int i = m_baseManager.RunnersScored.Count;


            foreach( SimPlayer player in m_baseManager.RunnersScored )
            {
                i--;

                string playerName = this.BattingTeam.Name + " runner";

                if( player.IPlayer == CYVERAGameState.Instance.HumanPlayer )
                {
                    playerName = player.Name;
                }

                string ending = " safe at Home.";
                if( i == 0 ) // last runner
                {
                    ending = UnityEngine.Random.Range( 0, 5 ) > 2 ? " slides safe to Home." : " safe at Home.";
                }

                string formatText = playerName + ending;

                if( m_enableSimDebugLog )
                {
                    formatText = this.BattingTeam.Name + " " + formatText;
                }

                PlayByPlayDataRunAttemptSafeAtHome data = 
                    new PlayByPlayDataRunAttemptSafeAtHome( formatText, this.BattingTeam, player );
                this.UpdatePlayByPlayView<object>( data );
            }

            // Going from third down to home announces lead runners first. The target index wraps
            // with modulo 4; for example, a runner on second running 2 bases gets target 0.
            // GetBaseName maps 4, like any value outside 1 to 3, to Home, so the text and the
            // record agree.
            for( int baseIdx = (int)FieldBase.Third; baseIdx >= (int)FieldBase.Home; --baseIdx )
            {
                SimPlayer player = m_baseManager.GetPlayerOnBase( baseIdx );

                if( player != null && player.DesiredBasesToRun > 0 )
                {
                    string currentBaseNumName = GetBaseName( baseIdx );
                    string nextBaseNumName    = GetBaseName( baseIdx + player.DesiredBasesToRun );

                    string playerName = this.BattingTeam.Name + " runner";

                    if( player.IPlayer == CYVERAGameState.Instance.HumanPlayer )
                    {
                        playerName = player.Name;
                    }

                    string formatText = playerName + " heading to " + nextBaseNumName + ".";

                    if( m_enableSimDebugLog )
                    {
                        formatText = this.BattingTeam.Name + " " + formatText;
                    }

                    PlayByPlayDataRunAttempt data = 
                        new PlayByPlayDataRunAttempt( formatText, this.BattingTeam, player, baseIdx, ( baseIdx + player.DesiredBasesToRun ) % 4 );
                    this.UpdatePlayByPlayView<object>( data );
                }
            }
        }
    }

    /// <summary>
    /// Maps base indices 1 to 3 to names. Every other value, including 0 and sums past 3 such as 5,
    /// becomes Home.
    /// </summary>
    private string GetBaseName( int i )
    {
        string baseNumName = string.Empty;
        switch( i )
        {
            case 1:
                baseNumName = "1st Base";
                break;
            case 2:
                baseNumName = "2nd Base";
                break;
            case 3:
                baseNumName = "3rd Base";
                break;
            default:
                baseNumName = "Home";
                break;
        }

        return baseNumName;
    }

    /// <summary>
    /// Announces the runs and passes the same count along with the record; a single run uses the
    /// singular wording.
    /// </summary>
    private void PlayByPlayRunScored( int i )
    {
        if( m_playByPlay )
        {
            string scoreText = ( i == 1 ) ? " run!" : " runs!";
            string formatText = this.BattingTeam.Name + " score " + i + scoreText;

            PlayByPlayDataRunScored data = new PlayByPlayDataRunScored( formatText, this.BattingTeam, i );
            this.UpdatePlayByPlayView<object>( data, i );
        }
    }

    /// <summary>
    /// Announces where the ball was hit, using CurrentBallLocation, which must hold a value because
    /// .Value is read for the record. In debug-log mode the raw enum name replaces the friendly
    /// wording.
    /// </summary>
    private void PlayByPlayHit( BatAction action )
    {
        if( m_playByPlay )
        {
            string playerName = this.BattingTeam.Name + " batter";
            if( action.Batter.IPlayer == CYVERAGameState.Instance.HumanPlayer )
            {
                playerName = action.Batter.Name;
            }

            string formatText = playerName + " hit " +
                ( m_enableSimDebugLog ? this.CurrentBallLocation.ToString() : GetLocationString( this.CurrentBallLocation ) ) + ".";

            if( m_enableSimDebugLog )
            {
                formatText = this.BattingTeam.Name + " " + formatText;
            }

            PlayByPlayDataHit data = new PlayByPlayDataHit( formatText, this.BattingTeam, this.CurrentBallLocation.Value, action );
            this.UpdatePlayByPlayView<BatAction>( data );
        }
    }

    /// <summary>
    /// Turns a ball location into short narration. The far infield zones share the wording of their
    /// side, and null or any unlisted value gives an empty string.
    /// </summary>
    private string GetLocationString( Nullable<BallLocation> location )
    {
        string locationstring = string.Empty;
        if( location.HasValue )
        {
            switch( location.Value )
            {
                case BallLocation.CatcherZone:
                    locationstring = "to catcher";
                    break;
                case BallLocation.PitcherZone:
                    locationstring = "to pitcher";
                    break;
                case BallLocation.RightInfield:
                case BallLocation.FarRightInfield:
                    locationstring = "to right infield";
                    break;
                case BallLocation.LeftInfield:
                case BallLocation.FarLeftInfield:
                    locationstring = "to left infield";
                    break;
                case BallLocation.ShallowLeftOutfield:
                    locationstring = "to left field";
                    break;
                case BallLocation.DeepLeftOutfield:
                    locationstring = "deep to left field";
                    break;
                case BallLocation.ShallowCenterOutfield:
                    locationstring = "to center field";
                    break;
                case BallLocation.DeepCenterOutfield:
                    locationstring = "deep to center field";
                    break;
                case BallLocation.ShallowRightOutfield:
                    locationstring = "to right field";
                    break;
                case BallLocation.DeepRightOutfield:
                    locationstring = "deep to right field";
                    break;
            }
        }

        return locationstring;
    }

    /// <summary>
    /// Announces a strikeout and then the out total. HandleStrikeOut adds the out before calling
    /// this, so the count shown includes it.
    /// </summary>
    private void PlayByStrikeOut( BatAction action )
    {
        if( m_playByPlay )
        {
            string playerName = this.BattingTeam.Name + " batter";
            if( action.Batter.IPlayer == CYVERAGameState.Instance.HumanPlayer )
            {
                playerName = action.Batter.Name;
            }

            string formatText = playerName + " struck out!";

            if( m_enableSimDebugLog )
            {
                formatText = this.BattingTeam.Name + " " + formatText;
            }

            PlayByPlayDataStrikeOut data = new PlayByPlayDataStrikeOut( formatText, this.BattingTeam, action );
            this.UpdatePlayByPlayView<BatAction>( data );
            this.PlayByPlayOutCount();
        }
    }

    /// <summary>
    /// Sends an empty marker record between plays.
    /// </summary>
    private void PlayByPlayNewPlay()
    {
        if( m_playByPlay )
        {
            PlayByPlayDataNewPlay data = new PlayByPlayDataNewPlay();
            this.UpdatePlayByPlayView<object>( data );
        }
    }

    /// <summary>
    /// Uses the at-bat result to tell a hit-by-pitch from a walk; a missing result reads as walked.
    /// </summary>
    private void PlayByPlayWalk( BatAction action )
    {
        if( m_playByPlay )
        {
            string ending = "walked";
            if( action.AtBatResult.HasValue && action.AtBatResult.Value == AtBat.HitByPitch )
            {
                ending = "hit by pitch!";
            }

            string playerName = this.BattingTeam.Name + " batter";
            if( action.Batter.IPlayer == CYVERAGameState.Instance.HumanPlayer )
            {
                playerName = action.Batter.Name;
            }

            string formatText = playerName + " " + ending;

            if( m_enableSimDebugLog )
            {
                formatText = this.BattingTeam.Name + " " + formatText;
            }

            PlayByPlayDataWalk data = new PlayByPlayDataWalk( formatText, this.BattingTeam, action );
            this.UpdatePlayByPlayView<BatAction>( data );
        }
    }

    /// <summary>
    /// Credited to the fielding side, since the pitcher belongs to it.
    /// </summary>
    private void PlayByPlayWildPitch( BatAction action )
    {
        if( m_playByPlay )
        {
            string playerName = this.FieldingTeam.Name + " pitcher";
            if( action.Pitcher.IPlayer == CYVERAGameState.Instance.HumanPlayer )
            {
                playerName = action.Pitcher.Name;
            }

            string formatText = playerName + " pitches wild!";

            if( m_enableSimDebugLog )
            {
                formatText = this.FieldingTeam.Name + " " + formatText;
            }

            PlayByPlayDataWildPitch data = new PlayByPlayDataWildPitch( formatText, this.FieldingTeam, action );
            this.UpdatePlayByPlayView<BatAction>( data );
        }
    }

    /// <summary>
    /// Describes the catch outcome set by the simulation. Only one player is named personally: the
    /// human batter is checked before the human fielder. For an out, checks run in order: a high
    /// ball caught by an outfielder at outfield or deep depth is a fly out, a pop fly is a pop out,
    /// a catcher's catch is a pickup, and anything else is a line out; the out total follows.
    /// Errors and plain fielding are attributed to the fielding team, and any other result is
    /// logged as an error.
    /// </summary>
    private void PlayByPlayCatch( CatchAction action )
    {
        if( m_playByPlay )
        {
            string fielderName = this.FieldingTeam.Name + " " + 
                Language.Get( "PlayerRole_" + action.Fielder.Role.ToString(), "Terms" );
            string batterName = this.BattingTeam.Name + " batter";

            if( action.BatAction.Batter.IPlayer == CYVERAGameState.Instance.HumanPlayer )
            {
                batterName = action.BatAction.Batter.Name;
            }
            else if( action.Fielder.IPlayer == CYVERAGameState.Instance.HumanPlayer )
            {
                fielderName = action.Fielder.Name;
            }

            if( action.Result == FieldResult.CaughtOut )
            {
                string formatText;
                if( !action.BatAction.IsLowTrajectory &&
                    action.Fielder.IPlayer.RoleGroup == PlayerRoleGroup.Outfielder &&
                    ( action.BatAction.Depth == HitDepth.DeepOutField || action.BatAction.Depth == HitDepth.Outfield ) )
                {
                    formatText = batterName + " flied out to " + fielderName;
                }
                else if( action.BatAction.Depth == HitDepth.PopFly )
                {
                    formatText = batterName + " popped out to " + fielderName;
                }
                else if( action.Fielder.IPlayer.Role == PlayerRole.Catcher )
                {
                    formatText = fielderName + " picks up the ball.";
                }
                else
                {
                    formatText = batterName + " lined out to " + fielderName + ".";
                }

                PlayByPlayDataCatch data = new PlayByPlayDataCatch( formatText, this.BattingTeam, action.BatAction.Batter, action.Fielder, action );
                this.UpdatePlayByPlayView<CatchAction>( data );
                this.PlayByPlayOutCount();
            }
            else if( action.Result == FieldResult.Error )
            {
                PlayByPlayDataCatch data = new PlayByPlayDataCatch( "Fielding error by " + fielderName, this.FieldingTeam, action.BatAction.Batter, action.Fielder, action );
                this.UpdatePlayByPlayView<CatchAction>( data );
            }
            else if( action.Result == FieldResult.Fielded )
            {
                string formatText = "Ball fielded by ";  
                formatText = formatText + fielderName + ".";

                PlayByPlayDataCatch data = new PlayByPlayDataCatch( formatText, this.FieldingTeam, action.BatAction.Batter, action.Fielder, action );
                this.UpdatePlayByPlayView<CatchAction>( data );
            }
            else
            {
                UnityEngine.Debug.LogError( "Unhandled Catch situation" );
            }
        }
    }

    /// <summary>
    /// Reports the batting side's out total; only counts above 1 use the plural.
    /// </summary>
    private void PlayByPlayOutCount()
    {
        if( m_playByPlay )
        {
            string formatText = this.BattingTeam.Name + " now have " + this.BattingTeamOuts;
            if( this.BattingTeamOuts > 1 )
            {
                formatText += " Outs."; 
            }
            else
            {
                formatText += " Out.";
            }
            PlayByPlayDataOutCount data = new PlayByPlayDataOutCount( formatText, this.BattingTeam, this.BattingTeamOuts );
            this.UpdatePlayByPlayView<object>( data );
        }
    }

    /// <summary>
    /// StartNewPlay calls this only when more than one out was made. A count of 2 reads as a double
    /// play and any higher count as a triple play.
    /// </summary>
    private void PlayByPlayMultipleOuts()
    {
        if( m_playByPlay )
        {
            string formatText = this.FieldingTeam.Name;
            if( this.PlayOutCount == 2 )
            {
                formatText += " DOUBLE PLAY!"; 
            }
            else
            {
                formatText += " TRIPLE PLAY!";
            }

            PlayByPlayMultipleOuts data = new PlayByPlayMultipleOuts( formatText, this.FieldingTeam, this.PlayOutCount );
            this.UpdatePlayByPlayView<object>( data );
        }
    }

    /// <summary>
    /// The base number passed in is the target, which the caller has already wrapped to 0 for home.
    /// </summary>
    private void PlayByPlayBaseStealAttempt( SimPlayer player, int baseNum )
    {
        if( m_playByPlay )
        {
            string formatText = player.Name + " stealing " + GetBaseName( baseNum );
            PlayByPlayDataSteal data = new PlayByPlayDataSteal( formatText, this.BattingTeam, player, baseNum );
            this.UpdatePlayByPlayView<object>( data );
        }
    }

    /// <summary>
    /// Builds the final line; on equal scores, the winning team passed with the record is null.
    /// </summary>
    private void PlayByPlayEndMatch()
    {
        if( m_playByPlay )
        {
            string formatText = string.Empty;
            SimTeam winningTeam = null;

            if( this.HomeScore == this.AwayScore )
            {
                formatText = "Tie! Dogs and Cats Living Together!";
            }
            else if( this.HomeScore > this.AwayScore )
            {
                formatText = "The " + this.HomeTeam.Name + " have defeated the " + this.AwayTeam.Name + ".";
                winningTeam = this.HomeTeam;
            }
            else
            {
                formatText = "The " + this.AwayTeam.Name + " have defeated the " + this.HomeTeam.Name + ".";
                winningTeam = this.AwayTeam;
            }

            PlayByPlayDataEndMatch data = new PlayByPlayDataEndMatch( formatText, this.HomeTeam, this.AwayTeam, winningTeam );
            this.UpdatePlayByPlayView<object>( data );
        }
    }

    /// <summary>
    /// Scores a home run. The runs are the batter plus everyone on base, so runners on first and
    /// third give 3. The hit, the narration and the run totals are handled before the stats loop,
    /// and the bases are cleared last because both the loop and the narration read who is on base.
    /// Every run counts as earned against the pitcher.
    /// </summary>
    public void HandleHomeRun( BatAction action )
    {
        int numRuns = 1 + this.GetNumPlayersOnBase();

        // transaction
        this.IncreaseHitCount( action );
        this.PlayByPlayHomeRun( action );
        this.IncreaseRunCount( numRuns );

        // stats
        action.Batter.IPlayer.IncrementStat( PlayerStatType.HomeRuns, 1 );
        action.Batter.IPlayer.IncrementStat( PlayerStatType.Runs, 1 );
        action.Batter.IPlayer.IncrementStat( PlayerStatType.RunsBattedIn, 1 );
        action.Pitcher.IPlayer.IncrementStat( PlayerStatType.HomeRunsAllowed, 1 );
        action.Pitcher.IPlayer.IncrementStat( PlayerStatType.RunsAllowed, numRuns );
        action.Pitcher.IPlayer.IncrementStat( PlayerStatType.EarnedRuns, numRuns );
        action.Batter.IPlayer.IncrementStat( PlayerStatType.AtBats, 1 );

        // Only first through third are checked; each runner found scores and adds one RBI to the
        // batter's own, so two runners give the batter 3 RBIs in all.
        for( int i = (int)FieldBase.Third; i >= (int)FieldBase.First; --i )
        {
            SimPlayer player = m_baseManager.GetPlayerOnBase( i );
            if( player != null )
            {
                action.Batter.IPlayer.IncrementStat( PlayerStatType.RunsBattedIn, 1 );
                player.IPlayer.IncrementStat( PlayerStatType.Runs, 1 );
            }
        }

        m_baseManager.ClearBaseRunners();
    }

    /// <summary>
    /// Records the at-bat and announces where the ball went; hit credit is given in UpdateBases or
    /// HandleBaseRun.
    /// </summary>
    public void HandleHit( BatAction action )
    {
        action.Batter.IPlayer.IncrementStat( PlayerStatType.AtBats, 1 );
        this.PlayByPlayHit( action );
    }

    /// <summary>
    /// Starts one runner's steal. The catcher takes the ball and is recorded for assists, the ball
    /// moves to the catcher zone, and the target base is announced. The target wraps with modulo 4,
    /// so a runner on third going one base reports base 0, named Home.
    /// </summary>
    public void HandleBaseStealAttempt( int currentBase, SimPlayer runner, SimPlayer catcher )
    {
        this.UpdateBallHolder( catcher, true );
        this.CurrentBallLocation = BallLocation.CatcherZone;

        this.PlayByPlayBaseStealAttempt( runner, ( currentBase + runner.DesiredBasesToRun ) % 4 );
    }

    /// <summary>
    /// Charges the strikeout to both batter and pitcher and the putout to the catcher. It then adds
    /// the out before announcing, so the announced out count is current.
    /// </summary>
    public void HandleStrikeOut( BatAction action )
    {
        action.Batter.IPlayer.IncrementStat( PlayerStatType.BatterStrikeOuts, 1 );
        action.Batter.IPlayer.IncrementStat( PlayerStatType.AtBats, 1 );

        action.Pitcher.IPlayer.IncrementStat( PlayerStatType.PitcherStrikeOuts, 1 );

        action.Catcher.IPlayer.IncrementStat( PlayerStatType.PlayersPutOut, 1 );

        this.IncreaseOutCount();
        this.PlayByStrikeOut( action );
    }

    /// <summary>
    /// Puts the batter on by forcing runners. After the base manager checks forced runs, every
    /// player flagged ForcedRun is told to move exactly one base; the loop also covers the Home
    /// index. UpdateBases then moves them and scores any run forced in. The walk is narrated before
    /// the base update, so its line comes ahead of any run line.
    /// </summary>
    public void HandleWalk( BatAction action )
    {
        this.PlayByPlayWalk( action );

        m_baseManager.CheckForcedRuns( action.Batter );
        action.Batter.IPlayer.IncrementStat( PlayerStatType.BasesOnBalls, 1 );

        action.Pitcher.IPlayer.IncrementStat( PlayerStatType.Walks, 1 );

        for( int i = (int)FieldBase.Third; i >= (int)FieldBase.Home; --i )
        {
            SimPlayer player = m_baseManager.GetPlayerOnBase( i );
            if( player != null && player.ForcedRun )
            {
                m_baseManager.SetDesiredBasesToRun( i, 1 );
            }
        }

        this.UpdateBases( action, false );
    }

    /// <summary>
    /// Only narrates and moves the ball to the catcher zone; it does not move any runner.
    /// </summary>
    public void HandleWildPitch( BatAction action )
    {
        this.PlayByPlayWildPitch( action );
        this.CurrentBallLocation = BallLocation.CatcherZone;
    }

    /// <summary>
    /// Applies the catch result and moves runners only while the half inning is still open, so a
    /// catch that makes the third out leaves runners where they are. Narration comes last, so its
    /// text sees the updated out total.
    /// </summary>
    public void HandleCatch( CatchAction action, bool bUseDataBase )
    {
        if( action.Result == FieldResult.CaughtOut )
        {
            this.IncreaseOutCount();
            action.Fielder.IPlayer.IncrementStat( PlayerStatType.PlayersPutOut, 1 );
        }
        else if( action.Result == FieldResult.Error )
        {
            this.IncreaseErrorCount( action.Fielder.IPlayer );
        }
            
        if( this.BattingTeamOuts < 3 )
        {
            this.AdvanceRunners( action, bUseDataBase );
        }

        this.PlayByPlayCatch( action );
    }

    /// <summary>
    /// Decides how many bases each runner moves after a fielded ball, going from third down to
    /// home. A caught ball that is not deep gives 0; otherwise the run-base weight table, or a
    /// uniform random 0 to 3, gives the count. On a caught ball the count is reduced by one and
    /// clamped to 0..1, so a roll of 3 becomes 1 and a roll of 1 becomes 0. Each count feeds skill
    /// experience and is stored on the base manager before the movement is narrated.
    /// </summary>
    public void AdvanceRunners( CatchAction action, bool bUseDatabase )
    {
        // Forces are only checked when the ball was not caught for an out.
        if( action.Result != FieldResult.CaughtOut )
        {
            m_baseManager.CheckForcedRuns( action.BatAction.Batter );
        }

        for( int baseIdx = 3; baseIdx >= 0; --baseIdx )
        {
            SimPlayer player = m_baseManager.GetPlayerOnBase( baseIdx );

            if( player != null )
            {
                // Run margin from the batting side's view; for example, batting team up 5 to 3
                // gives 2. The table also gets the 1-based inning and current outs.
                int scoring = BattingTeamTotalRuns - FieldingTeamTotalRuns;
                int bases = 0;
                if( action.Result == FieldResult.CaughtOut && action.BatAction.Depth != HitDepth.DeepOutField )
                {
                    bases = 0;
                }
                else
                {
                    if( bUseDatabase )
                    {
                        bases = SimManager.DataManager.RunBaseWeights.GetRunBaseOutcome(
                                                                CurrentInning + 1,
                                                                IsInningBottom,
                                                                BattingTeamOuts,
                                                                scoring,
                                                                CurrentBallLocation,
                                                                action.Fielder.IPlayer,
                                                                1f,
                                                                player.IPlayer,
                                                                1f,
                                                                baseIdx,
                                                                action.BatAction.BuffEffect,
                                                                action.BuffEffect,
                                                                false,
                                                                this );
                    }
                    else
                    {
                        bases = UnityEngine.Random.Range( 0, 4 );
                    }
                }

                if( action.Result == FieldResult.CaughtOut )
                {
                    bases = Mathf.Clamp( bases - 1, 0, 1 );
                }

                // Experience is recorded twice, once in the fielder role and once in the runner
                // role, with the same base count. Effort falls back to 2 without a match screen;
                // otherwise the user's sim effort is used.
                this.SimManager.DataManager.InGameExperience.UpdateSkillsByBasesRun( FieldRole.Fielder, null, null, 
                    action.Fielder.IPlayer, null, null, player.IPlayer, action.Fielder.IPlayer.Team.TeamTier,
                    (m_matchScreen == null ? 2 : global::SimManager.Instance.UserSimEffort), bases );
                this.SimManager.DataManager.InGameExperience.UpdateSkillsByBasesRun( FieldRole.Runner, null, null,
                    action.Fielder.IPlayer, null, null, player.IPlayer, action.Fielder.IPlayer.Team.TeamTier,
                    (m_matchScreen == null ? 2 : global::SimManager.Instance.UserSimEffort), bases );

                if( player.IPlayer == CYVERAGameState.Instance.HumanPlayer )
                {
                    CYVERAGameState.Instance.OnBaseRun( bases );
                }

                m_baseManager.SetDesiredBasesToRun( baseIdx, bases );
            }
        }

        this.PlayByPlayAttemptBaseRun();
    }

    /// <summary>
    /// Rolls a steal for every occupied base, lead runner first, and returns whether any runner
    /// started one. isRunning lists first, second and third in that order, marking bases whose
    /// runner is not already stealing, and is passed to the steal weight table. A negative outcome
    /// leaves the runner in place. A positive one gives him one base, and the steal starts only if
    /// the base manager then holds a count of at least one.
    /// </summary>
    public bool AttemptBaseSteal( bool bUseDatabase )
    {
        SimPlayer catcher = this.FieldingTeam.GetPlayer( PlayerRole.Catcher );

        SimPlayer third = m_baseManager.GetPlayerOnBase( (int)FieldBase.Third );
        SimPlayer second = m_baseManager.GetPlayerOnBase( (int)FieldBase.Second );
        SimPlayer first = m_baseManager.GetPlayerOnBase( (int)FieldBase.First );

        bool[] isRunning = new bool[] { (first != null && !first.StealingBase), 
                                        (second != null && !second.StealingBase),
                                        (third != null && !third.StealingBase) };
        bool success = false;

        for( int i = (int)FieldBase.Third; i >= (int)FieldBase.First; --i )
        {
            SimPlayer player = m_baseManager.GetPlayerOnBase( i );

            if( player != null )
            {
                int scoring = BattingTeamTotalRuns - FieldingTeamTotalRuns;
                Outcome stealStatus;
                if( bUseDatabase )
                {
                    stealStatus = SimManager.DataManager.StealAttemptWeights.GetStealAttemptOutcome( 
                                        BattingTeamOuts,
                                        CurrentInning + 1,
                                        IsInningBottom,
                                        scoring,
                                        catcher.IPlayer,
                                        1f,
                                        player.IPlayer,
                                        1f,
                                        i,
                                        isRunning,
                                        this );
                }
                else
                {
                    // Without the database, a float roll above 0.8 succeeds, about one time in
                    // five.
                    float outcome = UnityEngine.Random.Range( 0f, 1f );
                    if( outcome > 0.8f )
                    {
                        stealStatus = Outcome.Positive;
                    }
                    else
                    {
                        stealStatus = Outcome.Negative;
                    }
                }

                if( stealStatus == Outcome.Positive )
                {
                    m_baseManager.SetDesiredBasesToRun( i, 1 );

                    // Stop a decimal from being created if offense has a rabbit foot
                    if( player.DesiredBasesToRun >= 1 )
                    {
                        this.HandleBaseStealAttempt( i, player, catcher );
                        player.StealingBase = true;
                        success = true;
                    }
                }
            }
        }

        return success;
    }

    /// <summary>
    /// Resolves a throw against one runner. Any result other than Out marks the runner and everyone
    /// on base safe, and counts a stolen base for a stealing runner. On an out, a batter thrown out
    /// on a hit ball while going for more than one base still gets the hit; its extra-base stat
    /// depends on his Safe value before this method clears it. Then the baseman gets the putout,
    /// the out is added and announced, the runner leaves the bases, and the other fielders who
    /// handled the ball get assists.
    /// </summary>
    public void HandleBaseRun( ThrowAction action )
    {
        // assume safe
        if( action.ThrowOutcome != ThrowOutOutcome.Out )
        {
            action.Runner.Safe = true;

            foreach( SimPlayer player in m_baseManager.GetPlayersOnBase() )
            {
                if( player != null )
                {
                    player.Safe = true;
                }
            }

            if( action.Runner.StealingBase )
            {
                action.Runner.IPlayer.IncrementStat( PlayerStatType.StolenBases, 1 );
            }
        }

        this.PlayByPlayBaseRun( action );

        // handle outs
        if( action.ThrowOutcome == ThrowOutOutcome.Out )
        {
            if( action.CatchAction != null && action.CatchAction.BatAction != null )
            {
                // mark the bat action if applicable
                BatAction batAction = action.CatchAction.BatAction;
                if( batAction != null )
                {
                    if( batAction.AtBatResult == AtBat.HitBall )
                    {
                        SimPlayer di = batAction.Batter;
                        if( di == action.Runner && di.DesiredBasesToRun > 1 )
                        {
                            this.IncreaseHitCount( action.CatchAction.BatAction );
                        }
                    }
                }
            }

            action.Runner.Safe = false;
            action.Baseman.IPlayer.IncrementStat( PlayerStatType.PlayersPutOut, 1 );
            this.IncreaseOutCount();
            this.PlayByPlayOutCount();

            m_baseManager.RemovePlayer( action.Runner );

            // The baseman is skipped here because he already has the putout.
            foreach( SimPlayer player in m_fieldersThatHandledBall )
            {
                if( player != action.Baseman )
                {
                    player.IPlayer.IncrementStat( PlayerStatType.FieldingAssists, 1 );
                }
            }
        }
    }

    /// <summary>
    /// Builds a four-slot array indexed by the base each unsafe runner is heading to. Targets past
    /// third wrap to the Home index; for example, a runner on second running 2 bases lands at index
    /// 0. Bases are scanned upward, so if two runners aim at the same base, the one from the higher
    /// base ends up in the slot.
    /// </summary>
    public SimPlayer[] GetThrowTargets()
    {
        SimPlayer[] targets = new SimPlayer[ 4 ];

        for( int i = (int)FieldBase.Home; i <= (int)FieldBase.Third; ++i )
        {
            SimPlayer player = this.GetPlayerOnBase( i );
            if( player != null && !player.Safe )
            {
                int targetBase = i + player.DesiredBasesToRun;

                if( targetBase > (int)FieldBase.Third )
                {
                    targetBase = (int)FieldBase.Home;
                }

                targets[ targetBase ] = player;
            }
        }

        return targets;
    }

    /// <summary>
    /// Credits a hit only for a batted ball with no error, no fielder's choice and a safe batter,
    /// then lets the base manager move runners and return the runs scored. Runs count as earned,
    /// and as RBIs for the batter, only when no error occurred on the play; runs allowed are always
    /// charged. For example, two runs scoring after an error add 2 runs allowed but no earned runs
    /// or RBIs.
    /// </summary>
    public void UpdateBases( BatAction action, bool bFieldersChoice )
    {
        if( action.AtBatResult.HasValue && action.AtBatResult.Value == AtBat.HitBall &&
            !this.ErrorOnPlay && !bFieldersChoice && action.Batter.Safe )
        {
            this.IncreaseHitCount( action );
        }

        int runs = m_baseManager.UpdateBases( this.ErrorOnPlay );

        if( runs > 0 )
        {
            if( !this.ErrorOnPlay )
            {
                action.Pitcher.IPlayer.IncrementStat( PlayerStatType.EarnedRuns, runs );

                action.Batter.IPlayer.IncrementStat( PlayerStatType.RunsBattedIn, runs );
            }

            action.Pitcher.IPlayer.IncrementStat( PlayerStatType.RunsAllowed, runs );

            this.IncreaseRunCount( runs );
        }
    }

    /// <summary>
    /// Pass-throughs to the owned base manager.
    /// </summary>
    public int GetNumPlayersOnBase()
    {
        return m_baseManager.GetNumPlayersOnBase();
    }

    public SimPlayer GetPlayerOnBase( int index )
    {
        return m_baseManager.GetPlayerOnBase( index );
    }

    public List<SimPlayer> GetPlayersOnBase()
    {
        return m_baseManager.GetPlayersOnBase();
    }

    /// <summary>
    /// Announces the first half inning. {0} is the 1-based inning and {1} its ordinal suffix, so
    /// index 0 yields 1 followed by its suffix. Range(0,2) returns 0 or 1, so each wording is
    /// picked with equal chance.
    /// </summary>
    public void StartMatch() // produces PlayByPlayTeamAtBat
    {
        if( m_playByPlay )
        {
            string atBatText = UnityEngine.Random.Range( 0, 2 ) > 0 ? " are now at bat for the {0}{1} inning." : " take the plate for the {0}{1} inning.";

            string formatText = this.BattingTeam.Name + 
                string.Format( atBatText, m_currentInning + 1, Utilities.GetNumberSuffix( m_currentInning + 1 ) );

            PlayByPlayDataTeamAtBat data = new PlayByPlayDataTeamAtBat( formatText, this.BattingTeam, m_currentInning );
            this.UpdatePlayByPlayView<object>( data );
        }
    }

    /// <summary>
    /// Settles the result: the home side gets the win only when it leads, and otherwise the away
    /// side is credited. Every player on both rosters gets a win or a loss, except that the human
    /// player is skipped when his team reports him benched. Team records are then updated, the
    /// final line is narrated, and metrics are written when the data manager enables them.
    /// </summary>
    public SimTeam EndMatch()
    {
        SimTeam winningTeam;

        if( this.HomeScore > this.AwayScore )
        {
            foreach( IPlayer player in this.HomeTeam.ITeam.GetPlayers() )
            {
                // only track stats for the human player who played
                if( player == CYVERAGameState.Instance.HumanPlayer )
                {
                    if( !this.HomeTeam.IsUserBenched )
                    {
                        player.IncrementStat( PlayerStatType.Wins, 1 );
                    }
                }
                else
                {
                    player.IncrementStat( PlayerStatType.Wins, 1 );
                }
            }

            foreach( IPlayer player in this.AwayTeam.ITeam.GetPlayers() )
            {
                // only track stats for the human player who played
                if( player == CYVERAGameState.Instance.HumanPlayer )
                {
                    if( !this.AwayTeam.IsUserBenched )
                    {
                        player.IncrementStat( PlayerStatType.Losses, 1 );
                    }
                }
                else
                {
                    player.IncrementStat( PlayerStatType.Losses, 1 );
                }
            }

            this.HomeTeam.ITeam.IncrementStat( TeamStatType.Wins, 1 );
            this.AwayTeam.ITeam.IncrementStat( TeamStatType.Losses, 1 );

            winningTeam = this.HomeTeam;
        }
        else
        {
            foreach( IPlayer player in this.HomeTeam.ITeam.GetPlayers() )
            {
                // only track stats for the human player who played
                if( player == CYVERAGameState.Instance.HumanPlayer )
                {
                    if( !this.HomeTeam.IsUserBenched )
                    {
                        player.IncrementStat( PlayerStatType.Losses, 1 );
                    }
                }
                else
                {
                    player.IncrementStat( PlayerStatType.Losses, 1 );
                }
            }

            foreach( IPlayer player in this.AwayTeam.ITeam.GetPlayers() )
            {
                // only track stats for the human player who played
                if( player == CYVERAGameState.Instance.HumanPlayer )
                {
                    if( !this.AwayTeam.IsUserBenched )
                    {
                        player.IncrementStat( PlayerStatType.Wins, 1 );
                    }
                }
                else
                {
                    player.IncrementStat( PlayerStatType.Wins, 1 );
                }
            }

            this.HomeTeam.ITeam.IncrementStat( TeamStatType.Losses, 1 );
            this.AwayTeam.ITeam.IncrementStat( TeamStatType.Wins, 1 );

            winningTeam = this.AwayTeam;
        }

        this.PlayByPlayEndMatch();

		// Print some simulation test metrics, if necessary
		if (this != null)
		{
			// Full metrics write a line for the game and a summary; the summary-only setting
			// writes just the summary.
			if (DataManager.Instance.SimulationMetrics)
			{
				Metrics.Instance.PrintLineToFile(this);
				Metrics.Instance.SummarizeGame(this);
			}
			else if (DataManager.Instance.SimulationSummaryMetrics)
			{
				Metrics.Instance.SummarizeGame(this);
			}
		}
		
        return winningTeam;
    }

    /// <summary>
    /// Closes the previous play and resets per-play state. Double and triple plays are credited to
    /// each fielder who handled the ball, and the multiple-out line is narrated before the play
    /// stats cache is reset, because both read PlayOutCount from it. The handler list and the
    /// runners-scored list are then cleared, a new-play marker is sent, and morale is adjusted for
    /// any mini-game played.
    /// </summary>
    public void StartNewPlay()
    {
        // when a play starts over, all of the field
        foreach( SimPlayer fielder in m_fieldersThatHandledBall )
        {
            // produce play experience algorithms
            if( this.PlayOutCount == 2 )
            {
                fielder.IPlayer.IncrementStat( PlayerStatType.DoublePlays, 1 );
            }
            else if( this.PlayOutCount == 3 )
            {
                fielder.IPlayer.IncrementStat( PlayerStatType.TriplePlays, 1 );
            }
        }

        if( this.PlayOutCount > 1 )
        {
            this.PlayByPlayMultipleOuts();
        }

		ScreenBlackboard.PlayStatsCache.Reset();

        m_fieldersThatHandledBall.Clear();

        m_baseManager.RunnersScored.Clear();

        this.PlayByPlayNewPlay();

        this.CalculateTeamMoraleMultiplier();
    }

    /// <summary>
    /// Adds the change in win probability to the morale of whichever side played a mini-game;
    /// offense is checked first. The batting side gains new minus old and the fielding side gains
    /// old minus new, so each gains when the play went its way; old 0.40 and new 0.55 give the
    /// batting team +0.15. The old value is the result of the previous CalculateWinPercentage call
    /// since the last reset, or 0 if there was none. Both values and both flags are cleared
    /// afterwards.
    /// </summary>
    private void CalculateTeamMoraleMultiplier()
    {
        if( m_bDidPlayOffenseMiniGameLastPlay )
        {
            this.CalculateWinPercentage();

            float beforemorale = m_battingTeam.Morale;

            m_battingTeam.Morale += ( m_winPercentage - m_oldWinPercentage );
        }
        else if( m_bDidPlayDefenseMiniGameLastPlay )
        {
            this.CalculateWinPercentage();

            float beforemorale = m_fieldingTeam.Morale;

            m_fieldingTeam.Morale += ( m_oldWinPercentage - m_winPercentage );
        }

        m_oldWinPercentage = 0f;
        m_winPercentage = 0f;
        m_bDidPlayDefenseMiniGameLastPlay = m_bDidPlayOffenseMiniGameLastPlay = false;
    }

    // returns true if swap occured
    public bool SwapBattingTeamsIfNeeded() 
    {
        bool bSwapTeams = false;

        if( ( this.BattingTeam.Side == TeamSide.Home && m_scorecard[ m_currentInning ].HomeOuts >= 3 ||
              this.BattingTeam.Side == TeamSide.Away && m_scorecard[ m_currentInning ].AwayOuts >= 3 ) )
        {
            if( m_scoreboard && this.BattingTeamInningRuns == 0 )
            {
                m_scoreboard.SetInningScore( this.BattingTeam.Side, m_currentInning, this.BattingTeamInningRuns );
            }

            bSwapTeams = true;
            SwapBattingTeams();
        }

        return bSwapTeams;
    }

    /// <summary>
    /// Hands the bat to the other side, clears the scoreboard's out display, and sets the bottom
    /// flag from who now bats. The inning index advances only when both halves of the current
    /// inning have three outs, that is, after the home half. Basemen are then set up for the new
    /// fielding side, and the at-bat line is skipped when the game is already decided.
    /// </summary>
    private void SwapBattingTeams()
    {
        SimTeam battingTeam = this.BattingTeam;
        SimTeam fieldingTeam = this.FieldingTeam;

        this.BattingTeam = fieldingTeam;
        this.FieldingTeam = battingTeam;

        // restart scoreboard
        if( m_scoreboard )
        {
            m_scoreboard.SetOutCount( 0 );
        }

        // handle inning is bottom?
        if( this.BattingTeam == this.HomeTeam )
        {
            m_bIsInningBottom = true;
        }
        else
        {
            m_bIsInningBottom = false;
        }

        // advance and ask for team to bat
        if( m_scorecard[ m_currentInning ].HomeOuts >= 3 )
        {
            if( m_scorecard[ m_currentInning ].AwayOuts >= 3 )
            {
                // Example: a tie after nine innings moves the index to 9, the tenth inning. The
                // twelve prefilled entries mean nothing is added, and with the away side batting
                // and the scores level, ExtraInnings is set.
                this.AdvanceInnings();

                // advance to extra innings?
                if( this.CurrentInning + 1 >= 10 )
                {
                    // more innings possible: add it to the scorecard
                    if( m_scorecard.Count < this.CurrentInning + 1 )
                    {
                        m_scorecard.Add( new InningScore() );
                    }

                    // tie so far?
                    if( !this.IsInningBottom &&
                        this.HomeScore == this.AwayScore )
                    {
                        m_bExtraInnings = true;
                    }
                }
                else
                {
                    m_bExtraInnings = false;
                }
            }
        }

        // create basemen
        m_baseManager.SetupBasemen( this.FieldingTeam );

        // play-by-play gen
        if( m_playByPlay &&
            !( ( this.CurrentInning + 1 >= 9 || m_bExtraInnings ) && this.IsInningBottom && this.HomeScore > this.AwayScore ) &&
            !( ( this.CurrentInning + 1 >= 10 || m_bExtraInnings ) && !this.IsInningBottom && this.HomeScore != this.AwayScore ) )
        {
            string ending = UnityEngine.Random.Range( 0, 2 ) > 0 ? 
                " are now at bat for the {0}{1} inning." : " take the plate for the {0}{1} inning.";

            string formatText = this.BattingTeam.Name +
                string.Format( ending, ( this.CurrentInning + 1 ), Utilities.GetNumberSuffix( this.CurrentInning + 1 ) );

            PlayByPlayDataTeamAtBat data = new PlayByPlayDataTeamAtBat( formatText, this.BattingTeam, m_currentInning );
            this.UpdatePlayByPlayView<object>( data );
        }
    }

    /// <summary>
    /// Shows the 1-based inning, with Top while the away side bats and Bottom while the home side
    /// bats.
    /// </summary>
    public void UpdateScoreboardInning()
    {
        if( m_scoreboard )
        {
            if( this.BattingTeam.Side == TeamSide.Home )
            {
                m_scoreboard.SetInning( InningState.Bottom, this.CurrentInning + 1 );
            }
            else
            {
                m_scoreboard.SetInning( InningState.Top, this.CurrentInning + 1 );
            }
        }
    }

	/// <summary>
	/// Moves to the next inning index and clears the batter-faced flag. The inning-finished
	/// callback fires only when the human player's team is one of the two sides.
	/// </summary>
	private void AdvanceInnings() 
	{
		if (this.HomeTeam.ITeam == CYVERAGameState.Instance.HumanPlayer.Team ||
			this.AwayTeam.ITeam == CYVERAGameState.Instance.HumanPlayer.Team)
		{
			CYVERAGameState.Instance.OnTimePeriodFinished(TimePeriod.Inning);
		}
		
		m_batterFacedThisInning = false;
		this.m_currentInning++;
	}

    /// <summary>
    /// Moves possession: the fielding side's current fielder, if any, loses the ball and the given
    /// player gains it. With bTrackForAssist set, the player is also appended to the handler list
    /// used for assists and for double and triple plays.
    /// </summary>
    public void UpdateBallHolder( SimPlayer player, bool bTrackForAssist )
    {
        SimPlayer oldFielder = this.FieldingTeam.CurrentFielder;

        if( oldFielder != null )
        {
            oldFielder.HasBall = false;
        }

        player.HasBall = true;

        // track this field player
        if( bTrackForAssist )
        {
            m_fieldersThatHandledBall.Add( player );
        }
    }

    /// <summary>
    /// Estimates the batting side's chance to win from inning, outs, run margin and occupied bases,
    /// storing the previous estimate first. With three outs the half inning is over, so the lookup
    /// is made for the start of the next half: no outs, empty bases, the other side batting with
    /// the margin negated, and the inning raised when that side is away. The result is then
    /// inverted back to the original batting side.
    /// </summary>
    public void CalculateWinPercentage()
    {
        int inning = this.m_currentInning + 1;
        int outs = this.BattingTeamOuts;
        int scoring = this.BattingTeamTotalRuns - this.FieldingTeamTotalRuns;
        bool[] runners = new bool[]{ 
            this.GetPlayerOnBase( 1 ) != null,
            this.GetPlayerOnBase( 2 ) != null,
            this.GetPlayerOnBase( 3 ) != null, };
        
        bool bIsHome = ( this.BattingTeam.ITeam == this.HomeTeam.ITeam );

        bool bIsOuts = false;
        if( outs >= 3 )
        {
            bIsOuts = true;
            outs = 0;
            bIsHome = !bIsHome;
            scoring *= -1;
            runners[ 0 ] = false;
            runners[ 1 ] = false;
            runners[ 2 ] = false;

            if( !bIsHome )
            {
                ++inning;
            }
        }

        m_oldWinPercentage = m_winPercentage;

        // Decided states skip the table. With the home side batting from the ninth on while ahead,
        // the result is 1.0; for example, bottom of the 9th, one out, up by one. After a flip to
        // the away side past the ninth, the sign of the margin alone picks 1.0 or 0.0.
        bool specialWin = false;
        if( scoring != 0 )
        {
            // First check if end of game (winner or loser)
            if( bIsHome &&
                inning >= 9 &&
                scoring > 0 )
            {
                specialWin = true;
            }
            if( !bIsHome &&
                inning > 9 && 
                bIsOuts )
            {
                specialWin = true;
            }
        }


        if( specialWin )
        {
            if( scoring > 0 )
            {
                m_winPercentage = 1.0f;
            }
            else
            {
                m_winPercentage = 0.0f;
            }
        }
        else
        {
            // Example: the third out in the top of the 9th with the away side up 3 to 2 looks up
            // home batting, 0 outs, inning 9, empty bases and margin -1; the away side's chance is
            // 1 minus that result.
            m_winPercentage = DataManager.Instance.TeamMoraleStore.GetWinningPercentageByGameSituation(
                bIsHome, outs, inning, runners, scoring );
        }


        // if winning invert
        if( bIsOuts )
        {
            m_winPercentage = 1.0f - m_winPercentage;
        }

		// A final value of exactly 0 is raised to 0.01 and logged as an error.
		if (m_winPercentage == 0)
		{
			m_winPercentage = 0.01f;
			Debug.LogError("GetWinningPercentageByGameSituation returning 0");
		}
    }
}
