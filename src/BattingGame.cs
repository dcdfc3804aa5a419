/*
 * Runs the swipe-to-bat mini game as a per-pitch state machine stepped by Update: wait out the
 * pitch delay, throw when the pitcher reaches its release tag, start a swing on a press, classify
 * the swipe, and hit when the batter can make contact while the ball is inside the strike zone.
 * Pitch completion callbacks count balls and strikes, and the ball's strike-zone enter and exit
 * events decide when contact is allowed. HitBall turns swipe angle, length and time into
 * direction, power and launch pitch, rolls skill checks for depth, and writes the outcome into the
 * shared BatAction outside tutorial mode. After each pitch or the final result, Update waits
 * m_restTime, then sets up the next pitch or sends "GameComplete" to the FSM. Awake must run first
 * because it wires the events and prepares the first pitch.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using MoreLinq;

public class BattingGame : MonoBehaviour
{
    /// <summary>
    /// Score written to the BatAction when the at-bat ends in a strikeout; m_walkedScore below
    /// plays the same role for a walk.
    /// </summary>
    [SerializeField]
    float m_strikeOutScore = 0.0f;
    [SerializeField]
    float m_walkedScore = 1.0f;

    /// <summary>
    /// Camera that is retargeted onto the physical ball at contact and disabled again in OnDestroy.
    /// </summary>
    public SmoothLookAtCamera m_camera;
    /// <summary>
    /// UpdateTraceColor blends these three colours. The trace goes from high to medium as speed
    /// falls from the perfect to the good swipe speed, and from medium to low down to the average
    /// speed. Below that it stays at the low colour.
    /// </summary>
    public Color32 m_highPowerColor = new Color32(0, 153, 17, 255); // AKA "Fruit Salad Green"
    public Color32 m_mediumPowerColor = new Color32(255, 223, 0, 255); // AKA "Yellow"
    public Color32 m_lowPowerColor = new Color32(206, 22, 32, 255); // AKA Rosso Corsa
    /// <summary>
    /// Trace recoloured while a swing is held; when it is unassigned, UpdateTraceColor skips both
    /// the colouring and the update of m_currentSwipeSpeed.
    /// </summary>
    public PlaneTracer m_swingTracer;

    /// <summary>
    /// Speed of the hit ball, later multiplied onto the launch direction. HitBall assigns it
    /// exactly from one of the power fields below, and the outcome branches and GenerateFeedback
    /// compare it with == against those same fields, so any other value falls through to their last
    /// branch.
    /// </summary>
    public float m_power;
    /// <summary>
    /// Launch pitch in degrees, used as the Euler X rotation of the forward vector. Negative values
    /// tilt the hit upward: -85 sends the ball almost straight up, while +10 angles it slightly
    /// down.
    /// </summary>
    public float m_pitch;
    /// <summary>
    /// Range the 0..1 swing score is remapped into for BatAction.BuffEffect. With the defaults, a
    /// score of 0.5 gives 0.25. Awake swaps the two values if min exceeds max.
    /// </summary>
    public float m_minBuffEffect = -0.25f;
    public float m_maxBuffEffect = 0.75f;

    /// <summary>
    /// Depth used in place of the computed outcome when m_overridePitchPower is set, which skips
    /// all of the skill rolls in HitBall.
    /// </summary>
    public ObjectPersistence.HitDepth m_hackDepth;
    public bool m_overridePitchPower;
    /// <summary>
    /// When set, every pitch is treated as a ball, whatever its own strike-zone flag says.
    /// </summary>
    public bool m_bForceBallsDebug = false;

    /// <summary>
    /// Latest live swipe speed from UpdateTraceColor, shown in the debug label when a pitch
    /// completes.
    /// </summary>
    float m_currentSwipeSpeed;
    /// <summary>
    /// Besides showing the debug label, this stretches every rest period to 8 seconds so the
    /// printed values can be read.
    /// </summary>
    public bool m_printSwipeSpeed = false;
    public bool m_printPitchInfo = false;

    /// <summary>
    /// Highest pitch index allowed per tier. Awake copies one of these into m_maxPitchElement. For
    /// example, AA's 1 allows pitches 0 and 1. The A value has no initializer, so it defaults to 0
    /// unless it is set in the inspector.
    /// </summary>
    public int m_maxPitchElementA;
    public int m_maxPitchElementAA = 1;
    public int m_maxPitchElementAAA = 2;
    public int m_maxPitchElementCYVERA = 4;

    /// <summary>
    /// Inclusive upper index for the random pitch pick, clamped in Awake to the last index of
    /// m_pitches.
    /// </summary>
    int m_maxPitchElement;

    /// <summary>
    /// Per-swing-type multipliers on the measured swipe speed; AdjustForSwingType copies one of
    /// them into m_swingPowerX.
    /// </summary>
    public float m_grounderPowerX = 0.8f;
    public float m_lineDrivePowerX = 0.9f;
    public float m_normalPowerX = 1f;
    public float m_sweetSpotPowerX = 1.1f;
    /// <summary>
    /// Active multiplier from the swing classification; it is 1 until a swing is classified and is
    /// put back to 1 by ResetSwingTypeAdjustments.
    /// </summary>
    float m_swingPowerX = 1f;

    /// <summary>
    /// Per-swing-type factors applied to the strike zone's local Z scale. Because
    /// AdjustForSwingType multiplies the current scale rather than setting it,
    /// ResetStrikeZoneScales is what restores the base size.
    /// </summary>
    public float m_grounderStrikeZoneX = 1.5f;
    public float m_lineDriveStrikeZoneX = 1.25f;
    public float m_normalStrikeZoneX = 1f;
    public float m_sweetSpotStrikeZoneX = 1f;

    /// <summary>
    /// Pitch i receives path i from the manager. Null entries are allowed, and SetupNextPitch
    /// rerolls when it picks one.
    /// </summary>
    public List<Pitch> m_pitches = new List<Pitch>();

    ObjectPersistence.Tier m_tier;
    /// <summary>
    /// Last pitch speed in MPH, used only for the debug label.
    /// </summary>
    float m_lastPitchSpeed = 1f;

    Pitch m_currentPitch;
    Ball m_ball;

    Match m_match;

    /// <summary>
    /// Pitcher, batter and catcher units the manager placed for this at-bat; the pitcher drives
    /// throw timing and the batter drives the contact window.
    /// </summary>
    UnitPlayer m_pitcher;
    UnitPlayer m_batter;
    UnitPlayer m_catcher;

    //--------------------------------------------------------------------
    //-- Swipe Logic -----------------------------------------------------
    //--------------------------------------------------------------------
    Vector3 m_vStartSwipePos = Vector3.zero;
    /// <summary>
    /// Swipe positions in screen pixels from Input.mousePosition: start on press, mid at the
    /// classification moment, end on release or at contact.
    /// </summary>
    Vector3 m_vMidSwipePos = Vector3.zero;
    Vector3 m_vEndSwipePos = Vector3.zero;
    /// <summary>
    /// Seconds after the press at which the swing type is classified from the start and current
    /// pointer heights, unless the swipe is released sooner.
    /// </summary>
    float m_midSwipeMeasureTime = 0.2f;

    /// <summary>
    /// Launch speeds for each power tier. The perfect and good values also set the thresholds that
    /// move infield hits into the outfield in GetBallLocationByHit. The pop fly value is used only
    /// for pop fly outcomes.
    /// </summary>
    float m_perfectPower = 45f;
    float m_goodPower = 35f;
    float m_averagePower = 28f;
    float m_poorPower = 20f;
    float m_popFlyPower = 25f;

    /// <summary>
    /// Swipe speed thresholds in dips per second after all multipliers. The power tiers and trace
    /// colours only step in order if perfect &gt; good &gt; average.
    /// </summary>
    public float m_perfectSwipeSpeed;
    public float m_goodSwipeSpeed;
    public float m_averageSwipeSpeed;

    /// <summary>
    /// Screen-size power factor computed in Awake; it multiplies every measured swipe speed.
    /// </summary>
    float m_screenPowerAdjustment = 1f;
    public float m_screenPowAdjustPC = 0.8f;
    /// <summary>
    /// Batting power multiplier reached at combined skill 100, with skill 0 giving 1.
    /// </summary>
    public float m_powerMultiplierAt100Batting = 2f;
    //--------------------------------------------------------------------

    static float m_iPhoneScreenDiagonal = 3.5f;
    /// <summary>
    /// Awake maps the device diagonal between these two sizes onto 1..m_screenPowerAdjustMax. With
    /// the default max of 1.25, a 6.6 inch diagonal, halfway between, gives 1.125.
    /// </summary>
    static float m_iPadScreenDiagonal = 9.7f;
    public float m_screenPowerAdjustMax = 1.25f;

    /// <summary>
    /// Skill-based multiplier on swipe speed, derived in Awake from batting level plus gear boost.
    /// </summary>
    float m_UserSkillPowerBoost = 1f;

    //The Micro Games Manager
    MicroGamesManager m_microGamesManager;

    /// <summary>
    /// FSM that receives "GameComplete" once the final rest period ends.
    /// </summary>
    PlayMakerFSM m_microGamesManagerFSM;

    /// <summary>
    /// Time spent in the current rest period. It is compared with m_restTime and zeroed by
    /// SetupNextPitch.
    /// </summary>
    float m_elapsedResetTime;
    /// <summary>
    /// m_bReset marks a finished pitch that leads to another one. m_bGameComplete marks a walk, a
    /// strikeout or contact, after which the mini game ends instead.
    /// </summary>
    bool m_bReset;
    bool m_bGameComplete;

    /// <summary>
    /// Count for the at-bat; four balls end it as a walk and three strikes as an out.
    /// </summary>
    int m_ballCount;
    int m_strikeCount;

    /// <summary>
    /// Time waited before the pitcher starts the throw, compared with m_pitchDelay.
    /// </summary>
    float m_elapsedPitchDelay;

    /// <summary>
    /// Time since the swing press. It stops advancing on release, so the speed uses
    /// press-to-release time.
    /// </summary>
    float m_elapsedSwipeTime;

    /// <summary>
    /// Per-pitch progression, cleared by SetupNextPitch: throw started, ball released, swing
    /// pressed, swipe released or contact made. m_bCheckForContact is true only while the ball is
    /// inside the strike zone.
    /// </summary>
    bool m_bStartPitch;
    bool m_bPitchThrown;
    bool m_bSwingDetected;
    bool m_bSwingComplete;
    bool m_bCheckForContact;
    /// <summary>
    /// Whether the current pitch counts as a ball if the batter does not swing.
    /// </summary>
    bool m_bIsBall;
    /// <summary>
    /// Set when the batter's contact window opens after the ball has already left the strike zone;
    /// it picks the "Late Swing" text for a missed swing.
    /// </summary>
    bool m_bLateSwing;
    bool m_bBallTouchedStrikeZone;
    /// <summary>
    /// Counts swing presses. It is never reset within the at-bat.
    /// </summary>
    int m_swingCount;
    bool m_midSwipeMeasureDone = false;
    /// <summary>
    /// Downward pointer travel, as a fraction of screen height, beyond which a swipe is classified
    /// as a grounder.
    /// </summary>
    [SerializeField]
    float m_grounderSwipeThreshold = 0.05f; // distance as a fraction of screenHeight
    /// <summary>
    /// Declaration order matters: the values index the first dimension of m_swingResultMatrix, and
    /// GetSwingType casts row indexes back into this enum.
    /// </summary>
    enum SwingType { Grounder, LineDrive, Normal, SweetSpot, PopFly }
    SwingType m_swingType = SwingType.Normal;
    /// <summary>
    /// Outcome weights indexed as [aimed type][resulting type][base, enhanced]. GetSwingType
    /// interpolates each pair by combined skill 0..100. For example, an aimed Normal swing at skill
    /// 50 gives the Normal outcome weight 0.70. The classification only yields the first four
    /// types, so no PopFly row is needed.
    /// </summary>
    float[][][] m_swingResultMatrix = {
        // Here's the matrix for Grounds
        new float [][] { new float[] { 0.58f, 0.9f }, // Grounder
                         new float[] { 0.25f, 0.1f }, // LineDrive
                         new float[] { 0.15f,    0f }, // Normal
                         new float[] {    0f,    0f }, // SweetSpot
                         new float[] { 0.02f,    0f } }, // PopFly
       
        // Here's the matrix for LineDrive
        new float [][] { new float[] { 0.25f, 0.1f }, // Grounder
                         new float[] { 0.55f,0.83f }, // LineDrive
                         new float[] { 0.15f,0.05f }, // Normal
                         new float[] {    0f,   0f }, // SweetSpot
                         new float[] { 0.05f,0.02f } }, // PopFly

        // Here's the matrix for Normal
        new float [][] { new float[] {  0.1f,    0f }, // Grounder
                         new float[] { 0.25f,  0.1f }, // LineDrive
                         new float[] { 0.55f, 0.85f }, // Normal
                         new float[] {    0f,    0f }, // SweetSpot
                         new float[] {  0.1f, 0.05f } }, // PopFly

        // Here's the matrix for SweetSpot
        new float [][] { new float[] {  0.1f,    0f }, // Grounder
                         new float[] {  0.2f,    0f }, // LineDrive
                         new float[] {  0.3f,  0.3f }, // Normal
                         new float[] { 0.39f,  0.7f }, // SweetSpot
                         new float[] { 0.01f,  0.0f } }, // PopFly
    };

    /// <summary>
    /// Launch pitches in degrees for each hit type. Larger negative values launch higher, and the
    /// grounder's positive value angles the ball downward.
    /// </summary>
    float m_grounderPitch = 10f;
    float m_sraightDrivePitch = -10f;
    float m_normalPitch = -40f;
    float m_sweetSpotPitch = -30f;
    float m_popFlyPitch = -85f;
    /// <summary>
    /// Hits with a pitch at or above this value are flagged low trajectory: the grounder (10) and
    /// line drive (-10) qualify, while the normal (-40) does not.
    /// </summary>
    [SerializeField]
    float m_lowTrajectoryPitch = -25f;

    /// <summary>
    /// Delay before each throw. Every non-final pitch result sets it to 0.25 s, so only the first
    /// pitch uses the inspector value.
    /// </summary>
    public float m_pitchDelay;

    /// <summary>
    /// Combined batting level plus gear boost is compared with the AI pitcher's level.
    /// m_batterPitcherSkillDiff is pitcher minus batter, so a positive value means the pitcher is
    /// stronger.
    /// </summary>
    int m_userBattingSkill;
    int m_userGearBoost;
    int m_aiPitcherSkill;
    int m_batterPitcherSkillDiff;

    float m_oldWinPercentage;
    float m_winPercentage;
    /// <summary>
    /// Length of the current rest period. It is set per outcome: 3 s between pitches, 2 s on a walk
    /// or strikeout, 1 to 4 s after a hit, and 8 s when debug printing.
    /// </summary>
    float m_restTime;

    /// <summary>
    /// Hit texts built by GenerateFeedback. The score text shows at contact and the hit text once
    /// 40% of the rest period has passed.
    /// </summary>
    string m_scoreFeedBack = string.Empty;
    string m_hitFeedBack = string.Empty; 

    /// <summary>
    /// Final launch direction of the hit; Update also uses it to tell each fielder which side the
    /// ball went.
    /// </summary>
    Vector3 m_vDirection = Vector3.zero;

    float m_userScreenDiagonal;
    /// <summary>
    /// Shared at-bat record read by the match simulation. It is only assigned outside tutorial
    /// mode, so writes to it are guarded by m_bTutorialMode.
    /// </summary>
    BatAction m_batAction;

    bool m_bTutorialMode;
    bool m_bSimMetrics;

    MicroGames m_hud;

    /// <summary>
    /// Reads and moves the look-at camera's transform directly.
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
    /// <summary>
    /// Plain accessors for the counts; PitchComplete increments through them and copies them to the
    /// BatAction.
    /// </summary>
    public int StrikeCount
    {
        get { return m_strikeCount; }
        set { m_strikeCount = value; }
    }

    public int BallCount
    {
        get { return m_ballCount; }
        set { m_ballCount = value; }
    }

    /// <summary>
    /// Wires the mini game together before the first frame: find the manager, pick the match source
    /// (simulation or tutorial), place players, read skills, bind pitch paths and events, choose
    /// the pitch range for the tier, and set up the first pitch. SetupNextPitch is called last
    /// because it needs the ball, the pitcher, the HUD and m_maxPitchElement.
    /// </summary>
    void Awake()
    {
        m_microGamesManager = GameObject.Find("MicroGamesManager").GetComponent<MicroGamesManager>();
        m_microGamesManagerFSM = m_microGamesManager.PlayMakerFSM;
        Vector3 homePlatePos = m_microGamesManager.HomePlatePos;

        m_bTutorialMode = ScreenBlackboard.MicroGameTutorial;

        m_bSimMetrics = DataManager.Instance.SimulationMetrics;

        //*********************************
        // Set Power Adjustment based on screen size
        //*********************************

        m_userScreenDiagonal = Utilities.GetScreenDiagonal();

        // Example: a 3.5 inch diagonal gives 1 and a 9.7 inch diagonal gives
        // m_screenPowerAdjustMax.
        m_screenPowerAdjustment = Utilities.Remap(m_userScreenDiagonal, m_iPhoneScreenDiagonal, m_iPadScreenDiagonal, 1f, m_screenPowerAdjustMax);

        if (!m_bTutorialMode)
        {
            // Outside the tutorial, the counts on the shared BatAction are zeroed so they mirror
            // this at-bat from the start.
            m_batAction = m_microGamesManager.MatchSimulation.BatAction;
            m_batAction.StrikeCount = 0;
            m_batAction.BallCount = 0;
            m_match = m_batAction.Match;
        }
        else
        {
            m_match = m_microGamesManager.Tutorial;
            m_microGamesManager.SetupBattingTutorial();
        }

        // Marks the match so it knows the last play was played as the batting mini game.
        m_match.DidPlayOffenseMiniGameLastPlay = true;
        m_match.LastMiniGamePlayed =	Match.MiniGameType.Batting;
        m_microGamesManager.SetupPlayers(m_match,false,homePlatePos);
        
        m_microGamesManager.UpdateScoreboard(m_match, 0, 0);

        m_hud = m_microGamesManager.HUD; 
        m_hud.EnableHudElement(m_hud.Feedback);
        m_hud.EnableHudElement(m_hud.SecondaryFeedback);
        if (m_printSwipeSpeed)
        {
            m_hud.EnableHudElement(m_hud.m_debugPrintHUDLabel.gameObject);
            // Dips per screen pixel, the same scale ConvertToDip divides by.
            float matchedSpeed = ScreenManager.ScreenDipHeight / Screen.height; 
			m_hud.m_debugPrintHUDLabel.text = string.Format("SWIPESPEED: {0:00.00} (dipscale {3}, screen power {4})\nPOWER: {1}\nPITCHSPD: {2:0.0}MPH", m_currentSwipeSpeed, string.Empty, string.Empty, matchedSpeed, m_screenPowerAdjustment);
        }
        else
        {
            m_hud.DisableHudElement(m_hud.m_debugPrintHUDLabel.gameObject);
        }

        // Skill level and gear boost both come from the human player's batting group, and their
        // sum drives the power boost and the outcome weights.
        ObjectPersistence.SkillGroup userBattingSkillGroup = new ObjectPersistence.SkillGroup(ObjectPersistence.SkillGroupType.Batting, ObjectPersistence.CYVERAGameState.Instance.HumanPlayer);
        m_userBattingSkill = userBattingSkillGroup.ToLevel();
        m_userGearBoost = userBattingSkillGroup.GetGearBoost();

        int totalSkill = m_userBattingSkill + m_userGearBoost;

        SimPlayer pitcher = m_match.FieldingTeam.GetPlayer(ObjectPersistence.PlayerRole.Pitcher);
        ObjectPersistence.SkillGroup aiPitcherSkillGroup = new ObjectPersistence.SkillGroup(ObjectPersistence.SkillGroupType.Pitching, pitcher.IPlayer);
        m_aiPitcherSkill = aiPitcherSkillGroup.ToLevel();

        // Example: pitcher level 60 against batting 40 plus gear 5 gives +15, an advantage for the
        // pitcher.
        m_batterPitcherSkillDiff = m_aiPitcherSkill - totalSkill;

        // Skill 0 maps to 1, and 100 maps to m_powerMultiplierAt100Batting. Example: skill 50 with
        // a multiplier of 2 gives 1.5.
        m_UserSkillPowerBoost = Utilities.Remap(totalSkill, 0f, 100f, 1f, m_powerMultiplierAt100Batting);

        // Each non-null pitch gets the path with the same index and reports its end through
        // PitchComplete; OnDestroy removes these handlers again.
        for (int i = 0; i < m_pitches.Count; i++)
        {
            if (m_pitches[i] != null)
            {
                m_pitches[i].SetPath(m_microGamesManager.GetPath(i));
                m_pitches[i].PitchComplete += new Pitch.EventHandler(PitchComplete);
            }
        }

        m_ball = m_microGamesManager.Ball;

        // Fielder and batter units come from the manager. The batter is put into its batting state
        // before any pitch.
        m_pitcher = m_microGamesManager.GetFielder(ObjectPersistence.PlayerRole.Pitcher);
        m_pitcher.DisableCatchCollider();
        m_batter = m_microGamesManager.GetBatter();
        m_batter.SetPlayerState(PlayerState.Batter);
		m_catcher = m_microGamesManager.GetFielder(ObjectPersistence.PlayerRole.Catcher);

        m_camera.enabled = true;

        // The strike-zone events turn m_bCheckForContact on and off, so contact can only happen
        // while the ball is inside the zone.
        m_ball.StrikeZoneEntered += StrikeZoneEntered;
        m_ball.StrikeZoneExited += StrikeZoneExited;

         m_match.CalculateWinPercentage();

        // The tutorial supplies its own tier, while real matches use the human team's tier. An
        // unsupported tier logs an error and keeps the previous m_maxPitchElement.
        m_tier = m_bTutorialMode ? m_microGamesManager.TutorialManager.m_tutorialTier : ObjectPersistence.CYVERAGameState.Instance.HumanPlayer.Team.TeamTier;
        switch (m_tier)
        {
            case ObjectPersistence.Tier.A_Advanced:
                m_maxPitchElement = m_maxPitchElementA;
                break;
            case ObjectPersistence.Tier.AA:
                m_maxPitchElement = m_maxPitchElementAA;
                break;
            case ObjectPersistence.Tier.AAA:
                m_maxPitchElement = m_maxPitchElementAAA;
                break;
            case ObjectPersistence.Tier.CYVERA:
                m_maxPitchElement = m_maxPitchElementCYVERA;
                break;
            default:
                Debug.LogError("This is not a supported tier!");
                break;
        }
        // Keeps the random pick inside the list. Example: a CYVERA value of 4 with three pitches
        // becomes 2.
        m_maxPitchElement = Mathf.Clamp(m_maxPitchElement, 0, m_pitches.Count - 1);

        // Swapping keeps the buff remap increasing, so a higher swing score never gives a lower
        // buff.
        if (m_minBuffEffect > m_maxBuffEffect)
        {
            Debug.LogWarning(string.Format("Min Buff Effect > Max Buff Effect ({0} > {1}): Switching in values in code...", m_minBuffEffect, m_maxBuffEffect));

            float temp = m_minBuffEffect;
            m_minBuffEffect = m_maxBuffEffect;
            m_maxBuffEffect = temp;
        }

        // Prepares the first pitch; later pitches are set up by Update after each rest period.
        SetupNextPitch();
    }

    /// <summary>
    /// Returns the hidden, sleeping ball to the pitcher's catch position, clears every per-pitch
    /// flag and timer, blanks both feedback texts, and picks and enables a random pitch.
    /// m_elapsedSwipeTime is left as is; it is zeroed on the next swing press.
    /// </summary>
    void SetupNextPitch()
    {
        m_ball.Reset();
        m_ball.SetPosition(m_pitcher.CatchPosition);
        m_ball.PhysicsSleep();

        m_ball.Hide();

        m_elapsedResetTime = 0f;
        m_elapsedPitchDelay = 0f;
        m_bReset = false;
        m_bGameComplete = false;
        m_bStartPitch = false;
        m_bPitchThrown = false;
        m_bSwingDetected = false;
        m_bSwingComplete = false;
        m_bCheckForContact = false;
        m_bLateSwing = false;
        m_bBallTouchedStrikeZone = false;
        m_midSwipeMeasureDone = false;

        m_hud.SetFeedbackText(string.Empty);
        m_hud.SetSecondaryFeedbackText(string.Empty);

        m_currentPitch = null;
        // pick a random non-null pitch
        while (m_currentPitch == null)
        {
            // Random.Range on ints excludes its maximum, so the +1 makes m_maxPitchElement
            // inclusive. For example, 2 picks from 0, 1 and 2.
            int nextPitch = UnityEngine.Random.Range(0, m_maxPitchElement + 1);
            m_currentPitch = m_pitches[nextPitch];
        }

        m_currentPitch.SetEnabled(true);
        if (m_printPitchInfo)
        {
            Debug.Log("Next pitch: " + m_currentPitch.gameObject.name);
        }

        if (!m_bForceBallsDebug)
        {
            // A pitch is a ball exactly when its own strike-zone flag is off.
            m_bIsBall = !m_currentPitch.m_InStrikeZone;
        }
        else
        {
            m_bIsBall = true;
        }

        if (!m_bTutorialMode)
        {
            ObjectPersistence.IPlayer batter = m_batAction.Batter.IPlayer;
            ObjectPersistence.IPlayer pitcher = m_batAction.Pitcher.IPlayer;
            ObjectPersistence.IPlayer catcher = m_batAction.Catcher.IPlayer;
        }

    }

    /// <summary>
    /// Handler for a pitch's completion event. The pitch counts as a ball only when it is outside
    /// the zone and the batter did not swing, so any swing that reaches here counts as a strike.
    /// The handler sets the rest period and feedback and ends the at-bat on the fourth ball or
    /// third strike. Outside the tutorial, it records the result, score and buff on the BatAction.
    /// </summary>
    void PitchComplete(float score)
    {
        if (m_printSwipeSpeed)
        {
            m_hud.EnableHudElement(m_hud.m_debugPrintHUDLabel.gameObject);
            float matchedSpeed = ScreenManager.ScreenDipHeight / Screen.height; 
			m_hud.m_debugPrintHUDLabel.text = string.Format("SWIPESPEED: {0:00.00} (dipscale {3}, screen power {4})\nPOWER: {1}\nPITCHSPD: {2:0.0}MPH", m_currentSwipeSpeed, string.Empty, m_lastPitchSpeed, matchedSpeed, m_screenPowerAdjustment);
        }
        else
        {
            m_hud.DisableHudElement(m_hud.m_debugPrintHUDLabel.gameObject);
        }

        // Restores the strike zone scale and power multiplier so the next swing starts from the
        // base values.
        ResetSwingTypeAdjustments();

        // Tells Update to run the rest timer and then set up the next pitch, unless
        // m_bGameComplete is also set.
        m_bReset = true;
        AudioController.Play("SFX_Catch");
        AudioController.Play("Crowd_Oh_Small");

        if (m_bIsBall && !m_bSwingDetected)
        {
            BallCount++;
            if (BallCount >= 4)
            {
                m_restTime = 2f;
                if (m_printSwipeSpeed)
                {
                    m_restTime = 8f;
                }

                m_bGameComplete = true;
                m_hud.SetFeedbackText("Ball " + BallCount + ". Walked!");
                if (!m_bTutorialMode)
                {
                    m_batAction.AtBatResult = ObjectPersistence.AtBat.Walk;
                    m_batAction.Score = m_walkedScore;
                    // The pitch's 0..1 score becomes the buff. With the default range, a score of
                    // 1 gives 0.75.
                    m_batAction.BuffEffect = Utilities.Remap(score, 0f, 1f, m_minBuffEffect, m_maxBuffEffect);

                    if (m_bSimMetrics)
                    {
                        Metrics.Instance.PrintLineToFile(m_match, Metrics.Hash(ObjectPersistence.Metric.AtBatOutcomes, "MG", ObjectPersistence.Metric.AtBatOutcomes_Result, m_batAction.AtBatResult.ToString()));
                    }
                }
            }
            else
            {
                // Between pitches the next throw waits 0.25 s and the result text stays for 3 s.
                m_pitchDelay = 0.25f;
                m_restTime = 3f;

                if (m_printSwipeSpeed)
                {
                    m_restTime = 8f;
                }

                m_hud.SetFeedbackText("Ball " + BallCount + "!");
            }
        }
        else
        {
            StrikeCount++;
            if (StrikeCount >= 3)
            {
                m_restTime = 2f;
                if (m_printSwipeSpeed)
                {
                    m_restTime = 8f;
                }
                m_bGameComplete = true;
                m_hud.SetSecondaryFeedbackText("You're out!");
                if (!m_bTutorialMode)
                {
                    m_batAction.AtBatResult = ObjectPersistence.AtBat.Out;
                    m_batAction.Score = m_strikeOutScore;
                    m_batAction.BuffEffect = Utilities.Remap(score, 0f, 1f, m_minBuffEffect, m_maxBuffEffect);

                    if (m_bSimMetrics)
                    {
                        Metrics.Instance.PrintLineToFile(m_match, Metrics.Hash(ObjectPersistence.Metric.AtBatOutcomes, "MG", ObjectPersistence.Metric.AtBatOutcomes_Result, m_batAction.AtBatResult.ToString()));
                    }
                }
            }
            else
            {
                if (m_bSwingDetected)
                {
                    // A missed swing is "Late" only if the contact window opened after the ball
                    // had left the zone. If the window never opened, the flag stays false and the
                    // text reads "Early Swing".
                    string lateSwing = (m_bLateSwing == true) ? "Late Swing" : "Early Swing";
                    m_hud.SetSecondaryFeedbackText(lateSwing);
                }
                m_pitchDelay = 0.25f;
                m_restTime = 3f;

                if (m_printSwipeSpeed)
                {
                    m_restTime = 8f;
                }
            }
            m_hud.SetFeedbackText("Strike " + StrikeCount + "!");
        }

        // The batter was readied at release; without a press, that swing is cancelled.
        if (!m_bSwingDetected)
        {
            m_batter.CancelSwing();
        } 

        m_microGamesManager.UpdateScoreboard(m_match, StrikeCount, BallCount);

        if (!m_bTutorialMode)
        {
            // The shared record mirrors the count after every pitch, not just at the end.
            m_batAction.StrikeCount = StrikeCount;
            m_batAction.BallCount = BallCount;
        }

        // Stops the ball's physics until the next pitch resets it.
        m_ball.PhysicsSleep();
    }

    // Update is called once per frame
    void Update()
    {
        // Nothing advances while a tutorial step is still running. Otherwise exactly one stage
        // runs per frame, in priority order: rest after a result, swing in progress, waiting for a
        // press during the pitch, and the run-up to the throw.
        if (m_microGamesManager.TutorialManager.CurrentTutorialComplete())
        {
            if (m_bReset || m_bGameComplete)
            {
                m_elapsedResetTime += Time.deltaTime;

                if (m_elapsedResetTime >= m_restTime)
                {
                    if (m_bGameComplete)
                    {
                        if (!m_bTutorialMode)
                        {
                            // The simulation consumes the BatAction only outside the tutorial.
                            m_microGamesManager.MatchSimulation.ProcessBatAction();
                        }

                        m_microGamesManagerFSM.SendEvent("GameComplete");
                    }
                    else
                    {
                        SetupNextPitch();
                    }
                }
                else if (m_elapsedResetTime >= m_restTime * 0.4f)
                {
                    m_hud.SetFeedbackText(m_hitFeedBack);
                }
            }
            else if (m_bSwingDetected)
            {
                if (!m_bSwingComplete)
                {
                    UpdateTraceColor();
                    m_elapsedSwipeTime += Time.deltaTime;
                }

                // Classification runs once per swing, at m_midSwipeMeasureTime or on release,
                // whichever comes first. The "mid" position is simply where the pointer is at that
                // moment.
                if (m_elapsedSwipeTime >= m_midSwipeMeasureTime || m_bSwingComplete)
                {
                    if (!m_midSwipeMeasureDone)
                    {
                        m_vMidSwipePos = Input.mousePosition;
                        m_midSwipeMeasureDone = true;

                        // Positions are divided by screen size, so heights are fractions from 0 at
                        // the bottom to 1 at the top.
                        Vector2 normStartPos = new Vector2(m_vStartSwipePos.x / Screen.width, m_vStartSwipePos.y / Screen.height);
                        Vector2 normMidPos = new Vector2(m_vMidSwipePos.x / Screen.width, m_vMidSwipePos.y / Screen.height);
                        m_swingType = GetSwingType(normStartPos.y, normMidPos.y);
                        AdjustForSwingType(m_swingType);
                    }
                }

                if (!m_bSwingComplete && Input.GetMouseButtonUp(0))
                {
                    m_bSwingComplete = true;
                    m_vEndSwipePos = Input.mousePosition;
                }

                // The batter's contact window decides lateness. If the ball had already exited the
                // zone when the window opened, the swing is late.
                if (m_batter.CanMakeContact())
                {
                    if (m_bBallTouchedStrikeZone)
                    {
                        m_bLateSwing = true;
                    }
                    else
                    {
                        m_bLateSwing = false;
                    }

                    if (m_bCheckForContact)
                    {
                        // A swipe still held at contact is ended here, and the type is classified
                        // again from start to current height, replacing the mid-swipe result.
                        if (!m_bSwingComplete)
                        {
                            m_bSwingComplete = true;
                            m_vEndSwipePos = Input.mousePosition;

                            m_swingType = GetSwingType(m_vStartSwipePos.y / Screen.height, m_vEndSwipePos.y / Screen.height);
                            AdjustForSwingType(m_swingType);
                        }

                        // HitBall fills m_scoreFeedBack through GenerateFeedback, so it must run
                        // before the text is shown.
                        HitBall();
                        m_hud.SetSecondaryFeedbackText(m_scoreFeedBack);

                        float baseRunnerSpeed = m_microGamesManager.GetBaseRunnerSpeed(m_tier);
                        m_microGamesManager.ProcessBaseRunners(m_match.GetPlayersOnBase(), false, baseRunnerSpeed);

                        m_camera.Target = m_ball.PhysicalBall.transform;

                        // Each fielder's flattened position is compared with the flattened hit
                        // direction; a signed angle of zero or more marks the ball as going to
                        // that fielder's right.
                        foreach (var keyValuePair in m_microGamesManager.Fielders)
                        {
                            Vector3 playerToCenter = keyValuePair.Value.Position;
                            playerToCenter.y = 0f;
                            Vector3 centerToBall = m_vDirection;
                            centerToBall.y = 0f;
                            float angle = Utilities.SignedAngleBetweenVectors(playerToCenter.normalized, centerToBall.normalized);
                            bool bRight = false;
                            if (angle >= 0f)
                            {
                                bRight = true;
                            }
                            keyValuePair.Value.OnBallHit(bRight);
                        }

                        // Any contact ends the at-bat; Update then waits the hit's rest period
                        // before "GameComplete".
                        m_bGameComplete = true;
                    }
                }
            }
            else if (m_bPitchThrown)
            {
                // Only a press after release starts a swing. Presses during the run-up are ignored
                // because m_bPitchThrown is still false.
                if (Input.GetMouseButtonDown(0))
                {
                    m_batter.StartSwing(1f);
                    m_bSwingDetected = true;
                    m_vStartSwipePos = Input.mousePosition;

                    m_elapsedSwipeTime = 0f;
                    m_swingCount++;
                }
            }
            else if (!m_bPitchThrown)
            {
                if (!m_bStartPitch)
                {
                    m_elapsedPitchDelay += Time.deltaTime;
                    if (m_elapsedPitchDelay >= m_pitchDelay)
                    {
                        // The throw animation starts once the delay passes. The ball itself leaves
                        // only when the animation hits its release tag below.
                        m_currentPitch.ForceAnalyzePitch();
                        m_pitcher.StartThrow();
                        m_bStartPitch = true;
                    }
                }
                else
                {
                    if (m_pitcher.HitReleaseTag())
                    {
                        m_batter.ReadySwing();
                        float speedMultiplier = m_microGamesManager.GetPitchSpeedMultiplier(m_tier);
                        m_currentPitch.ThrowPitch(speedMultiplier);

                        // Example: a ThrowTime of 0.5 s gives 62 / 0.5 = 124, times 0.681818,
                        // about 84.5 MPH.
                        m_lastPitchSpeed = (62f / m_currentPitch.ThrowTime) * 0.681818f;   // feet per second to MPH

                        m_ball.Show();
                        m_bPitchThrown = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Applies the classified type's power multiplier and stretches the strike zone's Z scale.
    /// PopFly keeps both at 1, and with no strike zone nothing changes at all.
    /// </summary>
    void AdjustForSwingType(SwingType swingType)
    {
        if(m_ball.StrikeZone == null)
        {
            return;
        }

        float powerX = 1f;
        float strikeX = 1f;
        Vector3 strikeZoneScale = m_ball.StrikeZone.gameObject.transform.localScale;

        switch (swingType)
        {
            case SwingType.Grounder:
                powerX = m_grounderPowerX;
                strikeX = m_grounderStrikeZoneX;
                break;
            case SwingType.LineDrive:
                powerX = m_lineDrivePowerX;
                strikeX = m_lineDriveStrikeZoneX;
                break;
            case SwingType.Normal:
                powerX = m_normalPowerX;
                strikeX = m_normalStrikeZoneX;
                break;
            case SwingType.SweetSpot:
                powerX = m_sweetSpotPowerX;
                strikeX = m_sweetSpotStrikeZoneX;
                break;
            case SwingType.PopFly:
                break;
            default:
                Debug.Log("This is an unsupported SwingType: " + swingType.ToString());
                break;
        }
        // Multiplies the current scale. Example: a line drive turns a Z scale of 1 into 1.25 until
        // the next reset.
        strikeZoneScale.z = strikeZoneScale.z * strikeX;
        m_swingPowerX = powerX;
        m_ball.StrikeZone.gameObject.transform.localScale = strikeZoneScale;
    }

    /// <summary>
    /// The manager restores the strike zone scales and the power multiplier returns to neutral.
    /// </summary>
    void ResetSwingTypeAdjustments()
    {
        m_microGamesManager.ResetStrikeZoneScales();
        m_swingPowerX = 1f;
    }

    /// <summary>
    /// Works in two stages. The swipe first gives an aimed type: a large enough drop from start to
    /// mid height means a grounder, otherwise the start height band decides. Then a weighted random
    /// roll over that type's matrix row, scaled by skill, picks the actual type. If the roll
    /// matches nothing, the aimed type is returned.
    /// </summary>
    SwingType GetSwingType(float vStartPosY, float vMidPosY)
    {
        vStartPosY = Mathf.Clamp01(vStartPosY);
        vMidPosY = Mathf.Clamp01(vMidPosY);
        // Ensure that grounder threshold is positive
        m_grounderSwipeThreshold = Mathf.Max(0, m_grounderSwipeThreshold);

        SwingType type = SwingType.Normal;
        // Example: a start at 0.6 and mid at 0.5 drops by 0.1, more than 0.05, so the swing is a
        // grounder whatever its start band.
        if (vStartPosY - vMidPosY > m_grounderSwipeThreshold)
        {
            type = SwingType.Grounder;
        }
        else if (vStartPosY <= 1.00f && vStartPosY > 0.50f)
        {
            type = SwingType.LineDrive;
        }
        else if (vStartPosY <= 0.50f && vStartPosY > 0.35f)
        {
            type = SwingType.Normal;
        }
        else if (vStartPosY <= 0.35f && vStartPosY > 0.15f)
        {
            type = SwingType.SweetSpot;
        }
        else
        {
            type = SwingType.Normal;
        }

        float[][] swingResultMatrix = m_swingResultMatrix[(int)type];

        float skill = m_userBattingSkill + m_userGearBoost;

        // Build a list of values from the outcome matrix, that you can randomly select from
        List<KeyValuePair<SwingType, float>> swingResults = new List<KeyValuePair<SwingType, float>>();
        // Store the total value of the outcome matrix
        float swingResultTotal = 0f;
        for (int i = 0; i < swingResultMatrix.Length; i++)
        {
            float baseOutcome = swingResultMatrix[i][0];
            float enhancedOutcome = swingResultMatrix[i][1];
            // Interpolates each outcome between its base and skill-100 weight, with negatives
            // clamped to zero so they cannot reduce the total.
            float outcomeProgression = Utilities.Remap(skill, 0, 100, baseOutcome, enhancedOutcome);
            if (outcomeProgression < 0f)
            {
                outcomeProgression = 0f;
            }
            // Casting the row index relies on the matrix rows following the enum order.
            swingResults.Add(new KeyValuePair<SwingType, float>((SwingType)i, outcomeProgression));
            swingResultTotal += outcomeProgression;
        }

        // Sort the KVPs from high to low value, so we can do the breakdown from low to high probability
        swingResults.Sort(delegate (KeyValuePair<SwingType, float> x, KeyValuePair<SwingType, float> y)
        {
            // Negating the comparison sorts from the highest weight to the lowest.
            return -1 * x.Value.CompareTo(y.Value);
        });

        // Determine the nth percentage chance this should be
        float magicIPadBaseballNumber = (UnityEngine.Random.value * swingResultTotal);
        // Go through the different outcomes and check to see if this is that outcome
        for (int i = 0; i < swingResults.Count; i++)
        {
            // if this outcome is greater than/equal to the magic number
            if (magicIPadBaseballNumber <= swingResults[i].Value)
            {
                // Make sure this outcome has some value, and if it does, make it the SwingType
                if (swingResults[i].Value != 0f)
                {
                    type = swingResults[i].Key;
                    break;
                }
            }
            // Count down that jazz to get to the next outcome possibility
            magicIPadBaseballNumber -= swingResults[i].Value;
        }
        return type;
    }

    /// <summary>
    /// Resolves the contact. It derives a direction from the swipe angle and a power tier from the
    /// swipe speed, then rolls the pitcher advantage to pick a depth and launch pitch. It launches
    /// the ball and records the result on the BatAction, then builds the feedback texts.
    /// </summary>
    void HitBall()
    {
        // The value is copied before the reset, because ResetSwingTypeAdjustments sets
        // m_swingPowerX back to 1.
        float swingPowerX = m_swingPowerX;
        ResetSwingTypeAdjustments();
        m_ball.StopTweenToPosition();

        // Normalize the positions
        Vector2 normStartPos = new Vector2(m_vStartSwipePos.x / Screen.width, m_vStartSwipePos.y / Screen.height);
        Vector2 normEndPos = new Vector2(m_vEndSwipePos.x / Screen.width, m_vEndSwipePos.y / Screen.height);

        // X is scaled by width and Y by height, so the angle is measured in screen fractions, not
        // pixels.
        Vector2 swipeDir = (normEndPos - normStartPos).normalized;

        // Special case calculation to go from angle between -180 / 180:
        float swipeAngle = 0f;

        // The angle is measured from straight up, positive to the left. Downward swipes are
        // mirrored so they keep their side: up-left and down-left both give +45, while up-right
        // and down-right both give -45. A zero-length swipe normalizes to zero and gives -90.
        if (swipeDir.y >= 0f)
        {
            swipeAngle = Mathf.Rad2Deg * (Mathf.Atan2(swipeDir.y, swipeDir.x) - (Mathf.Atan2(Vector2.up.y, Vector2.up.x)));
        }
        else
        {
            swipeAngle = -(Mathf.Rad2Deg * (Mathf.Atan2(swipeDir.y, swipeDir.x) - Mathf.Atan2(-Vector2.up.y, Vector2.up.x)));
        }

        if (swipeAngle <= -180f)
        {
            swipeAngle += 360f;
        }

        // Calculate power
        float swipeLength = (normStartPos - normEndPos).magnitude;
	
		swipeLength = ConvertToDip(swipeLength);
		// Example: a length of 0.6 dips over 0.2 s is 3.0. With power X 1, screen factor 1.125 and
		// skill boost 1.5, that becomes about 5.06.
		float normalizedSwipeSpeed = swipeLength / m_elapsedSwipeTime;
		normalizedSwipeSpeed *= swingPowerX * m_screenPowerAdjustment * m_UserSkillPowerBoost;

        ObjectPersistence.HitDirection? direction = null;
        // Angle bands: -30 and below is FarRight, -10 and below is Right, up to 10 is Center, up
        // to 30 is Left, and above that is FarLeft. For example, +20 is Left.
        if (swipeAngle <= -30f)
        {
            direction = ObjectPersistence.HitDirection.FarRight;
        }
        else if (swipeAngle > -30f && swipeAngle <= -10f)
        {
            direction = ObjectPersistence.HitDirection.Right;
        }
        else if (swipeAngle > -10f && swipeAngle <= 10f)
        {
            direction = ObjectPersistence.HitDirection.Center;
        }
        else if (swipeAngle > 10f && swipeAngle <= 30f)
        {
            direction = ObjectPersistence.HitDirection.Left;
        }
        else if (swipeAngle > 30f)
        {
            direction = ObjectPersistence.HitDirection.FarLeft;
        }

        ObjectPersistence.HitDepth? depth = null;
        if(!m_overridePitchPower)
        {
            // Adjusted skill equals twice the batter total minus the pitcher level. Example: a
            // batter total of 40 against a pitcher of 50 gives 30.
            int fudgedUserSkill = (m_userBattingSkill + m_userGearBoost);
            fudgedUserSkill -= m_batterPitcherSkillDiff;

            #region Force perfect/good swipe conditions (1.7.0)
                // Only swipes in the good band can be bumped up to perfect speed. Example:
                // adjusted skill 30 passes the first roll when it lands on 31..59 (29 in 60) and
                // the second on 0..15 (16 in 100), about 7.7% overall. A negative adjusted skill
                // always passes the first roll.
                if (fudgedUserSkill < 60 && normalizedSwipeSpeed < m_perfectSwipeSpeed && normalizedSwipeSpeed >= m_goodSwipeSpeed)
                {
                    int magicIPadBaseballNumber = UnityEngine.Random.Range(0, 60);
                    // The user's chance to be forced is equal to the remapped 20 - 59 < skill as a percent.
                    if (fudgedUserSkill < magicIPadBaseballNumber)
                    {
                        int possibility = UnityEngine.Random.Range(0, 100);
                        // Whether or not that chance was hit has a 15% possibility to actually be the case:
                        int pad = 15;
                        if (possibility <= pad)
                        {
                            normalizedSwipeSpeed = m_perfectSwipeSpeed;
                        }
                    }
                }
			#endregion
			
            #region Increase % chance of hitting perfect swipe conditions (1.7.0)
                // A perfect swipe is only perfect power by chance. Example: adjusted skill 30
                // remaps to 125, so rolls 0..124 out of 1000 give perfect power (12.5%) and the
                // rest give good power.
                if (normalizedSwipeSpeed >= m_perfectSwipeSpeed)
                {
                int magicIPadBaseballNumber = UnityEngine.Random.Range(0, 1000);
                    int remap = (int)Utilities.Remap(fudgedUserSkill, 0, 99, 50, 300);
                    int possibility = remap;
                    if (possibility > magicIPadBaseballNumber)
                    {
                        m_power = m_perfectPower;
                    }
                    else
                    {
                        m_power = m_goodPower;
                    }
                }
                else if (normalizedSwipeSpeed >= m_goodSwipeSpeed)
			    {
				    m_power = m_goodPower;
			    }
                else if (normalizedSwipeSpeed >= m_averageSwipeSpeed)
                {
                    m_power = m_averagePower;
                }
                else
                {
                    m_power = m_poorPower;
                }
			#endregion
			
			
            // Roll range per tier for the outcome check. It reads the human team's tier, not
            // m_tier, even in the tutorial.
            int powerBreakdown = 100;
            switch (ObjectPersistence.CYVERAGameState.Instance.HumanPlayer.Team.TeamTier)
            {
			    case ObjectPersistence.Tier.A_Advanced:
					powerBreakdown = 25;
				    break;
				    case ObjectPersistence.Tier.AA:
					powerBreakdown = 55;
				    break;
				    case ObjectPersistence.Tier.AAA:
					powerBreakdown = 75;
				    break;
				    case ObjectPersistence.Tier.CYVERA:
					powerBreakdown = 110;
				    break;
            }

            // The hit is a strong outcome when the tier-scaled pitcher advantage is below a random
            // roll in [0, powerBreakdown). When the batter is stronger, the advantage is negative,
            // so the strong branch is always taken. Example: an CYVERA tier diff of 50 gives 95,
            // which the roll of 0 to 109 exceeds 14 times in 110.
            int magicIPadBaseballNumber2 = UnityEngine.Random.Range(0, powerBreakdown);
            // Pitcher advantage scaled per tier. A larger advantage wins more rolls, which sends
            // the swing through the weaker outcome table.
            float magicIPadBaseballNumber3 = 1f;
            switch (ObjectPersistence.CYVERAGameState.Instance.HumanPlayer.Team.TeamTier)
            {
			    case ObjectPersistence.Tier.A_Advanced:
					magicIPadBaseballNumber3 = m_batterPitcherSkillDiff * 1.15f;
				    break;
				    case ObjectPersistence.Tier.AA:
					magicIPadBaseballNumber3 = m_batterPitcherSkillDiff * 1.3f;
				    break;
				    case ObjectPersistence.Tier.AAA:
					magicIPadBaseballNumber3 = m_batterPitcherSkillDiff * 1.5f;
				    break;
				    case ObjectPersistence.Tier.CYVERA:
					magicIPadBaseballNumber3 = m_batterPitcherSkillDiff * 1.9f;
				    break;
            }
            if (magicIPadBaseballNumber3 < magicIPadBaseballNumber2)
            {
                // The strong table mostly keeps the power tier. Grounders stay infield, line
                // drives reach the outfield only at perfect power, and Normal and SweetSpot swings
                // go deeper as power rises, up to a home run.
                switch (m_swingType)
                {
                    case SwingType.Grounder:
                        if (!m_bTutorialMode)
                        {
                            m_batAction.IsGrounder = true;
                        }
                        depth = ObjectPersistence.HitDepth.Infield;
                        m_pitch = m_grounderPitch;
                        break;
					case SwingType.LineDrive:
						m_pitch = m_sraightDrivePitch;
						// These == checks hold because m_power was assigned directly from these
						// fields just above.
						if (m_power == m_perfectPower)
						{
							//This is a successful line drive
							depth = ObjectPersistence.HitDepth.Outfield;
						}
						else if (m_power == m_goodPower)
						{
							//This is a grounder
							depth = ObjectPersistence.HitDepth.Infield;
						}
						else if (m_power == m_averagePower)
						{
							//This is a groundler
							depth = ObjectPersistence.HitDepth.Infield;
						}
						else
						{
							//This is a groundler
							depth = ObjectPersistence.HitDepth.Infield;
                            if (!m_bTutorialMode)
                            {
                                m_batAction.IsGrounder = true;
                            }
						}
						break;
					case SwingType.Normal:
						m_pitch = m_normalPitch;
						if (m_power == m_perfectPower)
						{
							//This is a homerun
							depth = ObjectPersistence.HitDepth.HomeRun;
						}
						else if (m_power == m_goodPower)
						{
							//This is a fly ball
							depth = ObjectPersistence.HitDepth.DeepOutField;
						}
						else if (m_power == m_averagePower)
						{
							//This is a foul ball...we'll just set it as a shallow field ball
							depth = ObjectPersistence.HitDepth.Outfield;
						}
						else
						{
							//This is a pop fly 
							depth = ObjectPersistence.HitDepth.Infield;
						}
						break;
					case SwingType.SweetSpot:
						m_pitch = m_sweetSpotPitch;
						if (m_power == m_perfectPower)
						{
							//This is a homerun
							depth = ObjectPersistence.HitDepth.HomeRun;
						}
						else if (m_power == m_goodPower)
						{
							//This is a fly ball
							depth = ObjectPersistence.HitDepth.DeepOutField;
						}
						else if (m_power == m_averagePower)
						{
							//This is a foul ball...we'll just set it as a shallow field ball
							depth = ObjectPersistence.HitDepth.Outfield;
						}
						else
						{
							//This is a pop fly 
							depth = ObjectPersistence.HitDepth.Infield;
						}
						break;
					case SwingType.PopFly:
						m_pitch = m_popFlyPitch;
						m_power = m_popFlyPower;
						depth = ObjectPersistence.HitDepth.PopFly;
						break;
					default:
						Debug.LogError("This is not a supported SwingType: " + m_swingType.ToString());
						break;
				}
			}
			else // Batter just is not that good...
			{
				// The weak table downgrades each result. Perfect and good swings become infield or
				// shallow hits at average power, and poorer ones become grounders at poor power or
				// pop flies.
				switch (m_swingType)
				{
					case SwingType.Grounder:
						if (!m_bTutorialMode)
                        {
                            m_batAction.IsGrounder = true;
                        }
                        depth = ObjectPersistence.HitDepth.Infield;
						m_pitch = m_grounderPitch;
						m_power = m_poorPower;
						break;
					case SwingType.LineDrive:
						m_pitch = m_sraightDrivePitch;
						if (m_power == m_perfectPower)
						{
							//This was a line drive
							depth = ObjectPersistence.HitDepth.Infield;
							m_power = m_averagePower;

						}
						else if (m_power == m_goodPower)
						{
							//This becomes a grounder...
							if (!m_bTutorialMode)
                            {
                                m_batAction.IsGrounder = true;
                            }
                            depth = ObjectPersistence.HitDepth.Infield;
							m_pitch = m_grounderPitch;
							m_power = m_averagePower;

						}
						else if (m_power == m_averagePower)
						{
							//This becomes a grounder...
							if (!m_bTutorialMode)
                            {
                                m_batAction.IsGrounder = true;
                            }
                            depth = ObjectPersistence.HitDepth.Infield;
							m_pitch = m_grounderPitch;
							m_power = m_poorPower;
						}
						else
						{
							//This becomes a pop fly
							m_pitch = m_popFlyPitch;
							m_power = m_popFlyPower;
							depth = ObjectPersistence.HitDepth.PopFly;
						}
						break;
					case SwingType.Normal:
						if (m_power == m_perfectPower)
						{
							//This becomes a line drive
							m_pitch = m_sraightDrivePitch;
							depth = ObjectPersistence.HitDepth.Infield;
							m_power = m_averagePower;

						}
						else if (m_power == m_goodPower)
						{
							//This becomes a grounder...
							depth = ObjectPersistence.HitDepth.Infield;
							if (!m_bTutorialMode)
                            {
                                m_batAction.IsGrounder = true;
                            }
                           m_pitch = m_grounderPitch;
							m_power = m_poorPower;

						}
						else if (m_power == m_averagePower)
						{
							//This becomes a pop fly
							m_pitch = m_popFlyPitch;
							m_power = m_popFlyPower;
							depth = ObjectPersistence.HitDepth.PopFly;

						}
						else
						{
							//This becomes a pop fly
							m_pitch = m_popFlyPitch;
							m_power = m_popFlyPower;
							depth = ObjectPersistence.HitDepth.PopFly;
						}
						break;
					case SwingType.SweetSpot:
						m_pitch = m_sweetSpotPitch;
						if (m_power == m_perfectPower)
						{
							//This becomes an outfield hit 
							depth = ObjectPersistence.HitDepth.Outfield;
							m_power = m_averagePower;

						}
						else if (m_power == m_goodPower)
						{
							//This becomes a line drive...
							m_pitch = m_sraightDrivePitch;
							depth = ObjectPersistence.HitDepth.Infield;
							m_power = m_averagePower;

						}
						else if (m_power == m_averagePower)
						{
							//This becomes a grounder...
							if (!m_bTutorialMode)
                            {
                                m_batAction.IsGrounder = true;
                            }
                            depth = ObjectPersistence.HitDepth.Infield;
							m_pitch = m_grounderPitch;
							m_power = m_averagePower;

						}
						else
						{
							//This becomes a grounder...
							depth = ObjectPersistence.HitDepth.Infield;
							if (!m_bTutorialMode)
                            {
                                m_batAction.IsGrounder = true;
                            }
                            m_pitch = m_grounderPitch;
							m_power = m_poorPower;
						}
						break;
					case SwingType.PopFly:
						m_pitch = m_popFlyPitch;
						m_power = m_popFlyPower;
                        depth = ObjectPersistence.HitDepth.PopFly;
						break;
					default:
						Debug.LogError("This is not a supported SwingType: " + m_swingType.ToString());
						break;
				}
			}
        }
        else
        {
            // Debug override: a fixed depth with no skill rolls. m_pitch and m_power keep their
            // previous values.
            depth = m_hackDepth;
        }

        if (m_printSwipeSpeed)
        {
			m_hud.EnableHudElement(m_hud.m_debugPrintHUDLabel.gameObject);
			float matchedSpeed = ScreenManager.ScreenDipHeight / Screen.height; 
			m_hud.m_debugPrintHUDLabel.text = string.Format("SWIPESPEED: {0:00.00} (dipscale {3}, screen power {4})\nPOWER: {1}\nPITCHSPD: {2:0.0}MPH", normalizedSwipeSpeed, m_power, m_lastPitchSpeed, matchedSpeed, m_screenPowerAdjustment);
        }
        else
        {
            m_hud.DisableHudElement(m_hud.m_debugPrintHUDLabel.gameObject);
        }

        // Pitch tilts the forward vector vertically, and yaw is the negated swipe angle clamped to
        // ±35°. For example, with a pitch of -40 and an angle of 20, the ball rises 40° and turns
        // 20° toward -X. The velocity's magnitude is m_power.
        m_vDirection = Vector3.forward;
        m_vDirection = Quaternion.Euler(m_pitch, -Mathf.Clamp(swipeAngle, -35f, 35f), 0f) * m_vDirection;
        m_ball.HitBall(m_vDirection * m_power);

		m_ball.SetBallTrailEnabled(true);

        AudioController.Play("SFX_BaseballHit");
        // The crowd bed only fades in if the controller returned an audio object.
        AudioObject obj = AudioController.Play("Crowd_Bed_High");

        if (obj != null)
        {
            obj.FadeIn(0.5f);
        }

        // Speed maps to a 0..1 score against the perfect threshold. Example: half the perfect
        // speed gives 0.5.
        float score = Utilities.Remap(normalizedSwipeSpeed, 0, m_perfectSwipeSpeed, 0f, 1f);

        if (!m_bTutorialMode)
        {
            m_batAction.Direction = direction;
            m_batAction.Depth = depth;
            m_batAction.AtBatResult = ObjectPersistence.AtBat.HitBall;
            // Must follow the Depth assignment above, because GetBallLocationByHit can overwrite
            // BatAction.Depth when it moves an infield hit into the outfield.
            m_batAction.CurrentBallLocation = GetBallLocationByHit(depth, direction, m_power, m_pitch);
            m_batAction.Score = score;
            m_batAction.BuffEffect = Utilities.Remap(score, 0f, 1f, m_minBuffEffect, m_maxBuffEffect);
            // Example: a sweet-spot pitch of -30 is below -25, so that hit is not flagged low.
            m_batAction.IsLowTrajectory = (m_pitch >= m_lowTrajectoryPitch) ? true : false;
            if (m_bSimMetrics)
            {
                Metrics.Instance.PrintLineToFile(m_match, Metrics.Hash(ObjectPersistence.Metric.AtBatOutcomes, "MG", ObjectPersistence.Metric.AtBatOutcomes_Result, m_batAction.AtBatResult.ToString()));
                Metrics.Instance.PrintLineToFile(m_match, Metrics.Hash(ObjectPersistence.Metric.HitBallOutcomes, "MG", ObjectPersistence.Metric.HitballOutcomes_Batter_Result, depth.ToString()));
                Metrics.Instance.PrintLineToFile(m_match, Metrics.Hash(ObjectPersistence.Metric.HitballOutcomes_Direction_Result, direction.ToString()));
            }
        }

        if (m_printSwipeSpeed)
        {
            Debug.Log("Swipe Speed: " + normalizedSwipeSpeed);
            if (!m_bTutorialMode)
            {
                Debug.Log("Score: " + m_batAction.Score);
            }
        }

        // Sets the rest period and both hit texts that Update and the contact branch display.
        GenerateFeedback(depth, direction);
    }

    /// <summary>
    /// Uses the same speed formula as HitBall, with the live pointer and the current m_swingPowerX.
    /// Before classification that multiplier is still 1, so the colour can shift once the type is
    /// known.
    /// </summary>
    void UpdateTraceColor()
    {
        if (m_swingTracer)
        {
            Vector2 normStartPos = new Vector2(m_vStartSwipePos.x / Screen.width, m_vStartSwipePos.y / Screen.height);
            Vector2 normMousePos = new Vector2(Input.mousePosition.x / Screen.width, Input.mousePosition.y / Screen.height);

            Vector2 swipeDir = (normMousePos - normStartPos).normalized;

            float swipeLength = (normStartPos - normMousePos).magnitude;
			
			swipeLength = ConvertToDip(swipeLength);
			float normalizedSwipeSpeed = swipeLength / m_elapsedSwipeTime;
			normalizedSwipeSpeed *= m_swingPowerX * m_screenPowerAdjustment * m_UserSkillPowerBoost;

            m_currentSwipeSpeed = normalizedSwipeSpeed;

            Color color = Color.white;
            if (normalizedSwipeSpeed >= m_goodSwipeSpeed)
            {
                // Remap runs from perfect (0) to good (1), so the colour is fully high at perfect
                // speed and fully medium at good speed.
                color = Color.Lerp(m_highPowerColor, m_mediumPowerColor, Utilities.Remap(normalizedSwipeSpeed, m_perfectSwipeSpeed, m_goodSwipeSpeed, 0f, 1f));
            }
            else if (normalizedSwipeSpeed < m_goodSwipeSpeed && normalizedSwipeSpeed >= m_averageSwipeSpeed)
            {
                color = Color.Lerp(m_mediumPowerColor, m_lowPowerColor, Utilities.Remap(normalizedSwipeSpeed, m_goodSwipeSpeed, m_averageSwipeSpeed, 0f, 1f));
            }
            else
            {
                color = m_lowPowerColor;
            }

            m_swingTracer.SetTraceColor(color);
        }
    }

    /// <summary>
    /// Undoes what Awake set up: resets the ball and players, clears and hides the feedback,
    /// disables the camera, and unsubscribes the pitch and strike-zone handlers.
    /// </summary>
    void OnDestroy()
    {
        m_ball.Reset();
        m_microGamesManager.ResetPlayers();
        m_hud.SetFeedbackText(string.Empty);
        m_hud.DisableHudElement(m_hud.Feedback);
        m_hud.SetSecondaryFeedbackText(string.Empty);
        m_hud.DisableHudElement(m_hud.SecondaryFeedback);
        m_camera.enabled = false;

        for (int i = 0; i < m_pitches.Count; i++)
        {
            if (m_pitches[i] != null)
            {
                m_pitches[i].PitchComplete -= new Pitch.EventHandler(PitchComplete);
            }
        }

        m_ball.StrikeZoneEntered -= StrikeZoneEntered;
        m_ball.StrikeZoneExited -= StrikeZoneExited;
    }

    /// <summary>
    /// The ball is inside the zone, so contact checks are allowed.
    /// </summary>
    void StrikeZoneEntered()
    {
        m_bCheckForContact = true;
    }

    void StrikeZoneExited()
    {
        m_bCheckForContact = false;
        // Exiting both ends the contact chance and marks later swings as late.
        m_bBallTouchedStrikeZone = true;
    }

    /// <summary>
    /// Maps depth and direction to a field location, with a pop fly going to the catcher zone.
    /// Infield hits then get a power upgrade: perfect power moves a side hit to the deep outfield
    /// and good power to the shallow outfield, updating BatAction.Depth to match. A home run or a
    /// null depth returns null.
    /// </summary>
    ObjectPersistence.BallLocation? GetBallLocationByHit(ObjectPersistence.HitDepth? depth, ObjectPersistence.HitDirection? direction, float power, float pitch)
    {
        ObjectPersistence.BallLocation? location = null;

        if (depth == ObjectPersistence.HitDepth.PopFly)
        {
            // The pop fly text is set here as well as in GenerateFeedback.
            m_hitFeedBack = "Pop fly!";
            location = ObjectPersistence.BallLocation.CatcherZone;
            return location;
        }
        else if (depth == ObjectPersistence.HitDepth.Infield)
        {
            if (direction == ObjectPersistence.HitDirection.FarLeft)
            {
                location = ObjectPersistence.BallLocation.FarLeftInfield;
            }
            else if (direction == ObjectPersistence.HitDirection.Left)
            {
                location = ObjectPersistence.BallLocation.LeftInfield;
            }
            else if (direction == ObjectPersistence.HitDirection.Right)
            {
                location = ObjectPersistence.BallLocation.RightInfield;
            }
            else if (direction == ObjectPersistence.HitDirection.FarRight)
            {
                location = ObjectPersistence.BallLocation.FarRightInfield;
            }
            else
            {
                location = ObjectPersistence.BallLocation.PitcherZone;
            }
        }
        else if (depth == ObjectPersistence.HitDepth.Outfield)
        {
            if (direction == ObjectPersistence.HitDirection.FarLeft || direction == ObjectPersistence.HitDirection.Left)
            {
                location = ObjectPersistence.BallLocation.ShallowLeftOutfield;
            }
            else if (direction == ObjectPersistence.HitDirection.FarRight || direction == ObjectPersistence.HitDirection.Right)
            {
                location = ObjectPersistence.BallLocation.ShallowRightOutfield;
            }
            else
            {
                location = ObjectPersistence.BallLocation.ShallowCenterOutfield;
            }
        }
        else if (depth == ObjectPersistence.HitDepth.DeepOutField)
        {
            if (direction == ObjectPersistence.HitDirection.FarLeft || direction == ObjectPersistence.HitDirection.Left)
            {
                location = ObjectPersistence.BallLocation.DeepLeftOutfield;
            }
            else if (direction == ObjectPersistence.HitDirection.FarRight || direction == ObjectPersistence.HitDirection.Right)
            {
                location = ObjectPersistence.BallLocation.DeepRightOutfield;
            }
            else
            {
                location = ObjectPersistence.BallLocation.DeepCenterOutfield;
            }
        }

        // Example: a Right infield hit at power 45 becomes DeepRightOutfield, and at 35 it becomes
        // ShallowRightOutfield.
        if (depth == ObjectPersistence.HitDepth.Infield && location != null)
        {
            switch (location)
            {
                case ObjectPersistence.BallLocation.FarRightInfield:
                case ObjectPersistence.BallLocation.RightInfield:
                    if (power >= m_perfectPower)
                    {
                        location = ObjectPersistence.BallLocation.DeepRightOutfield;
                        m_batAction.Depth = ObjectPersistence.HitDepth.DeepOutField;
                    }
                    else if (power >= m_goodPower)
                    {
                        location = ObjectPersistence.BallLocation.ShallowRightOutfield;
                        m_batAction.Depth = ObjectPersistence.HitDepth.Outfield;
                    }
                    break;
                case ObjectPersistence.BallLocation.LeftInfield:
                case ObjectPersistence.BallLocation.FarLeftInfield:
                    if (power >= m_perfectPower)
                    {
                        location = ObjectPersistence.BallLocation.DeepLeftOutfield;
                        m_batAction.Depth = ObjectPersistence.HitDepth.DeepOutField;
                    }
                    else if (power >= m_goodPower)
                    {
                        location = ObjectPersistence.BallLocation.ShallowLeftOutfield;
                        m_batAction.Depth = ObjectPersistence.HitDepth.Outfield;
                    }
                    break;
                // Centre infield hits launched at -40 or steeper (normal or pop fly pitch) are
                // moved to the right infield.
                case ObjectPersistence.BallLocation.PitcherZone:
                    if (pitch <= m_normalPitch)
                    {
                        location = ObjectPersistence.BallLocation.RightInfield;
                    }
                    break;
            }
        }

        return location;
    }

    /// <summary>
    /// Builds the delayed hit description and the immediate contact-quality text and sets the rest
    /// period, 1 s by default and 4 s for a home run. It then logs an analytics event with skill,
    /// swing type, both texts and the device identifier.
    /// </summary>
    void GenerateFeedback(ObjectPersistence.HitDepth? depth, ObjectPersistence.HitDirection? direction)
    {
        string depthFeedBack = string.Empty;
        string powerFeedBack = string.Empty;
        string directionFeedBack = string.Empty;

        m_restTime = 1f;
        if (m_printSwipeSpeed)
        {
            m_restTime = 8f;
        }

        if (depth == ObjectPersistence.HitDepth.PopFly)
        {
            m_hitFeedBack = "Pop fly!";
            m_scoreFeedBack = string.Empty;
            // Pop flies return early, so their score text stays empty and no analytics event is
            // logged.
            return;
        }

        if (direction == ObjectPersistence.HitDirection.FarLeft || direction == ObjectPersistence.HitDirection.Left)
        {
            directionFeedBack = "Left";
        }
        else if (direction == ObjectPersistence.HitDirection.FarRight || direction == ObjectPersistence.HitDirection.Right)
        {
            directionFeedBack = "Right";
        }
        else
        {
            directionFeedBack = "Center";
        }

        if (depth == ObjectPersistence.HitDepth.HomeRun)
        {
            m_restTime = 4f;
            if (m_printSwipeSpeed)
            {
                m_restTime = 8f;
            }
            // A home run with three or more runners on base is announced as a grand slam.
            if (m_match.GetNumPlayersOnBase() >= 3)
            {
                m_hitFeedBack = "Grand Slam!";
            }
            else
            {
                m_hitFeedBack = "Home Run!";
            }
        }
        else if (depth == ObjectPersistence.HitDepth.DeepOutField)
        {
            m_hitFeedBack = "Deep " + directionFeedBack + " Field";
        }
        else if (depth == ObjectPersistence.HitDepth.Outfield)
        {
            m_hitFeedBack = directionFeedBack + " Field";
        }
        else if (direction == ObjectPersistence.HitDirection.Center)
        {
            m_hitFeedBack = "Up The Middle";
        }
        else
        {
            m_hitFeedBack = directionFeedBack + " Side";
        }

        if (m_power == m_perfectPower)
        {
            m_scoreFeedBack = "Great Contact!";
        }
        else if (m_power == m_goodPower)
        {
            m_scoreFeedBack = "Good Contact!";
            if (depth == ObjectPersistence.HitDepth.DeepOutField)
            {
                if ((m_swingType == SwingType.Normal) || (m_swingType == SwingType.SweetSpot))
                {
                    // One in three deep, good-power Normal or SweetSpot hits is upgraded to "Great
                    // Contact!" and given a 2 s rest.
                    if (UnityEngine.Random.Range(0, 3) == 0)
                    {
                        m_scoreFeedBack = "Great Contact!";
                        m_restTime = 2f;
                        if (m_printSwipeSpeed)
                        {
                            m_restTime = 8f;
                        }
                    }
                }
            }
        }
        else if (m_power == m_averagePower)
        {
            m_scoreFeedBack = "Nice Contact!";
        }
        else
        {
            m_scoreFeedBack = "Weak Contact!";
        }

        // Flurry:
        var flurryEvent = new Dictionary<string, string>()
        {
            { FlurryEvents.Batting_Hit_Outcome_Rating, (m_userBattingSkill + m_userGearBoost).ToString() },                     // User's batting rating
            { FlurryEvents.Batting_Hit_Outcome_Swing_Type, m_swingType.ToString() },                                            // User's swing type
            { FlurryEvents.Batting_Hit_Outcome_Hit_Feedback, m_hitFeedBack },                                                   // User's hit location
            { FlurryEvents.Batting_Hit_Outcome_Score_Feedback, m_scoreFeedBack },                                               // User's hit power
            { FlurryEvents.User_Id, SystemInfo.deviceUniqueIdentifier }                                                         // Unique Device ID
        };
        // The event is logged for every hit except a pop fly.
        FlurryEvents.LogEvent(FlurryEvents.Batting_Hit_Outcome, flurryEvent); 
    }

    /// <summary>
    /// Converts a length measured in screen fractions into dips. Example: a 1536 px screen with a
    /// dip height of 768 gives a scale of 0.5, so a length of 0.3 becomes 0.6.
    /// </summary>
    float ConvertToDip(float length)
	{
		float dipscale = ScreenManager.ScreenDipHeight / Screen.height;
		return length / dipscale;
	}
}
