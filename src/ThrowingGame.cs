using UnityEngine;

public class ThrowingGame : MonoBehaviour {
    
    // Public
    public Arrow m_throwArrow;                              // Reference to the Arrow object that represents the player's throw
    public Arrow m_referenceArrow;                          // Reference to the Arrow object that represents the throwing reference (to tell when the user has perfectly throw)             
    public GameObject m_arrows;                             // Reference to the GameObject that represents our arrows
    public GameObject m_targetCrosshair;                    // Reference to the target crosshair that marks where the perfect throw should end
    public MeshRenderer m_targetCrosshairMesh;              // Reference to the target crosshair that marks where the perfect throw should end
    public GameObject m_touchCrosshair;                     // Reference to the touch crosshair that marks where the user is currently touching the screen
    public MeshRenderer m_touchCrosshairMesh;               // Reference to the touch crosshair that marks where the user is currently touching the screen
    public Camera m_camera;                                 // Reference to the camera

    public float m_minBuffEffect = -0.25f;                  // The negative effect that is given directly to the fielding team
    public float m_maxBuffEffect = 0.75f;                   // The positive effect that is given directly to the fielding team

    public float m_maxThrowDistance;                        // Farthest distance on the field the ball will be thrown
    public float m_maxDragLength;                           // Max drag length in world space
    public float m_maxNormalisedArrowLength;                // Max arrow normalised length (when set to 1, the arrow is the maximum size in the arrow configuration)
    public float m_maxNormalisedRefArrowLength;             // Max reference arrow normalised length (when set to 0.5, the arrow is only half-extended from its prefab)
    public float m_angleRemapRange;                         // The possible angle offset from the target that is calculated as a percentage for the user to be accurate
    public float m_playerTouchRadius = 0.1f;                // How close the player should touch to the fielder to instantiate a drag
    public bool m_bBlueReferenceArrow = true;               // If the reference arrow should change to blue when the player accurately has the right length and angle

    public float m_minThrowTime = 0.25f;                    // Ball travel time for the shortest throw
    public float m_maxThrowTime = 1.5f;                     // Ball travel time for the longest throw
    public float m_powerMultiplierAt0Fielding = 1f;         // Throw power multiplier at the lowest fielding skill
    public float m_powerMultiplierAt100Fielding = 3f;       // Throw power multiplier at the highest fielding skill
    public float m_screenAccuracyAdjustMax = 3f;            // Accuracy adjustment applied on the largest screens

    public float m_minLengthAccuracyA; 
    public float m_minAngleAccuracyA;
    public float m_minLengthAccuracyAA; 
    public float m_minAngleAccuracyAA;
    public float m_minLengthAccuracyAAA; 
    public float m_minAngleAccuracyAAA;
    public float m_minLengthAccuracyCYVERA;
    public float m_minAngleAccuracyCYVERA;

    // Private
    private Vector3 m_vThrowResult = Vector3.zero;
    private Vector3 m_currentBallPosition = Vector3.zero;
    private Vector3 m_lastBallPostion = Vector3.zero;
    private Vector3 m_lastThrowForce = Vector3.zero;
    private float m_minArcDistance = 10f;
    private float m_minThrowArc = 2f;
    private float m_maxThrowArc = 10f;
    private float m_screenAccuracyAdjustment = 1f;          // Accuracy adjustment for the current screen size
    private float m_iPhoneScreenDiagonal = 3.5f;            // Smallest supported screen diagonal in inches
    private float m_iPadScreenDiagonal = 9.7f;              // Largest supported screen diagonal in inches
    private float m_screenDiagonal = 1f;                    // Current screen diagonal in inches
    private float m_UserSkillPowerBoost = 1f;               // Throw speed multiplier from the user's fielding skill
    private float m_minLengthAccuracy;                      // The percentage threshold that the reference arrow and throw arrow lengths must be equal or larger than to be considered correct
    private float m_minAngleAccuracy;                       // The percentage threshold that the actual throw direction must equal to the ThrowTarget - BallPosition vector to be considered correct
    private float m_throwTime;                              // How long the user has to choose their throw to the base
    private float m_runnerSafeTime;                         // How long it takes for the batter to make it safely on to base
    private float m_ballMaxTravelTime;                      // How long it takes for the ball to reach the user's intended ThrowTarget
    private float m_ballTravelTime = 0f;                    // Used to update the total travel time for the ball
    private bool m_ballLaunched = false;                    // Used to check when the ball has launched toward the user's intended target
    private float m_ballDefaultDrag;                        // Used to reset ball drag after extending it for the ball launch

    private float m_resetWait = .75f;                       // How long to wait before transitioning back to the main game process
    private float m_score = 0f;                             // The "overall score" of the user's throw; 1 = perfect and below 1 - minThreshold = missed
    private bool m_bTutorialMode = false;                   // If this game is currently in a tutorial
    private bool m_bSimMetrics = false;                     // If simulation should write to the metrics log
    private string m_throwFeedback = string.Empty;          // The HUD feedback when the player successfully/unsuccessfully completes the mini game
    private ObjectPersistence.Tier m_tier;
    private MicroGames m_hud;                               // Reference to the HUD
    private MicroGamesManager m_microGamesManager;          // Reference to the mini game manager
    private PlayMakerFSM m_microGamesManagerFSM;            // Reference to the mini game manager's FSM
    private GameObject m_inputPlane;                        // Reference to the plane where we receive input when we touch the screen
    private Ball m_ballScript;                              // Reference to the ball object with the ball script
    private UnitPlayer m_fielder;                           // Reference to the human fielder's script that the user controls
    private UnitPlayer m_baseman;                           // Reference to the baseman's script in the field
    private SimPlayer m_simFielder;
    private SimPlayer m_simBaseman;
    private Match m_match;
	
	private float m_elapsedResetTime = 0f;
    private float m_elapsedTime = 0f;                       // Tracking elapsed time
    private float m_oldWinPercentage;                       // How much was the percentage before the user made the play
    private float m_winPercentage;                          // How much is the win percentage after the user makes the play
    private float m_runnerSpeed;                            // The speed of the runner based on team tier

    private bool m_bTimerShown = false;                     // When true, the timer has been shown on the screen
    private bool m_bThrowBall = false;                      // When true, we need to throw the ball in our update loop
    private bool m_ballThrown = false;                      // When true, we have thrown the ball in our update look
    private bool m_bBeginDrag = false;                      // When true, player initiated drag and current drag data has what is being dragged
    private bool m_bReset = false;                          // When true, start reset procedure in LateUpdate -- used to ensure Reset happens at the end of the frame after everything else has updated
    private bool m_bThrowSucceded = false;                  // When true, and the fielder's player script has ReleaseTag triggered, the ball will be thrown to the 1st baseman (fielder)
    private bool m_runnersSent = false;                     // When true, runners have already been sent to their appropriate targets for the simulation
    private bool m_wasLate = false;
    private ThrowAction m_throwAction;
    private SimPlayer m_runner;
    private Base m_targetBase;

    public bool m_printAccuracy = false;                      // If should print accuracy to the screen (testing purposes only)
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
            return m_ballScript.BallPosition;
        }
       
    }
    public Vector3 TouchPosition
    {
        get
        {
            return m_touchCrosshair.transform.position;
        }
        set
        {
            m_touchCrosshair.transform.position = value;
        }
    }
    public Vector3 ThrowTarget
    {
        get
        {
            return m_targetCrosshair.transform.position;
        }
        set
        {
            m_targetCrosshair.transform.position = value;
        }
    }

	// Use this for initialization
	void Awake()
    {
        // MicroGamesManager initialization
        m_microGamesManager = GameObject.Find("MicroGamesManager").GetComponent<MicroGamesManager>();
        m_microGamesManagerFSM = m_microGamesManager.PlayMakerFSM;

        // References for mini game
        Vector3 targetBasePostion = m_microGamesManager.HomePlatePos;
        m_bTutorialMode = ScreenBlackboard.MicroGameTutorial;
        m_bSimMetrics = DataManager.Instance.SimulationMetrics;
        if (!m_bTutorialMode)
        {
            m_throwAction = m_microGamesManager.MatchSimulation.ThrowAction;
            m_match = m_throwAction.Match;

            m_simFielder = m_throwAction.Fielder;
            m_simBaseman = m_throwAction.Baseman;

            m_runner = m_throwAction.Runner;
            m_targetBase = (Base)m_throwAction.TargetBase.Value;
            targetBasePostion = m_microGamesManager.GetThrowTargetBasePosition(m_targetBase);
        }
        else
        {
            m_match = m_microGamesManager.Tutorial;
            m_microGamesManager.SetupThrowingTutorial(out m_simFielder, out m_simBaseman, out targetBasePostion, out m_runner, out m_targetBase);
        }
        m_match.DidPlayDefenseMiniGameLastPlay = true;
        m_match.LastMiniGamePlayed = Match.MiniGameType.Throwing;
        // Update the throwing target based on which base we are targeting
        ThrowTarget = new Vector3(targetBasePostion.x, ThrowTarget.y, targetBasePostion.z);
        // Set up players
        m_microGamesManager.SetupPlayers(m_match, true, targetBasePostion);
        m_microGamesManager.UpdateScoreboard(m_match, 0, 0);

        // Highlight player
        m_microGamesManager.PlayerIndicator.animation.Play("pulse");

        // HUD references
        m_hud = m_microGamesManager.HUD;
        m_hud.EnableHudElement(m_hud.Feedback);
        m_hud.EnableHudElement(m_hud.SecondaryFeedback);

        // Input
        m_inputPlane = m_microGamesManager.FieldPlane;

        // Ball reference
        m_ballScript = m_microGamesManager.Ball;
        m_ballScript.ShadowScale = .75f;
        m_ballScript.Hide();

        // Fielder player script reference
        m_fielder = m_microGamesManager.GetFielder(m_simFielder.Role);
        m_fielder.EnableThrowing(true);
        if (m_bTutorialMode)
        {
            m_microGamesManager.EnablePlayerIndicator(m_fielder);
        }
        // A baseman who already has an out on this play keeps his position. Everyone else gets a
        // random fielding spot near the ball.
        if (!m_simFielder.IsBaseman || (m_simFielder.IsBaseman && m_match.PlayOutCount <= 0))
        {
            m_fielder.Position = m_microGamesManager.GetRandomFieldingPosition(m_match.CurrentBallLocation);
        }
        // Baseman player script reference
        m_baseman = m_microGamesManager.GetFielder(m_simBaseman.Role);
        m_baseman.FollowTarget = m_fielder.Position;
        m_baseman.SetPlayerState(PlayerState.Baseman);
        // Position ball under player's glove
        m_ballScript.SetPosition(m_fielder.CatchPosition);

        // Disable ball physics
        m_ballScript.PhysicsSleep();

        // Validate
        m_maxNormalisedArrowLength = Mathf.Clamp01(m_maxNormalisedArrowLength);
        m_maxNormalisedRefArrowLength = Mathf.Clamp01(m_maxNormalisedRefArrowLength);
        // If the reference is at least as long as the longest throw arrow, even a maximal drag
        // (counted at 90%) could not reach it. The reference is therefore forced below the throw
        // arrow.
        if (m_maxNormalisedRefArrowLength >= m_maxNormalisedArrowLength)
        {
            Debug.LogWarning("WARNING: Reference arrow must be smaller than throw arrow to avoid impossible throw distances.");
            Debug.LogWarning("Setting reference arrow to 90% of throw arrow.");
            m_maxNormalisedRefArrowLength = m_maxNormalisedArrowLength * 0.9f;
        }

        // Camera
        m_camera.enabled = true;
        Vector3 newPosition = m_camera.transform.position;
        m_camera.transform.parent = m_ballScript.transform; 
        m_camera.transform.localPosition = Vector3.zero;
        Vector3 cameraLocalRotation = m_camera.transform.localEulerAngles;
        Vector3 fielderToTarget = Vector3.Normalize(targetBasePostion - m_fielder.Position);
        float angle = Utilities.SignedAngleBetweenVectors(fielderToTarget, Vector3.forward);
        // The camera is turned to one of four headings by where the target lies relative to world
        // forward. Each heading has a matching 15-unit offset so the view looks along the throw.
        if (angle <= -60 && angle >= -120)
        {
            m_camera.transform.localEulerAngles =
                new Vector3(cameraLocalRotation.x,
                            90,
                            cameraLocalRotation.z);
            newPosition.x += 15;
        }
        else if (angle >= 60 && angle <= 120)
        {
            m_camera.transform.localEulerAngles =
                new Vector3(cameraLocalRotation.x,
                            -90,
                            cameraLocalRotation.z);
            newPosition.x -= 15;
        }
        else if (angle < -120 || angle > 120)
        {
            m_camera.transform.localEulerAngles =
                new Vector3(cameraLocalRotation.x,
                            180,
                            cameraLocalRotation.z);
            newPosition.z -= 15;
        }
        else
        {
            newPosition.z += 15;
        }
        m_camera.transform.localPosition = newPosition;

        //Set Screen Diagonal Adjustment Multipler (based on iPhone 4s, 3.5 inches)
        m_screenDiagonal = Utilities.GetScreenDiagonal();

        // The diagonal is mapped from 3.5 to 9.7 inches onto 1 up to m_screenAccuracyAdjustMax. It
        // must stay at least 1 so the adjustment below never goes negative or divides by zero.
        m_screenAccuracyAdjustment = Utilities.Remap(m_screenDiagonal, m_iPhoneScreenDiagonal, m_iPadScreenDiagonal, 1.0f, m_screenAccuracyAdjustMax);

        //Find User Skill Level

        var UserSkill = new ObjectPersistence.SkillGroup(ObjectPersistence.SkillGroupType.Fielding, ObjectPersistence.CYVERAGameState.Instance.HumanPlayer);

        int userSkillLevel = 20;
        int userSkillGearBoost = 0;
        if (UserSkill != null)
        {
            userSkillLevel = UserSkill.ToLevel();                                              // user's current level
            userSkillGearBoost = UserSkill.GetGearBoost();
        }

        int userSkillOverall = userSkillLevel + userSkillGearBoost;

        //Set Power Boost Multiplier (user's fielding skill level)
        m_UserSkillPowerBoost = Utilities.Remap(userSkillOverall, 20.0f, 100.0f, m_powerMultiplierAt0Fielding, m_powerMultiplierAt100Fielding);

        // Throw Arc & Time
        float disTraveledBeforeBatter = Utilities.GetDistanceXZ(m_microGamesManager.HomePlatePos, m_microGamesManager.FirstBasePos);
        float distTraveledBeforeRunner = Utilities.GetDistanceXZ(BallPosition, ThrowTarget);

        float arcHeight = Utilities.Remap(distTraveledBeforeRunner, m_minArcDistance, m_maxThrowDistance, m_minThrowArc, m_maxThrowArc);
        float throwTime = Utilities.Remap(distTraveledBeforeRunner, 0f, m_maxThrowDistance, m_minThrowTime, m_maxThrowTime);
        m_tier = m_bTutorialMode ? m_microGamesManager.TutorialManager.m_tutorialTier : ObjectPersistence.CYVERAGameState.Instance.HumanPlayer.Team.TeamTier;
        m_runnerSpeed = m_microGamesManager.GetBaseRunnerSpeed(m_tier);

        // Assigned throwTime Based on Runner Speed to Base
        m_runnerSafeTime = disTraveledBeforeBatter / m_runnerSpeed;
        m_throwTime = m_runnerSafeTime + throwTime;
        m_runnersSent = false;

        // Win Percentage
        m_match.CalculateWinPercentage();

        // Audio
        AudioObject crowdBackgroundAudioObject = AudioController.Play("Crowd_Bed_Med");
        if (crowdBackgroundAudioObject != null)
        {
            crowdBackgroundAudioObject.FadeIn(1f);
        }

        // Hide the arrows
        m_throwArrow.Hide();
        m_referenceArrow.Hide();
        m_targetCrosshair.renderer.enabled = false;

        // Store ball starting drag value so we can reset it at the end if it was extended at launch
        m_ballDefaultDrag = m_ballScript.PhysicalBall.rigidbody.drag;

        //Set minAccuracy values based on user tier level

        switch(m_tier)
        {
            case ObjectPersistence.Tier.A_Advanced:
                m_minLengthAccuracy = m_minLengthAccuracyA;
                m_minAngleAccuracy = m_minAngleAccuracyA;
                break;
            case ObjectPersistence.Tier.AA:
                m_minLengthAccuracy = m_minLengthAccuracyAA;
                m_minAngleAccuracy = m_minAngleAccuracyAA;
                break;
            case ObjectPersistence.Tier.AAA:
                m_minLengthAccuracy = m_minLengthAccuracyAAA;
                m_minAngleAccuracy = m_minAngleAccuracyAAA;
                break;
            case ObjectPersistence.Tier.CYVERA:
                m_minLengthAccuracy = m_minLengthAccuracyCYVERA;
                m_minAngleAccuracy = m_minAngleAccuracyCYVERA;
                break;
            default:
                Debug.LogError("This is not a supported tier!");
                break;
        }            

        //Apply Resolution Adjustment for Screen Size - adjusts accuracy so that smaller screens have a smaller tolerance for level of precision

        m_minLengthAccuracy = m_minLengthAccuracy + ((1.0f - m_minLengthAccuracy) * ((m_screenAccuracyAdjustment - 1f)/m_screenAccuracyAdjustment));
        m_minAngleAccuracy = m_minAngleAccuracy + ((1.0f - m_minAngleAccuracy) * ((m_screenAccuracyAdjustment - 1f)/m_screenAccuracyAdjustment));
        
        // Validate min/max buff effect
        if (m_minBuffEffect > m_maxBuffEffect)
        {
            Debug.LogWarning(string.Format("Min Buff Effect > Max Buff Effect ({0} > {1}): Switching in values in code...", m_minBuffEffect, m_maxBuffEffect));
            var temp = m_minBuffEffect;
            m_minBuffEffect = m_maxBuffEffect;
            m_maxBuffEffect = temp;
        }

        // Debug print accuracy
        if (m_printAccuracy)
        {
            m_hud.EnableHudElement(m_hud.m_debugPrintHUDLabel.gameObject);
            m_hud.m_debugPrintHUDLabel.text = string.Format("DEBUG:\nLenAcc: {0:0.00} / {1:0.00}\nAngAcc: {2:0.00} / {3:0.00}\nSCREENADJ: {4:0.00}\nSCREENSIZE: {5:0.00}", string.Empty, m_minLengthAccuracy, string.Empty, m_minAngleAccuracy, m_screenAccuracyAdjustment, m_screenDiagonal);
        }
        else
        {
            m_hud.DisableHudElement(m_hud.m_debugPrintHUDLabel.gameObject);
        }
	}
	
	// Update is called once per frame
	void Update()
    {
        if (m_microGamesManager.TutorialManager.CurrentTutorialComplete())
        {
            if (!m_runnersSent)
            {
				m_microGamesManager.ProcessBaseRunnerForThrowingGame(m_runner, true, m_runnerSpeed, m_targetBase, m_match);
                m_runnersSent = true;
            }

            // Udpate elapsed time so we can track our target/progress bar
            m_elapsedTime += Time.deltaTime;

            // Set up our target/progress bar based on how much time has passed and how much time we have for the play
            float progress = Mathf.Clamp01((m_throwTime - m_elapsedTime) / m_throwTime);

            if (progress <= 0.8f && !m_bTimerShown)
            {
                m_bTimerShown = true;
                m_hud.EnableHudElement(m_hud.ProgressBar.gameObject);
            }
            // Spot where runner is guaranteed to be safe
            m_hud.ProgressBar.SetValue(Utilities.Remap(progress, 0f, 0.8f, 0f, 1f));

            if (m_bReset)
            {
				m_elapsedResetTime += Time.deltaTime;
				// The reset is deferred by m_resetWait, which is set by the latest outcome (0.75,
				// 1.0 or 1.25 s) so the feedback stays visible.
				if (m_elapsedResetTime >= m_resetWait) {
	                // We need to reset our mini game
	                if (!m_bTutorialMode)
	                {
	                    m_microGamesManager.MatchSimulation.ProcessThrowAction(m_ballThrown);
	                }
	                
	                m_ballScript.Reset();

                    //Reset Camera Back to Original Transform
                    m_camera.transform.parent = this.gameObject.transform;
                    
	                m_microGamesManagerFSM.SendEvent("GameComplete");
				}
            }
            else if (!m_bThrowBall && progress <= 0f)
            {
                // We have run out of time, so the throw is not successful, score nothing, then reset our simulation
                m_score = 0f;

                m_bReset = true;
                m_resetWait = 1.0f;
                m_hud.DisableHudElement(m_hud.ProgressBar.gameObject);
                m_arrows.animation.Play("ArrowScale");

                m_bThrowSucceded = false;
                ThrowFailed();

                m_hud.SetSecondaryFeedbackText("Chance Missed!");
                MatchSimulation.throwingGameResult = "Chance Missed";
                if (!m_bTutorialMode)
                {
                    m_throwAction.Score = m_score;
                    m_throwAction.BuffEffect = Utilities.Remap(m_score, 0f, 1f, m_minBuffEffect, m_maxBuffEffect);
                }
            }
            else if (!m_bBeginDrag)
            {

                if (Input.GetMouseButtonDown(0))
                {
                    // Grab our fielder's world position, convert it to a screen position, then normalize the screen position
                    Vector2 FielderPos = Utilities.WorldToScreenPos(m_camera, m_fielder.Position);
                    Vector2 touchPos = new Vector2(Input.mousePosition.x/Screen.width, Input.mousePosition.y/Screen.height);
                    // Get distance from the fielder and our current touch position as a percentage
                    float distance = Utilities.GetDistanceXY(touchPos, FielderPos);

                    // If the percentage is below our threshold, then we will allow the user to start a throw, otherwise ignore the tap
                    if (distance < m_playerTouchRadius)
                    {
                        m_bBeginDrag = true;
                        // Setup our arrows, starting off at our fielder's position
                        // with the first arrow being the size of our reference arrow
                        // and the second arrow being the size of our throw arrow at 0% length
                        SetupArrows();
                        UpdateTouchPos();
                        m_microGamesManager.PlayerIndicator.renderer.enabled = false;
                    }
                }
            }
            else if (m_bThrowBall && !m_ballThrown)
            {
                if (m_fielder.HitReleaseTag() == true)
                {
                    m_ballScript.Show();
                    // Our player has tagged the release tag in the animation, so
                    // throw the ball towards the result vector
                    m_ballThrown = true;
                    
                    float distFromTarget = (BallPosition - m_vThrowResult).magnitude;
                    float runnerSafeTime = Utilities.Remap(distFromTarget, 0f, m_maxThrowDistance, m_minThrowTime, m_maxThrowTime);

                    //Adjust Ball Speed Using User Skill Boost
                    runnerSafeTime /= m_UserSkillPowerBoost;

					float arcHeight = Utilities.Remap(distFromTarget, m_minArcDistance, m_maxThrowDistance, m_minThrowArc, m_maxThrowArc);
                    
                    //Account for Increase in Ball Travel Time
                    arcHeight *= 1 + runnerSafeTime;

					m_ballScript.TweenToPositionArc( m_vThrowResult, arcHeight, runnerSafeTime, this.gameObject );
                    m_ballMaxTravelTime = runnerSafeTime;
                    m_ballTravelTime = 0f;

                    //Add trail to ball if it's going to be thrown accurately (> 90%)
                    if (m_score >= 0.9f)
                    {
                        m_ballScript.SetBallTrailEnabled(true);
                    }

                    // Determine if we are outside of the safe time or not for our outro HUD feedback
                    float totalTime = runnerSafeTime + m_elapsedTime;
					// A positive value means the ball lands before the runner's time; this only
					// chooses the feedback text. The out itself is judged later from elapsed time.
					float missedTime = m_runnerSafeTime - totalTime;
                    if (m_bThrowSucceded)
                    {
                        ObjectPersistence.CYVERAGameState.Instance.HumanPlayer.IncrementStat(ObjectPersistence.PlayerStatType.SuccessfulFieldingPlays, 1);
                        if (missedTime > 0f)
                        {
                            m_throwFeedback = "Great Throw!";  // Successful, but earlier than when runner would be to the target
                            MatchSimulation.throwingGameResult = "Great Throw";
                        }
                        else
                        {
                            m_wasLate = true;
                            m_throwFeedback = "Late Throw!";  // Successful, but after the runner would be to the target
                            MatchSimulation.throwingGameResult = "Late Throw Out";
                        }

                    }
                    else
                    {
                        m_throwFeedback = "Wild Throw!";  // Ball was thrown, but it was not going to the intended target
                        MatchSimulation.throwingGameResult = "Wild Throw";
                    }
                    m_hud.SetSecondaryFeedbackText(m_throwFeedback);
                }
            }
            else if (m_ballThrown && !m_bThrowSucceded && !m_ballLaunched)
            {
					m_ballTravelTime += Time.deltaTime;

                    // A wild throw hands over to physics just before the tween ends. Velocity is
                    // estimated from the last two sampled positions, plus a downward push. Drag is
                    // raised 20 times so the ball dies quickly; OnDestroy restores it.
                    if (m_ballTravelTime >= m_ballMaxTravelTime * 0.99f)
                    {
                        m_ballLaunched = true;
                        m_ballScript.PhysicalBall.rigidbody.drag = m_ballDefaultDrag * 20.0f;
                        Vector3 newVec = (m_currentBallPosition - m_lastBallPostion) / Time.deltaTime;
                        newVec += Vector3.down;
                        m_ballScript.HitBall(newVec);
                        this.TweenToPositionComplete();
                    }
                    // These samples lag one frame, so the velocity estimate uses the positions
                    // from the two previous frames.
                    m_lastBallPostion = m_currentBallPosition;
                    m_currentBallPosition = m_ballScript.transform.position;
            }
            else if (m_bBeginDrag && !m_bThrowBall)
            {
                // Update where our touch is
                UpdateTouchPos();

                // Calculate our distance from our throw target, and normalize both vectors to the same plane (y = 0f)
                Vector3 BallPlaneVector = BallPosition;
                BallPlaneVector.y = 0f;

                Vector3 TouchPlaneVector = TouchPosition;
                TouchPlaneVector.y = 0f;

                Vector3 drag = BallPlaneVector - TouchPlaneVector;//  Have User Swipe From Top to Bottom

                // Rotate throw arrow to face drag direction
                m_throwArrow.SetFacingDirection(drag);
					
				// Indicate distance
				float distance = drag.magnitude;
				float normalizedDistance = Utilities.Remap(distance, 0f, m_maxDragLength, 0f, m_maxNormalisedArrowLength);
				m_throwArrow.NormalizedTime = normalizedDistance;

                m_bThrowSucceded = AnalyzeThrow(drag);

                // If we keep on holding, then we are still dragging, so don't have to do anything


                // If we released the hold, then we start our throw and hide the crosshair
                if (Input.GetMouseButtonUp(0))
                {
                    m_bThrowBall = true;
                    m_touchCrosshairMesh.enabled = false;
                    m_vThrowResult = Vector3.zero;
					
					
                    if (m_bThrowSucceded == true)
                    {
                        // We have drawn back the ball in the perfect direction, and we want to achieve the perfect throw every time, 
                        // so we throw the ball at our target and "off-point" it by 1.0f
                        float offPointheight = 1.0f;
                        // A passing throw always flies to the target, lifted 1 unit, whatever the
                        // exact drag.
                        m_vThrowResult = ThrowTarget + offPointheight * Vector3.up;
                    }
                    else
                    {
                        // We are incorrect, so we must throw in the direction of the drag, scaled by the drag length
                        m_vThrowResult = BallPosition + (normalizedDistance / m_maxNormalisedArrowLength) * (m_maxThrowDistance) * Vector3.Normalize(drag);
                    }

                    // Play pitch animation and also the playerstate machine will handle our HitReleaseTag() portion and throw the ball then/there
                    m_arrows.animation.Play("ArrowScale");
                    m_fielder.StartThrow();
                    AudioController.Play("SFX_PitchBall");
                    m_hud.DisableHudElement(m_hud.ProgressBar.gameObject);
                }
            }
        }
	}
    /// <summary>
    /// Set up our arrows so they are the correct length, pointing at the right direction.  This method only needs to be called once.
    /// </summary>
    private void SetupArrows()
    {
        m_arrows.transform.position = m_fielder.Position;
        m_throwArrow.Show();
        m_throwArrow.ScrubAnimation("ArrowExtend");

        // Calculate our distance and the normalized value that describes it
        Vector3 TargetMinusBall = ThrowTarget - BallPosition;
        float distance = TargetMinusBall.magnitude;
        float normalizedDistance = (distance / m_maxThrowDistance) * m_maxNormalisedRefArrowLength;
        normalizedDistance = Mathf.Clamp(normalizedDistance, 0f, m_maxNormalisedRefArrowLength);

        // Update our reference arrow appropriately, it should point at the 1B chalk and be as long as is normalized
        m_referenceArrow.Show();
        m_referenceArrow.ScrubAnimation("ArrowExtend");
        m_referenceArrow.NormalizedTime = normalizedDistance;
        m_referenceArrow.SetFacingDirection(TargetMinusBall);
        m_targetCrosshair.renderer.enabled = true;
    }
    /// <summary>
    /// Update our current touch position
    /// </summary>
    private void UpdateTouchPos()
    {
        // Raycast into our input plane, which will be the full 3x3 grid plane we have
        RaycastHit hit = new RaycastHit();
        Ray camRay = m_camera.ScreenPointToRay(Input.mousePosition);
        Debug.DrawRay(camRay.origin, camRay.direction * 100f, Color.yellow);
        
        if (m_inputPlane.collider.Raycast(camRay, out hit, 200f))
        {
            TouchPosition = new Vector3(hit.point.x, TouchPosition.y, hit.point.z);
        }
    }
    /// <summary>
    /// Scores the current drag against the reference arrow and colours the arrows accordingly
    /// </summary>
    /// <param name="vThrowVector"></param>
    private bool AnalyzeThrow(Vector3 vThrowVector)
    {
        // Analyze/determine the accuracy/inaccuracy of the thrown attempt
        bool bSucceeded = false;

        bool bDebugColor = m_bBlueReferenceArrow;
        // Only 90% of the drawn arrow counts toward length, so a drag must go past the reference
        // to read as equal.
        float normalizedThrowMaxArcLength = m_throwArrow.NormalizedTime * .9f;
        float normalizedRefArrowLength = m_referenceArrow.NormalizedTime;
        float r = 0f;

        Color32 blue = new Color32(20, 20, 255, 180);
        Color32 fullwhite = new Color32(255, 255, 255, 180);

        if (normalizedRefArrowLength >= normalizedThrowMaxArcLength)
        {
            // At or under the reference length the ratio is the plain fraction reached, so a drag
            // 60% as long as the reference scores 0.6.
            r = normalizedThrowMaxArcLength / normalizedRefArrowLength;
        }
        else
        {
            // Overshooting the reference arrow is penalised progressively, up to a third beyond it
            float overshoot = Utilities.Remap(normalizedThrowMaxArcLength, normalizedRefArrowLength, normalizedRefArrowLength * 1.3334f, 0f, 1f);
            // Past the reference the ratio is inverted and further divided by up to 1.3334, so
            // overshooting by a third scores about 1/(1.3334*1.3334), roughly 0.56. It drops
            // faster than undershooting by the same amount.
            r = normalizedRefArrowLength / (normalizedThrowMaxArcLength * (1f + Mathf.Clamp01(overshoot) * 0.3334f));
        }

        // Length tolerance tightens as the reference arrow shortens: the exponent runs from 1 at
        // the full reference length to 2.45 at zero length. Example: a threshold of 0.8 with a
        // reference at half its maximum gives 0.8^1.725, about 0.68.
        float lengthAccuracy = Mathf.Pow(m_minLengthAccuracy, 1f + (1 - normalizedRefArrowLength / m_maxNormalisedRefArrowLength) * 1.45f);

        // To get a cos theta from -1 to 1, instead of 0 to 1, easily switch the reference vector
        // direction to get this incremental change.
        Vector3 targetVector = ThrowTarget - m_fielder.Position;
        float angle = Utilities.AngleBewtweenVectors(targetVector, vThrowVector);
        // The angle is stretched so that m_angleRemapRange degrees of error maps to 180, which
        // drives r2 to zero. A zero range would divide by zero here.
        angle = Utilities.Remap(angle, 0f, m_angleRemapRange, 0f, 180f);
        float r2 = (1f - (angle / 180f));

        //Adjust angle distance so that distance to target does not have an affect on scoring
        r2 = Mathf.Pow(r2, ( 1.0f / (m_maxNormalisedRefArrowLength/ m_referenceArrow.NormalizedTime))); 


        // If we pass over our threshold for the dot product and length distance check, what score should we assign
        
        if (r >= lengthAccuracy && r2 >= m_minAngleAccuracy)
        {
            bSucceeded = true;
            // Threshold has been met where the throw is "correct", so we can provide feedback here and/or other logic our job is complete now
            if (bDebugColor)
            {
                m_referenceArrow.SetColor(blue);
            }
        }
        else
        {
            m_referenceArrow.SetColor(fullwhite);
        }

        Color32 green = new Color32(0, 153, 17, 255);
		Color32 yellow = new Color32(255, 223, 0, 255);
		Color32 red = new Color32(206, 22, 32, 255);
			
		float cosThetaRemapRange = -1f;
		
        // Calculate where the player is along the arc
		float scoreTotal = Utilities.Remap(r, 0f, 1f, cosThetaRemapRange, 1f);

        // m_score is what the simulation receives, both on every drag frame and at release. It
        // takes the last value computed before the button came up.
        m_score = scoreTotal >= r2 ? r2 : scoreTotal;//  Score dependent upon angle
        
        //Assign colors
		float cosThetaRemapLowerCompliment = scoreTotal >= r2 ? m_minAngleAccuracy : lengthAccuracy;
		float cosThetaRemapLower = scoreTotal >= r2 ? m_minAngleAccuracy : cosThetaRemapLowerCompliment;
		
		// This equals cosThetaRemapLower, so the green-to-yellow band has zero width and scores at
		// or above the lower bound show green.
		float cosThetaRemapUpper = 1 - (1 - cosThetaRemapLower);
        
		if (m_score <= 1f && m_score >= cosThetaRemapUpper) {
			m_throwArrow.SetColor(green);    	
		} else if (m_score <= cosThetaRemapUpper && m_score >= cosThetaRemapLower) {
			m_throwArrow.SetColor(Color.Lerp(green, yellow, Utilities.Remap(m_score, cosThetaRemapUpper, cosThetaRemapLower, 0f, 1f)));
		} else if (m_score < cosThetaRemapLower && m_score >= cosThetaRemapLower * 0.01f) { // 1%
			// The yellow-to-red blend starts at 75% of the lower bound. Scores between 75% and
			// 100% of it therefore remap below 0, which Lerp clamps to yellow.
			m_throwArrow.SetColor(Color.Lerp(yellow, red, Utilities.Remap(m_score, cosThetaRemapLower * 0.75f, cosThetaRemapLower * 0.01f, 0f, 1f)));
		} else {
			m_throwArrow.SetColor(red);
		}

        if (!m_bTutorialMode)
        {
            m_throwAction.Score = m_score;
            m_throwAction.BuffEffect = Utilities.Remap(m_score, 0f, 1f, m_minBuffEffect, m_maxBuffEffect);
        }

        // Debug print
        if (m_printAccuracy)
        {
            string debugLengthAcc = r.ToString();
            string debugAngleAcc = r2.ToString();
            if (r >= lengthAccuracy)
            {
                debugLengthAcc = "[458B00]" + debugLengthAcc + "[-]";
            }
            if (r2 >= m_minAngleAccuracy)
            {
                debugAngleAcc = "[458B00]" + debugAngleAcc + "[-]";
            }
            m_hud.m_debugPrintHUDLabel.text = string.Format("DEBUG:\nLenAcc: {0:0.00} / {1:0.00}\nAngAcc: {2:0.00} / {3:0.00}\nSCREENADJ: {4:0.00}\nSCREENSIZE: {5:0.00}", debugLengthAcc, m_minLengthAccuracy, debugAngleAcc, m_minAngleAccuracy, m_screenAccuracyAdjustment, m_screenDiagonal);
        }
        return bSucceeded;

	}
    /// <summary>
    /// After ball has reached target in TweenToPosition, resolve if assignment of out/safe is accurate
    /// </summary>
    public void TweenToPositionComplete()
    {

       // Animate glove on Basemen catch
       if (m_bThrowSucceded)
       {
            m_baseman.Catch();
            m_targetCrosshair.animation.Play("CrosshairHide");
       }
        
        // Determine if we should reset based on throw completion and timing
        if (m_bThrowSucceded && m_elapsedTime <= m_runnerSafeTime)
        {
            // Player made it within the time limit, but in the right location
            ThrowSucceded();
        }
        else if (m_bThrowSucceded && m_elapsedTime > m_runnerSafeTime)
        {
            ThrowFailed();
        }
        else
        {
            ThrowFailed();
        }
        m_microGamesManager.UpdateScoreboard(m_match, 0, 0);

        if (!m_bTutorialMode && m_bSimMetrics)
        {
            Metrics.Instance.PrintLineToFile(m_match, Metrics.Hash(ObjectPersistence.Metric.ThrowOutSuccess, "MG", ObjectPersistence.Metric.ThrowOutSuccess_BallLocation, m_match.CurrentBallLocation.ToString(), ObjectPersistence.Metric.ThrowOutSuccess_Base, m_throwAction.TargetBase.ToString(), ObjectPersistence.Metric.ThrowOutSuccess_Result, m_throwAction.ThrowOutcome.ToString()));
        }
        // Hide ball if we made a successful throw
        if (m_bThrowSucceded)
        {
            m_ballScript.Hide();
        }
    }
    void OnDestroy()
    {
        // Restores the ball and players to their shared state, since the ball and HUD outlive this
        // mini-game.
        m_ballScript.ShadowScale = .2f;
        m_ballScript.Reset();
        m_ballScript.PhysicalBall.rigidbody.drag = m_ballDefaultDrag;
        m_microGamesManager.ResetPlayers();
        m_fielder.EnableThrowing(false);
        m_hud.SetFeedbackText(string.Empty);
        m_hud.DisableHudElement(m_hud.Feedback);
        m_hud.SetSecondaryFeedbackText(string.Empty);
        m_hud.DisableHudElement(m_hud.SecondaryFeedback);
        m_camera.enabled = false;
    }
    private void ThrowSucceded()
    {
        // Player successfully threw to the first base "within the limits" (accuracy and time), so feedback should be successful
        m_ballScript.PhysicsSleep();

        // Update Hud
        m_hud.SetFeedbackText("Out!");

        // Update variables
        m_bReset = true;
        m_resetWait = 0.75f;

        // Play feedback audio
        AudioController.Play("SFX_Catch");
        AudioController.Play("Crowd_Applause");

        if (!m_bTutorialMode)
        {
            m_throwAction.ThrowOutcome = ObjectPersistence.ThrowOutOutcome.Out;

            // Adds to the existing count, so several outs on one play accumulate.
            m_throwAction.ThrownOutOnPlay = m_throwAction.ThrownOutOnPlay + 1;
        }

    }
    private void ThrowFailed()
    {
        // Update variables
        m_bReset = true;

        // Play feedback audio
        AudioController.Play("SFX_BallCollision_Ground");
        AudioController.Play("Crowd_Oh");

        if (!m_bTutorialMode)
        {
            m_throwAction.ThrowOutcome = ObjectPersistence.ThrowOutOutcome.Safe;
            if (m_bThrowSucceded)
            {
                m_hud.SetFeedbackText("Safe!");
                // A throw that was accurate but late keeps half its score, and the buff is
                // recomputed from that halved score.
                m_throwAction.Score = m_throwAction.Score * .5f;
                m_throwAction.BuffEffect = Utilities.Remap(m_throwAction.Score, 0f, 1f, m_minBuffEffect, m_maxBuffEffect);
                if(m_wasLate)
                {
                    MatchSimulation.throwingGameResult = "Late Throw Safe";
                }
            }
            else
            {
                m_hud.SetFeedbackText("Error!");
                m_match.IncreaseErrorCount(ObjectPersistence.CYVERAGameState.Instance.HumanPlayer);
            }
        }

        m_resetWait = 1.25f;

    }
}
