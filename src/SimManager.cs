/*
 * Drives the day-by-day simulation of a baseball season and its playoffs from a singleton
 * MonoBehaviour whose instance is set in Awake. PrepareTodaysGames reads the current date's games
 * from the data stores. Depending on the flags, it either queues the non-user games as
 * QuickSimulation objects and keeps only the user's game, or keeps every game for animated play.
 * QuickSimComputerGames resolves the queued games at once. SimTodaysBallGames and Update then
 * build MatchSimulation objects from the MatchSimulator prefab one per frame and keep them on the
 * m_sims stack. The SimToDate coroutine repeats this cycle over several days, pausing or
 * cancelling on the end-of-day, end-of-month and per-day checks, and GetDateForNextUserGame picks
 * its target date, stepping through the playoff stores once the regular schedule has no Scheduled
 * games.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ObjectPersistence;

/// <summary>
/// SimManager is a singleton in charge of Simming matches for the Baseball
/// Businessman application.
/// </summary>
public class SimManager : MonoBehaviour
{
    #region member functions:
    public bool m_disableMultiSim;

    public bool m_disableMatchSim;

    public bool m_simEntireSeason;

    /// <summary>
    /// When true, Update never starts simulations, PrepareTodaysGames only logs an error and leaves
    /// today's list untouched, and SimTodaysBallGames builds a MatchSimulation for the user's game
    /// alone.
    /// </summary>
    public bool m_onlyPlayUserGames;

    /// <summary>
    /// Chooses the PrepareTodaysGames branch that queues every unfinished non-user game for
    /// QuickSimulation and keeps only the user's game in m_todaysBallGames; when false, all of the
    /// day's games are kept for animated MatchSimulation.
    /// </summary>
    public bool m_quickSimComputerGames;

    public bool m_disableUserBenching;

    /// <summary>
    /// When true, SimToDate quick-sims the first entry of today's games instead of running
    /// SimulateUserGame; with the quick-sim branch of PrepareTodaysGames that entry can only be the
    /// user's game.
    /// </summary>
    public bool m_quickSimUserGamesInCalendar;

    public bool m_forceWinUserQuickSims;

    /// <summary>
    /// Inactive outside SimToDate; Simming while days advance; Paused after PauseSimToDate until
    /// the popup answer; Cancelled makes the SimToDate loop stop after finishing the current day.
    /// </summary>
    public enum eSimToDateState
    {
        Inactive = 0,
        Simming,
        Paused,
        Cancelled
    }

    /// <summary>
    /// Members are cast to int and used as indices into m_simToDateWarnedForReason, so that array
    /// always has one slot per member. Equipment, DemotionUpcoming, PromotionUpcoming and Benched
    /// are pause reasons with popup text; Demotion, Promotion and PromotionItemExpired come from
    /// the tier checks that cancel.
    /// </summary>
    public enum eSimToDateCancelReason
    {
        None = 0,
        ButtonPress,
        Equipment,
        Demotion,
        Promotion,
        PromotionUpcoming,
        DemotionUpcoming,
        Benched,
        PromotionItemExpired
    }

    /// <summary>
    /// Stack of all matches being simmed for the current day. Only one match can be simmed in a frame
    /// allowing the others to animate simultaneously.
    /// </summary>
    private Stack<MatchSimulation> m_sims = new Stack<MatchSimulation>();

    /// <summary>
    /// The MatchSimulation for the human player's team today. It is also held in m_sims, and
    /// SimulateUserGame destroys its game object and nulls it once the match completes.
    /// </summary>
    private MatchSimulation m_userSim;

    // used to disable the sim until the current match animation is complete
    private bool m_simGames = false;

    /// <summary>
    /// Recomputed by PrepareTodaysGames as "no Scheduled games remain"; SimToEndOfSeason loops
    /// until it becomes true.
    /// </summary>
    private bool m_bEndOfSeason = false;

    /// <summary>
    /// Set by PrepareTodaysGames once the schedule runs out; ResetUserGameForToday uses it to pick
    /// the playoff store instead of the season store.
    /// </summary>
    private bool m_bIsPlayoffs = false;

    private bool m_bEndOfPlayoffs = false;

    // used to cancel sim to date
    private eSimToDateState m_simToDateState = eSimToDateState.Inactive;

    /// <summary>
    /// Team tier captured when SimToDate starts; the end-of-day handler cancels the run as soon as
    /// the tier differs from it.
    /// </summary>
    private Tier m_simStartTier = Tier.A_Advanced;

    /// <summary>
    /// Reason for the latest pause or cancel. It selects the popup text and decides whether the
    /// remaining games of a cancelled day are still simmed; Promotion and Demotion skip them.
    /// </summary>
    private eSimToDateCancelReason m_simToDateCancelReason = eSimToDateCancelReason.None;

    /// <summary>
    /// One flag per cancel reason, reset at the start of each SimToDate. Only Equipment,
    /// PromotionUpcoming and DemotionUpcoming are ever marked, so those warn once per run while
    /// Benched can pause again on later days.
    /// </summary>
    private bool[] m_simToDateWarnedForReason = new bool[ System.Enum.GetNames( typeof( eSimToDateCancelReason ) ).Length ];

    /// <summary>
    /// User ball games played through SimulateUserGame during the current SimToDate run; cleared
    /// when a run starts and counted by UserGamesSimmed.
    /// </summary>
    private List<IBallGame> m_simToDateGames = new List<IBallGame>();

    //this is used to cache the state of list of games that gets updated every time we come to Calendar screen
    private List<IBallGame> m_todaysBallGames = new List<IBallGame>();

    /// <summary>
    /// Built from Application.persistentDataPath in Awake, only while still null; CreateNewSeason
    /// deletes the file and initializePlayoffs recreates it.
    /// </summary>
    private static string PlayoffFilePath;

    private static string AAAPlayoffFilePath;

    /// <summary>
    /// Compared against Promoter's selected-tier percentage in PerformSimToDateChecks; a value
    /// strictly above this can pause the run with PromotionUpcoming.
    /// </summary>
    private readonly float PromotionThreshold = 0.9f;

    /// <summary>
    /// A percentage strictly below this can pause the run with DemotionUpcoming unless a
    /// PreventDemotionEffect covers the current tier.
    /// </summary>
    private readonly float DemotionThreshold = 0.1f;

    /// <summary>
    /// Queue of QuickSimulation objects; QuickSimComputerGames runs and empties it, and creates an
    /// empty list when it is still null.
    /// </summary>
    private List<QuickSimulation> m_quickSims;

    /// <summary>
    /// Indexed by the game state's MatchEffortIndex, which must be 0 to 2; index 2 yields an effort
    /// of 3.
    /// </summary>
    private int[] m_simEffort = { 1, 2, 3 };

    [SerializeField]
    private float[] m_simSpeedDelayTimings = { 1.0f, 0.75f, 0.23f };

    [SerializeField]
    private bool m_DisableSimSpeedThreeDelayInEditor = true;

    public bool OnlyPlayUserGames
    {
        get { return m_onlyPlayUserGames; }
        set { m_onlyPlayUserGames = value; }
    }

    public DataManager DataManager
    {
        get { return global::DataManager.Instance; }
    }

    public Stack<MatchSimulation> Sims
    {
        get { return m_sims; }
    }

    /// <summary>
    /// Setting null while a user sim exists destroys that sim's game object and empties the whole
    /// stack, AI sims included. A non-null value is pushed only if not already on the stack, so
    /// assigning the same sim twice leaves it there once.
    /// </summary>
    public MatchSimulation UserSim
    {
        get { return m_userSim; }
        set
        {
            if ( value == null && m_userSim != null )
            {
                Destroy( m_userSim.gameObject );
                m_sims.Clear();
            }

            m_userSim = value;
            if ( m_userSim != null && !m_sims.Contains( m_userSim ) )
            {
                m_sims.Push( m_userSim );
            }
        }
    }

    public bool IsAiSimComplete
    {
        get { return AiSimComplete(); }
    }

    /// <summary>
    /// True when every non-user sim is complete and, if a user sim exists, that one too; with an
    /// empty stack and no user sim it is true.
    /// </summary>
    public bool IsTodaysSimComplete
    {
        get
        {
            bool bSimComplete = AiSimComplete();

            if ( m_userSim != null )
            {
                bSimComplete = bSimComplete && m_userSim.IsComplete();
            }

            return bSimComplete;
        }
    }

    public bool SimEntireSeason
    {
        get { return m_simEntireSeason; }
        set { m_simEntireSeason = value; }
    }

    public bool DisableUserBenching
    {
        get { return m_disableUserBenching; }
    }

    public List<IBallGame> TodaysBallGames
    {
        get { return m_todaysBallGames; }
    }

    public bool EndOfSeason
    {
        get { return m_bEndOfSeason; }
        set { m_bEndOfSeason = value; }
    }

    public bool IsPlayoffs
    {
        get { return m_bIsPlayoffs; }
        set { m_bIsPlayoffs = value; }
    }

    public bool EndOfPlayoffs
    {
        get { return m_bEndOfPlayoffs; }
        set { m_bEndOfPlayoffs = value; }
    }

    public int UserGamesSimmed
    {
        get { return m_simToDateGames.Count; }
    }

    public eSimToDateState SimToDateState
    {
        get { return m_simToDateState; }
    }

    public Tier SimStartTier
    {
        get { return m_simStartTier; }
    }

    public eSimToDateCancelReason SimToDateCancelReason
    {
        get { return m_simToDateCancelReason; }
    }

    public List<IBallGame> SimToDateGames
    {
        get { return m_simToDateGames; }
    }

    public int UserSimEffort
    {
        // Throws IndexOutOfRangeException if MatchEffortIndex is outside the three entries of
        // m_simEffort.
        get { return m_simEffort[CYVERAGameState.Instance.MatchEffortIndex]; }
    }

    public float UserSimDelay
    {
        // Throws IndexOutOfRangeException if MatchSpeedIndex is outside the length of
        // m_simSpeedDelayTimings.
        get { return m_simSpeedDelayTimings[CYVERAGameState.Instance.MatchSpeedIndex]; }
    }

    /// <summary>
    /// Simulates all days until it reaches the end of the season. This is mostly used for testing purposes and should not
    /// be used in production code.
    /// </summary>
    public void SimToEndOfSeason()
    {
        // Each AdvanceSeason(true) finishes today's games with coin-flip results and moves one
        // date forward. The PrepareTodaysGames call inside it refreshes m_bEndOfSeason, which ends
        // the loop.
        while ( !m_bEndOfSeason )
        {
            AdvanceSeason( true );
        }
    }

    /// <summary>
    /// Only records the state and reason. SimToDate notices it at its next check, so the end-of-day
    /// and end-of-month handlers can call this in the middle of a day.
    /// </summary>
    public void CancelSimToDate( eSimToDateCancelReason reason )
    {
        m_simToDateState = eSimToDateState.Cancelled;
        m_simToDateCancelReason = reason;
    }

    /// <summary>
    /// Returns true when it paused, and false when this reason was already marked as warned in this
    /// run. For example, the first Equipment pause returns true and marks the flag, so a later
    /// Equipment check returns false and no popup appears.
    /// </summary>
    public bool PauseSimToDate( eSimToDateCancelReason reason )
    {
        if ( !m_simToDateWarnedForReason[ (int)reason ] )
        {
            if ( reason == eSimToDateCancelReason.DemotionUpcoming ||
                 reason == eSimToDateCancelReason.PromotionUpcoming ||
                 reason == eSimToDateCancelReason.Equipment )
            {
                // only display this warning once
                m_simToDateWarnedForReason[ (int)reason ] = true;
            }

            m_simToDateState = eSimToDateState.Paused;
            m_simToDateCancelReason = reason;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Coroutine that plays days until the current date reaches date. It first finishes any pending
    /// user sim, then loops: it advances the date when the previous pass asked for it, runs the
    /// pause and cancel checks, then quick-sims and sets up the day's games. Days before the target
    /// (or days being skipped) also play the user's game; the target day itself only prepares and
    /// queues its games. The calendar target, when given, is refreshed before and after each day.
    /// </summary>
    public IEnumerator SimToDate( BallGameDate date, Calendar updateTarget = null )
    {
        m_simStartTier = CYVERAGameState.Instance.HumanPlayer.Team.TeamTier;
        m_simToDateState = eSimToDateState.Simming;
        m_simToDateCancelReason = eSimToDateCancelReason.None;

        m_simToDateGames.Clear();

        // The handlers stay subscribed for the whole run and are removed at the end, just before
        // the state returns to Inactive.
        CYVERAGameState.Instance.OnEndOfDayEvent += new EndOfPeriodHandler( SimToDateEndOfDayChecks );
        CYVERAGameState.Instance.OnEndOfMonthEvent += new EndOfPeriodHandler( SimToDateEndOfMonthChecks );

        // Clears the once-only warning flags so every new run may warn again.
        for ( int i = 0; i < m_simToDateWarnedForReason.Length; ++i ) m_simToDateWarnedForReason[ i ] = false;

        // InteractiveSim stays false during the run except around each AdvanceGameDate call, and
        // is restored to true at the end.
        CYVERAGameState.Instance.HumanPlayer.InteractiveSim = false;
        if ( updateTarget != null )
        {
            yield return StartCoroutine( updateTarget.SimUpdate( CYVERAGameState.Instance.CurrentDate ) );
        }

        bool shouldAdvanceDay = false;

        // Captured before SimulateUserGame because that method nulls m_userSim; the local
        // reference still lets the status check see whether today's user game finished.
        MatchSimulation userSim = UserSim;
        yield return StartCoroutine( SimulateUserGame() );

        // sim today's game
        if ( userSim != null && userSim.BallGame.Status == BallGameStatus.Finished )
        {
            shouldAdvanceDay = true;
        }

        if ( updateTarget != null )
        {
            yield return StartCoroutine( updateTarget.SimDateComplete( CYVERAGameState.Instance.CurrentDate ) );
        }

        // A positive skip count means today's user game is being skipped, so the first loop pass
        // must advance the date anyway.
        bool skipTodaysUserGame = ( CYVERAGameState.Instance.GamesLeftToSkip > 0 );

        if ( skipTodaysUserGame )
        {
            shouldAdvanceDay = true;
        }

        do
        {
            // shouldAdvanceDay is set at the end of the previous pass, so the first pass advances
            // only if today's user game finished or is being skipped.
            if ( shouldAdvanceDay )
            {
                CYVERAGameState.Instance.HumanPlayer.InteractiveSim = true;
                shouldAdvanceDay = false;
                CYVERAGameState.Instance.AdvanceGameDate();
                CYVERAGameState.Instance.HumanPlayer.InteractiveSim = false;
            }

            if ( updateTarget != null )
            {
                yield return StartCoroutine( updateTarget.SimUpdate( CYVERAGameState.Instance.CurrentDate ) );
            }

            skipTodaysUserGame = ( CYVERAGameState.Instance.GamesLeftToSkip > 0 );

            // Takes the full path for days before the target, or for any day while games are being
            // skipped; the else branch handles the target day itself.
            if ( date.GreaterThan( CYVERAGameState.Instance.CurrentDate ) || skipTodaysUserGame )
            {
                PerformSimToDateChecks();
                // PerformSimToDateChecks may have set Paused; the popup then changes the state to
                // Cancelled or Simming before the checks below.
                if ( m_simToDateState == eSimToDateState.Paused )
                {
                    yield return StartCoroutine( ShowSimToDatePausedPopup() );

                    // wait for the sim to be resumed - this is done here because
                    // we can't wait for a non-monobehaviour coroutine
                    yield return null;
                }

                // While games are being skipped, a cancel does not end the run here; the day is
                // played in full instead.
                if ( m_simToDateState == eSimToDateState.Cancelled && !skipTodaysUserGame )
                {
                    // when canceling from UI (Sim 1D/1W/etc), don't simulate other games, just exit the loop
                    if ( m_simToDateCancelReason != eSimToDateCancelReason.Demotion &&
                         m_simToDateCancelReason != eSimToDateCancelReason.Promotion )
                    {
                        PrepareTodaysGames();

                        QuickSimComputerGames();
                        SimTodaysBallGames();
                    }

                    // stop the sim
                    break;
                }
                else if ( !skipTodaysUserGame )
                {
                    // so that the state becomes Simming for rest of the games
                    m_simToDateCancelReason = eSimToDateCancelReason.None;
                }

                // Normal day: build today's lists, resolve the computer games, create the first
                // MatchSimulation, then play the user's match with animation.
                PrepareTodaysGames();

                // In the quick-sim branch of PrepareTodaysGames, m_todaysBallGames holds only the
                // user's unfinished game, so index 0 is that game.
                if ( m_quickSimUserGamesInCalendar && m_todaysBallGames.Count > 0 )
                {
                    m_quickSims.Add( new QuickSimulation( m_todaysBallGames[ 0 ] ) );
                }
                QuickSimComputerGames();

                SimTodaysBallGames();

                if ( !m_quickSimUserGamesInCalendar )
                {
                    yield return StartCoroutine( SimulateUserGame() );
                }

                // Requests a date advance at the top of the next pass; the loop condition is
                // checked against the not-yet-advanced date.
                shouldAdvanceDay = true;
            }
            else
            {
                // Target day: its games are prepared and set up, but SimulateUserGame is not
                // called, so the user's match on that date is left to play.
                if ( m_simToDateState == eSimToDateState.Cancelled )
                {
                    // quickly finish processing the current date, this probably
                    // wouldn't be processed otherwise since we're exiting here
                    if ( m_simToDateCancelReason != eSimToDateCancelReason.Demotion &&
                         m_simToDateCancelReason != eSimToDateCancelReason.Promotion )
                    {
                        PrepareTodaysGames();

                        QuickSimComputerGames();
                        SimTodaysBallGames();
                    }
                }
                else
                {
                    PrepareTodaysGames();

                    QuickSimComputerGames();
                    SimTodaysBallGames();
                }
            }

            // The break on a cancelled day jumps past this call, so SimDateComplete is not sent
            // for that day.
            if ( updateTarget != null )
            {
                yield return StartCoroutine( updateTarget.SimDateComplete( CYVERAGameState.Instance.CurrentDate ) );
            }
        } while ( date.GreaterThan( CYVERAGameState.Instance.CurrentDate ) );

        // Removing a freshly created delegate works because C# delegate equality compares target
        // and method, so this matches the instance added at the start.
        CYVERAGameState.Instance.OnEndOfDayEvent -= new EndOfPeriodHandler( SimToDateEndOfDayChecks );
        CYVERAGameState.Instance.OnEndOfMonthEvent -= new EndOfPeriodHandler( SimToDateEndOfMonthChecks );

        m_simToDateState = eSimToDateState.Inactive;
        CYVERAGameState.Instance.HumanPlayer.InteractiveSim = true;

        // Persists every store once the run ends, whether it ended by reaching the date or by
        // cancellation.
        SaveState();
    }

    /// <summary>
    /// Runs on each end-of-day event during SimToDate. It clears any confirmed promotion flag and
    /// cancels with PromotionItemExpired when the team tier no longer equals the tier captured at
    /// the start.
    /// </summary>
    private void SimToDateEndOfDayChecks()
    {
        if ( CYVERAGameState.Instance.HasConfirmedPromotion )
        {
            CYVERAGameState.Instance.HasConfirmedPromotion = false;
        }

        if ( CYVERAGameState.Instance.HumanPlayer.Team.TeamTier != m_simStartTier )
        {
            CancelSimToDate( eSimToDateCancelReason.PromotionItemExpired );
        }
    }

    /// <summary>
    /// Runs on each end-of-month event during SimToDate. It cancels when the Promoter would place
    /// the player in a different tier; a greater Tier value is treated as a promotion, a smaller
    /// one as a demotion.
    /// </summary>
    private void SimToDateEndOfMonthChecks()
    {
        Tier startTier = CYVERAGameState.Instance.HumanPlayer.Team.TeamTier;
        Tier newTier = DataManager.Instance.Promoter.SelectTier( CYVERAGameState.Instance.HumanPlayer );
        if ( startTier != newTier )
        {
            eSimToDateCancelReason reason = eSimToDateCancelReason.Demotion;

            if ( startTier < newTier )
            {
                reason = eSimToDateCancelReason.Promotion;
            }

            CancelSimToDate( reason );
        }
    }

    /// <summary>
    /// Finds the first game on that date involving the user's team. It returns true only when such
    /// a game exists and is not Finished.
    /// </summary>
    private bool IsUserGameOnDate( BallGameDate date )
    {
        IBallGame userGame = DataManager.BallGameDataStore.GetBallGamesByDate( date ).Find(
            delegate( IBallGame game )
            {
                return IsUserGame( game );
            }
        );

        if ( userGame != null && userGame.Status != BallGameStatus.Finished )
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Runs only while Simming and not skipping games. The pause checks run in order (benched,
    /// promotion or demotion risk, equipment), and each later pause check runs only if no earlier
    /// one paused. The tier-change cancel runs regardless of the pause checks.
    /// </summary>
    private void PerformSimToDateChecks()
    {
        if ( m_simToDateState != eSimToDateState.Simming ||
             ( m_simToDateState == eSimToDateState.Simming && CYVERAGameState.Instance.GamesLeftToSkip > 0 ) )
        {
            return;
        }

        bool isUserGameOnDate = IsUserGameOnDate( CYVERAGameState.Instance.CurrentDate );
        bool pauseSim = false;
        int daysLeftInMonth = CYVERAGameState.Instance.CurrentDate.DaysLeftInMonth();
        Tier simTier = CYVERAGameState.Instance.HumanPlayer.Team.TeamTier;
        Tier futureTier = DataManager.Instance.Promoter.SelectTier( CYVERAGameState.Instance.HumanPlayer );

        // All pause checks apply only on days with an unfinished user game; on other days the
        // method only reads state.
        if ( !pauseSim && isUserGameOnDate )
        {
            if ( CYVERAGameState.Instance.WillPlayerBeBenched() )
            {
                pauseSim = PauseSimToDate( eSimToDateCancelReason.Benched );
            }
        }

        if ( !pauseSim && isUserGameOnDate )
        {
            // Promotion is flagged above 0.9 except at CYVERA, the top tier; demotion below 0.1 at
            // any tier.
            float playerPercentage = Promoter.Instance.GetSelectedTierPercentage( CYVERAGameState.Instance.HumanPlayer );
            if ( ( playerPercentage > PromotionThreshold && CYVERAGameState.Instance.HumanPlayer.Team.TeamTier != Tier.CYVERA ))
            {
                // it's a user game today and the promotion needs confirmation,
                // so show what's happening if we haven't yet
                pauseSim = PauseSimToDate( eSimToDateCancelReason.PromotionUpcoming );
            }
            else if ( playerPercentage < DemotionThreshold )
            {
                // check for prevent demotion before pausing
                bool bDemotionEffectsRemove = true;
                // Any PreventDemotionEffect whose minimumTier is at or above the current tier
                // suppresses the DemotionUpcoming pause; effects of other types are skipped.
                foreach ( var effect in CYVERAGameState.Instance.ActiveEffects )
                {
                    var demotionEffect = effect as PreventDemotionEffect;
                    if ( demotionEffect == null ) continue;
                    if ( demotionEffect.minimumTier >= CYVERAGameState.Instance.HumanPlayer.Team.TeamTier )
                    {
                        // we're at or below the minimum tier, so we're safe to break the loop
                        bDemotionEffectsRemove = false;
                        break;
                    }
                }
                if(bDemotionEffectsRemove)
                    pauseSim = PauseSimToDate( eSimToDateCancelReason.DemotionUpcoming );
            }
        }

        // Cancels even if a pause was just set, which replaces Paused with Cancelled so the paused
        // popup is not shown for this day.
        if ( isUserGameOnDate && simTier != futureTier )
        {
            eSimToDateCancelReason reason = eSimToDateCancelReason.Demotion;

            if ( simTier < futureTier )
            {
                reason = eSimToDateCancelReason.Promotion;
            }

            CancelSimToDate( reason );
        }

        if ( !pauseSim && isUserGameOnDate )
        {
            // Starts at 1.0 so that with no equipment nothing pauses. For example, items at 0.6
            // and 0.2 leave 0.2, which is below 0.25 and pauses with Equipment.
            float lowestDurability = 1.0f;
            foreach ( Equipment item in CYVERAGameState.Instance.HumanPlayer.EquipmentList )
            {
                float durabilityPercent = item.Durability.CurrentPercentageLeft;
                if ( durabilityPercent < lowestDurability ) lowestDurability = durabilityPercent;
            }

            if ( lowestDurability < 0.25 )
            {
                pauseSim = PauseSimToDate( eSimToDateCancelReason.Equipment );
            }
        }
    }

    /// <summary>
    /// Shows a Yes/No modal for the current pause reason; reasons without a case get an empty
    /// message. The callback closes the popup and sets the state that SimToDate reads next.
    /// </summary>
    private IEnumerator ShowSimToDatePausedPopup()
    {
        string pausedReasonStr = string.Empty;
        switch ( m_simToDateCancelReason )
        {
            case eSimToDateCancelReason.Equipment:
                pausedReasonStr = "You have equipment that will soon run out of durability. Would you like to stop the simulation?";
                break;
            case eSimToDateCancelReason.DemotionUpcoming:
                pausedReasonStr = "You are likely to be demoted in the coming days. Would you like to stop the simulation?";
                break;
            case eSimToDateCancelReason.PromotionUpcoming:
                pausedReasonStr = "You are likely to be promoted in the coming days. Would you like to stop the simulation?";
                break;
            case eSimToDateCancelReason.Benched:
                pausedReasonStr = "You have been benched due to low energy. Would you like to stop the simulation?";
                break;
            default:
                break;
        }

        ModalPopup popup = PopupFactory.CreateModalPopup( pausedReasonStr, "PAUSED", new Vector2( 180, 200 ), PopupButtons.YesNo, UIWidget.Pivot.Center );
        yield return StartCoroutine(
            popup.GetResult( delegate( PopupResult result )
            {
                popup.Close();

                // yes resume, no cancel
                if ( result == PopupResult.Yes )
                {
                    m_simToDateState = eSimToDateState.Cancelled;
                }
                else
                {
                    m_simToDateState = eSimToDateState.Simming;
                }

            }
        ) );
    }

    /// <summary>
    /// Sim the user game with animation and return when it's finished.
    /// </summary>
    private IEnumerator SimulateUserGame()
    {
        // Does nothing unless a user sim exists and its game is still Scheduled, so calling it
        // twice in a row is harmless.
        if ( m_userSim == null || m_userSim.BallGame.Status != BallGameStatus.Scheduled )
        {
            yield break;
        }

        m_userSim.InteractiveSim = false;
        CYVERAGameState.Instance.WasPlayerBenched = false;
        // Sets up whichever side is the user's team. The skip count is read before SetupUserTeam,
        // and a positive count forces the bench flag back to false.
        if ( IsUserTeam( m_userSim.Match.HomeTeam.ITeam ) )
        {
            int savedGamesToSkip = CYVERAGameState.Instance.GamesLeftToSkip;
            m_userSim.Match.HomeTeam.SetupUserTeam();
            CYVERAGameState.Instance.WasPlayerBenched = m_userSim.Match.HomeTeam.IsUserBenched;
            if ( savedGamesToSkip > 0 )
            {
                CYVERAGameState.Instance.WasPlayerBenched = false;
            }
        }
        else
        {
            int savedGamesToSkip = CYVERAGameState.Instance.GamesLeftToSkip;
            m_userSim.Match.AwayTeam.SetupUserTeam();
            CYVERAGameState.Instance.WasPlayerBenched = m_userSim.Match.AwayTeam.IsUserBenched;
            if ( savedGamesToSkip > 0 )
            {
                CYVERAGameState.Instance.WasPlayerBenched = false;
            }
        }

        // wait for the sim to get loaded
        yield return null;

        m_userSim.StartSimulation();

        // wait for the match to simmulate
        while ( !m_userSim.IsComplete() )
        {
            yield return null;
        }

        m_simToDateGames.Add( m_userSim.BallGame );
        UpdateCareerFromSim( m_userSim );

        // A benched player regains energy according to the team tier: the tier's percentage times
        // MaxEnergy, rounded up. For example, a percentage of 0.333 with a maximum of 100 gives
        // 33.3, which rounds up to 34; an unlisted tier adds 0.
        if ( CYVERAGameState.Instance.WasPlayerBenched )
        {
            float benchedEnergy = 0.0F;
            Tier tier = CYVERAGameState.Instance.HumanPlayer.Team.TeamTier;
            switch ( tier )
            {
                case Tier.A_Advanced:
                    {
                        benchedEnergy = Constants.BenchedEnergyPercentage_A;
                    }
                    break;
                case Tier.AA:
                    {
                        benchedEnergy = Constants.BenchedEnergyPercentage_AA;
                    }
                    break;
                case Tier.AAA:
                    {
                        benchedEnergy = Constants.BenchedEnergyPercentage_AAA;
                    }
                    break;
                case Tier.CYVERA:
                    {
                        benchedEnergy = Constants.BenchedEnergyPercentage_CYVERA;
                    }
                    break;
                default:
                    break;
            }

            CYVERAGameState.Instance.HumanPlayer.IncreaseEnergy( Mathf.CeilToInt( benchedEnergy * Constants.MaxEnergy ) );
        }

        // The finished user sim is destroyed and the stack emptied, so the next day starts with no
        // sims.
        Destroy( m_userSim.gameObject );
        m_userSim = null;
        m_sims.Clear();
    }

    /// <summary>
    /// Clear the current progress of the simulation of the season
    /// </summary>
    public void Clear()
    {
        m_simEntireSeason = false;
        m_bEndOfSeason = false;
        m_bEndOfPlayoffs = false;
        m_bIsPlayoffs = false;
        CYVERAGameState.Instance.IsReadyToStartNewSeason = false;

        Rewards.sWorldSeriesWinnerShown = false;
        Rewards.sAAAWinnerShown = false;
        Rewards.sLowerTierWinnerShown = false;
    }

    /// <summary>
    /// Generates a fresh season, resets the flags, drops any user sim, then deletes each playoff
    /// file and resets its store. Because initializePlayoffs builds a store only when its file is
    /// missing, the deletion makes the next playoffs start from new stores.
    /// </summary>
    public void CreateNewSeason()
    {
        DataManager.Instance.GenerateSeason( true );
        m_simEntireSeason = false;
        m_bEndOfSeason = false;
        m_bEndOfPlayoffs = false;
        m_bIsPlayoffs = false;
        CYVERAGameState.Instance.IsReadyToStartNewSeason = false;

        if ( m_userSim != null )
        {
            Destroy( m_userSim.gameObject );
            m_userSim = null;
        }

        // remove world series and todays game info
        File.Delete( PlayoffFilePath );
        DataManager.Instance.PlayoffDataStore.Reset();

        // remove aaa playoffs and todays game info
        File.Delete( AAAPlayoffFilePath );
        DataManager.Instance.AAAPlayoffStore.Reset();

        // Each key in the file-path dictionary must also exist in AAPlayoffStores, otherwise the
        // indexer throws KeyNotFoundException; the same holds for the single-A pair below.
        foreach( KeyValuePair<string, string> entry in DataManager.AAPlayoffFilePaths )
        {
            File.Delete(entry.Value);
            DataManager.Instance.AAPlayoffStores[entry.Key].Reset();
        }

        foreach ( KeyValuePair<string, string> entry in DataManager.SingleAPlayoffFilePaths )
        {
            File.Delete( entry.Value );
            DataManager.Instance.SingleAPlayoffStores[ entry.Key ].Reset();
        }

        // Also, reset playerStats
        CYVERAGameState.Instance.HumanPlayer.ResetSeasonStats();

        // Reset all teams (with exception of user's club)
        // players within those teams and the standings
        Team.ResetTeamsSeasonStats( DataManager.Instance.TeamDataStore.GetTeams() );

        Rewards.sWorldSeriesWinnerShown = false;
        Rewards.sAAAWinnerShown = false;
        Rewards.sLowerTierWinnerShown = false;

        // update the gamestate - this will force the immediate save & prevent the user
        // from missing the day (and lose their stat increases)
        CYVERAGameState.Instance.SaveToFile( DataManager.Instance.gameStateXmlFile );
    }

    /// <summary>
    /// Called from GetDateForNextUserGame once every playoff store is over. It flags readiness for
    /// a new season, saves the game state, then raises the season-finished time period.
    /// </summary>
    public void PrepareForNewSeason()
    {
        CYVERAGameState.Instance.IsReadyToStartNewSeason = true;
        m_bEndOfPlayoffs = true;

        // save state HERE! WTAF??
        CYVERAGameState.Instance.SaveToFile( DataManager.Instance.gameStateXmlFile );


        // stat ticks at the end of the season
        CYVERAGameState.Instance.OnTimePeriodFinished( TimePeriod.Season );
    }

    /// <summary>
    /// Test helper that ends the current day without animation. It destroys all sims immediately,
    /// marks every game in today's list Finished (optionally with a random winner), advances the
    /// date, prepares the next day and saves.
    /// </summary>
    public void AdvanceSeason( bool bFakeResults )
    {
        foreach ( MatchSimulation sim in m_sims )
        {
            DestroyImmediate( sim.gameObject );
        }
        m_sims.Clear();

        foreach ( IBallGame ballGame in m_todaysBallGames )
        {
            if ( bFakeResults )
            {
                // Random.Range with int bounds excludes the maximum, so this yields 0 or 1 and the
                // home team wins about half the time.
                bool homeWin = Random.Range( 0, 2 ) == 0;

                if ( homeWin )
                {
                    ballGame.HomeclubTeam.IncrementStat( TeamStatType.Wins, 1 );
                    ballGame.VisitorTeam.IncrementStat( TeamStatType.Losses, 1 );
                }
                else
                {
                    ballGame.VisitorTeam.IncrementStat( TeamStatType.Wins, 1 );
                    ballGame.HomeclubTeam.IncrementStat( TeamStatType.Losses, 1 );
                }
            }

            ballGame.Status = BallGameStatus.Finished;
        }

        m_todaysBallGames.Clear();

        CYVERAGameState.Instance.AdvanceGameDate();

        PrepareTodaysGames();

        SaveState();
    }

    /// <summary>
    /// Requires m_userSim to be set. It resolves the already-created user match with a
    /// QuickSimulation and then destroys the user sim.
    /// </summary>
    public void PrepareGamesAfterTierChange()
    {
        // simulate a match that has already been created to make sure that partial changes are made to
        // relevant data.
        QuickSimulation sim = new QuickSimulation( m_userSim.BallGame );
        sim.Simulate();

        Destroy( m_userSim.gameObject );
        m_userSim = null;
    }

    ///<summary>
    ///Prepare user game and computer games separately, create game object for unfinished games, set end of season, playoff flags
    ///</summary>
    public void PrepareTodaysGames()
    {
        // Recomputed every call, so it flips to true as soon as no Scheduled games remain in the
        // season store.
        m_bEndOfSeason = IsEndOfSeason();

        if ( !m_bEndOfSeason ) //still games left in schedule
        {
            // This mode is not handled here: the error is logged and m_todaysBallGames keeps its
            // previous contents.
            if ( m_onlyPlayUserGames )
            {
                Debug.LogError( "Unsupported condition in PrepareTodaysGames" );
            }
            else if ( m_quickSimComputerGames )
            {
                // quick sim the computer games, sim user's game with animation
                BallGameDate currentDate = CYVERAGameState.Instance.CurrentDate;
                List<IBallGame> todaysGames = new List<IBallGame>();
                IBallGame todaysUserGame = null;

                // list of ball games for today
                todaysGames.AddRange( DataManager.Instance.BallGameDataStore.GetBallGamesByDate( currentDate ) );

                // find user ball game. if it exists and hasn't been simmed yet, add to queue
                todaysUserGame = todaysGames.Find(
                delegate( IBallGame game )
                {
                    return IsUserGame( game );
                }
                );

                // In this branch the list holds at most one game, the user's unfinished one.
                m_todaysBallGames.Clear();
                if ( todaysUserGame != null && todaysUserGame.Status != BallGameStatus.Finished )
                {
                    // sim user's game
                    m_todaysBallGames.Add( todaysUserGame );
                }

                // Replaces the queue, so any QuickSimulation still queued and not yet run is
                // dropped.
                m_quickSims = new List<QuickSimulation>( todaysGames.Count );

                // quick sim all non user games in m_quickSims queue
                foreach ( IBallGame todaysGame in todaysGames )
                {
                    if ( !IsUserGame( todaysGame ) && todaysGame.Status != BallGameStatus.Finished )
                    {
                        m_quickSims.Add( new QuickSimulation( todaysGame ) );
                    }
                }
            }
            else
            {
                // create all of the ball games at once
                //the cache expired so re-fetch list of ball game objects
                m_todaysBallGames = DataManager.Instance.BallGameDataStore.GetBallGamesByDate( CYVERAGameState.Instance.CurrentDate );
            }
        }
        else //out of games - must be in playoffs
        {
            // Reached whenever the schedule has no Scheduled games left; m_todaysBallGames is not
            // touched.
            m_bIsPlayoffs = true;
        }
    }

    /// <summary>
    /// Writes the ball game, player and team stores, then the game state. Only the last write takes
    /// SavingThread.FileLock, so it cannot run at the same time as other code holding that lock.
    /// </summary>
    public void SaveState()
    {
        DataManager.Instance.BallGameDataStore.SaveToFile( DataManager.Instance.gameXmlFile );
        DataManager.Instance.PlayerDataStore.SaveToFile( DataManager.Instance.playerXmlFile, DataManager.Instance.playerStatFile, true );
        DataManager.Instance.TeamDataStore.SaveToFile( DataManager.Instance.teamXmlFile );
        lock ( SavingThread.FileLock ) CYVERAGameState.Instance.SaveToFile( DataManager.Instance.gameStateXmlFile );
    }

    private bool IsEndOfSeason()
    {
        // Counts Scheduled games across the whole season store; any other status, including one in
        // progress, counts as played.
        int remainingGames = DataManager.Instance.BallGameDataStore.GetBallGamesByStatus( BallGameStatus.Scheduled ).Count;
        return 0 >= remainingGames;
    }

    private bool IsEndOfPlayoffs()
    {
        bool bEndOfPlayoffs = false;

        if ( m_bIsPlayoffs && DataManager.Instance.PlayoffDataStore.PlayoffsAreOver() )
        {
            bEndOfPlayoffs = true;
        }
        return bEndOfPlayoffs;
    }

    /// <summary>
    /// Checks whether the ball game is the user or not
    /// user here can mean the whole user club or a team within it.
    /// </summary>
    /// <param name="game"></param>
    /// <returns></returns>
    public static bool IsUserGame( IBallGame game )
    {
        return game.HomeclubTeam.Id == CYVERAGameState.Instance.HumanPlayer.Team.Id || game.VisitorTeam.Id == CYVERAGameState.Instance.HumanPlayer.Team.Id;
    }

    public bool IsUserTeam( ITeam team )
    {
        return team.Id == CYVERAGameState.Instance.HumanPlayer.Team.Id;
    }
    #endregion
    #region static instance:
    /// <summary>
    /// Each Awake overwrites this, so the most recently awakened SimManager becomes the instance.
    /// </summary>
    private static SimManager instance = null;
    public static SimManager Instance
    {
        get { return instance; }
    }
    private void Awake()
    {
        instance = this;

        if ( PlayoffFilePath == null )
        {
            PlayoffFilePath = Application.persistentDataPath + "/Playoffs.xml";
        }

        if ( AAAPlayoffFilePath == null )
        {
            AAAPlayoffFilePath = Application.persistentDataPath + "/AAAPlayoffs.xml";
        }
    }
    #endregion

    #region behaviour functions:
    /// <summary>
    /// Each frame, if any non-user sim on the stack is incomplete, the top sim is started unless it
    /// is already running or is the user's. Then the next game, at index m_sims.Count, gets a
    /// MatchSimulation. With three games today and one sim on the stack, game 1 is set up; next
    /// frame it starts and game 2 is set up.
    /// </summary>
    private void Update()
    {
        // should we continue to the next day?
        if ( !m_onlyPlayUserGames && !AiSimComplete() )
        {
            // Peek is safe here because AiSimComplete returns true for an empty stack, so this
            // line runs only when the stack holds at least one sim.
            MatchSimulation sim = m_sims.Peek();

            // don't sim any new games unless the previous match has been played
            if ( sim && !sim.Simulating && sim != m_userSim )
            {
                sim.StartSimulation();

                if ( m_sims.Count < m_todaysBallGames.Count )
                {
                    IBallGame ballGame = m_todaysBallGames[ m_sims.Count ];

                    //MatchSimulator prefab as child of Manager object in calendar scene.
                    GameObject simulator = Instantiate( Resources.Load( "MatchSimulator" ) ) as GameObject;
                    MatchSimulation newSim = simulator.GetComponentInChildren<MatchSimulation>();

                    // The user's match gets its sim created here but is not started by Update;
                    // SimulateUserGame starts it.
                    if ( IsUserGame( ballGame ) )
                    {
                        m_userSim = newSim;
                    }

                    newSim.SetupMatch( ballGame );

                    // push the created match onto the top of the stack of sims to run
                    m_sims.Push( newSim );
                }
            }
        }
    }

    /// <summary>
    /// True only when the main, AAA, every AA and every single-A store report their playoffs over;
    /// the first store that is not over returns false.
    /// </summary>
    private bool AllPlayoffsAreOver()
    {
        if ( DataManager.Instance.PlayoffDataStore.PlayoffsAreOver() && DataManager.Instance.AAAPlayoffStore.PlayoffsAreOver() )
        {
            foreach ( LowerTiersPlayoffStore AAPlayoffs in DataManager.Instance.AAPlayoffStores.Values )
            {
                if ( !AAPlayoffs.PlayoffsAreOver() )
                {
                    return false;
                }
            }

            foreach ( LowerTiersPlayoffStore singleAPlayoffs in DataManager.Instance.SingleAPlayoffStores.Values )
            {
                if ( !singleAPlayoffs.PlayoffsAreOver() )
                {
                    return false;
                }
            }
        }
        else
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Builds and immediately saves a store only when its file does not exist, so stores loaded
    /// from existing files are kept.
    /// </summary>
    private void initializePlayoffs()
    {
        // create playoffs with flags if used playoff xml file does not exist.
        if ( !File.Exists( PlayoffFilePath ) )
        {
            DataManager.Instance.PlayoffDataStore = new PlayoffStore( DataManager.Instance.TeamDataStore );
            DataManager.Instance.PlayoffDataStore.SaveToFile( PlayoffFilePath );
        }

        // create Playoffs for AA and A teams with flags if they are not already loaded.
        if ( !File.Exists( AAAPlayoffFilePath ) )
        {
            DataManager.Instance.AAAPlayoffStore = new AAAPlayoffStore( DataManager.Instance.TeamDataStore );
            DataManager.Instance.AAAPlayoffStore.SaveToFile( AAAPlayoffFilePath );
        }

        foreach ( KeyValuePair<string, string> entry in DataManager.AAPlayoffFilePaths )
        {
            if ( !File.Exists( entry.Value ) )
            {
                DataManager.Instance.AAPlayoffStores[ entry.Key ] = new LowerTiersPlayoffStore( DataManager.Instance.TeamDataStore, ObjectPersistence.Tier.AA, entry.Key );
                DataManager.Instance.AAPlayoffStores[ entry.Key ].SaveToFile( entry.Value );
            }
        }

        foreach ( KeyValuePair<string, string> entry in DataManager.SingleAPlayoffFilePaths )
        {
            if ( !File.Exists( entry.Value ) )
            {
                DataManager.Instance.SingleAPlayoffStores[ entry.Key ] = new LowerTiersPlayoffStore( DataManager.Instance.TeamDataStore, ObjectPersistence.Tier.A_Advanced, entry.Key );
                DataManager.Instance.SingleAPlayoffStores[ entry.Key ].SaveToFile( entry.Value );
            }
        }
    }

    /// <summary>
    /// Lets every playoff store advance its own state; GetDateForNextUserGame calls this before the
    /// playoff loop and after each simmed day.
    /// </summary>
    private void processPlayoffStates()
    {
        DataManager.Instance.PlayoffDataStore.ProcessState();
        DataManager.Instance.AAAPlayoffStore.ProcessState();

        foreach(LowerTiersPlayoffStore p in DataManager.Instance.AAPlayoffStores.Values)
        {
            p.ProcessState();
        }

        foreach(LowerTiersPlayoffStore p in DataManager.Instance.SingleAPlayoffStores.Values)
        {
            p.ProcessState();
        }
    }

    /// <summary>
    /// Writes every playoff store to its path; the lower-tier stores are addressed by the keys of
    /// the path dictionaries.
    /// </summary>
    private void SavePlayoffs()
    {
        DataManager.Instance.PlayoffDataStore.SaveToFile( PlayoffFilePath );
        DataManager.Instance.AAAPlayoffStore.SaveToFile( AAAPlayoffFilePath );

        foreach ( string key in DataManager.AAPlayoffFilePaths.Keys )
        {
            DataManager.Instance.AAPlayoffStores[ key ].SaveToFile( DataManager.AAPlayoffFilePaths[ key ] );
        }
        foreach ( string key in DataManager.SingleAPlayoffFilePaths.Keys )
        {
            DataManager.Instance.SingleAPlayoffStores[ key ].SaveToFile( DataManager.SingleAPlayoffFilePaths[ key ] );
        }
    }

    /// <summary>
    /// Picks the date SimToDate should stop at, with side effects along the way. When skipping
    /// covers all remaining user games in the tier, it quick-sims the rest of the schedule day by
    /// day. Once the schedule is empty, it sets up the playoffs and steps through their days until
    /// a user playoff game is found or all playoffs end. Otherwise it walks forward from today to
    /// the user's next unfinished game, passing over the games left to skip.
    /// </summary>
    public BallGameDate GetDateForNextUserGame()
    {
        BallGameDate bgDate = null;
        BallGameDate currentDate = new BallGameDate( CYVERAGameState.Instance.CurrentDate );

        List<IBallGame> bgScheduled = DataManager.Instance.BallGameDataStore.GetBallGamesByStatus( BallGameStatus.Scheduled );
        // Keeps scheduled games whose home team is in the user's tier, then those involving the
        // user's team.
        List<IBallGame> bgTeamMatching = bgScheduled.FindAll( delegate( IBallGame game ) { return game.HomeclubTeam.TeamTier == CYVERAGameState.Instance.HumanPlayer.Team.TeamTier; } );
        List<IBallGame> bgPlayerMatching = bgTeamMatching.FindAll( delegate( IBallGame game ) { return game.HomeclubTeam.Id == CYVERAGameState.Instance.HumanPlayer.Team.Id || game.VisitorTeam.Id == CYVERAGameState.Instance.HumanPlayer.Team.Id; } );

        // Skip game while no upcoming user games exist in current tier. Or number of user game is less then left games to skip.
        if ( bgPlayerMatching.Count == 0 || ( CYVERAGameState.Instance.GamesLeftToSkip != CYVERAGameState.Instance.GamesToSkip && CYVERAGameState.Instance.GamesLeftToSkip >= bgPlayerMatching.Count ) )
        {
            // Update games to skip.
            if ( CYVERAGameState.Instance.GamesToSkip >= bgPlayerMatching.Count )
            {
                CYVERAGameState.Instance.GamesToSkip -= bgPlayerMatching.Count;
            }

            // Each pass queues and resolves every scheduled game on the current date, then moves
            // the date on by one, until the store has no Scheduled games.
            while ( bgScheduled.Count > 0 )
            {
                List<IBallGame> bgAvailableToQuicksim = bgScheduled.FindAll( delegate( IBallGame game ) { return game.Date.Equals( CYVERAGameState.Instance.CurrentDate ); } );

                foreach ( IBallGame availableToQuickSimGame in bgAvailableToQuicksim )
                {
                    if ( m_quickSims == null )
                    {
                        m_quickSims = new List<QuickSimulation>();
                    }

                    m_quickSims.Add( new QuickSimulation( availableToQuickSimGame ) );
                }

                // Simulate Computer Games to from current date until user game
                QuickSimComputerGames();

                CYVERAGameState.Instance.CurrentDate.Advance();

                bgScheduled = DataManager.Instance.BallGameDataStore.GetBallGamesByStatus( BallGameStatus.Scheduled );
            }
        }

        // out of games - must be in playoffs
        if ( bgScheduled.Count == 0 )
        {
            // create playoffs as it is not created.
            initializePlayoffs();

            // create a user game for today
            List<IBallGame> todaysGames = new List<IBallGame>();
            IBallGame userGame = null;
            m_quickSims = new List<QuickSimulation>();

            processPlayoffStates();

            // Each pass gathers the current date's unfinished games from every playoff store and
            // queues all of them except the user's. With no user game, the day is resolved and the
            // date advanced. A user game while skips remain uses one skip, is quick-simmed and the
            // loop continues; otherwise it becomes today's only game and the loop stops. The
            // stores are saved after every pass.
            while ( userGame == null && !AllPlayoffsAreOver() )
            {
                todaysGames.Clear();

                todaysGames.AddRange( ( from ballGame in DataManager.Instance.PlayoffDataStore.GetBallGamesByDate( CYVERAGameState.Instance.CurrentDate )
                                        where ballGame.Status != BallGameStatus.Finished
                                        select ballGame ).ToList() );

                todaysGames.AddRange( ( from ballGame in DataManager.Instance.AAAPlayoffStore.GetBallGamesByDate( CYVERAGameState.Instance.CurrentDate )
                                        where ballGame.Status != BallGameStatus.Finished
                                        select ballGame ).ToList() );

                foreach ( LowerTiersPlayoffStore p in DataManager.Instance.AAPlayoffStores.Values )
                {
                    todaysGames.AddRange( ( from ballGame in p.GetBallGamesByDate( CYVERAGameState.Instance.CurrentDate )
                                            where ballGame.Status != BallGameStatus.Finished
                                            select ballGame ).ToList() );
                }

                foreach ( LowerTiersPlayoffStore s in DataManager.Instance.SingleAPlayoffStores.Values )
                {
                    todaysGames.AddRange( ( from ballGame in s.GetBallGamesByDate( CYVERAGameState.Instance.CurrentDate )
                                            where ballGame.Status != BallGameStatus.Finished
                                            select ballGame ).ToList() );
                }

                // find user ball game. if it exists and hasn't been simmed yet, add to queue
                userGame = todaysGames.Find( delegate( IBallGame game )
                {
                    return IsUserGame( game );
                } );

                foreach ( IBallGame game in todaysGames )
                {
                    if ( !IsUserGame( game ) )
                    {
                        m_quickSims.Add( new QuickSimulation( game ) );
                    }
                }

                if ( userGame == null ) // no user game today
                {
                    QuickSimComputerGames();

                    // process the playoff state after the games are simmed
                    // it is done after sim in order to avoid generating new state even if there are user games left
                    processPlayoffStates();

                    CYVERAGameState.Instance.AdvanceGameDate();
                }
                else
                {
                    if ( CYVERAGameState.Instance.GamesLeftToSkip > 0 )
                    {
                        //Sim the user bg
                        CYVERAGameState.Instance.GamesLeftToSkip--;

                        m_quickSims.Add( new QuickSimulation( userGame ) );
                        userGame = null;

                        QuickSimComputerGames();

                        // process the playoff state after the games are simmed
                        // it is done after sim in order to avoid generating new state even if there are user games left
                        processPlayoffStates();

                        CYVERAGameState.Instance.AdvanceGameDate();
                    }
                    else
                    {
                        m_todaysBallGames.Clear();
                        m_todaysBallGames.Add( userGame );
                    }
                }

                SavePlayoffs();
            }

            // Either the date of the user's next playoff game or the date on which all playoffs
            // finished.
            bgDate = new BallGameDate( CYVERAGameState.Instance.CurrentDate );

            if ( AllPlayoffsAreOver() )
            {
                PrepareForNewSeason();
            }
        }

        // Look for user's first upcoming game.
        else
        {
            // Walks forward from today to the first unfinished user game, passing over as many
            // user games as there are skips left. For example, with one skip left and user games
            // on days 3 and 5, the day-3 game is passed and day 5 is returned.
            bgDate = new BallGameDate( CYVERAGameState.Instance.CurrentDate );
            IBallGame bgFirstUpcomingGame = null;

            int count = 0;

            // Initialize a skipcount
            int gamesToSkipLeft = CYVERAGameState.Instance.GamesLeftToSkip;
            while ( bgFirstUpcomingGame == null )
            {
                bgFirstUpcomingGame = DataManager.Instance.BallGameDataStore.GetBallGamesByDate( bgDate ).Find(
                delegate( IBallGame game )
                {
                    return IsUserGame( game );
                }
                );

                if ( bgFirstUpcomingGame == null || bgFirstUpcomingGame.Status == BallGameStatus.Finished || !IsUserGame( bgFirstUpcomingGame ) )
                {
                    bgFirstUpcomingGame = null;
                    bgDate.Advance();

                    // The search gives up a year past the current date (ToInt is yyyymmdd), so
                    // it reaches the first game of the next season; it returns that date.
                    if ( ( bgDate.ToInt() - CYVERAGameState.Instance.CurrentDate.ToInt() ) > 10000 )
                    {
                        break;
                    }
                }
                else if ( gamesToSkipLeft > 0 )
                {
                    bgFirstUpcomingGame = null;
                    bgDate.Advance();
                    gamesToSkipLeft--;
                }
            }
        }

        return bgDate;
    }

    /// <summary>
    /// Destroys any existing sims at once, then runs SimToDate to the date found by
    /// GetDateForNextUserGame, whose side effects happen before the run starts.
    /// </summary>
    public IEnumerator SimToNextUserGame()
    {
        foreach ( MatchSimulation sim in m_sims )
        {
            if ( sim != null )
            {
                DestroyImmediate( sim.gameObject );
            }
        }
        m_sims.Clear();

        yield return StartCoroutine( SimToDate( GetDateForNextUserGame() ) );
    }

    /// <summary>
    /// Resets user game status to scheduled, in cases when crash happened during sim with match already started before restart
    /// </summary>
    public void ResetUserGameForToday()
    {
        IBallGame bgUpcomingUserGame;
        BallGameDate date = CYVERAGameState.Instance.CurrentDate;

        if ( IsPlayoffs )
        {
            bgUpcomingUserGame = DataManager.Instance.PlayoffDataStore.GetBallGamesByDate( date ).Find( delegate( IBallGame game ) { return IsUserGame( game ); } );
        }
        else
        {
            bgUpcomingUserGame = DataManager.Instance.BallGameDataStore.GetBallGamesByDate( date ).Find( delegate( IBallGame game ) { return IsUserGame( game ); } );
        }

        if ( bgUpcomingUserGame != null )
        {
            bgUpcomingUserGame.Reset();
        }
    }

    /// <summary>
    /// Runs every queued QuickSimulation in order and empties the queue; if the queue is still
    /// null, it just creates an empty one.
    /// </summary>
    public void QuickSimComputerGames()
    {
        if ( m_quickSims != null )
        {
            foreach ( QuickSimulation quickSim in m_quickSims )
            {
                quickSim.Simulate();
            }

            m_quickSims.Clear();
        }
        else
        {
            m_quickSims = new List<QuickSimulation>();
        }
    }

    public bool IsUserSim( MatchSimulation sim )
    {
        return m_userSim == sim;
    }

    /// <summary>
    /// Sims the current day's matches
    /// </summary>
    /// <returns></returns>
    public void SimTodaysBallGames()
    {
        if ( m_todaysBallGames.Count > 0 && m_sims.Count <= 0)
        {
            if ( m_onlyPlayUserGames )
            {
                // find the user match to sim
                foreach ( IBallGame game in m_todaysBallGames )
                {
                    if ( IsUserGame( game ) )
                    {
                        GameObject simulator = Instantiate( Resources.Load( "MatchSimulator" ) ) as GameObject;
                        MatchSimulation newSim = simulator.GetComponentInChildren<MatchSimulation>();
                        m_userSim = newSim;
                        m_userSim.SetupMatch( game );
                        m_sims.Push( m_userSim );
                        break;
                    }
                }
            }
            else
            {
                IBallGame ballGame = m_todaysBallGames[ m_sims.Count ];

                GameObject simulator = Instantiate( Resources.Load( "MatchSimulator" ) ) as GameObject;
                MatchSimulation newSim = simulator.GetComponentInChildren<MatchSimulation>();

                if ( IsUserGame( ballGame ) )
                {
                    m_userSim = newSim;
                }

                newSim.SetupMatch( ballGame );

                // push the created match onto the top of the stack of sims to run
                m_sims.Push( newSim );
            }
        }
    }

    /// <summary>
    /// True when the stack is empty or every sim on it is complete, ignoring the user's sim, which
    /// SimulateUserGame drives separately.
    /// </summary>
    private bool AiSimComplete()
    {
        bool bAllMatchesSimmed = true;
        foreach ( MatchSimulation matchSim in m_sims )
        {
            // and that all matches are complete
            if ( !matchSim.IsComplete() && matchSim != m_userSim )
            {
                bAllMatchesSimmed = false;
                break;
            }
        }

        return bAllMatchesSimmed;
    }

    private void UpdateCareerFromSim( MatchSimulation matchSim )
    {
    }
    #endregion
}
