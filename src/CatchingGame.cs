using UnityEngine;
using ObjectPersistence;

public class CatchingGame : MonoBehaviour
{
    #region Inspector Variables

    public Camera m_camera;

    public float m_normalizedTargetTriggerTime;
    public float m_normalizedCameraLerpTime;

    public float m_ballWeightOnCamera = 2.0f;

    public float m_popFlyArcHeight;
    public float m_popFlyTargetTimeFast;
    public float m_popFlyTargetTimeSlow;

    public float m_infieldArcHeight;
    public float m_infieldTargetTimeFast;
    public float m_infieldTargetTimeSlow;

    public float m_outfieldArcHeight;
    public float m_outfieldTargetTimeFast;
    public float m_outfieldTargetTimeSlow;

    public float m_deepOutfieldArcHeight;
    public float m_deepOutfieldTargetTimeFast;
    public float m_deepOutfieldTargetTimeSlow;

    public float m_minBuffEffect = -0.25f;
    public float m_maxBuffEffect =  0.75f;

    public GameObject m_targetCrosshair;
    public MeshRenderer m_targetCrosshairMesh;

    public float m_minReticuleScaleA = 1.25f;
    public float m_minReticuleScaleAA = 1.1f;
    public float m_minReticuleScaleAAA = 1.0f;
    public float m_minReticuleScaleCYVERA = 0.75f;

    public float m_maxReticuleScaleA = 2.0f;
    public float m_maxReticuleScaleAA = 2.2f;
    public float m_maxReticuleScaleAAA = 2.5f;
    public float m_maxReticuleScaleCYVERA = 2.8f;

    public float m_ballSpeedMultiplierA = 2.0f;
    public float m_ballSpeedMultiplierAA = 3.5f;
    public float m_ballSpeedMultiplierAAA = 5.0f;
    public float m_ballSpeedMultiplierCYVERA = 5.5f;

    public float m_speedMultiplierAt20Running = 1.0f;
    public float m_speedMultiplierAt100Running = 2.0f;
    private float m_UserSkillSpeedBoost = 1.0f;

    public float m_fieldTimeA = 0.65f;
    public float m_fieldTimeAA = 0.5f;
    public float m_fieldTimeAAA = 0.35f;
    public float m_fieldTimeCYVERA = 0.2f;

    public float m_screenAccuracyAdjustMax = 3.0f;
    private float m_screenAccuracyAdjustment = 1.0f;

    private float m_iPhoneScreenDiagonal = 3.5f;
    private float m_iPadScreenDiagonal = 9.7f;

    private float m_screenDiagonal = 1.0f;
    private float m_ballSpeedMultiplier = 1.0f;
    
    public float m_autoPilotTime;
    
    #endregion   

    #region Member Variables

    private float m_hitArcHeight = 30.0f;
    private float m_hitTargetTimeFast = 3.0f;
    private float m_hitTargetTimeSlow = 4.0f;
    private float m_hitTargetTime = 4.0f;
    private float m_movementTimeLimit;

    public float m_randomNoiseAmount = 2.0f;
    
    public float m_perfectTimeThresholdA;
    public float m_perfectTimeThresholdAA;
    public float m_perfectTimeThresholdAAA;
    public float m_perfectTimeThresholdCYVERA;

    #endregion

    #region Vector3 Member Variables

    private Vector3 m_vTarget = Vector3.zero;

    private Vector3 m_vCameraStartPos = Vector3.zero;
    private Vector3 m_vCameraEndPos = Vector3.zero;

    private Vector3 m_defaultReticuleScale;

    private string m_throwFeedback = string.Empty;

    private Vector3 m_vStartPosition = Vector3.zero;
    private Vector3 m_currentBallPosition = Vector3.zero;
    private Vector3 m_lastBallPostion = Vector3.zero;
    private Vector3 m_defaultCatchColliderScale;

    #endregion

    #region Float Member Variables

    private float m_maxReticuleScale;
    private float m_minReticuleScale;
    private float m_fielderDefaultMaxSpeed;
    private float m_fielderDefaultMinSpeed;

    #endregion

    #region references
    
    private MicroGames m_hud;
    private MicroGamesManager m_microGamesManager;
    private PlayMakerFSM m_microGamesManagerFSM;

    private float m_elapsedMovementTime = 0.0f;
    private float m_elapsedFieldTime = 0.0f;
    private float m_elapsedHitTime = 0.0f;
    private float m_elapsedRestTime = 0.0f;
    private float m_elapsedInputTime = 0.0f;

    private float m_fieldTime;
    private float m_perfectTime;

    private Ball m_ballScript;
    private UnitPlayer m_fielder;
    private Match m_match;

    private bool m_ballHit = false;
    private bool m_bReset = false;
    private bool m_bBallMissed = false;
    private bool m_bTargetDisplayed = false;
    private bool m_bTimerShown = false;
    private bool m_bTutorialMode = false;
    private bool m_bSimMetrics = false;

    private ObjectPersistence.Tier m_tier; 

    private CatchAction m_catchAction;

    private float m_oldWinPercentage;
    private float m_winPercentage;
    private bool m_ballRolling = false;
    private float m_ballDefaultDrag = 0.0f;

    public bool m_ShowDebugHUD = false;

    #endregion

    #region Accessors

    public Vector3 CameraPosition
    {
        get { return m_camera.transform.position; }
        set { m_camera.transform.position = value; }
    }

    public Vector3 TargetCrosshairPosition
    {
        get { return m_targetCrosshair.transform.position; }
        set { m_targetCrosshair.transform.position = value; }
    }

    public Vector3 BallPosition
    {
        get { return m_ballScript.transform.position; }
        set { m_ballScript.transform.position = value; }
    }

    public Vector3 FielderlPosition
    {
        get { return m_fielder.transform.position; }
        set { m_fielder.transform.position = value; }
    }

    #endregion

	#region Unity Functions

    void Awake()
	{
        m_microGamesManager = GameObject.Find("MicroGamesManager").GetComponent<MicroGamesManager>();
        m_microGamesManagerFSM = m_microGamesManager.PlayMakerFSM;

		// Determine if the minigame is being played as a tutorial
		m_bTutorialMode = ScreenBlackboard.MicroGameTutorial;
        m_bSimMetrics = DataManager.Instance.SimulationMetrics;

		if (!m_bTutorialMode)
		{
			// Get the match and current catch action
            m_catchAction = m_microGamesManager.MatchSimulation.CatchAction;
			m_match = m_catchAction.Match;

			// Get the reference to the fielder
            m_fielder = m_microGamesManager.GetFielder(m_catchAction.Fielder.Role);
		}
		else	// Tutorial - Setup tutorial vars
		{
			// Get the match and current catch action
            m_match = m_microGamesManager.Tutorial;

            // Setup the manager for tutorial
            m_microGamesManager.SetupCatchingTutorial();

			// Get the reference to the fielder
            m_fielder = m_microGamesManager.GetFielder(m_match.CurrentBallLocation);
		}
        
		m_match.DidPlayDefenseMiniGameLastPlay 	= true;
		m_match.LastMiniGamePlayed 				= Match.MiniGameType.Catching;

        // 
        // Scale the reticule and fielder collider based
        //  on the size of the current screen relative to iPhone and iPad
        //
        m_screenDiagonal = Utilities.GetScreenDiagonal();
        // Remap runs from the iPad diagonal down to the iPhone one, so a 9.7 inch screen gets 1.0
        // and a 3.5 inch screen gets m_screenAccuracyAdjustMax; smaller screens get a bigger
        // reticule and catch collider.
        m_screenAccuracyAdjustment = Utilities.Remap(m_screenDiagonal, m_iPadScreenDiagonal, m_iPhoneScreenDiagonal, 1.0f, m_screenAccuracyAdjustMax);

        // Base speed (runner attribute 20, gear boost 0)
        int runningSkillLevel = 20;
        int runningGearBoost = 0;

        // Get player skill level for running bonus
        SkillGroup runSkillGroup = new SkillGroup(SkillGroupType.Running, CYVERAGameState.Instance.HumanPlayer);
        // A constructor result is never null, so this branch always runs and the defaults of 20
        // and 0 are always overwritten.
        if (runSkillGroup != null)
        {
            runningSkillLevel = runSkillGroup.ToLevel();
            runningGearBoost = runSkillGroup.GetGearBoost();
        }

        int RunnerSkillLevel = runningSkillLevel + runningGearBoost;
        // Level 20 maps to m_speedMultiplierAt20Running and 100 to m_speedMultiplierAt100Running;
        // with defaults, level 20 gives 1.0 and level 100 gives 2.0.
        m_UserSkillSpeedBoost = Utilities.Remap(RunnerSkillLevel, 20.0f, 100.0f, m_speedMultiplierAt20Running, m_speedMultiplierAt100Running);

		//
		// Setup target
		//
		m_vTarget = m_microGamesManager.GetRandomFieldingPosition(m_match.CurrentBallLocation);
		TargetCrosshairPosition = new Vector3(m_vTarget.x, TargetCrosshairPosition.y, m_vTarget.z);

		//
		// Setup Microgames Manager
		//
        m_microGamesManager.SetupPlayers(m_match, true, m_vTarget);
        m_microGamesManager.UpdateScoreboard(m_match, 0, 0);

        // Play the player indicator animation
        m_microGamesManager.PlayerIndicator.animation.wrapMode = WrapMode.PingPong;
        m_microGamesManager.PlayerIndicator.animation.Play("pulse");

		//
		// Get a reference to the hud
		//
		m_hud = m_microGamesManager.HUD;
		m_hud.EnableHudElement(m_hud.Feedback);
		m_hud.DisableHudElement(m_hud.ProgressBar.gameObject);

		//
		// Get a reference to the ball and reset it
		//
		m_ballScript = m_microGamesManager.Ball;
		// Unsubscribed in BallCaught, BallMissed and OnDestroy; removing a handler that is not
		// attached does nothing, so repeated removal is harmless.
		m_ballScript.BallFirstBounce += BallMissed;
		m_ballScript.Reset();
		m_ballScript.PhysicsSleep();
		m_ballScript.Show();
		m_ballScript.ShadowScale = 0.75f;

        // Start the ball above home plate at a height of 2 so it looks like we're
        //       waiting for the ball to reach the fielder.
        m_ballScript.SetPosition(new Vector3(0f, 2f, 2f));

		//
		// Setup the fielder
		//
		// Place fielder somewhere random in the current zone
        if (!m_bTutorialMode && m_catchAction.Fielder.Role == PlayerRole.Catcher)
        {
            m_fielder.Position = new Vector3(0f, 0f, -2f);
        }
        else
        {
            m_fielder.Position = m_microGamesManager.GetRandomFieldingPosition(m_match.CurrentBallLocation);
        }

		// Set the fielders camera
		m_fielder.InputCamera = m_camera;

		// Prepare the fielder to catch the ball
		m_fielder.BallCaught += BallCaught;
		m_fielder.FieldingBall(true);
		m_fielder.EanbleCatchCollider();

		// If this is the tutorial
		if (m_bTutorialMode)
		{
			// Display the player indicator
            m_microGamesManager.EnablePlayerIndicator(m_fielder);
		}

		// Remember where the fielder is so we can reset him later
		m_vStartPosition = m_fielder.Position;

		// Enable HUD
		m_hud.EnableHudElement(m_hud.Feedback);

		// Show Camera
		m_camera.enabled = true;

        //
        // Set values/calculate/store values based
        //  on the teir the user is playing with
        //
        if (m_bTutorialMode)
        {
            m_tier = m_microGamesManager.TutorialManager.m_tutorialTier;
        }
        else
        {
            m_tier = CYVERAGameState.Instance.HumanPlayer.Team.TeamTier;
        }

        m_defaultReticuleScale = this.m_targetCrosshairMesh.gameObject.transform.localScale;
        m_defaultCatchColliderScale = this.m_fielder.collisionHandler.transform.localScale;

        switch (m_tier)
        {
            case ObjectPersistence.Tier.A_Advanced:
            {
                m_maxReticuleScale = m_maxReticuleScaleA;
                m_minReticuleScale = m_minReticuleScaleA;
                m_perfectTime = m_perfectTimeThresholdA;

                m_fieldTime = m_fieldTimeA;
                m_ballSpeedMultiplier = m_ballSpeedMultiplierA;
            }
            break;

            case ObjectPersistence.Tier.AA:
            {
                m_maxReticuleScale = m_maxReticuleScaleAA;
                m_minReticuleScale = m_minReticuleScaleAA;
                m_perfectTime = m_perfectTimeThresholdAA;

                m_fieldTime = m_fieldTimeAA;
                m_ballSpeedMultiplier = m_ballSpeedMultiplierAA;
            }
            break;

            case ObjectPersistence.Tier.AAA:
            {
                m_maxReticuleScale = m_maxReticuleScaleAAA;
                m_minReticuleScale = m_minReticuleScaleAAA;
                m_perfectTime = m_perfectTimeThresholdAAA;

                m_fieldTime = m_fieldTimeAAA;
                m_ballSpeedMultiplier = m_ballSpeedMultiplierAAA;
            }
            break;

            case ObjectPersistence.Tier.CYVERA:
            {
                m_maxReticuleScale = m_maxReticuleScaleCYVERA;
                m_minReticuleScale = m_minReticuleScaleCYVERA;
                m_perfectTime = m_perfectTimeThresholdCYVERA;

                m_fieldTime = m_fieldTimeCYVERA;
                m_ballSpeedMultiplier = m_ballSpeedMultiplierCYVERA;
            }
            break;

            default:
            Debug.LogError("This is not a supported tier!");
            break;
        }

        // Compute a new catch collider based on the computed reticule size
        float fieldColScaleMultiplier = m_screenAccuracyAdjustment * m_minReticuleScale * 1.25f;
        Vector3 fieldColScale = new Vector3((m_defaultCatchColliderScale.x * fieldColScaleMultiplier),
                                            m_defaultCatchColliderScale.y,
                                            (m_defaultCatchColliderScale.x * fieldColScaleMultiplier));
        this.m_fielder.collisionHandler.transform.localScale = fieldColScale;

        // Set the ball arc heights dependant on where the ball is being hit to
        switch (m_match.CurrentBallLocation)
        {
            case BallLocation.CatcherZone:
            case BallLocation.PitcherZone:
            {
                m_hitArcHeight = m_popFlyArcHeight;
                m_hitTargetTimeFast = m_popFlyTargetTimeFast;
                m_hitTargetTimeSlow = m_popFlyTargetTimeSlow;
            }
            break;

            case BallLocation.FarRightInfield:
            case BallLocation.RightInfield:
            case BallLocation.LeftInfield:
            case BallLocation.FarLeftInfield:
            {
                m_hitArcHeight = m_infieldArcHeight;
                m_hitTargetTimeFast = m_infieldTargetTimeFast;
                m_hitTargetTimeSlow = m_infieldTargetTimeSlow;
            }
            break;

            case BallLocation.ShallowLeftOutfield:
            case BallLocation.ShallowCenterOutfield:
            case BallLocation.ShallowRightOutfield:
            {
                m_hitArcHeight = m_outfieldArcHeight;
                m_hitTargetTimeFast = m_outfieldTargetTimeFast;
                m_hitTargetTimeSlow = m_outfieldTargetTimeSlow;
            }
            break;

            case BallLocation.DeepLeftOutfield:
            case BallLocation.DeepCenterOutfield:
            case BallLocation.DeepRightOutfield:
            {
                m_hitArcHeight = m_deepOutfieldArcHeight;
                m_hitTargetTimeFast = m_deepOutfieldTargetTimeFast;
                m_hitTargetTimeSlow = m_deepOutfieldTargetTimeSlow;
            }
            break;

            default:
            Debug.LogError("Unsupported BallLocation");
            break;
        }

        // Ensure that the time range is sorted
        if (m_hitTargetTimeFast > m_hitTargetTimeSlow)
        {
            float temp = m_hitTargetTimeFast;
            m_hitTargetTimeFast = m_hitTargetTimeSlow;
            m_hitTargetTimeSlow = temp;
        }

        // Dividing by the tier's speed multiplier shortens flight time: a 3 to 4 second range at
        // CYVERA (5.5) gives roughly 0.55 to 0.73 seconds. The swap above keeps Random.Range given a
        // low bound first.
        m_hitTargetTime = Random.Range(m_hitTargetTimeFast, m_hitTargetTimeSlow) / m_ballSpeedMultiplier;
        m_perfectTime += m_hitTargetTime;
	
		//
		// Setup camera movment
		//
		SphereCollider fieldZone = m_microGamesManager.GetFieldZone(m_match.CurrentBallLocation);

		// Get set at the pitcher zone
		Vector3 pitcherPos = m_microGamesManager.PitcherZone.transform.position;
		CameraPosition = new Vector3(pitcherPos.x, CameraPosition.y, pitcherPos.z);
		m_vCameraStartPos = CameraPosition;

		// End at the T of intereset
		m_vCameraEndPos = new Vector3(((fieldZone.transform.position.x + (m_vTarget.x * m_ballWeightOnCamera)) / (1 + m_ballWeightOnCamera)),
									   CameraPosition.y,
									  ((fieldZone.transform.position.z + (m_vTarget.z * m_ballWeightOnCamera)) / (1 + m_ballWeightOnCamera)));

		//
		// setup fielder to follow the target
		//
		m_fielder.FollowTarget = TargetCrosshairPosition;
		m_targetCrosshairMesh.enabled = false;

		// Calculate movement time limit
		float distanceToTargetIdeal = (m_vStartPosition - m_vTarget).magnitude;
        // Speeds are saved before the skill boost so OnDestroy can undo the multiplication;
        // without this the boost would compound every time the game is played.
        m_fielderDefaultMaxSpeed = m_fielder.MaxSpeed;
        m_fielderDefaultMinSpeed = m_fielder.MinSpeed;

        // Modify the fielders speed based on players running skill
        m_fielder.MaxSpeed *= m_UserSkillSpeedBoost;
        m_fielder.MinSpeed *= m_UserSkillSpeedBoost;

        float fielderSpeed = m_fielder.MaxSpeed;
		// The limit is half the time needed to run straight to the target at boosted top speed, so
		// a catch scores full speed credit only if the fielder moves for less than that.
		m_movementTimeLimit = (distanceToTargetIdeal / fielderSpeed) * 0.5f;

        // Cacluate win percentage at the start of the micro game, for use by debug hud
        m_match.CalculateWinPercentage();

        //
        // Validate that we are less than the Max in the Min.
        //
        if (m_minBuffEffect > m_maxBuffEffect)
        {
            Debug.LogWarning(string.Format("Min Buff Effect > Max Buff Effect ({0} > {1}): Switching in values in code...", m_minBuffEffect, m_maxBuffEffect));

            float temp = m_minBuffEffect;
            m_minBuffEffect = m_maxBuffEffect;
            m_maxBuffEffect = temp;
        }

        // Saved so OnDestroy can restore it after BallMissed multiplies the drag for the roll.
        m_ballDefaultDrag = m_ballScript.PhysicalBall.rigidbody.drag;

        if (m_ShowDebugHUD)
        {
            m_hud.EnableHudElement(m_hud.m_debugPrintHUDLabel.gameObject);
            m_hud.m_debugPrintHUDLabel.text = string.Format("DEBUG:\nSCREENADJ: {0:0.00}\nSCREENSIZE: {1:0.00}\nRUN LVL: {2}\nRUNSPDMULTI: {3:0.00}",
                                                            m_screenAccuracyAdjustment, m_screenDiagonal, RunnerSkillLevel, m_UserSkillSpeedBoost);
        }
        else
        {
            m_hud.DisableHudElement(m_hud.m_debugPrintHUDLabel.gameObject);
        }
	}

	void Update()
	{
		// Wait for tutorial to complete.
		if (!m_microGamesManager.TutorialManager.CurrentTutorialComplete())
			return;

		if (!m_ballHit)
		{
			// Hit the ball to the target
            Vector3 targetPosition = m_vTarget;
            // Aim half a unit above the ground so the ball ends its arc at catch height rather
            // than at the ground.
            targetPosition.y += 0.5f;
            m_ballScript.TweenToPositionArc(targetPosition, m_hitArcHeight, m_hitTargetTime, null);

			// Set the flag
			m_ballHit = true;

			// Play the hit sfx
			AudioController.Play("SFX_BaseballHit");

			// Play the fielding crowd bed
			AudioObject bedSfx = AudioController.Play("Crowd_Bed_Med");

			if (bedSfx != null)
			{
				bedSfx.FadeIn( 1.0f );
			}
		}
		else
		{
            m_elapsedHitTime += Time.deltaTime;

            m_lastBallPostion = m_currentBallPosition;
            m_currentBallPosition = m_ballScript.BallPosition;

			// Do target spiral
			float randomNoiseMultiplier = 8.0f * (1.0f - Mathf.Clamp01(m_elapsedHitTime * 1.25f / m_hitTargetTime));
			float randomXNoise = Mathf.Sin(m_elapsedHitTime * 2.0f) * randomNoiseMultiplier;
            Vector3 randomTargetNoise = new Vector3(randomXNoise, 0.5f, 0.0f);
			// Rotating the offset by 90 degrees per second turns the side-to-side wobble into a
			// spiral around the target.
			randomTargetNoise = Quaternion.Euler(0.0f, m_elapsedHitTime * 90.0f, 0.0f) * randomTargetNoise;

            if (m_ballRolling)
            {
                TargetCrosshairPosition = new Vector3(m_ballScript.PhysicalBall.transform.position.x, TargetCrosshairPosition.y, m_ballScript.PhysicalBall.transform.position.z);
            }
            else
            {
                TargetCrosshairPosition = m_vTarget + randomTargetNoise;
            }

			// Good or bad catch - start rest
			if (m_bReset)
			{
				m_elapsedRestTime += Time.deltaTime;
				
				// Close the game after rest
				if(m_elapsedRestTime >= 0.75f)
				{
					// Send result to simulation if not tutorial mode
                    if (!m_bTutorialMode)
                    {
                        m_microGamesManager.MatchSimulation.ProcessCatchAction();
                    }

                    m_microGamesManagerFSM.SendEvent("GameComplete");
                    return;
                }
			}
			else
			{
				// Update the timer for movement
				if(m_fielder.AutoMove || Input.GetMouseButton(0))
                {
                    // show the indicator
                    m_microGamesManager.PlayerIndicator.animation.wrapMode = WrapMode.Once;
					// Movement time grows while the player drags or the fielder auto-moves and
					// shrinks when idle, always between 0 and the movement limit.
					m_elapsedMovementTime = Mathf.Clamp(m_elapsedMovementTime += Time.deltaTime, 0f, m_movementTimeLimit);
                }
				else
					m_elapsedMovementTime = Mathf.Clamp(m_elapsedMovementTime -= Time.deltaTime, 0f, m_movementTimeLimit);

				// Move camera closer to the target
                if (m_ballRolling)
                {
                    CameraPosition = Vector3.Lerp(CameraPosition, new Vector3(m_ballScript.PhysicalBall.transform.position.x, CameraPosition.y, m_ballScript.PhysicalBall.transform.position.z), Time.deltaTime);
                }
                else
                {
                    // The ratio can pass 1, and Vector3.Lerp clamps it, so the camera stays at the
                    // end point once that fraction of flight time has passed.
                    CameraPosition = Vector3.Lerp(m_vCameraStartPos, m_vCameraEndPos, m_elapsedHitTime / (m_hitTargetTime * m_normalizedCameraLerpTime));
                }

				Vector3 scale = m_targetCrosshairMesh.gameObject.transform.localScale;
				// The reticule shrinks from its max scale at launch to its min scale when the ball
				// lands; at half the flight time it is halfway between the two.
				float crosshairScaleFactor = Utilities.Remap(Mathf.Clamp01((m_hitTargetTime - m_elapsedHitTime) / m_hitTargetTime), 0.0f, 1.0f, m_defaultReticuleScale.x * m_minReticuleScale * m_screenAccuracyAdjustment, m_defaultReticuleScale.x * m_maxReticuleScale * m_screenAccuracyAdjustment);
				m_targetCrosshairMesh.gameObject.transform.localScale = new Vector3(crosshairScaleFactor, scale.y, crosshairScaleFactor);
				
				if(!m_targetCrosshairMesh.enabled)
					m_targetCrosshairMesh.enabled = true;

				// The field timer starts only once the perfect time has passed; from then the
				// player has m_fieldTime seconds before an error is recorded.
				if (m_elapsedHitTime >= m_perfectTime && !m_bTimerShown)
				{
					// The timer is displayed
					m_bTimerShown = true;

					// Show the timer to the player.
					m_hud.EnableHudElement(m_hud.ProgressBar.gameObject);
				}
				else
				if (m_bTimerShown)
				{
                    m_elapsedFieldTime += Time.deltaTime;

                    // Tick down the timer
					float timerData = Mathf.Clamp01((m_fieldTime - m_elapsedFieldTime)/m_fieldTime);
					m_hud.ProgressBar.SetValue( timerData );

					// Timer has expired to field the ball - Missed
					if (timerData <= 0f)
					{
                        if (!m_bTutorialMode)
                        {
                            // Update data
                            m_catchAction.Score = 0;
                            m_catchAction.BuffEffect = Utilities.Remap(m_catchAction.Score, 0f, 1f, m_minBuffEffect, m_maxBuffEffect);
                            m_catchAction.Result = FieldResult.Error;
                        }

						// Hide the element
						m_hud.DisableHudElement(m_hud.ProgressBar.gameObject);
						
						// Display Result feedback
						m_hud.SetFeedbackText("Error! Poor Fielding");

						// Reset the fielder
						m_fielder.FieldingBall(false);

						// Set flag to reset microgame after the delay
						m_bReset = true;
					}
					
					//
					// Auto navigate fielder if there is no interaction after a time limit
					//
					if (!m_fielder.AutoMove && !Input.GetMouseButton(0))
					{
						m_elapsedInputTime += Time.deltaTime;
					
						// Move fielder to target when no input is given after time passes
						if (m_elapsedInputTime >= m_autoPilotTime)
						{
                            Vector3 autoMovePos = new Vector3(m_ballScript.PhysicalBall.transform.position.x, m_vTarget.y, m_ballScript.PhysicalBall.transform.position.z);
                            m_fielder.AutoMoveToTarget(autoMovePos, m_fielder.MinSpeed);
						}
					}
					else
					{
						m_elapsedInputTime = 0.0f;
					}
				}
			}
		}
	}

    void OnDestroy()
    {
        // Undoes every change Awake made to shared objects, since the fielder, ball, HUD and
        // camera belong to the manager and outlive this game.
        m_fielder.MinSpeed = m_fielderDefaultMinSpeed;
        m_fielder.MaxSpeed = m_fielderDefaultMaxSpeed;
        this.m_fielder.collisionHandler.transform.localScale = m_defaultCatchColliderScale;
        this.m_targetCrosshairMesh.gameObject.transform.localScale = m_defaultReticuleScale;

        m_microGamesManager.ResetPlayers();
        m_microGamesManager.PlayerIndicator.animation.wrapMode = WrapMode.PingPong;
        m_fielder.DisableCatchCollider();
        m_fielder.InputCamera = null;
        m_fielder.BallCaught -= BallCaught;
        m_ballScript.BallFirstBounce -= BallMissed;
        m_ballScript.ShadowScale = 0.2f;

        m_hud.SetFeedbackText(string.Empty);
        m_hud.DisableHudElement(m_hud.Feedback);
        m_hud.ProgressBar.SetValue(1.0f);
        m_hud.DisableHudElement(m_hud.ProgressBar.gameObject);

        m_ballScript.PhysicalBall.rigidbody.drag = m_ballDefaultDrag;

        m_camera.enabled = false;
    }
	

    #endregion

	#region Member Functions

	void BallCaught()
	{
		//
		// Update Data and Handle Feedback
		//
		float accuracyScoreMultiplier 		= 1.0f;
		float successScoreMultiplier 		= 1.0f;
        // Fraction of field time left: 1 if the timer has not started, 0 once it has run out.
        float remainingTimeMultiplier       = Mathf.Clamp01((m_fieldTime - m_elapsedFieldTime) / m_fieldTime);
		float normalizedScore 				= 0f;
		FieldResult? result 				= null;

		// Ball was missed - Picked up
		if (m_bBallMissed)
		{
            result = FieldResult.Fielded;

            // Compute score based on if the ball was picked up after being missed
            Vector3 moveDir = m_fielder.MoveDirection.normalized; 
            Vector3 pickupDir = (m_vTarget - m_microGamesManager.HomePlatePos).normalized;

            float forwardDot = Utilities.AngleBewtweenVectors(moveDir, pickupDir);
            // Angle between run direction and the line from home plate to the target, mapped from
            // 0 to 180 degrees onto 0 to 1; the floor of 0.001 keeps the score above zero.
            accuracyScoreMultiplier = Mathf.Clamp(Utilities.Remap(forwardDot, 0f, 180f, 0f, 1f), 0.001f, 1f);

            normalizedScore = remainingTimeMultiplier;
        }
		else // The ball was caught
		{
			// Handle Results
			m_fielder.Catch();
            result = FieldResult.CaughtOut;
			AudioController.Play("SFX_Catch");
			AudioController.Play("Crowd_Cheer");

            // biggest success multiplier - quick catch
            successScoreMultiplier = Mathf.Clamp01(Utilities.Remap(1f - (m_elapsedMovementTime / m_movementTimeLimit),
                                                                   0f,
                                                                   1f,
                                                                   .5f,
                                                                   1f));

            m_microGamesManager.UpdateScoreboard(m_match, 0, 0);

            normalizedScore = successScoreMultiplier;
		}
        
		// Set feedback
        MatchSimulation.catchingGameScore = normalizedScore;
		if (normalizedScore >= 0.85f)
		{
            m_throwFeedback = m_bBallMissed ? "Ball Picked Up!" : "Great Catch!";
		}
		else if (normalizedScore >= 0.5f)
		{
            m_throwFeedback = m_bBallMissed ? "Ball Picked Up!" : "Good Catch!";
		}
        else
        {
            m_throwFeedback = m_bBallMissed ? "Ball Picked Up!" : "Poor Catch!";
        }

		// Disable Crosshair
	    m_targetCrosshair.animation.Play("CrosshairHide");

        m_microGamesManager.PlayerIndicator.renderer.enabled = false;

		// Send result to cinimatic and display feedback
		m_hud.SetFeedbackText(m_throwFeedback);

        if (!m_bTutorialMode)
        {
            // Count as a play
            CYVERAGameState.Instance.HumanPlayer.IncrementStat(PlayerStatType.SuccessfulFieldingPlays, 1);

            // Update data
            m_catchAction.Result = result;
            // Product of three factors from 0 to 1; on a clean catch accuracy stays 1, and on a
            // pickup the success factor stays 1.
            m_catchAction.Score = accuracyScoreMultiplier * successScoreMultiplier * remainingTimeMultiplier;
            m_catchAction.BuffEffect = Utilities.Remap(m_catchAction.Score, 0f, 1f, m_minBuffEffect, m_maxBuffEffect);

            // Metrics: Simulation Data
            if (m_bSimMetrics)
            {
                Metrics.Instance.PrintLineToFile(m_match,
                        Metrics.Hash(Metric.CaughtOut,
                                     "MG",
                                     Metric.CaughtOut_HitType, m_match.CurrentBallLocation.ToString(),
                                     Metric.CaughtOut_Result, result.ToString()));
            }
        }
		
		// Reset the ball
		m_ballScript.Hide();
		m_ballScript.SetPosition(m_fielder.CatchPosition);
		m_ballScript.PhysicsSleep();

		// Set flag to reset microgame after the delay
		m_bReset = true;

		//
		//	Reset Fielder
		//

		// Remove event since the player caught the ball
		m_fielder.BallCaught 	-= BallCaught;
		m_ballScript.BallFirstBounce 		-= BallMissed;
		m_fielder.FieldingBall(false);
	}
	
	void BallMissed()
	{
		//
		//	Stop Timer
		//
		m_bBallMissed = true;
		// Only the first bounce counts; the runners are advanced once.
		m_ballScript.BallFirstBounce 		-= BallMissed;
        float RunnerSpeed = m_microGamesManager.GetBaseRunnerSpeed(m_tier);
        m_microGamesManager.ProcessBaseRunners(m_match.GetPlayersOnBase(), true, RunnerSpeed);
        
        if (!m_ballRolling)
        {
            m_ballRolling = true;
            m_ballScript.PhysicalBall.rigidbody.drag = m_ballDefaultDrag * 20.0f;
            // The roll continues from the last frame's arc velocity, with a small downward push,
            // and the twentyfold drag stops it soon.
            Vector3 ballRollVelocity = (m_currentBallPosition - m_lastBallPostion) / Time.deltaTime;
            ballRollVelocity += Vector3.down;
            m_ballScript.HitBall(ballRollVelocity);
        }

		AudioController.Play("Crowd_Oh");
		AudioController.Play("SFX_BallCollision_Ground");
	}

	#endregion
}
