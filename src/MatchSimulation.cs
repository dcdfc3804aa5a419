// MatchSimulation.cs
//
// Main script used for the Match Simulation.

using UnityEngine;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Runs one ball game as a MonoBehaviour driven by a PlayMaker state machine on the same object.
/// The machine's events call SetupNextAtBat, SimulateBatAction, SimulateCatchAction and
/// SimulateThrowAction in turn. Each call either simulates its action against the shared Match or
/// sends an event that starts a minigame. After a minigame, the play-by-play data collected here
/// becomes a feedback popup and a recorded score. When the game ends, SetupNextAtBat works out
/// rewards and promotion. SetupMatch must run before StartSimulation.
/// </summary>
public class MatchSimulation : MonoBehaviour
{
	#region MEMBER VARS

	/// <summary>
	/// Passed to the Match constructor in Awake as its debug-log switch.
	/// </summary>
	public bool m_enableSimDebugLog = false;
	/// <summary>
	/// When true, every ShouldTrigger…Game check returns false. Setting InteractiveSim overwrites
	/// it with the inverse of the new value.
	/// </summary>
	public bool m_bDisableMiniGames = false;
	
	/// <summary>
	/// At match end, this and m_bForceUserLoss swap the home and away scores when the human's team
	/// is on the wrong side of the result, before the scores are written to the ball game.
	/// </summary>
	public bool m_bForceUserWin = false;
	public bool m_bForceUserLoss = false;

	/// <summary>
	/// When false, StartSimulation turns database use off on all three card actions. The value is
	/// also passed to AttemptBaseSteal and HandleCatch.
	/// </summary>
	public bool m_bUseDatabase = false;
	
	/// <summary>
	/// When set, DoShowMinigameResults logs the accumulated playDataLog text for the play before
	/// showing the popup.
	/// </summary>
	public bool m_enableMinigameFeedbackDebug = false;

	// Normalzied Remap Configurations for Minigame CanTrigger
	[HideInInspector] public float m_energyRemapMin = 0.01f;
	/// <summary>
	/// Energy from 0 to MaxEnergy is remapped into this range in CanTriggerMinigame. The result
	/// scales the minigame trigger chance, so the minimum keeps a tired player's chance above zero.
	/// </summary>
	[HideInInspector] public float m_energyRemapMax = 1.0f;

	[HideInInspector] public float m_formRemapMin = 0.01f;
	[HideInInspector] public float m_formRemapMax = 1.0f;

	[HideInInspector] public float m_effortRemapMin = 0.7f;
	/// <summary>
	/// Effort from 1 to 3 is remapped into this range; effort 3 gives 2.0 and effort 1 gives 0.7.
	/// The maximum is also the numerator of the normalized effort that bounds the random trigger
	/// threshold.
	/// </summary>
	[HideInInspector] public float m_effortRemapMax = 2.0f;


	/// <summary>
	/// Returned by MicroGameScoreAverage when too few minigame scores were recorded. Setting
	/// InteractiveSim to false lowers it to 0.1, and setting it back to true does not restore it.
	/// </summary>
	[HideInInspector] public float m_defaultMiniGameScore = 0.33f;
	/// <summary>
	/// Fewest recorded minigame scores needed before MicroGameScoreAverage uses the real average
	/// instead of the default.
	/// </summary>
	[HideInInspector] public int m_minMiniGameScores = 1;

	// component references
	private PlayMakerFSM m_matchSimFSM;
	/// <summary>
	/// Created in Awake and handed to all three card actions, so they and this class read and
	/// change the same game state.
	/// </summary>
	private Match m_match;

	// card action classes
	private BatAction m_batAction;
	private CatchAction m_catchAction;
	private ThrowAction m_throwAction;

	/// <summary>
	/// Looked up by object name in Awake. Its DataManager must exist then, because the card actions
	/// are built from it.
	/// </summary>
	private SimManager m_simManager;

	/// <summary>
	/// Assigned only in SetupMatch for multiplayer or user sims, so it can be null.
	/// StartSimulation's non-visual branch and OnDestroy check it before use.
	/// </summary>
	private MicroGamesManager m_microGamesManager;
	private PlayMakerFSM m_microGamesManagerFSM;

	// match screen
	private MatchScreen m_matchScreen;
	/// <summary>
	/// Gates the scene lookups in StartSimulation and every minigame trigger. It is set by
	/// SetupMatch for user or multiplayer sims, and by the InteractiveSim setter.
	/// </summary>
	private bool m_bMatchScreenSim = false;
	private bool m_isMultiplayerMatchSim = false;

	// matching state
	private bool m_bSimulating = false;
	/// <summary>
	/// Set only by StopSimulation and reset by StartSimulation; IsComplete reports it.
	/// </summary>
	private bool m_bSimulationComplete = false;
	private bool m_bInteractiveSim = true;
	/// <summary>
	/// Progress from 0 to 1: inning divided by nine after each at-bat, and 1 once the
	/// match-complete path runs.
	/// </summary>
	private float m_simCompletionValue = 0.0f;
	/// <summary>
	/// Display delay between steps. StartSimulation copies it from the SimManager for visual sims
	/// and forces it to zero otherwise.
	/// </summary>
	public float m_simDelayTime = 0.0f;
	private int m_lastMinigameInning = -1;
	/// <summary>
	/// Raised by 0.1 for every rejected minigame roll, including rolls rejected for zero energy,
	/// and cleared when a minigame triggers. A long streak of misses therefore makes the next
	/// trigger more likely.
	/// </summary>
	private float m_minigameChanceBonus = 0.0f;
	/// <summary>
	/// Random threshold the trigger chance must reach. -1 means no threshold has been drawn yet,
	/// and a new one is drawn after each success.
	/// </summary>
	private float m_minigameRand = -1.0f;

	// ball game info
	private ObjectPersistence.IBallGame m_ballGame = null;
	/// <summary>
	/// Sum and count of recorded minigame scores behind MicroGameScoreAverage. SetupMatch clears
	/// both.
	/// </summary>
	private int m_microGameScoreSum = 0;
	private int m_numMicroGames = 0;

	// playbyplay
	private string[] baseStrings = new string[]{ "Home", "First", "Second", "Third", string.Empty };

	/// <summary>
	/// Offensive outcome of the current play, built up by ProcessBattingPlayData and cleared by
	/// ResetPlayData. Later play-by-play entries overwrite earlier ones.
	/// </summary>
	private OffensiveEventType offensiveEventType = OffensiveEventType.NA;
	private bool wasHomeRun = false;
	private int rbi = 0;
	/// <summary>
	/// Bases gained by the human's own run attempts on this play. A total of four or more is
	/// reported as an in-the-park home run.
	/// </summary>
	private int numBasesEarnedByPlayer = 0;
	/// <summary>
	/// Target base of the throw that put the human out. It is cast to an index into baseStrings
	/// when the message is built.
	/// </summary>
	private ObjectPersistence.BaseThrowOutcome thrownOutBase = ObjectPersistence.BaseThrowOutcome.Mound;

	/// <summary>
	/// Defensive outcome of the current play, filled by the pitching and throwing data handlers.
	/// The catching handler reuses the throwing one.
	/// </summary>
	private DefensiveEventType defensiveEventType = DefensiveEventType.NA;
	private int runsAllowed = 0;
	/// <summary>
	/// Exposed through BallCountThisPlay. A strikeout with one to three balls on it earns an extra
	/// pitching score entry.
	/// </summary>
	private int ballCountThisPlay = 0;
	private ObjectPersistence.BaseThrowOutcome runnerBase = ObjectPersistence.BaseThrowOutcome.Mound;
	/// <summary>
	/// Bases advanced by the first safe runner, used in the "Runner Advanced" message.
	/// </summary>
	private int numBasesAdvanced = 0;
	/// <summary>
	/// Outs on this play from a MultipleOuts entry. Two or three outs select the double- or
	/// triple-play score and message.
	/// </summary>
	private int numOutsThisPlay = 0;
	/// <summary>
	/// Recomputed in GetPitchingGameScore: an error or fielder's choice makes the runs unearned.
	/// </summary>
	private bool wasEarned = true;

	/// <summary>
	/// Batter captured from the Hit entry, so a later BaseRun entry can tell the batter apart from
	/// other runners.
	/// </summary>
	private SimPlayer batter = null;
	private bool batterWasThrownOut = false;


	// debug
	private bool m_advanceBatterPosition = true;
	/// <summary>
	/// Unity's integer Random.Range excludes the maximum, so this is an inning from 18 to 24. A
	/// game still tied at the top of that inning is ended through ForceWinner.
	/// </summary>
	private int m_forceWinInning = Random.Range(18, 25);

	/// <summary>
	/// Static result key read by GetThrowingGameScore as a score label. ResetPlayData clears it
	/// after each play.
	/// </summary>
	public static string throwingGameResult = null;
	/// <summary>
	/// Static catching minigame score compared against 0.85 and 0.5 to pick the great or good catch
	/// and fielding scores.
	/// </summary>
	public static float catchingGameScore = 0;

	/// <summary>
	/// Offensive result of a batting minigame play. NA with no other event is scored as a
	/// strikeout.
	/// </summary>
	private enum OffensiveEventType : int
	{
		NA = 0,
		ThrownOut = 1,
		CaughtOut,
		Walked,
		Hit
	}

	/// <summary>
	/// Defensive result used by the pitching, catching and throwing feedback.
	/// </summary>
	private enum DefensiveEventType : int
	{
		NA = 0,
		BatterOnBase,
		BatterCaughtOut,
		BatterWalked,
		HomeRunAllowed,
		BatterStruckOut,
		RunnerAdvanced,
		RunnerScored,
		RunnerThrownOut,
		RunnerCaughtOut
	}

	/// <summary>
	/// How far a play ended the game state. DoShowMinigameResults picks Game over Inning over
	/// Frame, and each message adds a matching "To End The …" suffix.
	/// </summary>
	private enum FrameEndType : int
	{
		None = 0,
		Frame,
		Inning,
		Game
	}	

	#endregion

	#region PROPERTIES

	public Match Match
	{
		get { return m_match; }
	}

	public MicroGamesManager MicroGamesManager
	{
		get { return m_microGamesManager; }
	}

	public bool Simulating
	{
		get { return m_bSimulating; }
	}

	public SimManager SimManager
	{
		get { return m_simManager; }
	}

	public float SimDelay
	{
		get { return m_simDelayTime; }
		set { m_simDelayTime = value; }
	}

	/// <summary>
	/// The setter also registers this simulation as the SimManager's user sim, whatever value is
	/// set.
	/// </summary>
	public bool IsMultiplayerMatchSim
	{
		get { return m_isMultiplayerMatchSim; }
		set 
		{
			m_isMultiplayerMatchSim = value;
			// do the override anyway, it's fine
			m_simManager.UserSim = this;
		}
	}

	/// <summary>
	/// Reflects whether the FSM component is enabled. Pause and Stop turn it off, and Resume turns
	/// it back on.
	/// </summary>
	public bool IsSimRunning
	{
		get { return m_matchSimFSM.enabled; }
	}

	/// <summary>
	/// One switch ties three flags together: interactive sims show the match screen and allow
	/// minigames, and non-interactive ones allow neither.
	/// </summary>
	public bool InteractiveSim
	{
		get { return m_bInteractiveSim; }
		set
		{
			m_bInteractiveSim = value;
			m_bDisableMiniGames = !value;
			m_bMatchScreenSim = value;
			// adjust the default
			if (!m_bInteractiveSim)
			{
				m_defaultMiniGameScore = 0.1f;
			}
		}
	}

	public bool UseMatchScreenSim
	{
		get { return m_bMatchScreenSim; }
	}

	public ObjectPersistence.IBallGame BallGame
	{
		get { return m_ballGame; }
	}

	public BatAction BatAction
	{
		get { return m_batAction; }
	}
	
	public CatchAction CatchAction
	{
		get { return m_catchAction; }
	}

	public ThrowAction ThrowAction
	{
		get { return m_throwAction; }
	}

	/// <summary>
	/// Returns the average of recorded minigame scores, or the default score when fewer than the
	/// minimum number of scores were recorded.
	/// </summary>
	public float MicroGameScoreAverage
	{
		get
		{
			// The second test prevents division by zero when m_minMiniGameScores is zero or
			// negative. For example, a sum of 3 over 2 games with a minimum of 1 gives 1.5.
			if (m_numMicroGames < m_minMiniGameScores || m_numMicroGames <= 0)
			{
				return m_defaultMiniGameScore;
			}
			return (float)m_microGameScoreSum / m_numMicroGames;
		}
	}

	/// <summary>
	/// Morale factor of the human's team, never below 0.75. Home morale is first divided by the
	/// home-advantage constant, while away morale is used as is; an away morale of 0.5 gives 0.75.
	/// </summary>
	public float MoraleScore
	{
		get
		{
			if (m_ballGame.HomeclubTeam == ObjectPersistence.CYVERAGameState.Instance.HumanPlayer.Team)
			{
				return Mathf.Max(0.75f, m_match.HomeTeam.Morale / ObjectPersistence.Constants.HomeTeamAdvantage);
			}
			else
			{
				return Mathf.Max(0.75f, m_match.AwayTeam.Morale);
			}
		}
	}

	#endregion

	#region FSM_CALLBACKS
		
	/// <summary>
	/// Runs before any setup call. The Match must exist and SimManager must be found before the
	/// card actions are built, since they take both.
	/// </summary>
	void Awake()
	{
		// create match
		m_match = new Match(m_enableSimDebugLog);

		// component references
		m_matchSimFSM = gameObject.GetComponent<PlayMakerFSM>();

		m_simManager = GameObject.Find("SimManager").GetComponent<SimManager>();
		m_match.SimManager = m_simManager;

		// card action classes
		m_batAction = new BatAction(m_match, m_simManager.DataManager);
		m_catchAction = new CatchAction(m_match, m_simManager.DataManager);
		m_throwAction = new ThrowAction(m_match, m_simManager.DataManager);
	}

	/// <summary>
	/// Detaches from the shared minigames manager and unloads the kits loaded for this match, but
	/// only when a manager was picked up in SetupMatch.
	/// </summary>
	void OnDestroy()
	{
		if (m_microGamesManager)
		{
			m_microGamesManager.MatchSimulation = null;
			m_microGamesManager.UnloadKits(m_match);
		}
	}

	#endregion
	#region PUBLIC_METHODS

	/// <summary>
	/// Restores every non-human player to maximum energy and form. The human player keeps their
	/// current values, which CanTriggerMinigame reads.
	/// </summary>
	public void SetupMatchEnergy(ObjectPersistence.IPlayer player)
	{
		if (player != ObjectPersistence.CYVERAGameState.Instance.HumanPlayer)
		{
			player.Energy = ObjectPersistence.Constants.MaxEnergy;
			player.Form = ObjectPersistence.Constants.MaxForm;
		}
	}

	/// <summary>
	/// Binds the ball game, clears the minigame score tally, refreshes player energy, and builds
	/// the two SimTeams the Match owns from here on. The minigames manager is found only for user
	/// or multiplayer sims, and that also makes this a visual sim.
	/// </summary>
	public void SetupMatch(ObjectPersistence.IBallGame game)
	{
		m_ballGame = game;

		m_numMicroGames = 0;
		m_microGameScoreSum = 0;

		bool bSetupStarter = false;

		List<ObjectPersistence.IPlayer> players = game.HomeclubTeam.GetPlayers().ToList();
		for(int cnt = 0; cnt < players.Count; cnt++)
		{
			// set all energy to be max
			SetupMatchEnergy(players[cnt]);
		}

		players = game.VisitorTeam.GetPlayers().ToList();
		for(int cnt = 0; cnt < players.Count; cnt++)
		{
			// set all energy to be max
			SetupMatchEnergy(players[cnt]);
		}

		if(IsMultiplayerMatchSim == true || m_simManager.IsUserSim(this) == true)
		{
			// get microgamesmanager
			m_microGamesManager = GameObject.Find("MicroGamesManager").GetComponent<MicroGamesManager>();
			m_microGamesManager.MatchSimulation = this;

			// check if this is a visual match sim
			m_bMatchScreenSim = true;
		}

		ObjectPersistence.ITeam homeTeam = m_ballGame.HomeclubTeam;
		ObjectPersistence.ITeam awayTeam = m_ballGame.VisitorTeam;

		// home team is defender/visitor team is batter
		SimTeam home = new SimTeam(homeTeam, TeamSide.Home);
		SimTeam away = new SimTeam(awayTeam, TeamSide.Away);

		// pass in data sets, match now owns the set of data here on
		m_match.SetupMatch(home, away);
	}

	/// <summary>
	/// Requires SetupMatch first, since ResetCPUPlayerSkills walks m_ballGame's teams. Visual sims
	/// load all minigame kits and look up the scoreboard, play-by-play and match screen by name;
	/// each lookup may fail without error. Other sims load partial kits only if a manager exists,
	/// run with no delay, and mute base debug logging.
	/// </summary>
	public void StartSimulation()
	{
		m_simCompletionValue = 0.0f;

		m_bSimulating = true;
		m_bSimulationComplete = false;

		if(m_bMatchScreenSim == true)
		{
			// load the microgames
			m_microGamesManager.LoadFullKits(m_match);
			
			// Get the scoreboard ref
			GameObject scoreboardObj = GameObject.Find("Scoreboard");
			
			if(scoreboardObj)
			{
				m_match.Scoreboard = scoreboardObj.GetComponent<Scoreboard>();
			}
			
			// Get the playbyplay ref
			GameObject playByPlayObj = GameObject.Find("PlayByPlay");
			
			if(playByPlayObj)
			{
				m_match.PlayByPlay = playByPlayObj.GetComponent<PlayByPlay>();
			}

			// get the match screen
			GameObject matchScreenObj = GameObject.Find("MatchScreen");
			
			if(matchScreenObj)
			{
				m_matchScreen = matchScreenObj.GetComponent<MatchScreen>();
				m_match.MatchScreen = m_matchScreen;
			}

			// set display time
			m_simDelayTime = m_simManager.UserSimDelay;
		}
		else
		{
			if (m_microGamesManager != null)
			{
				m_microGamesManager.LoadPartialKits(m_match);
			}

			// display time does not apply for alien match sim
			m_simDelayTime = 0.0f;

			m_match.BaseManager.EnableSimDebugLog = false;
		}

		if (m_bUseDatabase == false)
		{
			m_batAction.UseDatabase = false;
			m_catchAction.UseDatabase = false;
			m_throwAction.UseDatabase = false;
		}

		// Skills of computer players are dropped before the Match starts, so none carry over from
		// a previous game.
		ResetCPUPlayerSkills();

		// start the match
		m_match.StartMatch();

		// trigger match start sim event
		m_matchSimFSM.SendEvent("TriggerStartSim");
	}

	/// <summary>
	/// The FSM must be re-enabled before the event is sent, or the event would go to a disabled
	/// machine.
	/// </summary>
	public void ResumeSimulation()
	{
		m_matchSimFSM.enabled = true;
		m_matchSimFSM.SendEvent("ResumeSimulation");
	}

	/// <summary>
	/// Only disables the machine; unlike StopSimulation, it leaves IsComplete false.
	/// </summary>
	public void PauseSimulation()
	{
		m_matchSimFSM.enabled = false;
	}

	private void StopSimulation()
	{
		m_bSimulationComplete = true;

		m_matchSimFSM.enabled = false;
	}

	public bool IsComplete()
	{
		return m_bSimulationComplete;
	}

	public float GetSimCompletionValue()
	{
		return m_simCompletionValue;
	}

	/// <summary>
	/// Drops the skills of every player on both teams except the one whose Id matches the human
	/// player, which the empty branch leaves untouched.
	/// </summary>
	public void ResetCPUPlayerSkills()
	{
		foreach(ObjectPersistence.IPlayer player in m_ballGame.HomeclubTeam.GetPlayers())
		{
			// make sure the human player is left alone
			if(player.Id == ObjectPersistence.CYVERAGameState.Instance.HumanPlayer.Id)
			{
			}
			else
			{
				// this could potentially destroy a user's null skills,
				//  however, since we're in games currently, this should
				//  not occur
				player.DestroySkills();
			}
		}

		foreach(ObjectPersistence.IPlayer player in m_ballGame.VisitorTeam.GetPlayers())
		{
			// make sure the human player is left alone
			if(player.Id == ObjectPersistence.CYVERAGameState.Instance.HumanPlayer.Id)
			{
			}
			else
			{
				// this could potentially destroy a user's null skills,
				//  however, since we're in games currently, this should
				//  not occur
				player.DestroySkills();
			}
		}
	}

	public void EndMatch()
	{
		StopSimulation();
	}

	/// <summary>
	/// Adds one minigame's score to the tally behind MicroGameScoreAverage. DoShowMinigameResults
	/// calls this once per minigame play.
	/// </summary>
	public void RecordMicroGameScore(int score)
	{
		m_microGameScoreSum += score;
		m_numMicroGames++;
	}

	/// <summary>
	/// Ends a tied game with fixed results. The current batting team makes three forced outs. After
	/// the side swap, the other team makes two outs and then hits a center-field home run. Each
	/// at-bat resets the bat action, starts a new play, sets up without a forced fielding game,
	/// forces the result and applies it through ProcessBatAction.
	/// </summary>
	public void ForceWinner()
	{
		// once per team
		m_match.BattingTeam.AdvanceBattingPosition();

		// 1st User AB
		m_batAction.Reset();
		m_match.StartNewPlay();
		m_batAction.Setup(false);
		m_batAction.ForceResult(ObjectPersistence.AtBat.Out);
		ProcessBatAction();

		// 1st User Deck AB
		m_batAction.Reset();
		m_match.StartNewPlay();
		m_batAction.Setup(false);
		m_batAction.ForceResult(ObjectPersistence.AtBat.Out);
		ProcessBatAction();

		// 2nd User Deck AB
		m_batAction.Reset();
		m_match.StartNewPlay();
		m_batAction.Setup(false);
		m_batAction.ForceResult(ObjectPersistence.AtBat.Out);
		ProcessBatAction();
		
		// swap teams
		m_match.SwapBattingTeamsIfNeeded();
		
		// now CPU match
		
		// 1st CPU AB
		m_match.BattingTeam.AdvanceBattingPosition();

		m_batAction.Reset();
		m_match.StartNewPlay();
		m_batAction.Setup(false);
		m_batAction.ForceResult(ObjectPersistence.AtBat.Out);
		ProcessBatAction();
		
		// 2nd CPU AB
		m_batAction.Reset();
		m_match.StartNewPlay();
		m_batAction.Setup(false);
		m_batAction.ForceResult(ObjectPersistence.AtBat.Out);
		ProcessBatAction();
		
		// 3rd CPU AB
		m_batAction.Reset();
		m_match.StartNewPlay();
		m_batAction.Setup(false);
		m_batAction.ForceResult(ObjectPersistence.AtBat.HitBall, ObjectPersistence.HitDepth.HomeRun, ObjectPersistence.HitDirection.Center);
		ProcessBatAction();
	}

	#endregion
	
	#region PRIVATE_METHODS

	/// <summary>
	/// True only for the user's own sim, when the player was not benched or benching is off, and
	/// when no games are left to skip. It is evaluated before the skip counter is decremented in
	/// SetupNextAtBat.
	/// </summary>
	private bool ShouldSendEndOfGameMessage()
	{
		// skip rendering this stuff for a CPU user
		return
			m_simManager.IsUserSim(this) == true &&
			(ObjectPersistence.CYVERAGameState.Instance.WasPlayerBenched == false ||
			m_simManager.DisableUserBenching == true) &&
			ObjectPersistence.CYVERAGameState.Instance.GamesLeftToSkip == 0;
	}

	/// <summary>
	/// Called by the FSM between at-bats. It starts a new play, swaps sides when needed and decides
	/// whether the game is over. If play continues, it sets up the next at-bat, sends one of three
	/// FSM events and returns. Otherwise it settles the final score, rewards, analytics and
	/// promotion score, saves, and sends TriggerEndMatch.
	/// </summary>
	public void SetupNextAtBat()
	{
		m_match.StartNewPlay();

		// do team swap if needed
		bool bShouldSwapTeams = m_match.SwapBattingTeamsIfNeeded();

		// only stop the match if it is the 9th inning or greater and there is a victor
		bool bShouldStopMatch = false;
		// CurrentInning is compared with one added, so 8 means the ninth. After a side swap, a
		// home lead in the bottom of the ninth or later ends the game. From the tenth on, any
		// unequal score at the top of an inning ends it.
		if(bShouldSwapTeams == true)
		{
			m_advanceBatterPosition = true;

			// check the 9th completion
			if(m_match.CurrentInning + 1 >= 9 || m_match.ExtraInnings == true)
			{
				// bottom of inning, home team leads
				if(m_match.IsInningBottom == true && m_match.HomeScore > m_match.AwayScore)
				{
					bShouldStopMatch = true;
				}
			}

			// check the 10th completion
			if(m_match.CurrentInning + 1 >= 10 || m_match.ExtraInnings == true)
			{
				// top of inning, stop check
				if(m_match.IsInningBottom == false && m_match.HomeScore != m_match.AwayScore)
				{
					bShouldStopMatch = true;
				}
			}
		}
		else
		{
			// check the 9th completion
			if(m_match.CurrentInning + 1 >= 9|| m_match.ExtraInnings == true)
			{
				// bottom of inning, home team leads
				if(m_match.IsInningBottom == true && m_match.HomeScore > m_match.AwayScore)
				{
					bShouldStopMatch = true;
				}
			}
		}

		// reset for new at-bat
		m_batAction.Reset();
		m_catchAction.Reset();
		m_throwAction.Reset();

		// reset sim failsafe
		m_simCompletionValue = Mathf.Clamp(m_match.CurrentInning / 9.0f, 0.0f, 1.0f);

		// DEBUG END MATCH
		if(m_match.CurrentInning >= m_forceWinInning && m_match.IsInningBottom == false && m_match.HomeScore == m_match.AwayScore)
		{
			ForceWinner();
			bShouldStopMatch = true;
		}

		if(bShouldStopMatch == false)
		{
			// check if all 9 innings have completed or we're in extra innings
			if(m_match.CurrentInning + 1 < 10 || m_match.ExtraInnings == true)
			{
				m_match.UpdateScoreboardInning();

				// this is set to false in certain situations
				if(m_advanceBatterPosition == true)
				{
					// ok, advance next batter
					bool bBattingTeamSwap = m_match.BattingTeam.AdvanceBattingPosition();

					// check to see if the LineupPlayer we need for the minigame was just swapped to the bench
					if(bBattingTeamSwap == true)
					{
						if(m_match.FieldingTeam.HumanSimPlayer != null)
						{
							// if the pitching position swapped then we need to set the next pitch index
							if(m_match.FieldingTeam.HumanSimPlayer.Role == ObjectPersistence.PlayerRole.Pitcher)
							{
								m_match.FieldingTeam.HumanSimPlayer.CalculateNextAtBatPitchIndex();
							}

							m_match.FieldingTeam.HumanSimPlayer.CalculateNextAtBatFieldIndex();
						}
					}
				}
				else
				{
					m_advanceBatterPosition = true;
				}

				// begin a new at-bat
				m_batAction.Setup(ShouldForceFieldingGame());
				
				// reset ball location
				m_match.CurrentBallLocation = ObjectPersistence.BallLocation.PitcherZone;

				// Because of short-circuiting, CanTriggerMinigame rolls only when a pitching or
				// batting game is wanted. Each roll changes its bonus and threshold. Pitching is
				// checked before batting.
				if(ShouldTriggerPitchingGame() == true && CanTriggerMinigame() == true)
				{
					m_matchSimFSM.SendEvent("TriggerPitchingGame");
				}
				else if(ShouldTriggerBattingGame() == true && CanTriggerMinigame() == true)
				{
					m_matchSimFSM.SendEvent("TriggerBattingGame");
				}
				else
				{
					// simulate the at bat normally
					m_matchSimFSM.SendEvent("TriggerAdvanceSim");
				}
				// Returning here skips the match-complete code below for every at-bat that
				// continues the game.
				return;
			}
		}

		//
		// match_complete
		//
		ObjectPersistence.ITeam humanTeam = ObjectPersistence.CYVERAGameState.Instance.HumanPlayer.Team;

		int userTeamScore = 0;
		int opposingTeamScore = 0;
		bool bDidUserTeamWin = false;

		if(humanTeam == m_match.HomeTeam.ITeam)
		{
			userTeamScore = m_match.HomeScore;
			opposingTeamScore = m_match.AwayScore;
		}
		else
		{
			userTeamScore = m_match.AwayScore;
			opposingTeamScore = m_match.HomeScore;
		}

		// A tie counts as not a win.
		if(userTeamScore > opposingTeamScore)
		{
			bDidUserTeamWin = true;
		}

		// Forced outcomes swap the Match's home and away scores when the current leader is the
		// wrong side. For example, home 5 and away 3 with the human away and a forced win becomes
		// home 3 and away 5.
		if(m_bForceUserWin == true || m_bForceUserLoss == true)
		{
			if(m_match.HomeScore > m_match.AwayScore)
			{
				// Wants to be the winner, but isn't
				if((m_bForceUserWin == true && m_match.AwayTeam.ITeam == humanTeam) ||
				    // Wants to be the loser, but isn't 
				   (m_bForceUserLoss == true && m_match.HomeTeam.ITeam == humanTeam))
				{
					// switch the score around
					int nTemp = m_match.HomeScore;
					m_match.HomeScore = m_match.AwayScore;
					m_match.AwayScore = nTemp;
				}
			}
			else
			{
				// Wants to be the winner, but isn't
				if((m_bForceUserWin == true && m_match.HomeTeam.ITeam == humanTeam) ||
				   // Wants to be the loser, but isn't 
				   (m_bForceUserLoss == true && m_match.AwayTeam.ITeam == humanTeam))
				{
					// switch the score around
					int nTemp = m_match.HomeScore;
					m_match.HomeScore = m_match.AwayScore;
					m_match.AwayScore = nTemp;
				}
			}
		}

		//
		// skipping some values here that we know to be true in terms of this main teamClubhouse setup
		//

		// set the score
		m_ballGame.HomeclubScore = m_match.HomeScore;
		m_ballGame.AwayScore = m_match.AwayScore;
		
		// change the game's status
		m_ballGame.Status = ObjectPersistence.BallGameStatus.Finished;

		// failsafe complete
		m_simCompletionValue = 1.0f;
		
		// first end the match to populate data in match
		SimTeam MatchWinningTeam = m_match.EndMatch();

		//
		// ok, calculate some score and give rewards to user
		// ALSO ensure here that the user's player has been placed in the match as well
		//
		float fPromotionScore = 0.0f;
		// Captured before the skip counter changes below, so the end-of-game message reflects the
		// state at the start of this game.
		bool bShouldSendEndOfGameMessage = ShouldSendEndOfGameMessage();

		// A game played while skips were still pending gets no stats or rewards in the block
		// below.
		bool bShouldStopDecrementingGames = ObjectPersistence.CYVERAGameState.Instance.GamesLeftToSkip > 0;

		// Counts down pending skipped games. Going below zero reloads the counter from
		// GamesToSkip; for example, with GamesToSkip 3 and 0 left, the counter goes to -1 and then
		// to 3.
		if(ObjectPersistence.CYVERAGameState.Instance.GamesToSkip > 0)
		{
			ObjectPersistence.CYVERAGameState.Instance.GamesLeftToSkip--;

			// make sure the games to skip isn't negative
			if(ObjectPersistence.CYVERAGameState.Instance.GamesLeftToSkip < 0)
			{
				ObjectPersistence.CYVERAGameState.Instance.GamesLeftToSkip = ObjectPersistence.CYVERAGameState.Instance.GamesToSkip;
			}
		}

		// skip rendering this stuff for a CPU user
		if(m_simManager.IsUserSim(this) == true && (ObjectPersistence.CYVERAGameState.Instance.WasPlayerBenched == false || m_simManager.DisableUserBenching == true))
		{
			// take care of games skipping
			if(bShouldStopDecrementingGames == false)
			{
				ObjectPersistence.IPlayer player = ObjectPersistence.CYVERAGameState.Instance.HumanPlayer;
				player.IncrementStat(ObjectPersistence.PlayerStatType.GamesPlayed, 1.0f);

				int initialScoreBoost = 0;
				int performanceRatingForCurrencyBoost = 1;

				// The top tier doubles the second-currency award given for the best performance
				// rating. Unknown tiers log an error and keep the defaults.
				switch(ObjectPersistence.CYVERAGameState.Instance.HumanPlayer.Team.TeamTier)
				{
				case ObjectPersistence.Tier.A_Advanced:
				{
					initialScoreBoost = 1;
					performanceRatingForCurrencyBoost = 1;
					break;
				}
				case ObjectPersistence.Tier.AA:
				{
					initialScoreBoost = 2;
					performanceRatingForCurrencyBoost = 1;
					break;
				}
				case ObjectPersistence.Tier.AAA:
				{
					initialScoreBoost = 3;
					performanceRatingForCurrencyBoost = 1;
					break;
				}
				case ObjectPersistence.Tier.CYVERA:
				{
					initialScoreBoost = 4;
					performanceRatingForCurrencyBoost = 2;
					break;
				}
				default:
					UnityEngine.Debug.LogError("This is not a supported tier!");
					break;
				}

				// The score starts from the minigame average and adds the performance value of
				// every stat in the human's last match record.
				float totalScore = MicroGameScoreAverage;

				float playerTotalScorePerformance = 0.0f;
				foreach(ObjectPersistence.PlayerStatType type in Enums.Get<ObjectPersistence.PlayerStatType>())
				{
					totalScore += DataManager.Instance.PerformanceValueStore.GetScoreForStat(
						ObjectPersistence.CYVERAGameState.Instance.HumanPlayer.LastMatchRecord.GetStat(type));
					playerTotalScorePerformance += DataManager.Instance.PerformanceValueStore.GetScoreForStat(
						ObjectPersistence.CYVERAGameState.Instance.HumanPlayer.LastMatchRecord.GetStat(type));
				}

				// Pitchers get a bonus or penalty by earned runs: the table covers 0 to 6, and
				// each run past 6 adds another -10. For example, 8 earned runs clamp to index 6
				// for -45, then add -10 × (8 - 7 + 1) = -20, for -65 in total.
				if (player.RoleGroup == ObjectPersistence.PlayerRoleGroup.Pitcher)
				{
					float[] earnedRunsAllowedModifier = new float[]
					{ 50.0f, 30.0f, 15.0f, 5.0f, -10.0f, -25.0f, -45.0f };

					int earnedRunsAssigned = Mathf.FloorToInt(player.LastMatchRecord.GetStat(ObjectPersistence.PlayerStatType.EarnedRunsAllowed).Value);
					int scoreModIdx = Mathf.Clamp(earnedRunsAssigned, 0, earnedRunsAllowedModifier.Length - 1);

					totalScore += earnedRunsAllowedModifier[scoreModIdx];

					if (earnedRunsAssigned >= earnedRunsAllowedModifier.Length)
					{
						totalScore += -10.0f * (earnedRunsAssigned - earnedRunsAllowedModifier.Length + 1);
					}
				}

				int runs = (int)player.LastMatchRecord.GetStat(ObjectPersistence.PlayerStatType.Runs).Value;
				int rbis = (int)player.LastMatchRecord.GetStat(ObjectPersistence.PlayerStatType.RunsBattedIn).Value;
				int hrs = (int)player.LastMatchRecord.GetStat(ObjectPersistence.PlayerStatType.HomeRuns).Value;

				// Home runs are removed once because they count as both a run and an RBI. For
				// example, 2 runs, 3 RBI and 1 home run give 4 runs produced; with a team score of
				// 5, the ratio is 0.8.
				int runsProduced = runs + rbis - hrs;
				float runsProducedRatio = 0.0f;
				if (userTeamScore > 0) { runsProducedRatio = (float)runsProduced / userTeamScore; }

				// When the team scored more than two runs or won, both thresholds can apply, so a
				// ratio above 0.74 earns +30. Otherwise only the 0.49 threshold gives +15. A team
				// score of zero leaves the ratio at 0.
				if (userTeamScore > 2 || bDidUserTeamWin == true)
				{
					if (runsProducedRatio > 0.74)
						totalScore += 15.0f;
					if (runsProducedRatio > 0.49)
						totalScore += 15.0f;
				}
				else if (runsProducedRatio > 0.49)
				{
					totalScore += 15.0f;
				}

				// Non-interactive games replace the score with a random 0 to 30, scaled by the
				// human's OVR level over the tier's maximum level. Unlisted tiers keep a maximum
				// of 100. Stat scores are then added, the result is multiplied by morale, and it
				// is capped at 30.
				if (!m_bInteractiveSim)
				{
					totalScore = Random.value * 30.0f;

					float maxLevel = 100.0f;
					switch (ObjectPersistence.CYVERAGameState.Instance.HumanPlayer.Team.TeamTier)
					{
					case ObjectPersistence.Tier.A_Advanced: maxLevel = 21.75f; break;
					case ObjectPersistence.Tier.AA: maxLevel = 43.5f; break;
					case ObjectPersistence.Tier.AAA: maxLevel = 62.25f; break;
					case ObjectPersistence.Tier.CYVERA: maxLevel = 87.0f * DataManager.Instance.Promoter.GetVeteranMultiplier(); break;
					}
					maxLevel *= ObjectPersistence.Constants.NonInteractiveSkillValueMultiplier;

					float humanLevel = ObjectPersistence.CYVERAGameState.Instance.HumanPlayer.GetSkill(ObjectPersistence.SkillType.OVR).ToLevel();
					float humanScore = humanLevel / maxLevel;

					totalScore *= humanScore;

					foreach (ObjectPersistence.PlayerStatType type in Enums.Get<ObjectPersistence.PlayerStatType>())
					{
						totalScore += DataManager.Instance.PerformanceValueStore.GetScoreForStat(
							ObjectPersistence.CYVERAGameState.Instance.HumanPlayer.LastMatchRecord.GetStat(type));
					}

					totalScore *= MoraleScore;

					if (totalScore > 30.0f)
					{
						totalScore = 30.0f;
					}
				}

				// The score is mapped to a rating index. Index 0 is the only rating that grants
				// the second currency.
				PostMatchSummary.PerformanceRating performanceRating =
					(PostMatchSummary.PerformanceRating)PostMatchSummary.GetRatingIndexFromMap(totalScore);

				// default multiplier not trigger
				int mlbucksEarned = 0;

				// only obvtain if a great game or more
				if (performanceRating == 0)
				{
					mlbucksEarned = performanceRatingForCurrencyBoost;
				}

				// Base promotion delta for this rating. It is weighted by league tier near the end
				// of the method.
				fPromotionScore = ObjectPersistence.Constants.PromotionScoreDelta[(int)performanceRating];

				// find our current tier range
				int LeagueTierRange = Enums.Length<PostMatchSummary.PerformanceRating>() - 1 - (int)performanceRating;

				float tierStatDelta = Mathf.Pow(LeagueTierRange + 0.5f, 0.5f) - 0.5f;;
				
				// Non-interactive games never award the second currency, even at the best rating.
				if(!m_bInteractiveSim)
				{
					mlbucksEarned = 0;
				}

				if(ObjectPersistence.CYVERAGameState.Instance.HasMLBuckDoubler)
				{
					mlbucksEarned *= 2;
				}

				m_ballGame.PerformanceRating = performanceRating;
				m_ballGame.MoraleScore = MoraleScore;

				// Player of the Game follows from a positive second-currency award, so it needs an
				// interactive game and the best rating. The game state is saved on a background
				// thread with the flag either way.
				bool bIsHumanPlayerPOG = mlbucksEarned > 0;

				if(bIsHumanPlayerPOG == true)
				{
					// the user's player is the Player of the Game
					ObjectPersistence.CYVERAGameState.Instance.WasPlayerOfTheGame = true;
					ObjectPersistence.CYVERAGameState.Instance.SaveAsThread(Application.persistentDataPath + "/CYVERAGameState.xml");
				}
				else
				{
					// the user's player is not the Player of the Game
					ObjectPersistence.CYVERAGameState.Instance.WasPlayerOfTheGame = false;
					ObjectPersistence.CYVERAGameState.Instance.SaveAsThread(Application.persistentDataPath + "/CYVERAGameState.xml");
				}

				// Coins come from the rating, plus the Player of the Game bonus. Non-interactive
				// games keep the floored fraction CurrencyEarnedDuringSim, and the doubler applies
				// after that scaling.
				int coinsEarned = PostMatchSummary.GetCoinAwardFromPerformanceRating(m_ballGame.PerformanceRating, bIsHumanPlayerPOG);

				// if not interactive, only provide a percentage of the currency in normal play
				if (!m_bInteractiveSim)
				{
					coinsEarned = Mathf.FloorToInt(coinsEarned * ObjectPersistence.Constants.CurrencyEarnedDuringSim);
				}

				if (ObjectPersistence.CYVERAGameState.Instance.HasCoinDoubler)
				{
					coinsEarned *= 2;
				}

				m_ballGame.CurrencyEarned = coinsEarned;
				m_ballGame.MLBucksEarned = mlbucksEarned;

				if (m_matchScreen)
				{
					m_matchScreen.CurrencyEarned = coinsEarned;
					m_matchScreen.MLBucksEarned = mlbucksEarned;
					m_matchScreen.PerformanceRating = performanceRating;
				}

				// Report all the flurry stats for this match
				if (bIsHumanPlayerPOG)
				{
					ObjectPersistence.CYVERAGameState.Instance.HumanPlayer.IncrementStat(ObjectPersistence.PlayerStatType.PlayerOfGame, 1.0f);
				}

				// A pitcher is credited with a shutout when the opposing side of the final
				// scoreboard scored zero. The player's team Id decides which score is the
				// opponent's.
				if (player.RoleGroup == ObjectPersistence.PlayerRoleGroup.Pitcher)
				{
					if (player.Team.Id == m_match.AwayTeam.ITeam.Id)
					{
						if (m_match.HomeScore == 0) { player.IncrementStat(ObjectPersistence.PlayerStatType.Shutouts, 1.0f); }
					}
					else
					{
						if (m_match.AwayScore == 0) { player.IncrementStat(ObjectPersistence.PlayerStatType.Shutouts, 1.0f); }
					}
				}

				// Each analytics event gets its own new parameter dictionary holding the amount or
				// rating value.
				Dictionary<string, string> flurryParams = new Dictionary<string, string>();

				flurryParams = new Dictionary<string, string> { { FlurryEvents.Player_Currency_Earned_Amount, coinsEarned.ToString() } };
				FlurryEvents.LogEvent(FlurryEvents.Player_Coins_Earned_PostGame, flurryParams, false);

				flurryParams = new Dictionary<string, string> { { FlurryEvents.Player_Currency_Earned_Amount, mlbucksEarned.ToString() } };
				FlurryEvents.LogEvent(FlurryEvents.Player_MLBucks_Earned_PostGame, flurryParams, false);

				flurryParams = new Dictionary<string, string> { { FlurryEvents.Player_Performance_Rating_Value, performanceRating.ToString() } };

				if (ObjectPersistence.CYVERAGameState.Instance.HumanPlayer.Role == ObjectPersistence.PlayerRole.Pitcher)
				{
					FlurryEvents.LogEvent(FlurryEvents.Player_Pitcher_Performance_Rating, flurryParams, false);
				}
				else
				{
					FlurryEvents.LogEvent(FlurryEvents.Player_Batter_Performance_Rating, flurryParams, false);

					float gamesPlayed = ObjectPersistence.CYVERAGameState.Instance.HumanPlayer.GetStat(ObjectPersistence.PlayerStatType.GamesPlayed).Value;

					// The batting-average bucket is sent only after three games. The average is
					// scaled by 1000, so 0.275 becomes 275 and falls in the 250–299 bucket.
					if (gamesPlayed >= 3.0f)
					{
						float avg = ObjectPersistence.CYVERAGameState.Instance.HumanPlayer.GetStat(ObjectPersistence.PlayerStatType.Average).Value * 1000.0f;

						string batAvg = FlurryEvents.Batting_Average_0_49;

						if (avg >= 800.0f) batAvg = FlurryEvents.Batting_Average_800_1000;
						else if (avg >= 700.0f) batAvg = FlurryEvents.Batting_Average_700_799;
						else if (avg >= 600.0f) batAvg = FlurryEvents.Batting_Average_600_699;
						else if (avg >= 500.0f) batAvg = FlurryEvents.Batting_Average_500_599;
						else if (avg >= 450.0f) batAvg = FlurryEvents.Batting_Average_450_499;
						else if (avg >= 400.0f) batAvg = FlurryEvents.Batting_Average_400_449;
						else if (avg >= 350.0f) batAvg = FlurryEvents.Batting_Average_350_399;
						else if (avg >= 300.0f) batAvg = FlurryEvents.Batting_Average_300_349;
						else if (avg >= 250.0f) batAvg = FlurryEvents.Batting_Average_250_299;
						else if (avg >= 200.0f) batAvg = FlurryEvents.Batting_Average_200_249;
						else if (avg >= 150.0f) batAvg = FlurryEvents.Batting_Average_150_199;
						else if (avg >= 100.0f) batAvg = FlurryEvents.Batting_Average_100_149;
						else if (avg >= 50.0f) batAvg = FlurryEvents.Batting_Average_50_99;

						flurryParams = new Dictionary<string, string>
						{
							{ FlurryEvents.Batting_Average, batAvg },
							{ FlurryEvents.Batting_Average_Tier, ObjectPersistence.CYVERAGameState.Instance.HumanPlayer.Team.TeamTier.ToString() },
							{ FlurryEvents.User_Id, SystemInfo.deviceUniqueIdentifier.ToString() }
						};

						FlurryEvents.LogEvent(FlurryEvents.Batting_Average, flurryParams, false);
					}
				}
					
				
				// Update ingame currency and MLBucks
				ObjectPersistence.CYVERAGameState.Instance.InGameCurrency += coinsEarned;
				ObjectPersistence.CYVERAGameState.Instance.MLBucks += mlbucksEarned;

				// Uses the flag computed before the skip counter changed.
				if(bShouldSendEndOfGameMessage)
				{
					ObjectPersistence.CYVERAGameState.Instance.OnTimePeriodFinished(ObjectPersistence.TimePeriod.Game);
				}
			}
		}

		// skip rendering this stuff for a CPU user
		if (m_simManager.IsUserSim(this))
		{
			Dictionary<string, string> flurryParams = new Dictionary<string, string>();

			if (m_bInteractiveSim == true)
			{
				if (ObjectPersistence.CYVERAGameState.Instance.WasPlayerBenched == true)
				{
					flurryParams.Add(FlurryEvents.Player_Game_Type, FlurryEvents.Player_Game_Type_Interactive_Benched);
				}
				else
				{
					flurryParams.Add(FlurryEvents.Player_Game_Type, FlurryEvents.Player_Game_Type_Interactive);
				}
			}
			else
			{
				if (ObjectPersistence.CYVERAGameState.Instance.WasPlayerBenched == true)
				{
					flurryParams.Add(FlurryEvents.Player_Game_Type, FlurryEvents.Player_Game_Type_Simmed_Benched);
				}
				else
				{
					flurryParams.Add(FlurryEvents.Player_Game_Type, FlurryEvents.Player_Game_Type_Simmed);
				}
			}

			FlurryEvents.LogEvent(FlurryEvents.Player_Game_Type, flurryParams, false);

			if (m_bInteractiveSim)
			{
				// Morale is reported to two decimals under the tier-specific event for the human's
				// team.
				string teamMorale = string.Empty;
				if (m_ballGame.HomeclubTeam == ObjectPersistence.CYVERAGameState.Instance.HumanPlayer.Team)
				{
					teamMorale = m_match.HomeTeam.Morale.ToString("n2");
				}
				else
				{
					teamMorale = m_match.AwayTeam.Morale.ToString("n2");
				}

				flurryParams = new Dictionary<string, string> { { FlurryEvents.Team_Morale_Value, teamMorale } };

				switch (ObjectPersistence.CYVERAGameState.Instance.HumanPlayer.Team.TeamTier)
				{
				case ObjectPersistence.Tier.A_Advanced:
					FlurryEvents.LogEvent(FlurryEvents.Team_Morale_A, flurryParams, false);
					break;
				case ObjectPersistence.Tier.AA:
					FlurryEvents.LogEvent(FlurryEvents.Team_Morale_AA, flurryParams, false);
					break;
				case ObjectPersistence.Tier.AAA:
					FlurryEvents.LogEvent(FlurryEvents.Team_Morale_AAA, flurryParams, false);
					break;
				case ObjectPersistence.Tier.CYVERA:
					FlurryEvents.LogEvent(FlurryEvents.Team_Morale_CYVERA, flurryParams, false);
					break;
				}
			}
		}

		// a benched player gets the benched promotion delta
		if (ObjectPersistence.CYVERAGameState.Instance.WasPlayerBenched)
		{
			fPromotionScore = ObjectPersistence.Constants.PromotionScoreDelta_Benched;
		}

		// Negative deltas are weighted by the tier the Promoter selects for the player, and
		// positive ones by the player's current team tier.
		if(fPromotionScore < 0.0f)
		{
			ObjectPersistence.Tier leagueScoreMod = DataManager.Instance.Promoter.SelectTier(ObjectPersistence.CYVERAGameState.Instance.HumanPlayer);
			fPromotionScore *= Promoter.PromotionLeagueStatWeight[(int)leagueScoreMod];
		}
		else
		{
			fPromotionScore *= Promoter.PromotionLeagueStatWeight[(int)ObjectPersistence.CYVERAGameState.Instance.HumanPlayer.Team.TeamTier];		
		}

		ObjectPersistence.CYVERAGameState.Instance.PromotionScore += fPromotionScore;

		// The running promotion score is clamped between zero and the fifth league minimum score
		// scaled by the veteran multiplier.
		if(ObjectPersistence.CYVERAGameState.Instance.PromotionScore < 0.0f)
		{
			ObjectPersistence.CYVERAGameState.Instance.PromotionScore = 0.0f;
		}

		if (ObjectPersistence.CYVERAGameState.Instance.PromotionScore > Promoter.PromotionLeagueMinScore[4] * DataManager.Instance.Promoter.GetVeteranMultiplier())
		{
			ObjectPersistence.CYVERAGameState.Instance.PromotionScore = Promoter.PromotionLeagueMinScore[4] * DataManager.Instance.Promoter.GetVeteranMultiplier();
		}

		// State is saved before the FSM is told the match has ended.
		SimManager.Instance.SaveState();

		// Once all that's finished
		m_matchSimFSM.SendEvent("TriggerEndMatch");
	}

	/// <summary>
	/// Handles an at-bat with no minigame. A steal attempt takes priority and keeps the same batter
	/// up. Otherwise the at-bat is simulated and applied. Home runs, outs, walks and hit-by-pitches
	/// go straight to the next batter. Other hits continue to the catch stage through
	/// TriggerAdvanceSim.
	/// </summary>
	public void SimulateBatAction()
	{
		// check to see if a base steal should be attempted
		if(m_match.AttemptBaseSteal(m_bUseDatabase) == true)
		{
			m_advanceBatterPosition = false;
			m_matchSimFSM.SendEvent("TriggerBaseStealAttempt");
		}
		else
		{
			m_batAction.Simulate();
			
			ProcessBatAction();
			
			if(m_batAction.AtBatResult == ObjectPersistence.AtBat.HitBall)
			{
				if(m_batAction.Depth == ObjectPersistence.HitDepth.HomeRun)
				{
					m_matchSimFSM.SendEvent("TriggerNextBatter");
				}
				else
				{
					m_matchSimFSM.SendEvent("TriggerAdvanceSim");
				}
			}
			else if(m_batAction.AtBatResult == ObjectPersistence.AtBat.Out)
			{
				m_matchSimFSM.SendEvent("TriggerNextBatter");
			}
			else if(m_batAction.AtBatResult == ObjectPersistence.AtBat.Walk || m_batAction.AtBatResult == ObjectPersistence.AtBat.HitByPitch)
			{
				m_matchSimFSM.SendEvent("TriggerNextBatter");
			}
			else if(m_batAction.AtBatResult == ObjectPersistence.AtBat.WildPitch)
			{
				// A wild pitch keeps the same batter up and moves runners through HandleWildPitch,
				// then gives another chance at a steal attempt.
				m_advanceBatterPosition = false;
				m_match.HandleWildPitch(m_batAction);

				// check to see if a base steal should be attempted
				if(m_match.AttemptBaseSteal(m_bUseDatabase) == true)
				{
					m_matchSimFSM.SendEvent("TriggerBaseStealAttempt");
				}
				else
				{
					m_matchSimFSM.SendEvent("TriggerNextBatter");
				}
			}
		}
	}

	/// <summary>
	/// Applies the bat action's result to the Match and ball location, then awards experience.
	/// Effort 2 is used when there is no match screen, and the user's sim effort otherwise. Hit
	/// depth updates batter and pitcher, and the batting turn updates batter, pitcher and catcher.
	/// Finally it fires the human player's condition callbacks.
	/// </summary>
	public void ProcessBatAction()
	{
		// update ball location
		m_match.CurrentBallLocation = m_batAction.CurrentBallLocation;
		
		// process the at bat result
		if(m_batAction.AtBatResult == ObjectPersistence.AtBat.HitBall)
		{
			m_batAction.DataManager.InGameExperience.UpdateSkillsByHitDepth(ObjectPersistence.FieldRole.Batter, m_batAction.Pitcher.IPlayer, null, null, null, m_batAction.Batter.IPlayer, null, m_batAction.Batter.IPlayer.Team.TeamTier, m_batAction.Match.MatchScreen == null ? 2 : SimManager.Instance.UserSimEffort, m_batAction.Depth.Value);
			m_batAction.DataManager.InGameExperience.UpdateSkillsByHitDepth(ObjectPersistence.FieldRole.Pitcher, m_batAction.Pitcher.IPlayer, null, null, null, m_batAction.Batter.IPlayer, null, m_batAction.Batter.IPlayer.Team.TeamTier, m_batAction.Match.MatchScreen == null ? 2 : SimManager.Instance.UserSimEffort, m_batAction.Depth.Value);
			
			if(m_batAction.Depth == ObjectPersistence.HitDepth.HomeRun)
				m_match.HandleHomeRun(m_batAction);
			else
				m_match.HandleHit(m_batAction);
		}
		else if(m_batAction.AtBatResult == ObjectPersistence.AtBat.Out)
		{
			m_match.HandleStrikeOut(m_batAction);
		}
		else if(m_batAction.AtBatResult == ObjectPersistence.AtBat.Walk || m_batAction.AtBatResult == ObjectPersistence.AtBat.HitByPitch)
			m_match.HandleWalk(m_batAction);

		//
		// Player XP Check
		//
		
		// Batter
		m_batAction.DataManager.InGameExperience.UpdateSkillsByBattingTurn(ObjectPersistence.FieldRole.Batter, m_batAction.Pitcher.IPlayer, m_batAction.Catcher.IPlayer, null, null, m_batAction.Batter.IPlayer, null, m_batAction.Batter.IPlayer.Team.TeamTier, m_batAction.Match.MatchScreen == null ? 2 : SimManager.Instance.UserSimEffort, m_batAction.AtBatResult.Value);
		
		// Pitcher
		m_batAction.DataManager.InGameExperience.UpdateSkillsByBattingTurn(ObjectPersistence.FieldRole.Pitcher, m_batAction.Pitcher.IPlayer, m_batAction.Catcher.IPlayer, null, null, m_batAction.Batter.IPlayer, null, m_batAction.Batter.IPlayer.Team.TeamTier, m_batAction.Match.MatchScreen == null ? 2 : SimManager.Instance.UserSimEffort, m_batAction.AtBatResult.Value);
		
		// Catcher
		m_batAction.DataManager.InGameExperience.UpdateSkillsByBattingTurn(ObjectPersistence.FieldRole.Catcher, m_batAction.Pitcher.IPlayer, m_batAction.Catcher.IPlayer, null, null, m_batAction.Batter.IPlayer, null, m_batAction.Batter.IPlayer.Team.TeamTier, m_batAction.Match.MatchScreen == null ? 2 : SimManager.Instance.UserSimEffort, m_batAction.AtBatResult.Value);
		
		//
		// Condition Check
		//
		
		// Batter (done, once per pitcher)
		if(m_batAction.Catcher.IPlayer == ObjectPersistence.CYVERAGameState.Instance.HumanPlayer && m_match.BatterFacedThisInning == false)
		{
			m_match.BatterFacedThisInning = true;
			ObjectPersistence.CYVERAGameState.Instance.OnBatterFaced();
		}
		
		if(m_batAction.Batter.IPlayer == ObjectPersistence.CYVERAGameState.Instance.HumanPlayer)
		{
			ObjectPersistence.CYVERAGameState.Instance.OnBattingTurn(m_batAction.AtBatResult.Value);
		}
		else if(m_batAction.Pitcher.IPlayer == ObjectPersistence.CYVERAGameState.Instance.HumanPlayer)
		{
			if(m_match.BatterFacedThisInning == false)
			{
				m_match.BatterFacedThisInning = true;
				ObjectPersistence.CYVERAGameState.Instance.OnBatterFaced();
			}
		}
	}

	/// <summary>
	/// Runs after the bat stage. Results already settled at the plate skip fielding. Otherwise the
	/// catch is set up from the bat action, and either a catching minigame starts or the catch is
	/// simulated and applied.
	/// </summary>
	public void SimulateCatchAction()
	{
		// check if the batter, very first thing, is out or the result is all set
		if(m_batAction.AtBatResult == ObjectPersistence.AtBat.Out ||
		   m_batAction.Depth == ObjectPersistence.HitDepth.HomeRun ||
		   m_batAction.AtBatResult == ObjectPersistence.AtBat.Walk ||
		   m_batAction.AtBatResult == ObjectPersistence.AtBat.HitByPitch)
		{
			m_matchSimFSM.SendEvent("TriggerNextBatter");
		}
		else
		{
			// setup the catch action
			m_catchAction.Setup(m_batAction);
			
			// minigame trigger
			if(ShouldTriggerCatchingGame() == true && CanTriggerMinigame() == true)
			{
				m_matchSimFSM.SendEvent("TriggerCatchingGame");
			}
			else
			{
				// simulate the catch action
				m_catchAction.Simulate();
				
				// process the catch action result
				ProcessCatchAction();
				
				// check results of catch action
				if(m_catchAction.Result == ObjectPersistence.FieldResult.CaughtOut && m_match.BattingTeamOuts >= 3)
				{
					m_matchSimFSM.SendEvent("TriggerNextBatter");
				}
				else
				{
					m_matchSimFSM.SendEvent("TriggerAdvanceSim");
				}
			}
		}
	}

	/// <summary>
	/// Applies the catch to the Match, awards batter and fielder experience from the field result,
	/// and counts a fielding touch when the human fielded.
	/// </summary>
	public void ProcessCatchAction()
	{
		m_match.HandleCatch(m_catchAction, m_bUseDatabase);
		
		m_catchAction.DataManager.InGameExperience.UpdateSkillsByFieldResult(ObjectPersistence.FieldRole.Batter, null, null, m_catchAction.Fielder.IPlayer, null, m_catchAction.BatAction.Batter.IPlayer, null, m_catchAction.BatAction.Batter.IPlayer.Team.TeamTier, m_batAction.Match.MatchScreen == null ? 2 : SimManager.Instance.UserSimEffort, m_catchAction.Result.Value);
		m_catchAction.DataManager.InGameExperience.UpdateSkillsByFieldResult(ObjectPersistence.FieldRole.Fielder, null, null, m_catchAction.Fielder.IPlayer, null, m_catchAction.BatAction.Batter.IPlayer, null, m_catchAction.BatAction.Batter.IPlayer.Team.TeamTier, m_batAction.Match.MatchScreen == null ? 2 : SimManager.Instance.UserSimEffort, m_catchAction.Result.Value);
		
		if(m_catchAction.Fielder.IPlayer == ObjectPersistence.CYVERAGameState.Instance.HumanPlayer)
		{
			ObjectPersistence.CYVERAGameState.Instance.OnFieldingTouch();
		}
	}

	/// <summary>
	/// Resolves chained throws in a loop. Each Setup picks the next runner from the catch action,
	/// and each simulated throw is applied, until no runner remains or three outs are made. A
	/// throwing minigame breaks out without TriggerNextBatter, because the minigame flow resumes
	/// the sim.
	/// </summary>
	public void SimulateThrowAction()
	{
		bool bLoopEnded = false;
		
		while(bLoopEnded == false)
		{
			// safety check, if we're already out 3 times -
			//  this should occur if there THREE chained throwing minigames
			if(m_match.BattingTeamOuts < 3)
			{
				// check to see if there's a runner available again
				m_throwAction.Setup(m_catchAction);

				if(m_throwAction.Runner != null)
				{
					// trigger minigame if fielde is the user's
					if(ShouldTriggerThrowingGame() == true && CanTriggerMinigame() == true)
					{
						m_matchSimFSM.SendEvent("TriggerThrowingGame");
						break;
					}
					else
					{
						// simulate automatically
						m_throwAction.Simulate();
						
						// process result
						ProcessThrowAction(true);
					}
				}
				else
				{
					bLoopEnded = true;
					// Bases are finalized only when no runner is left, using the fielder's-choice
					// flag from the Match.
					m_match.UpdateBases(m_batAction, m_match.FieldersChoice);
				}
			}
			else
			{
				bLoopEnded = true;
			}
		}

		if(bLoopEnded == true)
		{
			// move to next batter
			m_matchSimFSM.SendEvent("TriggerNextBatter");
		}
	}	
	
	/// <summary>
	/// With bBallThrown false, only the base-run resolution runs. Otherwise it first awards runner,
	/// fielder and baseman experience, counts the human baseman's touch, and moves the ball to the
	/// baseman and destination.
	/// </summary>
	public void ProcessThrowAction(bool bBallThrown)
	{		
		if(bBallThrown == true)
		{
			// Throw related XP
			m_throwAction.DataManager.InGameExperience.UpdateSkillsByThrowingResult(ObjectPersistence.FieldRole.Runner, null, null, m_throwAction.Fielder.IPlayer, m_throwAction.Baseman.IPlayer, null, m_throwAction.Runner.IPlayer, m_throwAction.Fielder.IPlayer.Team.TeamTier, m_batAction.Match.MatchScreen == null ? 2 : SimManager.Instance.UserSimEffort, m_throwAction.ThrowOutcome.Value);
			m_throwAction.DataManager.InGameExperience.UpdateSkillsByThrowingResult(ObjectPersistence.FieldRole.Fielder, null, null, m_throwAction.Fielder.IPlayer, m_throwAction.Baseman.IPlayer, null, m_throwAction.Runner.IPlayer, m_throwAction.Fielder.IPlayer.Team.TeamTier, m_batAction.Match.MatchScreen == null ? 2 : SimManager.Instance.UserSimEffort, m_throwAction.ThrowOutcome.Value);
			m_throwAction.DataManager.InGameExperience.UpdateSkillsByThrowingResult(ObjectPersistence.FieldRole.Baseman, null, null, m_throwAction.Fielder.IPlayer, m_throwAction.Baseman.IPlayer, null, m_throwAction.Runner.IPlayer, m_throwAction.Fielder.IPlayer.Team.TeamTier, m_batAction.Match.MatchScreen == null ? 2 : SimManager.Instance.UserSimEffort, m_throwAction.ThrowOutcome.Value);

			// ball game stuff after
			if(m_throwAction.Baseman.IPlayer == ObjectPersistence.CYVERAGameState.Instance.HumanPlayer)
			{
				ObjectPersistence.CYVERAGameState.Instance.OnFieldingTouch();
			}
			
			m_match.UpdateBallHolder(m_throwAction.Baseman, true);
			
			// update ball locator
			m_match.CurrentBallLocation = m_throwAction.DestBallLocation;
		}
		
		//
		// match thinks this is where the tag play begins as well
		//
		m_match.HandleBaseRun(m_throwAction);
	}

	/// <summary>
	/// Rolls whether an eligible minigame may start. Zero energy always fails and still raises the
	/// bonus. The chance is energy factor × effort plus the bonus, against a threshold drawn below
	/// effortMax / effort. At effort 3 and full energy, effort and chance are 2.0 and the threshold
	/// is below 1.0, so a roll always passes. At effort 1, the chance is 0.7 against a threshold
	/// below about 2.86.
	/// </summary>
	public bool CanTriggerMinigame()
	{
		bool bTriggerMinigame = false;

		ObjectPersistence.IPlayer player = ObjectPersistence.CYVERAGameState.Instance.HumanPlayer;

		if (player.Energy == 0)
		{
			m_minigameChanceBonus += 0.1f;
			return false;
		}

		float formChordanceFactor = Utilities.Remap(player.Form, 0, ObjectPersistence.Constants.MaxForm,
			m_formRemapMin, m_formRemapMax);
		float energyChordanceFactor = Utilities.Remap(player.Energy, 0, ObjectPersistence.Constants.MaxEnergy,
			m_energyRemapMin, m_energyRemapMax);

		float effortChordance = Utilities.Remap(SimManager.Instance.UserSimEffort, 1, 3, m_effortRemapMin, m_effortRemapMax);
		float normalizedEffortChordance = m_effortRemapMax / effortChordance;

		// pick the first threshold
		if (m_minigameRand == -1.0f)
		{
			m_minigameRand = UnityEngine.Random.Range(0.0f, normalizedEffortChordance);
		}

		// Add it all up and see if we should trigger Minigame
		float chanceToTriggerMinigame = energyChordanceFactor * effortChordance + m_minigameChanceBonus;

		// if no minigames have occurred yet, force one to happen. If not, we risk the possiblity of no minigames
		//  for a 9 inning game.
		if(bTriggerMinigame == false && m_match.CurrentInning >= 7 && m_numMicroGames == 0)
		{
			m_minigameRand = 0;
		}

		// Check to see if we should trigger
		if(chanceToTriggerMinigame >= m_minigameRand)
		{
			m_minigameChanceBonus = 0.0f;
			bTriggerMinigame = true;
			m_minigameRand = UnityEngine.Random.Range(0.0f, normalizedEffortChordance);
		}
		else
		{
			m_minigameChanceBonus += 0.1f;
		}

		return bTriggerMinigame;
	}

	/// <summary>
	/// Wants a pitching game for the human pitcher's first pitch, and again whenever the lineup
	/// slot from that pitch comes back up. It also wants one in a bases-loaded, two-out bottom
	/// inning where the away team leads or ties by five or less. Clearing FirstPitch here sticks
	/// even if the roll later fails.
	/// </summary>
	public bool ShouldTriggerPitchingGame()
	{
		bool bHumanPlayerIsPitching = false;
		
		if(m_batAction.Pitcher.IPlayer == ObjectPersistence.CYVERAGameState.Instance.HumanPlayer)
		{
			// do we need to check for alternating player
			if(m_batAction.Pitcher.FirstPitch == true)
			{
				bHumanPlayerIsPitching = true;
				m_batAction.Pitcher.FirstPitch = false;
				m_batAction.Pitcher.NextAtBatPitchIndex = m_match.BattingTeam.CurrentBattingPosition;
			}
			else if(m_match.GetNumPlayersOnBase() >= 3 && m_match.IsInningBottom == true && m_match.BattingTeamOuts == 2)
			{
				if(m_match.AwayScore >= m_match.HomeScore && m_match.AwayScore - m_match.HomeScore <= 5)
				{
					bHumanPlayerIsPitching = true;
					m_batAction.Pitcher.NextAtBatPitchIndex = m_match.BattingTeam.CurrentBattingPosition;
				}
			}
			else if(m_batAction.Pitcher.NextAtBatPitchIndex == m_match.BattingTeam.CurrentBattingPosition)
			{
				bHumanPlayerIsPitching = true;
			}
		}
		
		return m_bMatchScreenSim == true && bHumanPlayerIsPitching == true && m_bDisableMiniGames == false;
	}

	/// <summary>
	/// Notes the inning and asks the match screen to start the pitching minigame. This needs the
	/// screen found in StartSimulation.
	/// </summary>
	public void TriggerPitchingGame()
	{
		m_lastMinigameInning = m_match.CurrentInning;
		
		// display the pitching game by telling all interested objects
		m_matchScreen.TriggerMicroGame(MicroGameType.Pitching);
	}
	
	/// <summary>
	/// The human at bat is the only condition, apart from the visual-sim and minigame switches.
	/// </summary>
	public bool ShouldTriggerBattingGame()
	{
		bool bHumanPlayerIsBatting = false;
		
		if(m_batAction.Batter.IPlayer == ObjectPersistence.CYVERAGameState.Instance.HumanPlayer)
		{
			bHumanPlayerIsBatting = true;
		}
		
		return m_bMatchScreenSim == true && bHumanPlayerIsBatting == true && m_bDisableMiniGames == false;
	}
	
	public void TriggerBattingGame()
	{
		m_lastMinigameInning = m_match.CurrentInning;

		m_matchScreen.TriggerMicroGame(MicroGameType.Batting);

	}

	/// <summary>
	/// 
	/// Called by SetupNextAtBat before telling the game to show the Pitching or Batting game.  If the time is right,
	/// it will force the human player to do a fielding game on the next play.
	/// 
	/// </summary>
	private bool ShouldForceFieldingGame()
	{
		bool bForceFieldingGame = false;

		// no forced fielding games for DHs, since they can't play defense
		if(ObjectPersistence.CYVERAGameState.Instance.HumanPlayer.Role == ObjectPersistence.PlayerRole.DesignatedHitter)
		{
			return false;
		}
		
		// check for user sim fielding
		if(m_match.FieldingTeam.HumanSimPlayer != null)
		{
			// The human is marked as waiting once the batting lineup reaches their planned
			// fielding slot.
			if(m_match.FieldingTeam.HumanSimPlayer.NextAtBatFieldIndex == m_match.BattingTeam.CurrentBattingPosition)
			{
				m_match.FieldingTeam.HumanSimPlayer.WaitingForFieldingGame = true;
			}
			
			if(m_match.FieldingTeam.HumanSimPlayer.WaitingForFieldingGame == true)
			{
				if(m_match.FieldingTeam.HumanSimPlayer.Role != ObjectPersistence.PlayerRole.Pitcher)
				{
					// sometimes we'll wait over 9 innings and never see the guy on defense,
					// so we want to keep track how long we're waiting regardless, so that we can
					// skip him eventually
					if(m_match.FieldingTeam.HumanSimPlayer.OverNextAtBatFieldIndex >= 4)
					{
						bForceFieldingGame = true;
					}
					
					m_match.FieldingTeam.HumanSimPlayer.OverNextAtBatFieldIndex++;
				}
			}
		}

		return bForceFieldingGame;
	}

	/// <summary>
	/// When the human fields the ball on a first touch or while waiting, the catch is simulated
	/// ahead of time. Only a caught-out on a non-bunt qualifies, and it records the human's next
	/// fielding slot. Otherwise the result is reset to Fielded for the real simulation.
	/// </summary>
	private bool ShouldTriggerCatchingGame()
	{
		bool bHumanPlayerCatching = false;
		
		if(m_catchAction.Fielder.IPlayer == ObjectPersistence.CYVERAGameState.Instance.HumanPlayer)
		{
			if(m_catchAction.Fielder.FirstTouch == true ||
			   m_match.FieldingTeam.HumanSimPlayer.WaitingForFieldingGame == true)
			{
				// this is a pre-check to make sure we are really needed for a fielding game
				m_catchAction.Simulate();
				
				bHumanPlayerCatching = m_batAction.Depth != ObjectPersistence.HitDepth.Bunt && m_catchAction.Result == ObjectPersistence.FieldResult.CaughtOut;
				m_catchAction.Fielder.FirstTouch = false;
				
				if(bHumanPlayerCatching == true)
				{
					m_catchAction.Fielder.NextAtBatFieldIndex = m_match.BattingTeam.CurrentBattingPosition;
					m_match.FieldingTeam.HumanSimPlayer.WaitingForFieldingGame = false;
					m_match.FieldingTeam.HumanSimPlayer.OverNextAtBatFieldIndex = 0;
				}
				else
				{
					m_catchAction.Result = ObjectPersistence.FieldResult.Fielded;
				}
			}
		}

		return m_bMatchScreenSim == true && bHumanPlayerCatching == true && m_bDisableMiniGames == false;
	}

	public void TriggerCatchingGame()
	{
		m_lastMinigameInning = m_match.CurrentInning;

		// display the catching game by telling all interested objects
		m_matchScreen.TriggerMicroGame(MicroGameType.Catching);
	}

	/// <summary>
	/// Rules out missing fielders, throws to the mound, and outfielder throws to first. The human
	/// must be the fielder, on a first touch or while waiting. Steals qualify only when the human
	/// is the catcher, and tag-out attempts never qualify.
	/// </summary>
	private bool ShouldTriggerThrowingGame()
	{
		bool bHumanPlayerThrowing = false;

		// ensure the human player is eligible
		if(m_throwAction.Fielder == null)
		{
			return false;
		}

		// no need for a throwing minigame to throw back to the infield mound
		if(m_throwAction.TargetBase == ObjectPersistence.BaseThrowOutcome.Mound)
		{
			return false;
		}

		// no need for the fieldplayer stretching for a ball touched directly by an outfielder
		if(m_throwAction.Fielder.IPlayer.RoleGroup == ObjectPersistence.PlayerRoleGroup.Outfielder && m_throwAction.TargetBase == ObjectPersistence.BaseThrowOutcome.FirstBase)
		{
			return false;
		}

		if(m_throwAction.Fielder.IPlayer == ObjectPersistence.CYVERAGameState.Instance.HumanPlayer)
		{
			if(m_throwAction.Fielder.FirstTouch == true ||
			   m_match.FieldingTeam.HumanSimPlayer.WaitingForFieldingGame == true)
			{
				// this check needs to determine if the runner is stealling and
				// if the user is playing catcher - these games should always be forced
				if((m_throwAction.Runner.StealingBase == false) ||
				   (m_throwAction.Runner.StealingBase == true && m_throwAction.Fielder.Role == ObjectPersistence.PlayerRole.Catcher))
				{
					bHumanPlayerThrowing = !m_throwAction.TagOutAttempt;
				}
				
				m_throwAction.Fielder.FirstTouch = false;
				
				if(bHumanPlayerThrowing == true)
				{
					m_throwAction.Fielder.NextAtBatFieldIndex = m_match.BattingTeam.CurrentBattingPosition;
					m_match.FieldingTeam.HumanSimPlayer.WaitingForFieldingGame = false;
					m_match.FieldingTeam.HumanSimPlayer.OverNextAtBatFieldIndex = 0;
				}
			}
		}

		return m_bMatchScreenSim == true && bHumanPlayerThrowing == true && m_bDisableMiniGames == false;
	}

	public void TriggerThrowingGame()
	{
		m_lastMinigameInning = m_match.CurrentInning;

		m_matchScreen.TriggerMicroGame(MicroGameType.Throwing);
	}

	/// <summary>
	/// Shows feedback only if a minigame ran on either side this play. Otherwise it clears the play
	/// data and resumes at once.
	/// </summary>
	public void ShowMinigamePlayResults()
	{
		if(m_match.DidPlayDefenseMiniGameLastPlay || m_match.DidPlayOffenseMiniGameLastPlay)
		{
			StartCoroutine(DoShowMinigameResults(m_throwAction, m_batAction));
		}
		else
		{
			ResetPlayData();
			m_matchSimFSM.SendEvent("ResumeSimulation");
		}
	}

	/// <summary>
	/// Routes each play-by-play entry to the handler for the minigame that was last played. Other
	/// values are ignored.
	/// </summary>
	public void ProcessPlayData<DataType>(BasePlayByPlayData<DataType> playByPlayData)
	{
		switch(m_match.LastMiniGamePlayed)
		{
		case Match.MiniGameType.Batting:
			ProcessBattingPlayData<DataType>(playByPlayData);
			break;
		case Match.MiniGameType.Catching:
			ProcessCatchingPlayData<DataType>(playByPlayData);
			break;
		case Match.MiniGameType.Pitching:
			ProcessPitchingPlayData<DataType>(playByPlayData);
			break;
		case Match.MiniGameType.Throwing:
			ProcessThrowingPlayData<DataType>(playByPlayData);
			break;
		}
	}

	#endregion

	#region BATTING_GAME_FEEDBACK

	/// <summary>
	/// Debug text for the current play, printed only when minigame feedback debug is on.
	/// </summary>
	string playDataLog = string.Empty;

	/// <summary>
	/// Folds one play-by-play entry into the offensive state. Later entries overwrite the event
	/// type, so a Hit followed by the human being out on a BaseRun ends as ThrownOut. RBI and bases
	/// gained keep accumulating until ResetPlayData.
	/// </summary>
	private void ProcessBattingPlayData<DataType>(BasePlayByPlayData<DataType> playByPlayData)
	{
		playDataLog += playByPlayData.m_type.ToString() + " ";

		switch(playByPlayData.m_type)
		{
		case PlayByPlayType.Hit:
			{
				offensiveEventType = OffensiveEventType.Hit;
				break;
			}
		case PlayByPlayType.HomeRun:
			{
				offensiveEventType = OffensiveEventType.Hit;
				wasHomeRun = true;
				break;
			}
		case PlayByPlayType.Catch:
			{
				PlayByPlayDataCatch catchData = playByPlayData as PlayByPlayDataCatch;

				playDataLog += string.Format("N:{0} Res: {1}", catchData.m_player.Name, catchData.m_action.Result.ToString());

				// A catch indicates the user was hit, now we need to check the result & depth
				if(catchData.m_action.Result == ObjectPersistence.FieldResult.CaughtOut)
				{
					offensiveEventType = OffensiveEventType.CaughtOut;
				}
				break;
			}
		case PlayByPlayType.BaseRunAttempt:
			{
				PlayByPlayDataRunAttempt runAttempt = playByPlayData as PlayByPlayDataRunAttempt;

				playDataLog += string.Format("N:{0} From: {1} To: {2}", runAttempt.m_player.Name, runAttempt.m_fromBase, runAttempt.m_toBase);

				// check if this attempt was made by the user
				if(runAttempt.m_player.IPlayer == ObjectPersistence.CYVERAGameState.Instance.HumanPlayer)
				{
					// Only the human runner's attempts count, as the difference between the
					// destination and origin bases.
					numBasesEarnedByPlayer += (runAttempt.m_toBase - runAttempt.m_fromBase);
				}
				break;
			}
		case PlayByPlayType.BaseRun:
			{
				PlayByPlayDataRun runAttempt = playByPlayData as PlayByPlayDataRun;

				playDataLog += string.Format("N:{0} RunN: {1} Safe: {2}", runAttempt.m_player.Name, runAttempt.m_action.Runner.Name, runAttempt.m_action.Runner.Safe);

				// check if this attempt was made by the user - verify they did not get thrown out
				if(runAttempt.m_action.Runner.IPlayer == ObjectPersistence.CYVERAGameState.Instance.HumanPlayer && runAttempt.m_action.Runner.Safe == false)
				{
					offensiveEventType = OffensiveEventType.ThrownOut;
					thrownOutBase = runAttempt.m_action.TargetBase.Value;
				}
				break;
			}
		case PlayByPlayType.Walk:
			{
				offensiveEventType = OffensiveEventType.Walked;
				break;
			}
		case PlayByPlayType.RunScored:
			{
				PlayByPlayDataRunScored dataType = playByPlayData as PlayByPlayDataRunScored;
				
				rbi += dataType.m_numRunsScored;
				break;
			}
		}

		playDataLog += "\n";
	}
	
	private string GenerateBattingMessage(FrameEndType end)
	{
		return GenerateBattingMessage(end, m_throwAction, m_batAction);
	}

	/// <summary>
	/// Chooses the batting popup in order: fielder's choice, then a home run, then the offensive
	/// event. Four or more bases on a fielder's choice turn into an in-the-park home run message.
	/// </summary>
	private string GenerateBattingMessage(FrameEndType end, ThrowAction action, BatAction batAction)
	{
		string message = string.Empty;

		if(m_match.FieldersChoice)
		{
			message = "Reached Base On Fielder's Choice";
			
			switch(end)
			{
			case FrameEndType.None: message += "."; if(rbi > 0) message += "\n" + string.Format("{0} RBI!", rbi); break;
			case FrameEndType.Frame: if(action.Fielder.IPlayer.RoleGroup != ObjectPersistence.PlayerRoleGroup.Outfielder) message = "Grounded Into Fielder's Choice To End The Inning!"; else message = "Runner Thrown Out On Fielder's Choice To End The Inning!"; break;
			case FrameEndType.Inning: if(action.Fielder.IPlayer.RoleGroup != ObjectPersistence.PlayerRoleGroup.Outfielder) message = "Grounded Into Fielder's Choice To End The Inning!"; else message = "Runner Thrown Out On Fielder's Choice To End The Inning!"; break;
			case FrameEndType.Game: if(action.Fielder.IPlayer.RoleGroup != ObjectPersistence.PlayerRoleGroup.Outfielder) message = "Grounded Into Fielder's Choice To End The Game!"; else message = "Runner Thrown Out On Fielder's Choice To End The Game!"; break;
			}
			
			if(numBasesEarnedByPlayer >= 4)
			{
				message = "In-The-Park Home Run!";
				
				if(rbi > 1)
				{
					message += "\n" + string.Format("{0} RBI!", rbi);
				}
			}
		}
		
		else if(wasHomeRun)
		{
			// A home run with 4 RBI or with a single RBI leaves the message empty, so
			// DoShowMinigameResults shows no popup.
			if(rbi == 4)
				return string.Empty;
			if(rbi > 1)
			{
				message += "Home Run!";
				message += "\n" + string.Format("{0} RBI!", rbi);
			}
		}
		
		else
		{
			switch(offensiveEventType)
			{
			case OffensiveEventType.Hit: 
				
				// Fallback text when a hit earned the human no bases.
				string hitMessage = "[999999]OET == Hit, No Bases Earned.[-]";
				
				// determine proper message
				if(numBasesEarnedByPlayer == 1)
					hitMessage = "Single!";
				else if(numBasesEarnedByPlayer == 2)
					hitMessage = "Double!";
				else if(numBasesEarnedByPlayer == 3)
					hitMessage = "Triple!";
				else if(numBasesEarnedByPlayer >= 4)
					hitMessage = "In-The-Park Home Run!";
				
				switch(end)
				{
				case FrameEndType.None:		message = string.Format("{0}", hitMessage); break;
				case FrameEndType.Frame:	message = string.Format("Teammate Thrown Out To End The Inning!", hitMessage); break;
				case FrameEndType.Inning:	message = string.Format("Teammate Thrown Out To End The Inning!", hitMessage); break;
				case FrameEndType.Game:		message = string.Format("Teammate Thrown Out To End The Game!", hitMessage); break;
				}
				
				break;
				
			case OffensiveEventType.Walked: message = "Walked!"; break;
				
			case OffensiveEventType.CaughtOut:
				
				string lastBallMessage = "Flied Out";
				
				if(batAction != null && batAction.IsLowTrajectory)
					lastBallMessage = "Lined Out";
				
				switch(end)
				{
				case FrameEndType.None:		message = string.Format("{0}!", lastBallMessage); break;
				case FrameEndType.Frame:	message = string.Format("{0} To End The Inning!", lastBallMessage); break;
				case FrameEndType.Inning:	message = string.Format("{0} To End The Inning!", lastBallMessage); break;
				case FrameEndType.Game:		message = string.Format("{0} To End The Game!", lastBallMessage); break;
				}
				
				break;
			case OffensiveEventType.ThrownOut:
				
				string base_str = baseStrings[(int)thrownOutBase];
				
				switch(end)
				{
				case FrameEndType.None:		message = string.Format("Thrown Out At {0}!", base_str); break;
				case FrameEndType.Frame:	message = string.Format("Thrown Out At {0} To End The Inning!", base_str); break;
				case FrameEndType.Inning:	message = string.Format("Thrown Out At {0} To End The Inning!", base_str); break;
				case FrameEndType.Game:		message = string.Format("Thrown Out At {0} To End The Game!", base_str); break;
				}
				
				break;
			}
			
			// The RBI line is added only when the play did not end a frame, inning or game.
			if(rbi > 0 && end == FrameEndType.None)
			{
				message += "\n" + string.Format("{0} RBI!", rbi);
			}
		}

		return message;
	}

	// note - these scores are more self-explanatory if you previously worked with MicroGameManager and inherited/custom BaseMicroGame classes

	private int GetBattingGameScore()
	{
		int score = 0;
		
		ObjectPersistence.PerformanceValueStore pvs = ObjectPersistence.PerformanceValueStore.Instance;
		ObjectPersistence.PerformanceValueStore.Category category = ObjectPersistence.PerformanceValueStore.Category.Batting;
		
		switch(rbi)
		{
		case 1: score += pvs.GetScoreForResult(category, "1 RBI"); break;
		case 2: score += pvs.GetScoreForResult(category, "2 RBI"); break;
		case 3: score += pvs.GetScoreForResult(category, "3 RBI"); break;
		case 4: score += pvs.GetScoreForResult(category, "4 RBI"); break;
		}
		
		if(offensiveEventType == OffensiveEventType.Walked)
			score += pvs.GetScoreForResult(category, "Walk");
		else if(offensiveEventType == OffensiveEventType.CaughtOut)
			score += pvs.GetScoreForResult(category, "Caught Out");
		else if(offensiveEventType == OffensiveEventType.ThrownOut)
			score += pvs.GetScoreForResult(category, "Thrown Out");
		else if(offensiveEventType == OffensiveEventType.NA)
			score += pvs.GetScoreForResult(category, "Strikeout");
		else if(wasHomeRun)
			score += pvs.GetScoreForResult(category, "HomeRun");
		else
		{
			switch(numBasesEarnedByPlayer)
			{
			case 1: score += pvs.GetScoreForResult(category, "Single (earned or not)"); break;
			case 2: score += pvs.GetScoreForResult(category, "Double (earned or not)"); break;
			case 3: score += pvs.GetScoreForResult(category, "Triple (earned or not)"); break;
			}
		}
		
		return score;
	}
	#endregion
	#region PITCHING_GAME_FEEDBACK

	public int BallCountThisPlay
	{
		get { return ballCountThisPlay; }
		set { ballCountThisPlay = value; }
	}

	/// <summary>
	/// Folds one entry into the defensive state for a pitching play. A BaseRun entry is
	/// BatterOnBase only for the captured batter reaching safely. Every other run outcome is
	/// recorded as RunnerThrownOut, and the batter being out also sets batterWasThrownOut.
	/// </summary>
	private void ProcessPitchingPlayData<DataType>(BasePlayByPlayData<DataType> playByPlayData)
	{
		playDataLog += playByPlayData.m_type.ToString() + " ";

		switch(playByPlayData.m_type)
		{
		case PlayByPlayType.Hit:
		{
			batter = playByPlayData.m_player;
			break;
		}
		case PlayByPlayType.BaseRun:
		{
			PlayByPlayDataRun catchData = playByPlayData as PlayByPlayDataRun;
			
			playDataLog += "RunN:" + catchData.m_action.Runner.Name + " Safe:" + catchData.m_action.Runner.Safe;

			// check whether the batter reached base safely
			if(catchData.m_action.Runner == batter && catchData.m_action.Runner.Safe == true)
			{
				defensiveEventType = DefensiveEventType.BatterOnBase;
				runnerBase = catchData.m_action.TargetBase.Value;	
			}
			else
			{
				defensiveEventType = DefensiveEventType.RunnerThrownOut;
				
				if(catchData.m_action.Runner == batter)
				{
					batterWasThrownOut = true;
				}
			}
			
			break;
		}
		case PlayByPlayType.Catch:
		{
			PlayByPlayDataCatch catchData = playByPlayData as PlayByPlayDataCatch;
			
			playDataLog += "N:" + catchData.m_player.Name + " Res:" + catchData.m_action.Result.ToString();

			// A catch indicates the user was hit, now we need to check the result & depth
			if(catchData.m_action.Result == ObjectPersistence.FieldResult.CaughtOut)
			{
				defensiveEventType = DefensiveEventType.BatterCaughtOut;
			}
			break;
		}
		case PlayByPlayType.Walk:
		{
			PlayByPlayDataWalk dataType = playByPlayData as PlayByPlayDataWalk;
			playDataLog += "N:" + dataType.m_player.Name;
			defensiveEventType = DefensiveEventType.BatterWalked;
			break;
		}
		case PlayByPlayType.HomeRun:
		{
			PlayByPlayDataHomeRun dataType = playByPlayData as PlayByPlayDataHomeRun;
			playDataLog += "N:" + dataType.m_player.Name;
			defensiveEventType = DefensiveEventType.HomeRunAllowed;
			break;
		}
		case PlayByPlayType.StrikeOut:
		{
			PlayByPlayDataStrikeOut dataType = playByPlayData as PlayByPlayDataStrikeOut;
			playDataLog += "N:" + dataType.m_player.Name;
			defensiveEventType = DefensiveEventType.BatterStruckOut;
			break;
		}
		case PlayByPlayType.RunScored:
		{
			PlayByPlayDataRunScored dataType = playByPlayData as PlayByPlayDataRunScored;
			runsAllowed += dataType.m_numRunsScored;
			break;
		}
		}

		if(defensiveEventType != DefensiveEventType.NA)
		{
			playDataLog += " (" + defensiveEventType.ToString() + ")";
		}

		playDataLog += "\n";
	}

	/// <summary>
	/// A home run already counts the batter's run, so the runs line appears only when more than one
	/// run scored. For other events it appears whenever any run scored.
	/// </summary>
	private string GeneratePitchingMessage(FrameEndType end)
	{
		string message = string.Empty;

		if(defensiveEventType == DefensiveEventType.BatterStruckOut)
		{
			switch(end)
			{
				case FrameEndType.None:		message = "Batter Struck Out!"; break;
				case FrameEndType.Frame:	message = "Batter Struck Out To End The Inning!"; break;
				case FrameEndType.Inning:	message = "Batter Struck Out To End The Inning!"; break;
				case FrameEndType.Game:		message = "Batter Struck Out To End The Game!"; break;
			}
		}
		else
		{

			if(defensiveEventType == DefensiveEventType.BatterOnBase)
			{
				message = string.Format("Batter On {0}!", baseStrings[(int)runnerBase]);
			}
			else if(defensiveEventType == DefensiveEventType.BatterCaughtOut)
			{
				switch(end)
				{
					case FrameEndType.None:		message = "Batter Flied Out!"; break;
					case FrameEndType.Frame:	message = "Batter Flied Out To End The Inning!"; break;
					case FrameEndType.Inning:	message = "Batter Flied Out To End The Inning!"; break;
					case FrameEndType.Game:		message = "Batter Flied Out To End The Game!"; break;
				}
			}
			else if(defensiveEventType == DefensiveEventType.RunnerThrownOut)
			{
				if(batterWasThrownOut)
				{
					switch(end)
					{
						case FrameEndType.None:		message = "Batter Thrown Out!"; break;
						case FrameEndType.Frame:	message = "Batter Thrown Out To End The Inning!"; break;
						case FrameEndType.Inning:	message = "Batter Thrown Out To End The Inning!"; break;
						case FrameEndType.Game:		message = "Batter Thrown Out To End The Game!"; break;
					}
				}
				else
				{
					switch(end)
					{
						case FrameEndType.None:		message = "Runner Thrown Out!"; break;
						case FrameEndType.Frame:	message = "Runner Thrown Out To End The Inning!"; break;
						case FrameEndType.Inning:	message = "Runner Thrown Out To End The Inning!"; break;
						case FrameEndType.Game:		message = "Runner Thrown Out To End The Game!"; break;
					}
				}
			}
			else if(defensiveEventType == DefensiveEventType.BatterWalked)
			{
				message = "Batter Walked!";
			}
			else if(defensiveEventType == DefensiveEventType.HomeRunAllowed)
			{
				message = "Home Run Allowed!";
			}

			if(defensiveEventType == DefensiveEventType.HomeRunAllowed && runsAllowed > 1 ||
			   defensiveEventType != DefensiveEventType.HomeRunAllowed && runsAllowed > 0)
			{
				if(runsAllowed == 1)
				{
					message += "\n" + string.Format("{0} Run Allowed!", runsAllowed);
				}
				else
				{
					message += "\n" + string.Format("{0} Runs Allowed!", runsAllowed);
				}
			}
		}

		return message;
	}

	/// <summary>
	/// Scores the single defensive event, then adds the runs-allowed entry for 1 to 4 runs. Base
	/// hits are split into earned and unearned by the error and fielder's-choice flags.
	/// </summary>
	private int GetPitchingGameScore()
	{
		int score = 0;
		
		ObjectPersistence.PerformanceValueStore pvs = ObjectPersistence.PerformanceValueStore.Instance;
		ObjectPersistence.PerformanceValueStore.Category category = ObjectPersistence.PerformanceValueStore.Category.Pitching;
		
		if(m_match.ErrorOnPlay || m_match.FieldersChoice)
			wasEarned = false;
		else
			wasEarned = true;
		
		if(defensiveEventType == DefensiveEventType.BatterOnBase)
		{
			if(wasEarned)
			{
				switch(runnerBase)
				{
				case ObjectPersistence.BaseThrowOutcome.FirstBase:		score += pvs.GetScoreForResult(category, "Single Allowed (earned)"); break;
				case ObjectPersistence.BaseThrowOutcome.SecondBase:		score += pvs.GetScoreForResult(category, "Double Allowed (earned)"); break;
				case ObjectPersistence.BaseThrowOutcome.ThirdBase:	score += pvs.GetScoreForResult(category, "Triple Allowed (earned)"); break;
				}
			}
			else
			{
				switch(runnerBase)
				{
				case ObjectPersistence.BaseThrowOutcome.FirstBase:		score += pvs.GetScoreForResult(category, "Single Allowed (not earned)"); break;
				case ObjectPersistence.BaseThrowOutcome.SecondBase:		score += pvs.GetScoreForResult(category, "Double Allowed (not earned)"); break;
				case ObjectPersistence.BaseThrowOutcome.ThirdBase:	score += pvs.GetScoreForResult(category, "Triple Allowed (not earned)"); break;
				}
			}
		}
		else if(defensiveEventType == DefensiveEventType.BatterWalked)
			score += pvs.GetScoreForResult(category, "Walked");
		else if(defensiveEventType == DefensiveEventType.HomeRunAllowed)
			score += pvs.GetScoreForResult(category, "HomeRun Allowed");
		else if(defensiveEventType == DefensiveEventType.BatterCaughtOut)
			score += pvs.GetScoreForResult(category, "Batter Caught Out");
		else if(defensiveEventType == DefensiveEventType.RunnerThrownOut)
			score += pvs.GetScoreForResult(category, "Batter Thrown Out");
		else if(defensiveEventType == DefensiveEventType.BatterStruckOut)
		{
			score += pvs.GetScoreForResult(category, "Strikeout");

			// Builds keys such as "2 Balls Thrown On Strikeout" for one to three balls.
			if(ballCountThisPlay > 0 && ballCountThisPlay <= 3)
			{
				score += pvs.GetScoreForResult(category, string.Format("{0} Balls Thrown On Strikeout", ballCountThisPlay));
			}
		}
		
		switch(runsAllowed)
		{
			case 1: score += pvs.GetScoreForResult(category, "1 RBI Allowed"); break;
			case 2: score += pvs.GetScoreForResult(category, "2 RBI Allowed"); break;
			case 3: score += pvs.GetScoreForResult(category, "3 RBI Allowed"); break;
			case 4: score += pvs.GetScoreForResult(category, "4 RBI Allowed"); break;
		}
		
		return score;
	}
	#endregion
	#region CATCHING_GAME_FEEDBACK

	/// <summary>
	/// Catching plays produce the same entry types as throwing plays, so both share one handler and
	/// one message builder.
	/// </summary>
	private void ProcessCatchingPlayData<DataType>(BasePlayByPlayData<DataType> playByPlayData)
	{
		// Catching and throwing is basically the same to us
		ProcessThrowingPlayData<DataType>(playByPlayData);
	}
	
	private string GenerateCatchingMessage(FrameEndType end, bool fieldersChoice)
	{
		return GenerateThrowingMessage(end, fieldersChoice);
	}

	/// <summary>
	/// Picks one score in order: error, double play, triple play, then catch or fielding quality
	/// from the static score. At 0.85 or more it is great, at 0.5 or more good, and below 0.5 it is
	/// 0.
	/// </summary>
	private int GetCatchingGameScore()
	{
		int score = 0;
		
		ObjectPersistence.PerformanceValueStore pvs = ObjectPersistence.PerformanceValueStore.Instance;
		ObjectPersistence.PerformanceValueStore.Category category = ObjectPersistence.PerformanceValueStore.Category.Catching;
		
		if(m_catchAction.Result == ObjectPersistence.FieldResult.Error)
		{
			score = pvs.GetScoreForResult(category, "Miss/Error");
		}
		else if(numOutsThisPlay == 2)
		{
			score = pvs.GetScoreForResult(category, "Double Play");
		}
		else if(numOutsThisPlay == 3)
		{
			score = pvs.GetScoreForResult(category, "Triple Play");
		}
		else
		{
			if(m_catchAction.Result == ObjectPersistence.FieldResult.CaughtOut)
			{
				if(catchingGameScore >= 0.85f)
				{
					score = pvs.GetScoreForResult(category, "Great Catch");
				}
				else if(catchingGameScore >= 0.5f)
				{
					score = pvs.GetScoreForResult(category, "Good Catch");
				}				
			}
			else
			{
				if(catchingGameScore >= 0.85f)
				{
					score = pvs.GetScoreForResult(category, "Great Fielding");
				}
				else if(catchingGameScore >= 0.5f)
				{
					score = pvs.GetScoreForResult(category, "Good Fielding");
				}
			}
		}
		
		return score;
	}
	#endregion
	#region THROWING_GAME_FEEDBACK
	
	/// <summary>
	/// The first safe runner sets RunnerAdvanced and its bases, and later safe runners change
	/// nothing. A thrown-out runner always overrides. A run involving the human marks RunnerScored.
	/// </summary>
	private void ProcessThrowingPlayData<DataType>(BasePlayByPlayData<DataType> playByPlayData)
	{
		playDataLog += playByPlayData.m_type.ToString();

		switch(playByPlayData.m_type)
		{
		case PlayByPlayType.BaseRun:
		{
			PlayByPlayDataRun runAttempt = playByPlayData as PlayByPlayDataRun;

			if(runAttempt.m_action.Runner.Safe == true)
			{
				if(defensiveEventType == DefensiveEventType.NA)
				{
					defensiveEventType = DefensiveEventType.RunnerAdvanced;
					numBasesAdvanced += runAttempt.m_action.Runner.DesiredBasesToRun;
				}
			}
			else
			{
				defensiveEventType = DefensiveEventType.RunnerThrownOut;
			}
			break;
		}
		case PlayByPlayType.RunScored:
		{
			PlayByPlayDataRunScored dataType = playByPlayData as PlayByPlayDataRunScored;
			
			runsAllowed += dataType.m_numRunsScored;
			if(dataType.m_player == ObjectPersistence.CYVERAGameState.Instance.HumanPlayer || dataType.m_secondaryPlayer == ObjectPersistence.CYVERAGameState.Instance.HumanPlayer)
			{
				defensiveEventType = DefensiveEventType.RunnerScored;
			}
			break;
		}
		case PlayByPlayType.Catch:
		{
			PlayByPlayDataCatch catchData = playByPlayData as PlayByPlayDataCatch;
			
			// A catch indicates the user was hit, now we need to check the result & depth
			if(catchData.m_action.Result == ObjectPersistence.FieldResult.CaughtOut)
			{
				defensiveEventType = DefensiveEventType.RunnerCaughtOut;
			}
			break;
		}
		case PlayByPlayType.MultipleOuts:
		{
			PlayByPlayMultipleOuts dataType = playByPlayData as PlayByPlayMultipleOuts;
			numOutsThisPlay = dataType.m_numOuts;
			break;
		}
		}

		if(defensiveEventType != DefensiveEventType.NA)
		{
			playDataLog += " (" + defensiveEventType.ToString() + ")";
		}

		playDataLog += "\n";
	}

	/// <summary>
	/// The runs-allowed line is added for advances, and for scoring when more than one run came in.
	/// Outs read as triple or double plays first, then flied out or thrown out.
	/// </summary>
	private string GenerateThrowingMessage(FrameEndType end, bool fieldersChoice)
	{
		string message = string.Empty;
		bool bShowRunValue = false;

		if(defensiveEventType == DefensiveEventType.RunnerAdvanced)
		{
			message = "Runner Advanced a Base!";
			
			if(numBasesAdvanced > 1)
			{
				message = string.Format("Runner Advanced {0} Bases!", numBasesAdvanced);
			}

			bShowRunValue = true;
		}
		else if(defensiveEventType == DefensiveEventType.RunnerScored)
		{
			message = "Runner Scored!";
			
			if(runsAllowed > 1)
			{
				message = "Runners Scored!";
				bShowRunValue = true;
			}
		}
		else if(defensiveEventType == DefensiveEventType.RunnerCaughtOut || defensiveEventType == DefensiveEventType.RunnerThrownOut)
		{
			// pass the results from the catching
			if(numOutsThisPlay == 3)
			{
				switch(end)
				{
				case FrameEndType.None:		message = "Triple Play!"; break;
				case FrameEndType.Frame:	message = "Triple Play To End The Inning!"; break;
				case FrameEndType.Inning:	message = "Triple Play To End The Inning!"; break;
				case FrameEndType.Game:		message = "Triple Play To End The Game!"; break;
				}
			}
			else if(numOutsThisPlay == 2)
			{
				switch(end)
				{
				case FrameEndType.None:		message = "Double Play!"; break;
				case FrameEndType.Frame:	message = "Double Play To End The Inning!"; break;
				case FrameEndType.Inning:	message = "Double Play To End The Inning!"; break;
				case FrameEndType.Game:		message = "Double Play To End The Game!"; break;
				}
			}
			else if(defensiveEventType == DefensiveEventType.RunnerCaughtOut)
			{
				switch(end)
				{
				case FrameEndType.None:		message = "Batter Flied Out!"; break;
				case FrameEndType.Frame:	message = "Batter Flied Out To End The Inning!"; break;
				case FrameEndType.Inning:	message = "Batter Flied Out To End The Inning!"; break;
				case FrameEndType.Game:		message = "Batter Flied Out To End The Game!"; break;
				}
			}
			else if(defensiveEventType == DefensiveEventType.RunnerThrownOut)
			{
				switch(end)
				{
				case FrameEndType.None:		message = "Runner Thrown Out!"; break;
				case FrameEndType.Frame:	message = "Runner Thrown Out To End The Inning!"; break;
				case FrameEndType.Inning:	message = "Runner Thrown Out To End The Inning!"; break;
				case FrameEndType.Game:		message = "Runner Thrown Out To End The Game!"; break;
				}
			}
		}
		
		if(bShowRunValue && runsAllowed > 0)
		{
			if(runsAllowed == 1)
			{
				message += "\n" + string.Format("{0} Run Allowed!", runsAllowed);
			}
			else
			{
				message += "\n" + string.Format("{0} Runs Allowed!", runsAllowed);
			}
		}

		return message;
	}

	/// <summary>
	/// Multiple outs take precedence. Otherwise the static result key from the throwing minigame is
	/// used, and with no key the score is 0.
	/// </summary>
	private int GetThrowingGameScore()
	{
		int score = 0;
		
		ObjectPersistence.PerformanceValueStore pvs = ObjectPersistence.PerformanceValueStore.Instance;
		ObjectPersistence.PerformanceValueStore.Category category = ObjectPersistence.PerformanceValueStore.Category.Throwing;
		
		if(numOutsThisPlay == 2)
		{
			score = pvs.GetScoreForResult(category, "Double Play");
		}
		else if(numOutsThisPlay == 3)
		{
			score = pvs.GetScoreForResult(category, "Triple Play");
		}
		else if(throwingGameResult != null)
		{
			score = pvs.GetScoreForResult(category, throwingGameResult);
		}

		return score;
	}
	#endregion
	#region MIXED_GAME_FEEDBACK
	
	/// <summary>
	/// Clears every per-play feedback field and the static throwing result, so the next play's
	/// entries start fresh.
	/// </summary>
	private void ResetPlayData()
	{
		playDataLog = string.Empty;
		offensiveEventType = OffensiveEventType.NA;
		rbi = 0;
		wasHomeRun = false;
		numBasesEarnedByPlayer = 0;
		thrownOutBase = ObjectPersistence.BaseThrowOutcome.Mound;
		defensiveEventType = DefensiveEventType.NA;
		runsAllowed = 0;
		ballCountThisPlay = 0;
		numOutsThisPlay = 0;
		numBasesAdvanced = 0;
		batter = null;
		batterWasThrownOut = false;
		wasEarned = true;
		throwingGameResult = null;
	}

	/// <summary>
	/// Works out how far the play ended the game and builds the message for the last minigame. It
	/// records that minigame's score, shows the popup if there is text, and waits for it. It also
	/// sends a batting analytics event when the human batted, then resets the play and resumes the
	/// FSM.
	/// </summary>
	private IEnumerator DoShowMinigameResults(ThrowAction action, BatAction batAction)
	{
		string infoMessage = string.Empty;

		if(m_enableMinigameFeedbackDebug)
		{
			Debug.Log(playDataLog);
		}

		FrameEndType end = FrameEndType.None;

		if(m_match.IsMatchComplete)
		{
			end = FrameEndType.Game;
		}
		else if(m_match.IsInningComplete)
		{
			end = FrameEndType.Inning;
		}
		else if(m_match.IsFrameComplete)
		{
			end = FrameEndType.Frame;
		}

		// a fielder's choice is never earned
		if(m_match.FieldersChoice == true)
		{
			wasEarned = false;
		}

		switch(m_match.LastMiniGamePlayed)
		{
		case Match.MiniGameType.Batting:
		{
			infoMessage += GenerateBattingMessage(end, action, batAction);
			RecordMicroGameScore(GetBattingGameScore());
			break;
		}
		case Match.MiniGameType.Catching:
		{
			infoMessage += GenerateCatchingMessage(end, m_match.FieldersChoice);
			RecordMicroGameScore(GetCatchingGameScore());
			break;
		}
		case Match.MiniGameType.Pitching:
		{
			infoMessage += GeneratePitchingMessage(end);
			RecordMicroGameScore(GetPitchingGameScore());
			break;
		}
		case Match.MiniGameType.Throwing:
		{
			infoMessage += GenerateThrowingMessage(end, m_match.FieldersChoice);
			RecordMicroGameScore(GetThrowingGameScore());
			break;
		}
		}

		float baseTime = 0.3f;
		float timePerCharacter = 0.05f;

		// add 20% to the display time for the popup entering and exiting
		float duration = (baseTime + infoMessage.Length * timePerCharacter) * 1.2f;

		if(infoMessage != string.Empty)
		{
			UIPanel feedbackAnchorPanel = MatchScreen.FeedbackAnchorPanel;

			InfoPopup.Show(infoMessage, duration, feedbackAnchorPanel, null, true);
			yield return new WaitForSeconds(duration + 0.6f);
		}
		if (batAction.Batter.IPlayer == ObjectPersistence.CYVERAGameState.Instance.HumanPlayer)
		{
			var flurryParams = new Dictionary<string, string>
			{
				{ FlurryEvents.Batting_Minigame_Outcome_Result, batAction.AtBatResult.ToString() },
				{ FlurryEvents.Batting_Minigame_Outcome_Score, batAction.Score.ToString() },
				{ FlurryEvents.Batting_Minigame_Outcome_Buff_Effect, batAction.BuffEffect.ToString() },
				{ FlurryEvents.Batting_Minigame_Outcome_Strike_Count, batAction.StrikeCount.ToString() },
				{ FlurryEvents.Batting_Minigame_Outcome_Ball_Count, batAction.BallCount.ToString() },
				{ FlurryEvents.User_Id, SystemInfo.deviceUniqueIdentifier }
			};
			FlurryEvents.LogEvent(FlurryEvents.Batting_Minigame_Outcome, flurryParams, false);
		}
		// Play data must be cleared before the FSM resumes, or the next minigame's entries would
		// build on this play's.
		ResetPlayData();
		m_matchSimFSM.SendEvent("ResumeSimulation");
	}
	
	#endregion
}
