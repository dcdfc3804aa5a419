/*
 * Runs one pitching at-bat as a microgame. Awake takes the match, ball, players and HUD from the
 * MicroGamesManager, applies the tier's difficulty settings, scales the time limit by screen size,
 * and hooks every Pitch's events. Update acts as a per-frame state machine. Each Pitch reports
 * back through StartPitchDetection, then PitchStart, which turns the trace score into an at-bat
 * outcome, then PitchComplete, which tallies strikes and balls. HitBall launches a hit. At three
 * strikes, four balls or a hit, the result goes to the bat action outside tutorial and the FSM
 * receives "GameComplete". OnDestroy undoes the wiring.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using MoreLinq;
using ObjectPersistence;


/// <summary>
/// Holds the state of one at-bat. Update checks the flags m_bReset, m_bRunPitchTimer and
/// m_bPitchThrown in that order, so only one phase runs per frame. SetupNextPitch clears all of
/// them between pitches.
/// </summary>
public class PitchingGame : MonoBehaviour
{
    #region Classes
    #endregion

    #region Declarations
    public Camera m_camera;
    public Camera m_altCamera;

    /// <summary>
    /// Writes the main camera's world position. SetupNextPitch writes localPosition instead, so the
    /// two agree only when the camera's parent has no transform of its own.
    /// </summary>
    public Vector3 CameraPosition
    {
        get
        {
            return m_camera.transform.position;
        }
        set
        {
            m_camera.transform.position = value;
        }
    }

    public Vector3 BallPosition
    {
        get
        {
            return m_ball.BallPosition;
        }
    }

    public Vector3 PitcherPosition
    {
        set
        {
            m_pitcher.transform.position = value;
        }
        get
        {
            return m_pitcher.transform.position;
        }
    }

    public int StrikeCount
    {
        set
        {
            m_strikeCount = value;
        }
        get
        {
            return m_strikeCount;
        }
    }

    public int BallCount
    {
        set
        {
            m_ballCount = value;
        }
        get
        {
            return m_ballCount;
        }
    }

    //Buff
    float m_buffEffect = 0.0f;
    /// <summary>
    /// Bounds for the buff passed to GetAtBatOutcome. PitchStart maps the 0–1 trace score onto this
    /// range, so with the defaults a score of 0.5 gives 0.25 if the remap is linear. Awake swaps
    /// the two if min exceeds max.
    /// </summary>
    public float m_minBuffEffect = -0.25f;
    public float m_maxBuffEffect = 0.75f;

    /// <summary>
    /// Per-tier tuning that Awake copies into the working fields. The variance bounds go to every
    /// Pitch's PathAnalyzer, the line thickness sets the start width of each trace line, and the
    /// pitch time is the number of seconds allowed before the pitch is forced.
    /// </summary>
    public float m_minTraceVarianceA;
    public float m_minTraceVarianceAA;
    public float m_minTraceVarianceAAA;
    public float m_minTraceVarianceCYVERA;
    public float m_maxTraceVarianceA;
    public float m_maxTraceVarianceAA;
    public float m_maxTraceVarianceAAA;
    public float m_maxTraceVarianceCYVERA;
    public float m_lineThicknessA;
    public float m_lineThicknessAA;
    public float m_lineThicknessAAA;
    public float m_lineThicknessCYVERA;
    public float m_pitchTimeA;
    public float m_pitchTimeAA;
    public float m_pitchTimeAAA;
    public float m_pitchTimeCYVERA;
    /// <summary>
    /// Highest pitch index SetupNextPitch may draw for a tier. Awake later clamps it to the last
    /// index of m_pitches, so 9 with six pitches becomes 5.
    /// </summary>
    public int m_maxPitchElementA = 2;
    public int m_maxPitchElementAA = 4;
    public int m_maxPitchElementAAA = 6;
    public int m_maxPitchElementCYVERA = 9;
    int m_maxPitchElement;

    /// <summary>
    /// Used as-is only when the tier switch in Awake hits its default case.
    /// </summary>
    float m_minTraceVariance = 0.02f;
    float m_maxTraceVariance = 0.2f;

    Ball m_ball;

    UnitPlayer m_pitcher;
    UnitPlayer m_catcher;
    UnitPlayer m_batter;

    Match m_match;

    Pitch m_currentPitch;

    /// <summary>
    /// Pitch candidates. Awake gives each one the path from GetPath with the same index. Their
    /// order decides which pitches lower tiers can reach, since only indices 0 to m_maxPitchElement
    /// are drawn.
    /// </summary>
    public List<Pitch> m_pitches = new List<Pitch>();

    MicroGamesManager m_microGamesManager;
    PlayMakerFSM m_microGamesManagerFSM;
    /// <summary>
    /// Stays true until the first pitch is set up. Outside tutorial, that opening pitch snaps the
    /// camera into place instead of tweening it.
    /// </summary>
    bool m_bFirstPitch = true;

    /// <summary>
    /// Launch speeds that HitBall multiplies onto the unit hit vector, chosen by hit depth.
    /// </summary>
    float m_perfectPower = 45;
    float m_goodPower = 35;
    float m_averagePower = 28;
    float m_poorPower = 20;
    float m_popFlyPower = 25;

    /// <summary>
    /// Elevation angles in degrees, used as the X rotation of the hit vector. Positive aims below
    /// horizontal, as for grounders, and negative aims above, so -85 sends a pop fly almost
    /// straight up.
    /// </summary>
    float m_grounderPitch = 10;
    float m_sraightDrivePitch = -10;
    float m_normalPitch = -25;
    float m_sweetSpotPitch = -45;
    float m_popFlyPitch = -85;

    /// <summary>
    /// m_resetTime is the pause after a pitch or hit before the next pitch or the end of the game.
    /// PitchComplete and HitBall set it to either the mid-game or the end-game value.
    /// </summary>
    float m_elapsedResetTime = 0;
    float m_resetTime = 0.75f;
    public float m_midGameResetTime = 0.75f;
    public float m_endGameResetTime = 1.0f;

    bool m_bReset;
    bool m_bGameComplete;
    bool m_bRunPitchTimer;
    bool m_bPitchThrown;
    bool m_bBatterSwung;
    int m_ballCount;
    int m_strikeCount;

    string m_throwFeedback = string.Empty;

    //New
    float m_pitchTime;
    /// <summary>
    /// Seconds since StartPitchDetection. Update compares it with m_pitchTime to drain the progress
    /// bar and to force the pitch on timeout.
    /// </summary>
    float m_elapsedPitchTime;

    MicroGames m_hud;
	BatAction m_batAction;
    /// <summary>
    /// The outcome chosen in PitchStart, read by PitchComplete, by the swing logic in Update and by
    /// HitBall. Depth, direction and location are rolled only for a hit.
    /// </summary>
    AtBat? m_hitResult;
    HitDepth? m_hitDepth;
    HitDirection? m_hitDirection;
    BallLocation? m_ballLocation;

    /// <summary>
    /// Speed and elevation that HitBall picks for the current hit.
    /// </summary>
    float m_power;
    float m_pitch;

    bool m_bStrike;

    //Tutorial bools
    bool m_bTutorialMode = false;
    bool m_bSimMetrics = false;

    Tier m_tier;

    //Way of gathering the score
    float m_oldWinPercentage = 0.0f;
    float m_winPercentage = 0.0f;

    /// <summary>
    /// Local poses captured in Awake before any tween and used later as tween targets for the two
    /// views. Only m_camera is moved; m_altCamera only supplies the alternate pose and is then
    /// disabled.
    /// </summary>
    private Vector3 m_cameraPosition = Vector3.zero;
    private Vector3 m_cameraRotation = Vector3.zero;

    private Vector3 m_altCameraPosition = Vector3.zero;
    private Vector3 m_altCameraRotation = Vector3.zero;

    //Average Score Calc.
    float m_scoreSum = 0.0f;
    /// <summary>
    /// Running totals of trace scores and pitch count, added to in PitchStart.
    /// </summary>
    int m_numPitches = 0;

    /// <summary>
    /// Set when the pitch timer runs out, so PitchStart can tell a forced analysis from a finished
    /// trace. PitchStart clears it.
    /// </summary>
    bool m_pitchForced;

	/// <summary>
	/// Screen diagonals in inches at which the time scale is 1 and m_screenTimeAdjustMax
	/// respectively.
	/// </summary>
	private static float m_iPhoneScreenDiagonal = 3.5f;
	private static float m_iPadScreenDiagonal = 9.7f; 

	float m_screenTimeAdjustment = 1f;
	public float m_screenTimeAdjustPC = 1f;
	public float m_screenTimeAdjustMax = 1.25f;
	float m_userScreenDiagonal;
	/// <summary>
	/// Multiplier passed to Pitch.ThrowPitch. Awake derives it from the human player's pitching
	/// level plus gear boost.
	/// </summary>
	float m_UserSkillSpeedBoost = 1f;
	public float m_SpeedMultiplierAt20Pitching = 1f;
	public float m_SpeedMultiplierAt100Pitching = 2f;

    #region Debug
    public bool m_printDebugPitchInfo = false;
    public bool m_forceDebugWalk = false;
    #endregion
    #endregion

    #region Init
    /// <summary>
    /// Update relies on the ball, players, pitches and tier settings all being in place, so the
    /// wiring here must finish before the first frame.
    /// </summary>
    void Awake()
    {
        m_microGamesManager = GameObject.Find("MicroGamesManager").GetComponent<MicroGamesManager>();
        m_microGamesManagerFSM = m_microGamesManager.PlayMakerFSM;

        var homePos = m_microGamesManager.HomePlatePos;

        m_bTutorialMode = ScreenBlackboard.MicroGameTutorial;
        m_bSimMetrics = DataManager.Instance.SimulationMetrics;

        // Outside tutorial the at-bat comes from the running match simulation, and its counts are
        // zeroed. Tutorial mode uses the tutorial match and has no bat action, which is why later
        // code guards every m_batAction access with m_bTutorialMode.
        if (!m_bTutorialMode)
        {
            m_batAction = m_microGamesManager.MatchSimulation.BatAction;
            m_batAction.StrikeCount = 0;
            m_batAction.BallCount = 0;

            m_match = m_batAction.Match;
        }
        else
        {
            m_match = m_microGamesManager.Tutorial;
            m_microGamesManager.SetupPitchingTutorial();
        }

        m_match.DidPlayDefenseMiniGameLastPlay = true;
        m_match.LastMiniGamePlayed = Match.MiniGameType.Pitching;

        m_microGamesManager.SetupPlayers(m_match, false, homePos);
        m_microGamesManager.UpdateScoreboard(m_match, 0, 0);

        m_hud = m_microGamesManager.HUD;
        m_hud.EnableHudElement(m_hud.Feedback);
        m_hud.EnableHudElement(m_hud.SecondaryFeedback);

        m_ball = m_microGamesManager.Ball;
        // Handlers are subscribed with new delegate instances. OnDestroy removes them the same
        // way, which works because delegates compare equal by target and method.
        m_ball.StrikeZoneEntered += new Ball.EventHandler(StrikeZoneEntered);
        m_ball.StrikeZoneExited += new Ball.EventHandler(StrikeZoneExited);

        m_batter = m_microGamesManager.GetBatter();
        m_batter.SetPlayerState(PlayerState.Batter);
        m_pitcher = m_microGamesManager.GetFielder(PlayerRole.Pitcher);
        m_catcher = m_microGamesManager.GetFielder(PlayerRole.Catcher);

		#region Pitching Skill Boost
		// Since only the human controlled team will play defense games. Otherwise the game would sim the pitch.
		// We will always use the current pitch skill of the human player.
		SkillGroup pitchingSkillGroup = new SkillGroup (SkillGroupType.Pitching, CYVERAGameState.Instance.HumanPlayer);
		int pitchingSkillValue = pitchingSkillGroup.ToLevel();
		int pitchingGearBoost = pitchingSkillGroup.GetGearBoost();
		// For example, a skill level of 50 plus a gear boost of 10 gives 60, halfway between the
		// set points. A linear remap turns that into 1.5 with the default multipliers of 1 and 2.
		int pitchingOverall = pitchingSkillValue + pitchingGearBoost;

		// Two points are given to us by the designers.
		// At 20 Pitching points we have multiplier A.
		// At 100 Pitching I should have multiplier B.
		// Straight lerp until implemented into the game.

		// Calculate the remap value based on the two set points.
		m_UserSkillSpeedBoost = Utilities.Remap ((float)pitchingOverall, 20f, 100f, m_SpeedMultiplierAt20Pitching, m_SpeedMultiplierAt100Pitching);
		#endregion

        // Sets the max pitch so users won't have to deal with pitches they will never be able to play due to their tier
        // Also sets the tier variable, so we don't have to access it through our long references.
        if (m_bTutorialMode)
            m_tier = m_microGamesManager.TutorialManager.m_tutorialTier;
        else
            m_tier = CYVERAGameState.Instance.HumanPlayer.Team.TeamTier;

        // Copies the tier's settings into the working fields. An unsupported tier only logs an
        // error, leaving m_maxPitchElement at 0, the default variance range, and a pitch time of
        // 0.
        switch (m_tier)
        {
            case Tier.A_Advanced:
                {
                    m_maxPitchElement = m_maxPitchElementA;
                    m_minTraceVariance = m_minTraceVarianceA;
                    m_maxTraceVariance = m_maxTraceVarianceA;
                    m_pitchTime = m_pitchTimeA;
                }
                break;

            case Tier.AA:
                {
                    m_maxPitchElement = m_maxPitchElementAA;
                    m_minTraceVariance = m_minTraceVarianceAA;
                    m_maxTraceVariance = m_maxTraceVarianceAA;
                    m_pitchTime = m_pitchTimeAA;
                }
                break;
            case Tier.AAA:
                {
                    m_maxPitchElement = m_maxPitchElementAAA;
                    m_minTraceVariance = m_minTraceVarianceAAA;
                    m_maxTraceVariance = m_maxTraceVarianceAAA;
                    m_pitchTime = m_pitchTimeAAA;
                }
                break;
            case Tier.CYVERA:
                {
                    m_maxPitchElement = m_maxPitchElementCYVERA;
                    m_minTraceVariance = m_minTraceVarianceCYVERA;
                    m_maxTraceVariance = m_maxTraceVarianceCYVERA;
                    m_pitchTime = m_pitchTimeCYVERA;
                }
                break;
            default:
                {
                    Debug.LogError("This is not a supported tier!");
                }
                break;
        }

		#region Scaling microgame for tablets
		// The screen diagonal is remapped from the phone size to the tablet size. A 9.7-inch
		// screen gets m_screenTimeAdjustMax, so with the default 1.25 a tier pitch time of 2 s
		// becomes 2.5 s.
		m_userScreenDiagonal = Utilities.GetScreenDiagonal();

		//Bigger the tablet the more time the user's gets. Has to scale 1-1.25 time during reaction games.

		// Remap fills out four variables in relation to each other. Here it's fairly straight forward remap.
		// Now knowing those four variables we can actually calucate.
		m_screenTimeAdjustment = Utilities.Remap(m_userScreenDiagonal, m_iPhoneScreenDiagonal, m_iPadScreenDiagonal, 
													1f, m_screenTimeAdjustMax);

		// This comes after the tier switch, so the scaling applies to whichever tier time was
		// chosen.
		m_pitchTime *= m_screenTimeAdjustment;
		#endregion

		// Clamp max pitch element NECESSARY for tutorial to work.
        m_maxPitchElement = Mathf.Clamp(m_maxPitchElement, 0, m_pitches.Count - 1);

		// Setup initialization for every pitch to start!
        for (int i = 0; i < m_pitches.Count; i++)
        {
            // Each pitch gets the path at its own index and the tier's variance bounds. All
            // pitches share the same three handlers, so whichever pitch is current reports back
            // through them.
            m_pitches[i].SetPath(m_microGamesManager.GetPath(i));
            m_pitches[i].PitchComplete += new Pitch.EventHandler(PitchComplete);
            m_pitches[i].PitchStart += new Pitch.EventHandler(PitchStart);
            m_pitches[i].StartPitchDetection += new Pitch.DetectEventHandler(StartPitchDetection);

            m_pitches[i].PathAnalyzer.MinPathVariance = m_minTraceVariance;
            m_pitches[i].PathAnalyzer.MaxPathVariance = m_maxTraceVariance;

            // Only the start width varies by tier; the end width stays 0.5.
            switch (m_tier)
            {
                case Tier.A_Advanced:
                    {
                        m_pitches[i].LineRenderer.SetWidth(m_lineThicknessA, 0.5f);
                    }
                    break;
                case Tier.AA:
                    {
                        m_pitches[i].LineRenderer.SetWidth(m_lineThicknessAA, 0.5f);
                    }
                    break;
                case Tier.AAA:
                    {
                        m_pitches[i].LineRenderer.SetWidth(m_lineThicknessAAA, 0.5f);
                    }
                    break;
                case Tier.CYVERA:
                    {
                        m_pitches[i].LineRenderer.SetWidth(m_lineThicknessCYVERA, 0.5f);
                    }
                    break;
                default:
                    {
                        Debug.LogError("This is not a supported tier!");
                    }
                    break;
            }
        }

        // The main camera renders the game. Its starting local pose and the alt camera's pose are
        // stored next as the two views that SetupNextPitch moves between.
        m_camera.enabled = true;

        m_hud.EnableHudElement(m_hud.Feedback);

        m_cameraPosition = m_camera.transform.localPosition;
        m_cameraRotation = m_camera.transform.localEulerAngles;

        m_altCameraPosition = m_altCamera.transform.localPosition;
        m_altCameraRotation = m_altCamera.transform.localEulerAngles;

        m_altCamera.enabled = false;

        m_match.CalculateWinPercentage();

        //This checks if the buff effect min is larger than the max.
        //If so, it tranposes them figuring it's more probable that
        //the designers would write them the wrong way round
        //as opposed to meaning it that way round.
        if (m_minBuffEffect > m_maxBuffEffect)
        {
            Debug.LogWarning(String.Format("Min Buff Effect > Max Buff Effect ({0} > {1}): Switching in values in code...", m_minBuffEffect, m_maxBuffEffect));
            float floatSwitch = m_minBuffEffect;
            m_minBuffEffect = m_maxBuffEffect;
            m_maxBuffEffect = floatSwitch;
        }

		#region Debug Display Text
        // The averaging counters and the forced flag start fresh for this microgame.
        m_scoreSum = 0.0f;
        m_numPitches = 0;

        m_pitchForced = false;

        if (m_printDebugPitchInfo)
        {
            m_hud.EnableHudElement(m_hud.m_debugPrintHUDLabel.gameObject);
            // The fields start empty until SetupNextPitch and PitchStart fill in the pitch name,
            // camera name and last score.
            m_hud.m_debugPrintHUDLabel.text = string.Format("DEBUG: \nPITCHTYPE: {0} \nCAMERA: {1} \nSCORE:{2:0.000}", string.Empty, string.Empty, string.Empty);
        }
        else
        {
            m_hud.DisableHudElement(m_hud.m_debugPrintHUDLabel.gameObject);
        }
        #endregion
    }
    #endregion

    #region Setup
    /// <summary>
    /// Prepares one pitch. It parks the hidden, sleeping ball at the pitcher's catch position,
    /// clears every per-pitch flag and timer, picks a random pitch, and moves the camera to that
    /// pitch's view. The pitch stays disabled until the camera is in place: immediately on the
    /// first non-tutorial pitch, otherwise when the tween calls OnCameraTweenComplete.
    /// </summary>
    void SetupNextPitch()
    {
        m_ball.Reset();
        m_ball.PhysicsSleep();
        m_ball.SetBallTrailEnabled(false);

        m_ball.SetPosition(m_pitcher.CatchPosition);
        m_ball.Hide();

        m_elapsedResetTime = 0;
        m_elapsedPitchTime = 0;

        m_bRunPitchTimer = false;
        m_bPitchThrown = false;
        m_bBatterSwung = false;
        m_bReset = false;
        m_bGameComplete = false;

        m_hud.SetFeedbackText(string.Empty);
		m_hud.SetSecondaryFeedbackText(string.Empty);


        // Integer Random.Range excludes its upper bound, so the +1 makes m_maxPitchElement itself
        // reachable: with a max of 2 the index is 0, 1 or 2.
        int mismatchedPitch = UnityEngine.Random.Range(0, m_maxPitchElement + 1);

        m_currentPitch = m_pitches[mismatchedPitch];
        m_currentPitch.SetEnabled(false);

        // Pitches tied to the alt camera are traced upward and all others leftward. The main
        // camera moves to the matching stored pose instead of switching to a different camera.
        if (m_currentPitch.GameCamera == m_altCamera)
        {
            m_currentPitch.DetectionDirection = DetectionDirection.VerticalUp;

            if (!m_bFirstPitch || m_bTutorialMode)
            {
                // The 2-second tween calls OnCameraTweenComplete on this object, which enables the
                // pitch, so tracing cannot start while the camera is still moving.
                iTween.MoveTo(m_camera.gameObject, iTween.Hash("position", m_altCameraPosition, "time", 2.0f, "easeType", iTween.EaseType.easeInOutQuad, "oncomplete", "OnCameraTweenComplete", "oncompletetarget", this.gameObject));
                iTween.RotateTo(m_camera.gameObject, iTween.Hash("rotation", m_altCameraRotation, "time", 2.0f, "easeType", iTween.EaseType.easeInOutQuad));
            }
            else
            {
                m_camera.transform.localPosition = m_altCameraPosition;
                m_camera.transform.localEulerAngles = m_altCameraRotation;

                m_bFirstPitch = false;
                m_currentPitch.SetEnabled(true);
            }
        }
        else
        {
            m_currentPitch.DetectionDirection = DetectionDirection.HorizontalLeft;

            if (!m_bFirstPitch || m_bTutorialMode)
            {
                iTween.MoveTo(m_camera.gameObject, iTween.Hash("position", m_cameraPosition, "time", 2.0f, "easeType", iTween.EaseType.easeInOutQuad, "oncomplete", "OnCameraTweenComplete", "oncompletetarget", this.gameObject));
                iTween.RotateTo(m_camera.gameObject, iTween.Hash("rotation", m_cameraRotation, "time", 2.0f, "easeType", iTween.EaseType.easeInOutQuad));
            }
            else
            {
                m_camera.transform.localPosition = m_cameraPosition;
                m_camera.transform.localEulerAngles = m_cameraRotation;

                m_bFirstPitch = false;
                m_currentPitch.SetEnabled(true);
            }
        }

        if (m_printDebugPitchInfo)
        {
            m_hud.m_debugPrintHUDLabel.text = string.Format("DEBUG: \nPITCHTYPE: {0} \nCAMERA: {1} \nSCORE:{2:0.000}", m_currentPitch.name, m_currentPitch.GameCamera.name, m_lastScore);
        }
    }

    /// <summary>
    /// Callback named in the iTween hash. It enables whichever pitch is current when the tween
    /// ends.
    /// </summary>
    void OnCameraTweenComplete()
    {
        m_currentPitch.SetEnabled(true);
    }

    /// <summary>
    /// Raised by the current Pitch when tracing begins. It starts the countdown that Update drains
    /// and shows the progress bar.
    /// </summary>
    void StartPitchDetection()
    {
        m_bRunPitchTimer = true;
        m_hud.EnableHudElement(m_hud.ProgressBar.gameObject);

        m_lastScore = 0.0f;
    }

    float m_lastScore = 0.0f;

    /// <summary>
    /// Raised with the trace score once the trace is analysed. It gathers the game situation and
    /// players, turns the score into an outcome, feedback text and buff, writes them to the bat
    /// action, stops the timer and starts the pitcher's throw. The ball itself is released later,
    /// in Update.
    /// </summary>
    void PitchStart(float score)
    {
        var inning = m_match.CurrentInning + 1;
        var outs = m_match.BattingTeamOuts;
        // Run difference from the batting team's side (negative when trailing), plus one flag per
        // occupied base from first to third. Both feed GetHitDepthOutcome.
        var diff = m_match.BattingTeamTotalRuns - m_match.FieldingTeamTotalRuns;
        var runners = new bool[]
        {
            m_match.GetPlayerOnBase(1) != null,
            m_match.GetPlayerOnBase(2) != null,
            m_match.GetPlayerOnBase(3) != null,
        };
        var bottom = m_match.IsInningBottom;

        // The tutorial match has no bat action, so the players come from the match teams instead.
        var playerPitcher = m_bTutorialMode ? m_match.FieldingTeam.GetPlayer(PlayerRole.Pitcher).IPlayer : m_batAction.Pitcher.IPlayer;
        var playerBatter = m_bTutorialMode ? m_match.BattingTeam.CurrentBatter.IPlayer : m_batAction.Batter.IPlayer;
        var playerCatcher = m_bTutorialMode ? m_match.FieldingTeam.GetPlayer(PlayerRole.Catcher).IPlayer : m_batAction.Catcher.IPlayer;

        // After a forced analysis, "Too Slow!" appears only if the trace was unfinished. Clearing
        // the flag here keeps the next pitch from being treated as forced.
        if (m_pitchForced)
        {
            var pathFinished = m_currentPitch.m_pathAnalyzer.DidFinishPath;
            if (!pathFinished)
            {
                m_hud.SetFeedbackText("Too Slow!");
            }

            m_pitchForced = false;
        }

        m_lastScore = score;
        //For now this length is hardcoded. It might be relavent to move it outside into variables that are editable
        m_buffEffect = Utilities.Remap(score, 0f, 1f, m_minBuffEffect, m_maxBuffEffect);

        if (m_printDebugPitchInfo)
        {
            m_hud.m_debugPrintHUDLabel.text = string.Format("DEBUG: \nPITCHTYPE: {0} \nCAMERA: {1} \nSCORE:{2:0.000}", m_currentPitch.name, m_currentPitch.GameCamera.name, m_lastScore);
        }

        // Score bands are 0.9 and up, 0.8–0.9, 0.7–0.8, and below 0.7. Random.Range(0, 100) yields
        // 0–99, so "<= 70" is a 71% chance, "<= 30" is 31% and "<= 50" is 51%. For example, a
        // score of 0.85 gives a hit 31% of the time and otherwise defers to GetAtBatOutcome with
        // the buff.
        if (score >= 0.9f)
        {
            int hitChance = UnityEngine.Random.Range(0, 100);

            if (hitChance <= 70)
            {
                m_hitResult = AtBat.HitBall;
            }
            else
            {
                m_hitResult = m_match.SimManager.DataManager.AtBatWeights.GetAtBatOutcome(playerBatter, playerPitcher, playerCatcher, m_match.BattingTeam.Morale, m_match.FieldingTeam.Morale, m_buffEffect);
            }
            m_throwFeedback = "Great Pitch!";
        }
        else if (score >= 0.8f)
        {
            int hitChance = UnityEngine.Random.Range(0, 100);

            if (hitChance <= 30)
            {
                m_hitResult = AtBat.HitBall;
            }
            else
            {
                m_hitResult = m_match.SimManager.DataManager.AtBatWeights.GetAtBatOutcome(playerBatter, playerPitcher, playerCatcher, m_match.BattingTeam.Morale, m_match.FieldingTeam.Morale, m_buffEffect);
            }
            m_throwFeedback = "Good Pitch";
        }
        else if (score >= 0.7f)
        {
            int hitChance = UnityEngine.Random.Range(0, 100);

            if (hitChance <= 50)
            {
                m_hitResult = AtBat.Out;
            }
            else
            {
                m_hitResult = m_match.SimManager.DataManager.AtBatWeights.GetAtBatOutcome(playerBatter, playerPitcher, playerCatcher, m_match.BattingTeam.Morale, m_match.FieldingTeam.Morale, m_buffEffect);
            }
            m_throwFeedback = "Average Pitch";

        }
        else
        {
            // Below 0.7 the simulation weights are not consulted: the result is 71% out and 29%
            // walk.
            int hitChance = UnityEngine.Random.Range(0, 100);
            if (hitChance <= 70)
            {
                m_hitResult = AtBat.Out;
            }
            else
            {
                m_hitResult = AtBat.Walk;
            }
            m_throwFeedback = "Poor Pitch";
        }

        // Only a hit rolls depth, direction and ball location; HitBall later turns these into
        // launch speed and angle.
        if (m_hitResult == AtBat.HitBall)
        {
            m_hitDepth = m_match.SimManager.DataManager.AtBatWeights.GetHitDepthOutcome(playerBatter, inning, bottom, outs, diff, runners, 0f, m_match);
            m_hitDirection = m_match.SimManager.DataManager.AtBatWeights.GetHitDirectionOutCome(playerPitcher.Hand, playerBatter.Hand, m_match);

            m_ballLocation = m_match.SimManager.DataManager.AtBatWeights.GetBallLocationByHit(m_hitDepth, m_hitDirection);
        }

        // This debug override runs after the rolls, so it replaces any rolled outcome with a walk.
        if (this.m_forceDebugWalk)
        {
            m_throwFeedback = "Debug Ball";
            m_hitResult = AtBat.Walk;
        }

		// Writes the results to the bat action that ProcessBatAction consumes at game end.
		// Tutorial mode writes nothing.
		if (!m_bTutorialMode)
		{
			m_batAction.AtBatResult = m_hitResult;
            m_batAction.Depth = m_hitDepth;
            m_batAction.Direction = m_hitDirection;
            m_batAction.CurrentBallLocation = m_ballLocation;
		}

        // Stopping the countdown here sends Update on to waiting for the pitcher's release tag.
        m_bRunPitchTimer = false;
        m_hud.DisableHudElement(m_hud.ProgressBar.gameObject);

        m_scoreSum += score;
        m_numPitches++;

        // Starts the throw animation only; Update launches the ball once HitReleaseTag reports the
        // release point.
        m_pitcher.StartThrow();
    }

    /// <summary>
    /// Raised when the pitch finishes without a hit. It tallies the count, sets the pause length
    /// and whether the at-bat ends, then hides the ball and refreshes the scoreboard. Setting
    /// m_bReset first switches Update to the reset countdown.
    /// </summary>
    void PitchComplete(float score)
    {
        m_bReset = true;


        // Every Out outcome counts as a strike. The third one ends the at-bat with the longer
        // end-game pause.
        if (m_hitResult == AtBat.Out)
        {
            StrikeCount++;
            if (StrikeCount >= 3)
            {
                // AUDIO: play crowd cheer for a strike out
                AudioController.Play("Crowd_Cheer");
                m_bGameComplete = true;
                m_resetTime = m_endGameResetTime;
                m_hud.SetFeedbackText("Strike out!");
                m_hud.SetSecondaryFeedbackText("Strike " + StrikeCount + "!");
            }
            else
            {
                AudioController.Play("Crowd_Applause");
                m_resetTime = m_midGameResetTime;
                m_hud.SetFeedbackText("Strike " + StrikeCount + "!");
            }
        }
        else if (m_hitResult == AtBat.Walk || m_hitResult == AtBat.HitByPitch || m_hitResult == AtBat.WildPitch)
        {
            
            // Walk, hit by pitch and wild pitch all count as a ball. The fourth ball becomes a
            // Walk, is written back to the bat action, and ends the at-bat.
            BallCount++;
            if (BallCount >= 4)
            {
                // AUDIO: play crowd boooo sound for walk
                AudioController.Play("Crowd_Oh");


                m_hitResult = AtBat.Walk;
                if (!m_bTutorialMode)
                    m_batAction.AtBatResult = m_hitResult;
                m_bGameComplete = true;
                m_resetTime = m_endGameResetTime;
                m_hud.SetFeedbackText("Ball " + BallCount + "! Batter Walks.");
            }
            else
            {
                m_hud.SetFeedbackText("Ball " + BallCount + "!");
                // AUDIO: play low crowd boo, pitch outside zone
                AudioController.Play("Crowd_Oh_Small");
                m_resetTime = m_midGameResetTime;
            }
        }
        else
        {
            Debug.LogError("We should not be here!!!");
            m_resetTime = m_midGameResetTime;
        }

        // Disabling the pitch keeps a new trace from starting during the pause.
        m_currentPitch.SetEnabled(false);

        m_ball.PhysicsSleep();
        m_ball.Hide();
        // AUDIO: play catch sound
        AudioController.Play("SFX_Catch");
        m_microGamesManager.UpdateScoreboard(m_match, StrikeCount, BallCount);
    }
    #endregion

    #region Loop
    /// <summary>
    /// Nothing runs until the tutorial manager reports its current step complete. The else-if chain
    /// makes the phases exclusive each frame: no pitch yet, post-pitch pause, trace countdown, ball
    /// in flight, then waiting for the pitcher's release.
    /// </summary>
    void Update()
    {
        if (m_microGamesManager.TutorialManager.CurrentTutorialComplete())
        {
            // A Unity object tests false when null or destroyed, so this branch sets up the very
            // first pitch.
            if (!m_currentPitch)
            {
                SetupNextPitch();
            }
            else if (m_bReset)
            {
                m_elapsedResetTime += Time.deltaTime;
                if (m_elapsedResetTime >= m_resetTime)
                {
                    // Once the pause ends, a finished at-bat hands control back through the FSM;
                    // otherwise the next pitch is prepared.
                    if (m_bGameComplete)
                    {
                        if (!m_bTutorialMode)
                        {
                            m_microGamesManager.MatchSimulation.ProcessBatAction();

                            // A metrics row is written only when simulation metrics are enabled in
                            // the DataManager.
                            if (m_bSimMetrics)
                                Metrics.Instance.PrintLineToFile(m_match, Metrics.Hash(Metric.AtBatOutcomes, "MG", Metric.AtBatOutcomes_Result, m_hitResult.ToString()));

                            //This should be refactored added to the game minigame setup instead
                            m_match.MatchScreen.MatchSimulation.BallCountThisPlay = this.BallCount;
                        }

                        // The event is sent after the bat action is processed, and the return
                        // skips the remaining phases this frame.
                        m_microGamesManagerFSM.SendEvent("GameComplete");
                        return;
                    }
                    else
                    {
                        SetupNextPitch();
                    }
                }
            }
            else if (m_bRunPitchTimer)
            {
                m_elapsedPitchTime += Time.deltaTime;

                // The bar drains from 1 to 0: 1.5 s into a 2 s limit shows 0.25.
                m_hud.ProgressBar.SetValue(1.0f - (m_elapsedPitchTime / m_pitchTime));

                // On timeout the pitch is analysed as it stands, and m_pitchForced tells
                // PitchStart this was not a finished trace.
                if (m_elapsedPitchTime >= m_pitchTime)
                {
                    m_bRunPitchTimer = false;
                    m_pitchForced = true;
                    m_currentPitch.ForceAnalyzePitch();
                }

            }
            else if (m_bPitchThrown)
            {
                if (!m_bBatterSwung)
                {
                    // The batter commits once, when the ball's z reaches 3.5; m_bBatterSwung keeps
                    // this from repeating on later frames.
                    if (m_ball.BallPosition.z <= 3.5f)
                    {
                        m_bBatterSwung = true;

                        if (m_hitResult == AtBat.HitBall)
                        {
                            m_batter.StartSwing(1.0f);
                        }
                        else if (m_hitResult == AtBat.Out)
                        {
                            // On an Out, the batter takes the pitch with a chance of 1 in (2 +
                            // strikes) and swings otherwise. That is 1/2 with no strikes and 1/4
                            // with two; the catcher catches either way.
                            if (UnityEngine.Random.Range(0, (2 + m_strikeCount)) == 0)
                            {
                                m_batter.CancelSwing();
                            }
                            else
                            {
                                m_batter.StartSwing(1.0f);
                            }
                            m_catcher.Catch();
                        }
                        else
                        {
                            // Walks and other non-hit outcomes get no swing, and the catcher
                            // catches.
                            m_batter.CancelSwing();
                            m_catcher.Catch();
                        }
                    }
                }
                else
                {
                    // When z reaches 0.25 a hit is launched. HitBall sets m_bReset, so the reset
                    // branch takes over from the next frame and this runs only once.
                    if (m_ball.BallPosition.z <= 0.25f)
                    {
                        switch (m_hitResult)
                        {
                            case AtBat.HitBall:
                                {
                                    HitBall();
                                    var baseRunnerSpeed = m_microGamesManager.GetBaseRunnerSpeed(m_tier);
                                    m_microGamesManager.ProcessBaseRunners(m_match.GetPlayersOnBase(), false, baseRunnerSpeed);
                                }
                                break;
                        }
                    }
                }
            }
            else if (!m_bPitchThrown)
            {
                // The ball leaves only when the pitcher's animation reaches its release tag,
                // thrown with the pitching-skill speed boost.
                if (m_pitcher.HitReleaseTag())
                {
                    m_currentPitch.ThrowPitch(m_UserSkillSpeedBoost);

                    m_ball.Show();
                    m_bPitchThrown = true;
                    // The trail is shown only for Out pitches here; HitBall turns it on for home
                    // runs.
                    if (m_hitResult == AtBat.Out)
                    {
                        m_ball.SetBallTrailEnabled(true);
                    }
                    m_batter.ReadySwing();
                    // The feedback text chosen in PitchStart appears at release.
                    m_hud.SetFeedbackText(m_throwFeedback);
                }
            }
        }
    }
    #endregion

    #region Gameplay
    /// <summary>
    /// Ends the at-bat with a hit. It stops the ball's pitch tween, turns the hit direction into a
    /// yaw and the hit depth into speed and elevation, then launches the ball and plays the hit and
    /// crowd sounds.
    /// </summary>
    void HitBall()
    {
        m_bReset = true;
        m_bGameComplete = true;

        m_resetTime = m_endGameResetTime;

        m_ball.StopTweenToPosition();

        // Fallback used if the direction is unhandled. Each named direction narrows this to its
        // own band inside ±35 degrees.
        float direction = UnityEngine.Random.Range(-35f, 35f);

        switch (m_hitDirection)
        {
            case HitDirection.FarRight:
                {
                    direction = UnityEngine.Random.Range(-35.0f, -25.0f);
                }
                break;
            case HitDirection.Right:
                {
                    direction = UnityEngine.Random.Range(-25.0f, -5.0f);
                }
                break;
            case HitDirection.Center:
                {
                    direction = UnityEngine.Random.Range(-5.0f, 5.0f);
                }
                break;
            case HitDirection.Left:
                {
                    direction = UnityEngine.Random.Range(5.0f, 25.0f);
                }
                break;
            case HitDirection.FarLeft:
                {
                    direction = UnityEngine.Random.Range(25.0f, 35.0f);
                }
                break;
            default:
                {
                    Debug.LogError("Unhandled direction!");
                }
                break;
        }

        // Outside tutorial, bunts and infield hits are flagged as grounders on the bat action.
        switch (m_hitDepth)
        {
            case HitDepth.Bunt:
                {
                    if (!m_bTutorialMode)
                        m_batAction.IsGrounder = true;

                    m_power = m_averagePower;
                    m_pitch = m_grounderPitch;
                    break;
                }
            case HitDepth.Infield:
                {
                    if (!m_bTutorialMode)
                        m_batAction.IsGrounder = true;
                    
                    m_power = m_perfectPower;
                    m_pitch = m_grounderPitch;
                    break;
                }
            case HitDepth.Outfield:
                {
                    m_power = m_averagePower;
                    m_pitch = m_normalPitch;
                    break;
                }
            case HitDepth.DeepOutField:
                {
                    m_power = m_goodPower;
                    m_pitch = m_normalPitch;
                    break;
                }
            case HitDepth.HomeRun:
                {
                    m_power = m_perfectPower;
                    m_pitch = m_sweetSpotPitch;
                    m_ball.SetBallTrailEnabled(true);
                    break;
                }
            case HitDepth.PopFly:
                {
                    m_power = m_popFlyPower;
                    m_pitch = m_popFlyPitch;
                    break;
                }
            default:
                {
                    Debug.LogError("Unhandled Depth!");
                    break;
                }
        }


        // The yaw is negated, so a FarRight roll of -30 becomes +30 about Y and turns the vector
        // toward +X. Elevation comes from m_pitch; for example, a home run gets -45 degrees at
        // speed 45.
        Vector3 hitVector = Vector3.forward;
        hitVector = Quaternion.Euler(m_pitch, -Mathf.Clamp(direction, -35f, 35f), 0) * hitVector;

        m_ball.HitBall(hitVector * m_power);

        // AUDIO: Play this sound when the ball is hit by the controlled batter
        AudioController.Play("SFX_BaseballHit");

        AudioObject audio = AudioController.Play("Crowd_Bed_High");
        // Play can return null, so the fade is guarded.
        if(audio != null) audio.FadeIn(0.5f);
    }

    /// <summary>
    /// Undoes Awake. It resets players and ball, unsubscribes the ball and pitch handlers, clears
    /// and hides the feedback, debug label and progress bar (left full), and disables the camera.
    /// </summary>
    void OnDestroy()
    {
        m_microGamesManager.ResetPlayers();
        m_ball.StrikeZoneEntered -= new Ball.EventHandler(StrikeZoneEntered);
        m_ball.StrikeZoneExited -= new Ball.EventHandler(StrikeZoneExited);

        m_ball.Reset();

        for (int i = 0; i < m_pitches.Count; i++)
        {
            m_pitches[i].PitchComplete -= new Pitch.EventHandler(PitchComplete);
            m_pitches[i].PitchStart -= new Pitch.EventHandler(PitchStart);
            m_pitches[i].StartPitchDetection -= new Pitch.DetectEventHandler(StartPitchDetection);
        }

        m_hud.DisableHudElement(m_hud.m_debugPrintHUDLabel.gameObject);

        m_hud.SetFeedbackText(string.Empty);
        m_hud.SetSecondaryFeedbackText(string.Empty);

        m_hud.DisableHudElement(m_hud.Feedback);
        m_hud.DisableHudElement(m_hud.SecondaryFeedback);

        m_hud.ProgressBar.SetValue(1.0f);
        m_hud.DisableHudElement(m_hud.ProgressBar.gameObject);

        m_camera.enabled = false;
    }

    void StrikeZoneEntered()
    { 
    }

    void StrikeZoneExited()
    { 
    }

    #endregion
}
