/*
 * Runs the on-field side of the mini-games in a Unity scene. Start builds a tutorial match from
 * two fixed team ids and loads the "Stadium" level additively. It collects the fielders, bases and
 * field zones from the scene and configures every player, then hides everything. Callers pick a
 * tutorial with the Setup*Tutorial methods, or pass a live match to SetupPlayers, then move
 * runners with ProcessBaseRunners and clear the field with ResetPlayers. LoadMicroGame and
 * CleanUpCurrentMicroGame create and destroy a mini-game prefab and swap this object's camera and
 * audio listener around it. LoadKits and LoadFullKits create the uniform and number textures that
 * the setup methods apply, and UnloadKits destroys them. Lookups such as GetFielder, GetFieldZone
 * and GetThrowTargetBasePosition read collections that Start fills, so they only work after Start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MoreLinq;
using System;
using System.Linq;
using System.Xml.Serialization;

/// <summary>
/// Start dereferences m_ball, m_strikeZones and every entry of m_baseRunners without null checks,
/// so these inspector references must be assigned before the scene starts.
/// </summary>
public class MicroGamesManager : MonoBehaviour {

    /// <summary>
    /// ShowGameObjects and HideGameObjects toggle this container's children. On the asynchronous
    /// load path the stadium is reparented under it, so the stadium is shown and hidden with
    /// everything else.
    /// </summary>
    public GameObject m_gameObjects;

    public PlayMakerFSM m_playmakerFSM;

    /// <summary>
    /// GetPitchSpeedMultiplier returns one of these per tier. The A value is also what it returns
    /// for a tier it does not recognise.
    /// </summary>
    public float m_pitchSpdMultiplierA = 1.00f;
    public float m_pitchSpdMultiplierAA = 1.15f;
    public float m_pitchSpdMultiplierAAA = 1.32f;
    public float m_pitchSpdMultiplierCYVERA = 1.5f;
    /// <summary>
    /// These defaults are replaced in Start by m_runnerSpeedA and m_runnerSpeedCYVERA, and then
    /// copied onto every fielder and base runner as their speed bounds.
    /// </summary>
    private float m_minPlayerSpeed = 0.4f;
    private float m_maxPlayerSpeed = 0.8f;
    
    /// <summary>
    /// Start fills this in the same order as m_strikeZones. ResetStrikeZoneScales restores strike
    /// zone i from entry i, so m_strikeZones must not be resized or reordered after Start.
    /// </summary>
    private List<Vector3> m_originalScalesOfStrikeZones = new List<Vector3>();

        // Components
    public MicroGames m_hud = null;
    public Camera m_camera = null;
    public AudioListener m_audioListener;
    public TutorialManager m_tutorialManager;
    public GameObject m_FieldPlane = null;

    /// <summary>
    /// GetBaseRunnerSpeed returns one of these per tier, and the AAA value is its fallback. Start
    /// also uses the A value as every player's minimum speed and the CYVERA value as their maximum.
    /// </summary>
    public float m_runnerSpeedA = 1.0f;
    public float m_runnerSpeedAA = 1.0f;
    public float m_runnerSpeedAAA = 1.0f;
    public float m_runnerSpeedCYVERA = 1.0f;

    /// <summary>
    /// Indexed by the integer value of a player's skin tone when texturing the batter, runners and
    /// fielders. It needs an entry for every tone value in use, or the list indexer throws.
    /// </summary>
    public List<Texture2D> m_skinTones = new List<Texture2D>();

    /// <summary>
    /// GetPath indexes this list directly, so an index outside it throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public List<iTweenPath> m_pitchPaths = new List<iTweenPath>();

    /// <summary>
    /// Runner slots are used in parallel with Match.GetPlayersOnBase. Slot i starts on base i in
    /// SetupBaseRunners, so there must be at least as many slots as entries that call returns.
    /// </summary>
    public List<UnitPlayer> m_baseRunners = new List<UnitPlayer>();

    /// <summary>
    /// Start fills this with one UnitPlayer for each of nine fielding roles, found by scene object
    /// name. Indexing it with any other role throws KeyNotFoundException.
    /// </summary>
    Dictionary<ObjectPersistence.PlayerRole, UnitPlayer> m_fielders = new Dictionary<ObjectPersistence.PlayerRole, UnitPlayer>();

    /// <summary>
    /// Indexed by the integer value of a BallLocation, so its order must follow that enum (see
    /// Start).
    /// </summary>
    private List<SphereCollider> m_fieldZones = new List<SphereCollider>();

    /// <summary>
    /// After Start this holds home plate, first, second and third base at indices 0 to 3.
    /// GetThrowTargetBasePosition indexes it by a Base value cast to int.
    /// </summary>
    private List<GameObject> m_bases = new List<GameObject>();

    private UnitPlayer m_batter = null;

    public Collider[] m_strikeZones;

    public GameObject m_playerIndicator;

    public Ball m_ball = null;

    public SphereCollider m_catcherZone = null;
    public SphereCollider m_pitcherZone = null;
    public SphereCollider m_farRightInfield = null;
    public SphereCollider m_rightInfield = null;
    public SphereCollider m_leftInfield = null;
    public SphereCollider m_farLeftInfield = null;
    public SphereCollider m_centerField = null;
    public SphereCollider m_rightField = null;
    public SphereCollider m_leftField = null;
    public SphereCollider m_deepCenterField = null;
    public SphereCollider m_deepCenterField2 = null;
    public SphereCollider m_deepCenterField3 = null;
    public SphereCollider m_deepRightField = null;
    public SphereCollider m_deepRightField2 = null;
    public SphereCollider m_deepLeftField = null;
    public SphereCollider m_deepLeftField2 = null;

    public Transform m_firstBaseTransform = null;
    public Transform m_SecondBaseTransform = null;
    public Transform m_thirdBaseTransform = null;
    public Transform m_homePlateTransform = null;
    public Transform m_catcherTransform = null;
    public Transform m_moundTransform = null;
    public Transform m_shortStopTransform = null;
    public Transform m_LeftFieldTransform = null;
    public Transform m_CenterFieldTransform = null;
    public Transform m_rightFieldTransform = null;
    public Transform m_BattersBox = null;

    public Match Tutorial 
    { 
        get { return m_tutorial; }
    }

    public TutorialManager TutorialManager
    {
        get { return m_tutorialManager; }
    }

    public bool BeginMicroGame
    {
        get { return m_beginMicroGame; }
        set { m_beginMicroGame = value; }
    }

    public Collider[] StrikeZones
    {
        get { return m_strikeZones; }
    }

    public GameObject PlayerIndicator
    {
        get { return m_playerIndicator; }
        set { m_playerIndicator = value; }
    }

    public MicroGames HUD
    {
        get { return m_hud; }
    }

    public Ball Ball
    {
        get { return m_ball; }
    }

    public Dictionary<ObjectPersistence.PlayerRole, UnitPlayer> Fielders
    {
        get { return m_fielders; }
    }

    /// <summary>
    /// Uses the dictionary indexer, so a role that Start did not add throws rather than returning
    /// null.
    /// </summary>
    public UnitPlayer GetFielder(ObjectPersistence.PlayerRole role)
    {
        return m_fielders[role];
    }

    /// <summary>
    /// Maps where the ball landed to the fielder who covers that area, and the shallow and deep
    /// zones of each outfield third share one fielder. A null or unlisted location logs an error
    /// and returns the second baseman instead of throwing.
    /// </summary>
    public UnitPlayer GetFielder(ObjectPersistence.BallLocation? location)
    {
        if (location != null)
        {
            switch (location.Value)
            {
                case ObjectPersistence.BallLocation.CatcherZone:
                    return m_fielders[ObjectPersistence.PlayerRole.Catcher];
                case ObjectPersistence.BallLocation.PitcherZone:
                    return m_fielders[ObjectPersistence.PlayerRole.Pitcher];
                case ObjectPersistence.BallLocation.FarRightInfield:
                    return m_fielders[ObjectPersistence.PlayerRole.FirstBaseman];
                case ObjectPersistence.BallLocation.RightInfield:
                    return m_fielders[ObjectPersistence.PlayerRole.SecondBaseman];
                case ObjectPersistence.BallLocation.LeftInfield:
                    return m_fielders[ObjectPersistence.PlayerRole.Shortstop];

                case ObjectPersistence.BallLocation.FarLeftInfield:
                    return m_fielders[ObjectPersistence.PlayerRole.ThirdBaseman];
                case ObjectPersistence.BallLocation.ShallowLeftOutfield:
                case ObjectPersistence.BallLocation.DeepLeftOutfield:
                    return m_fielders[ObjectPersistence.PlayerRole.LeftFielder];

                case ObjectPersistence.BallLocation.ShallowCenterOutfield:
                case ObjectPersistence.BallLocation.DeepCenterOutfield:
                    return m_fielders[ObjectPersistence.PlayerRole.CenterFielder];

                case ObjectPersistence.BallLocation.ShallowRightOutfield:
                case ObjectPersistence.BallLocation.DeepRightOutfield:
                    return m_fielders[ObjectPersistence.PlayerRole.RightFielder];
            }
        }

        Debug.LogError("Unsupported BallLocation");

        return m_fielders[ObjectPersistence.PlayerRole.SecondBaseman];
    }

    public UnitPlayer GetBatter()
    {
        return m_batter;
    }

    /// <summary>
    /// Casts the location straight to a list index, so the result is only right if m_fieldZones was
    /// filled in BallLocation order.
    /// </summary>
    public SphereCollider GetFieldZone(ObjectPersistence.BallLocation? location)
    {
        return m_fieldZones[(int)location];
    }

    /// <summary>
    /// Guards the null case with a logged error and Vector3.zero; a non-null value indexes
    /// m_fieldZones exactly like GetFieldZone.
    /// </summary>
    public Vector3 GetFieldZonePosition(ObjectPersistence.BallLocation? location)
    {
        if (location != null)
        { 
            return m_fieldZones[(int)location].transform.position; 
        }

        Debug.LogError("Passing null Ball location");

        return Vector3.zero;
    }

    public iTweenPath GetPath(int index)
    {
        return m_pitchPaths[index];
    }

    // Microgame Simulation Data
    private bool m_beginMicroGame;
    /// <summary>
    /// Both uniform textures are created by LoadKits or LoadFullKits, applied in the setup methods,
    /// and destroyed in UnloadKits.
    /// </summary>
    private Texture m_homeUniform;
    private Texture m_awayUniform;
    /// <summary>
    /// LoadMicroGame instantiates this and CleanUpCurrentMicroGame destroys it. Its non-null state
    /// is what lets cleanup run.
    /// </summary>
    private GameObject m_currentMicroGame;

    public PlayMakerFSM PlayMakerFSM
    {
        get { return m_playmakerFSM; }
    }

    public GameObject FieldPlane
    {
        get { return m_FieldPlane; }
    }

    public SphereCollider CenterField
    {
        get { return m_centerField; }
    }

    public SphereCollider RightField
    {
        get { return m_rightField; }
    }

    public SphereCollider LeftField
    {
        get { return m_leftField; }
    }

    public SphereCollider LeftInfield
    {
        get { return m_leftInfield; }
    }

    public SphereCollider FarLeftInfield
    {
        get { return m_farLeftInfield; }
    }

    public SphereCollider RightInfield
    {
        get { return m_rightInfield; }
    }

    public SphereCollider FarRightInfield
    {
        get { return m_farRightInfield; }
    }

    public SphereCollider PitcherZone
    {
        get { return m_pitcherZone; }
    }

    public SphereCollider CatcherZone
    {
        get { return m_catcherZone; }
    }

    public SphereCollider DeepCenterField
    {
        get { return m_deepCenterField; }
    }

    public SphereCollider DeepRightField
    {
        get { return m_deepRightField; }
    }

    public SphereCollider DeepLeftField
    {
        get { return m_deepLeftField; }
    }

    public Vector3 CatcherPos
    {
        get { return m_catcherTransform.position; }
    }

    public Vector3 FirstBasePos
    {
        get { return m_firstBaseTransform.position; }
    }

    public Vector3 HomePlatePos
    {
        get { return m_homePlateTransform.position; }
    }

    public Vector3 MoundPos
    {
        get { return m_moundTransform.position; }
    }

    public Vector3 SecondBasePos
    {
        get { return m_SecondBaseTransform.position; }
    }

    public Vector3 ThirdBasePos
    {
        get { return m_thirdBaseTransform.position; }
    }

    public Vector3 ShortStopPos
    {
        get { return m_shortStopTransform.position; }
    }

    public Vector3 LeftFieldPos
    {
        get { return m_LeftFieldTransform.position; }
    }

    public Vector3 CenterFieldPos
    {
        get { return m_CenterFieldTransform.position; }
    }

    public Vector3 RightFieldPos
    {
        get { return m_rightFieldTransform.position; }
    }

    private MatchSimulation m_matchSimulation = null;
    private Match m_tutorial; //used only for displaying animations in the demos
    private SimManager m_simManager;

    public MatchSimulation MatchSimulation
    {
        get { return m_matchSimulation; }
        set { m_matchSimulation = value; }
    }

	/// <summary>
	/// NGUITools toggles the children of m_gameObjects, not m_gameObjects itself.
	/// </summary>
	public void ShowGameObjects() {
		NGUITools.SetActiveChildren(m_gameObjects, true);
	}

	public void HideGameObjects() {
		NGUITools.SetActiveChildren(m_gameObjects, false);
	}

    // Waits till stadium load op is complete and then sets the HideObject container as parent and hides it
    private IEnumerator WaitForStadiumLoad()
    {
        // Yields each pass, so the wait spans frames instead of blocking one.
        while (!m_stadiumLoadOp.isDone)
        {
            yield return new WaitForSeconds(0.0f);
        }

        // The loaded scene must contain an object tagged "TheStadium" by the time the operation is
        // done, or FindGameObjectWithTag returns null and this line throws. Reparenting it lets
        // HideGameObjects hide it straight away.
        GameObject.FindGameObjectWithTag("TheStadium").transform.parent = m_gameObjects.transform;
        HideGameObjects();
    }

    /// <summary>
    /// Assigned only on the asynchronous load path, before WaitForStadiumLoad starts; that
    /// coroutine reads it on its first step.
    /// </summary>
    AsyncOperation m_stadiumLoadOp = null;

	// Use this for initialization
	void Start () {

        // Falls back to the first AudioListener found in the scene. LoadMicroGame and
        // CleanUpCurrentMicroGame later toggle whichever listener ends up here.
        if (null == m_audioListener) 
        {
            m_audioListener = FindObjectOfType(typeof(AudioListener)) as AudioListener;
        }

        // The tutorial match takes its SimManager from the scene object named "SimManager". It
        // gets its home and away teams from the team store by two fixed ids, and LoadKits textures
        // them.
        m_tutorial = new Match(false);
        m_tutorial.SimManager = GameObject.Find("SimManager").GetComponent<SimManager>();

        SimTeam homeSimTeam = new SimTeam(m_tutorial.SimManager.DataManager.TeamDataStore.GetTeamById(95), TeamSide.Home);
        SimTeam awaySimTeam = new SimTeam(m_tutorial.SimManager.DataManager.TeamDataStore.GetTeamById(93), TeamSide.Away);

        m_tutorial.SetupMatch(homeSimTeam, awaySimTeam);

        // Load the Stadium Additively and asynchronously (if needed)
        if (Utilities.UseAsyncLoad)
        {
            // On this path LoadKits runs while the stadium is still loading, and
            // WaitForStadiumLoad reparents and hides the stadium once the operation finishes.
            m_stadiumLoadOp = Application.LoadLevelAdditiveAsync("Stadium");

            StartCoroutine(WaitForStadiumLoad());

            StartCoroutine(LoadKits(m_tutorial));
        }
        else
        {
            // The synchronous load does not reparent the stadium under m_gameObjects; only the
            // asynchronous path does that.
            Application.LoadLevelAdditive("Stadium");

            StartCoroutine(LoadKits(m_tutorial));
        }


        // Create a list of the fielding colliders so we can access easily
        m_fieldZones.Add(CatcherZone);
        // GetFieldZone uses a BallLocation's integer value as the index into this list, so the
        // zone added at position k must match BallLocation value k. Adding, removing or reordering
        // an entry here shifts every mapping after it.
        m_fieldZones.Add(PitcherZone);
        m_fieldZones.Add(FarRightInfield);
        m_fieldZones.Add(RightInfield);
        m_fieldZones.Add(LeftInfield);
        m_fieldZones.Add(FarLeftInfield);
        m_fieldZones.Add(LeftField);
        m_fieldZones.Add(DeepLeftField);
        m_fieldZones.Add(CenterField);
        m_fieldZones.Add(DeepCenterField);
        m_fieldZones.Add(RightField);
        m_fieldZones.Add(DeepRightField);

        // Create a dictionary of fielders
        m_fielders.Add(ObjectPersistence.PlayerRole.Pitcher, GameObject.Find("Pitcher").GetComponent<UnitPlayer>());
        // Each fielder is found by exact object name. If a name is missing, Find returns null and
        // GetComponent throws, so Start aborts before the rest of setup.
        m_fielders.Add(ObjectPersistence.PlayerRole.Catcher, GameObject.Find("Catcher").GetComponent<UnitPlayer>());
        m_fielders.Add(ObjectPersistence.PlayerRole.FirstBaseman, GameObject.Find("FirstBaseman").GetComponent<UnitPlayer>());
        m_fielders.Add(ObjectPersistence.PlayerRole.SecondBaseman, GameObject.Find("SecondBaseman").GetComponent<UnitPlayer>());
        m_fielders.Add(ObjectPersistence.PlayerRole.ThirdBaseman, GameObject.Find("ThirdBaseman").GetComponent<UnitPlayer>());

        m_fielders.Add(ObjectPersistence.PlayerRole.LeftFielder, GameObject.Find("LeftFielder").GetComponent<UnitPlayer>());
        m_fielders.Add(ObjectPersistence.PlayerRole.RightFielder, GameObject.Find("RightFielder").GetComponent<UnitPlayer>());
        m_fielders.Add(ObjectPersistence.PlayerRole.CenterFielder, GameObject.Find("CenterFielder").GetComponent<UnitPlayer>());
        m_fielders.Add(ObjectPersistence.PlayerRole.Shortstop, GameObject.Find("ShortStop").GetComponent<UnitPlayer>());

        // Create a list of the bases
        m_bases.Add(GameObject.Find("HomePlate"));
        // This order matches the Base index, and index 0 is home plate, which fielders face below
        // and GetThrowTargetBasePosition falls back to.
        m_bases.Add(GameObject.Find("FirstBase"));
        m_bases.Add(GameObject.Find("SecondBase"));
        m_bases.Add(GameObject.Find("ThirdBase"));

        // Minimum runner speed based on the lowest level of play
        m_minPlayerSpeed = m_runnerSpeedA;
        // Every player's speed range spans from the lowest tier's runner speed to the highest
        // tier's.
        m_maxPlayerSpeed = m_runnerSpeedCYVERA;

        // Each fielder gets the state for its role and its default fielding spot, faces home plate
        // and starts at its maximum speed. Its catch collider is switched off and its body stops
        // colliding with the physical ball.
        foreach (KeyValuePair<ObjectPersistence.PlayerRole, UnitPlayer> kvp in m_fielders) 
        {
            if (kvp.Key == ObjectPersistence.PlayerRole.Pitcher) 
            {
                kvp.Value.SetPlayerState(PlayerState.Pitcher);
            }
            else if (kvp.Key == ObjectPersistence.PlayerRole.Catcher) 
            {
                kvp.Value.SetPlayerState(PlayerState.Catcher);
            } 
            else 
            {
                kvp.Value.SetPlayerState(PlayerState.Fielder);
            }

            kvp.Value.Position = GetFieldingPosition(kvp.Key);
            kvp.Value.FollowTarget = m_bases[0].transform.position;
            kvp.Value.MaxSpeed = m_maxPlayerSpeed;
            kvp.Value.MinSpeed = m_minPlayerSpeed;
            kvp.Value.Speed = kvp.Value.MaxSpeed;
            kvp.Value.DisableCatchCollider();

            // Without this the physical ball would bounce off player bodies instead of following
            // its own path.
            Physics.IgnoreCollision(m_ball.PhysicalBall.collider, kvp.Value.gameObject.collider);

        }

        // Runners get the same speed range, catch collider and ball-collision setup as fielders.
        // Their position and target are left for SetupBaseRunners.
        foreach (UnitPlayer unitPlayer in m_baseRunners) 
        {
            unitPlayer.MaxSpeed = m_maxPlayerSpeed;
            unitPlayer.MinSpeed = m_minPlayerSpeed;
            unitPlayer.Speed = unitPlayer.MaxSpeed;
            unitPlayer.DisableCatchCollider();

            Physics.IgnoreCollision(m_ball.PhysicalBall.collider, unitPlayer.gameObject.collider);
        }

        // Strike Zones
        for (int i = 0; i < m_strikeZones.Length; ++i)
        {
            // Start records these scales once, so ResetStrikeZoneScales always restores the
            // scene's starting sizes.
            m_originalScalesOfStrikeZones.Add(m_strikeZones[i].gameObject.transform.localScale);
        }


        // Batter
        m_batter = GameObject.Find("Batter").GetComponent<UnitPlayer>();
        // The batter is configured like the others: its state is set, the ball ignores it and its
        // catch collider is off.
        m_batter.SetPlayerState(PlayerState.Batter);
        Physics.IgnoreCollision(m_ball.PhysicalBall.collider, m_batter.gameObject.collider);
        m_batter.DisableCatchCollider();

		// Everything stays hidden until LoadMicroGame shows it.
		HideGameObjects();
    }

    /// <summary>
    /// Restores each strike zone's local scale to the value recorded in Start, by matching index.
    /// </summary>
    public void ResetStrikeZoneScales() 
    {
        for (int i = 0; i < m_strikeZones.Length; ++i)
        {
            m_strikeZones[i].gameObject.transform.localScale = m_originalScalesOfStrikeZones[i];
        }
    }

    /// <summary>
    /// Puts the away team at bat and the home team in the field, and moves the batting position off
    /// -1 so a current batter exists. It also empties the bases.
    /// </summary>
    public void SetupPitchingTutorial()
    {
        m_tutorial.BattingTeam = m_tutorial.AwayTeam;
        m_tutorial.FieldingTeam = m_tutorial.HomeTeam;
        if (m_tutorial.BattingTeam.CurrentBattingPosition == -1)
            m_tutorial.BattingTeam.AdvanceBattingPosition();
        m_tutorial.BaseManager.ClearBaseRunners();
    }

    /// <summary>
    /// Same as the pitching setup but with the home team batting and the away team fielding.
    /// </summary>
    public void SetupBattingTutorial()
    {
        m_tutorial.BattingTeam = m_tutorial.HomeTeam;
        m_tutorial.FieldingTeam = m_tutorial.AwayTeam;
        if (m_tutorial.BattingTeam.CurrentBattingPosition == -1)
            m_tutorial.BattingTeam.AdvanceBattingPosition();
        m_tutorial.BaseManager.ClearBaseRunners();
    }

    public void SetupCatchingTutorial()
    {
        m_tutorial.BattingTeam = m_tutorial.AwayTeam;
        m_tutorial.FieldingTeam = m_tutorial.HomeTeam;
        if (m_tutorial.BattingTeam.CurrentBattingPosition == -1)
            m_tutorial.BattingTeam.AdvanceBattingPosition();
        m_tutorial.BaseManager.ClearBaseRunners();
        
        // The integer overload of Random.Range excludes its upper bound, so this picks a value
        // from 0 up to but not including the enum's length.
        m_tutorial.CurrentBallLocation = (ObjectPersistence.BallLocation)UnityEngine.Random.Range(0, Enums.Length<ObjectPersistence.BallLocation>());
    }

    /// <summary>
    /// Prepares a throwing drill. A random runner is placed on a random base and forced one base
    /// ahead, and the ball lands in a random zone. The outputs give the fielder who throws, the
    /// baseman who receives, the base being thrown to and its position, and the runner.
    /// </summary>
    public void SetupThrowingTutorial(out SimPlayer fielder, out SimPlayer baseman, out UnityEngine.Vector3 targetPos, out SimPlayer runner, out Base targetBase)
    {
        m_tutorial.BattingTeam = m_tutorial.AwayTeam;
        m_tutorial.FieldingTeam = m_tutorial.HomeTeam;
        if (m_tutorial.BattingTeam.CurrentBattingPosition == -1)
        {
            m_tutorial.BattingTeam.AdvanceBattingPosition();
        }
        m_tutorial.CurrentBallLocation = (ObjectPersistence.BallLocation)UnityEngine.Random.Range(0, Enums.Length<ObjectPersistence.BallLocation>());
        m_tutorial.BaseManager.ClearBaseRunners();
        m_tutorial.BaseManager.SetupBasemen(m_tutorial.FieldingTeam);
        // Picks the runner's starting base index from 0 up to but not including the number of Base
        // values.
        int baseToRunTo = UnityEngine.Random.Range(0, Enums.Length<Base>());
        m_tutorial.BaseManager.AddBaseRunner(m_tutorial.BattingTeam.Lineup[0], baseToRunTo);
        m_tutorial.BaseManager.SetDesiredBasesToRun(baseToRunTo, 1);
        // The throw goes to the next base, and the index wraps past 3 to home. For example, a
        // runner on base 1 is thrown out at base 2, and a runner on base 3 gives 4, which wraps to
        // 0, home plate.
        int throwingBaseIndex = baseToRunTo + 1;
        if (throwingBaseIndex > 3)
        {
            throwingBaseIndex = 0;
        }
        runner = m_tutorial.BattingTeam.Lineup[0];
        targetBase = (Base)throwingBaseIndex;
        targetPos = GetThrowTargetBasePosition(targetBase);
        fielder = m_tutorial.FieldingTeam.GetPlayer(m_tutorial.CurrentBallLocation);
        baseman = m_tutorial.BaseManager.GetBaseman(throwingBaseIndex);
        // If the fielder in the ball's zone also covers the target base, the baseman at the
        // runner's base throws instead, so the thrower and the receiver are never the same player.
        if (fielder == baseman)
        {
            fielder = m_tutorial.BaseManager.GetBaseman(baseToRunTo);
        }
    }

	/// <summary>
	/// The order matters. Runners are activated first because SetupBatter and SetupFielders only
	/// ignore collisions with runners that are already active.
	/// </summary>
	public void SetupPlayers(Match match, bool bBallInPlay, Vector3 vLookAt)
    {
        SetupBaseRunners(match, bBallInPlay);
        SetupBatter(match, bBallInPlay);
        SetupFielders(match, bBallInPlay, vLookAt);
	}

    /// <summary>
    /// Stops fielder and runner movement and hides the runners, the batter and the player
    /// indicator. Textures and positions are left as they are.
    /// </summary>
    public void ResetPlayers()
    {
        ResetFielders();
        ResetBaseRunners();
        NGUITools.SetActive(m_batter.gameObject, false);
    }

    /// <summary>
    /// While the ball is in play the batter model is hidden. Otherwise it is shown and textured as
    /// the batting team's current batter.
    /// </summary>
    private void SetupBatter(Match match, bool m_bBallInPlay)
    {
        if (m_bBallInPlay)
        {
            NGUITools.SetActive(m_batter.gameObject, false);
        }
        else
        { 
            NGUITools.SetActive(m_batter.gameObject, true);

            // When the match uses designated hitters and the current batter is the pitcher, the
            // designated hitter is shown instead, unless the team has none.
            SimPlayer batter = match.BattingTeam.CurrentBatter;

            // Perform DH check
            if (match.MatchUsesDesignatedHitters)
            {
                // if the current batter is a pitcher use the Designated hitter
                if (batter.Role == ObjectPersistence.PlayerRole.Pitcher)
                {  
                    // don't use the designated hitter if it is null
                    if (null != match.BattingTeam.DesignatedHitter)
                    {
                        batter = match.BattingTeam.DesignatedHitter;
                    }
                }
            }

            // The batter wears the home uniform if the batting team is the home team, and the away
            // uniform otherwise.
            Texture uniform = (match.BattingTeam.ITeam == match.HomeTeam.ITeam ? m_homeUniform : m_awayUniform);
            Texture number = batter.NumberDecal;
            SetPlayerTextures(m_batter.gameObject, uniform, number, m_skinTones[(int)batter.IPlayer.Tone]);
            Physics.IgnoreCollision(m_ball.PhysicalBall.collider, m_batter.gameObject.collider);

            // Only runners active at this point are excluded from colliding with the batter, which
            // is why SetupPlayers sets up runners first.
            foreach (UnitPlayer runner in m_baseRunners) 
            {
                if (runner.gameObject.activeInHierarchy)
                Physics.IgnoreCollision(runner.gameObject.collider, m_batter.gameObject.collider);
            }
        }
    }


    /// <summary>
    /// Entry i of the on-base list drives runner slot i. An occupied slot is shown, textured,
    /// placed on base i and turned toward the next base. An empty slot is hidden.
    /// </summary>
    private void SetupBaseRunners(Match match, bool bBallInPlay)
    {
        List<SimPlayer> playersOnBase = match.GetPlayersOnBase();

        for (int i = 0; i < playersOnBase.Count; ++i) 
        {
            if (playersOnBase[i] != null) 
            {
                NGUITools.SetActive(m_baseRunners[i].gameObject, true);

                m_baseRunners[i].SetPlayerState(PlayerState.Runner);

                // The next base wraps past 3 to home. For example, slot 0 stands on home plate and
                // faces first base, and slot 3 stands on third base and faces home plate.
                int baseIndex = i + 1;
                if (baseIndex > 3)
                {
                    baseIndex = 0;
                }
                m_baseRunners[i].Position = GetThrowTargetBasePosition((Base)i);
                m_baseRunners[i].FollowTarget = GetThrowTargetBasePosition((Base)baseIndex);

                Texture uniform = (match.BattingTeam.ITeam == match.HomeTeam.ITeam ? m_homeUniform : m_awayUniform);

                Texture number = playersOnBase[i].NumberDecal;
                SetPlayerTextures(m_baseRunners[i].gameObject, uniform, number, m_skinTones[(int)playersOnBase[i].IPlayer.Tone]);
                Physics.IgnoreCollision(m_ball.PhysicalBall.collider, m_baseRunners[i].gameObject.collider);

                // The 1.5 scale while the ball is in play matches the scale SetupFielders gives
                // fielders in that view.
                if (bBallInPlay)
                {
                    m_baseRunners[i].transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
                }
                else
                {
                   m_baseRunners[i].transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                }
            }
            else 
            {
                NGUITools.SetActive(m_baseRunners[i].gameObject, false);
            }
        }
    }

    /// <summary>
    /// Sends each occupied slot's runner toward the next base at the given speed, using the same
    /// wrap as SetupBaseRunners. It assumes the slots were placed by that method.
    /// </summary>
    public void ProcessBaseRunners(List<SimPlayer> playersOnBase, bool bBallInPlay, float speed)
    {
        for (int i = 0; i < playersOnBase.Count; ++i)
        {
            if (playersOnBase[i] != null)
            {
                int baseIndex = i + 1;
                if (baseIndex > 3)
                {
                    baseIndex = 0;
                }

                //when the ball is in play, only move players who are forced.  otherwise, move everyone
                if(!(bBallInPlay) || (bBallInPlay && ((playersOnBase[i]).DesiredBasesToRun >= 1)))
                {
                    m_baseRunners[i].AutoMoveToTarget(GetThrowTargetBasePosition((Base)baseIndex), speed);
                }
            }
        }
    }

    /// <summary>
    /// Shows only the runner who starts one base before the target base, textures them as
    /// targetPlayer, and sends them running to the target. The run ends past the bag at first base
    /// and at home.
    /// </summary>
    public void ProcessBaseRunnerForThrowingGame(SimPlayer targetPlayer, bool bBallInPlay, float speed, Base targetBase, Match match)
    {
        int baseIndex = (int)(targetBase);
        Vector3 throwTarget = GetThrowTargetBasePosition(targetBase);
        // At first base the run ends 10 units past the bag along the home-to-first line, and at
        // home it ends 10 units past the plate along the third-to-home line. Runs to second and
        // third stop on the bag.
        if (baseIndex == 1)
        {
            Vector3 direction = throwTarget - GetThrowTargetBasePosition(Base.Home);
            throwTarget = throwTarget + (direction.normalized * 10.0f);
        }
        else if (baseIndex == 0)
        {
            Vector3 direction = throwTarget - GetThrowTargetBasePosition(Base.Third);
            throwTarget = throwTarget + (direction.normalized * 10.0f);
        }
        //we actually want the path to start at the bag before the target bag is based on direction of the throw.
        //first base throw starts from homeplate, and a homeplate throw starts from third base.
        if (baseIndex == 0)
        {
            // Home is index 0, so mapping it to 4 makes baseIndex - 1 select slot 3, which starts
            // on third base.
            baseIndex = 4;
        }

        // The runner slot is one below the target base. For example, target 2 uses slot 1 starting
        // on first base, and target 0 uses slot 3 starting on third base.
        UnitPlayer playerToRun = m_baseRunners[baseIndex-1];
        foreach (UnitPlayer unitPlayer in m_baseRunners)
        {
            if (unitPlayer != null && unitPlayer == playerToRun)
            {
                NGUITools.SetActive(unitPlayer.gameObject, true);

                unitPlayer.SetPlayerState(PlayerState.Runner);

                Texture uniform = (match.BattingTeam.ITeam == match.HomeTeam.ITeam ? m_homeUniform : m_awayUniform);

                Texture number = targetPlayer.NumberDecal;
                SetPlayerTextures(unitPlayer.gameObject, uniform, number, m_skinTones[(int)targetPlayer.IPlayer.Tone]);
                Physics.IgnoreCollision(m_ball.PhysicalBall.collider, unitPlayer.gameObject.collider);

                if (bBallInPlay)
                {
                    unitPlayer.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
                }
                else
                {
                    unitPlayer.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                }
                unitPlayer.Position = GetThrowTargetBasePosition((Base)(baseIndex - 1));
            }
            else
            {
                NGUITools.SetActive(unitPlayer.gameObject, false);
            }
        }
        playerToRun.SetPlayerState(PlayerState.Runner);
        playerToRun.AutoMoveToTarget(throwTarget, speed);
    }


    /// <summary>
    /// Stops every runner's automatic movement, returns it to normal scale and hides it, whether or
    /// not it was in use.
    /// </summary>
    private void ResetBaseRunners()
    {
        foreach (UnitPlayer unitPlayer in m_baseRunners) 
        {
            unitPlayer.AutoMove = false;
            unitPlayer.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            NGUITools.SetActive(unitPlayer.gameObject, false);
        }
    }

    /// <summary>
    /// Stops automatic movement on every fielder and detaches the indicator from each. The shared
    /// indicator's renderer is switched off.
    /// </summary>
    private void ResetFielders()
    {
        foreach (KeyValuePair<ObjectPersistence.PlayerRole, UnitPlayer> kvp in m_fielders)
        {
            kvp.Value.PlayerIndicator = null;
            kvp.Value.AutoMove = false;
            PlayerIndicator.renderer.enabled = false;
        }
    }

    /// <summary>
    /// Textures every fielder as the fielding team's player in that role and positions them for the
    /// current view. Only the human player's fielder gets the indicator, and every fielder faces
    /// vLookAt.
    /// </summary>
    private void SetupFielders(Match match, bool bBallInPlay, Vector3 vLookAt)
    {
        SimTeam fieldingTeam = match.FieldingTeam;

        bool hasHumanFielder = false;

        foreach (KeyValuePair<ObjectPersistence.PlayerRole, UnitPlayer> kvp in m_fielders)
        {
            SimPlayer player = fieldingTeam.GetPlayer(kvp.Key);

            Texture uniform = (match.FieldingTeam.ITeam == match.HomeTeam.ITeam ? m_homeUniform : m_awayUniform);
            Texture number = player.NumberDecal;
            SetPlayerTextures(kvp.Value.gameObject, uniform, number, m_skinTones[(int)player.IPlayer.Tone]);

            // While the ball is in play, the first, second and third basemen and the catcher are
            // moved onto their bags. The pitcher, shortstop and outfielders keep whatever
            // positions they already have.
            if (bBallInPlay) 
            {
                kvp.Value.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);

                kvp.Value.SetPlayerState(PlayerState.Fielder);
                if (kvp.Key == ObjectPersistence.PlayerRole.FirstBaseman) 
                {
                    kvp.Value.Position = FirstBasePos;
                }
                else if (kvp.Key == ObjectPersistence.PlayerRole.SecondBaseman) 
                {
                    kvp.Value.Position = SecondBasePos;
                }
                else if (kvp.Key == ObjectPersistence.PlayerRole.ThirdBaseman) 
                {
                    kvp.Value.Position = ThirdBasePos;
                }
                else if (kvp.Key == ObjectPersistence.PlayerRole.Catcher) 
                {
                    kvp.Value.Position = HomePlatePos;
                }
            }
            else 
            {
                // When the ball is not in play, everyone returns to normal scale, stands at their
                // default fielding spot and takes the state for their role.
                kvp.Value.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

                kvp.Value.Position = GetFieldingPosition(kvp.Key);
                if (kvp.Key == ObjectPersistence.PlayerRole.Pitcher) 
                {
                    kvp.Value.SetPlayerState(PlayerState.Pitcher);
                }
                else if (kvp.Key == ObjectPersistence.PlayerRole.Catcher) 
                {
                    kvp.Value.SetPlayerState(PlayerState.Catcher);
                }
                else 
                {
                    kvp.Value.SetPlayerState(PlayerState.Fielder);
                }
            }

            // The indicator follows the human player's fielder only while the ball is in play and
            // only outside the mini-game tutorial.
            if (player.IPlayer == ObjectPersistence.CYVERAGameState.Instance.HumanPlayer && bBallInPlay && !ScreenBlackboard.MicroGameTutorial)
            {
                kvp.Value.PlayerIndicator = PlayerIndicator;
                hasHumanFielder = true;
            }
            else
            {
                kvp.Value.PlayerIndicator = null;
            }

            // Stops collisions between this fielder and each runner that SetupBaseRunners left
            // active.
            foreach (UnitPlayer runner in m_baseRunners)
            {
                if (runner.gameObject.activeInHierarchy)
                    Physics.IgnoreCollision(runner.gameObject.collider, kvp.Value.gameObject.collider);
            }

            // Ignore collisions with the ball
            Physics.IgnoreCollision(m_ball.PhysicalBall.collider, kvp.Value.gameObject.collider);
            
            // All fielders look at the Fielding Target Position
            kvp.Value.FollowTarget = vLookAt;
        }

        // The shared indicator is visible only if some fielder was given it in the loop above.
        if (hasHumanFielder)
        {
            PlayerIndicator.renderer.enabled = true;
        }
        else
        {
            PlayerIndicator.renderer.enabled = false;
        }
    }

    /// <summary>
    /// Attaches the shared indicator to the given player and shows it, without detaching it from
    /// any other player.
    /// </summary>
    public void EnablePlayerIndicator(UnitPlayer player)
    {
        player.PlayerIndicator = PlayerIndicator;
        PlayerIndicator.renderer.enabled = true;
    }

    public Vector3 GetRandomFieldingPosition(ObjectPersistence.BallLocation? location)
    {
        return GetRandomPositionInZone(GetFieldZone(location));
    }

    /// <summary>
    /// Picks a distance r up to the zone radius and an angle t, and applies r·cos t and r·sin t as
    /// x and z offsets from the zone centre. The height stays at the centre's y.
    /// </summary>
    private Vector3 GetRandomPositionInZone(SphereCollider zone)
    {
        Vector3 randomPosition = Vector3.zero;

        float r = UnityEngine.Random.Range(0.0f, zone.radius);
        float t = UnityEngine.Random.Range(0.0f, 360.0f);
        float x = r * Mathf.Cos(t);
        float y = r * Mathf.Sin(t);

        randomPosition.x = zone.transform.position.x + x;
        randomPosition.y = zone.transform.position.y;
        randomPosition.z = zone.transform.position.z + y;

        return randomPosition;
    }

    /// <summary>
    /// Only guards the upper bound. An index at or past the number of bases logs an error and
    /// returns home plate's position.
    /// </summary>
    public Vector3 GetThrowTargetBasePosition(Base targetBase)
    {
        if ((int)targetBase >= m_bases.Count)
        {
            Debug.LogError("Index out of range");
            targetBase = Base.Home;
        }

        return m_bases[(int)targetBase].transform.position;
    }

    /// <summary>
    /// The corner infielders and the second baseman stand at the centres of their infield zones,
    /// and the other roles use dedicated transforms. Any other role returns Vector3.zero.
    /// </summary>
    public Vector3 GetFieldingPosition(ObjectPersistence.PlayerRole role)
    {
        Vector3 position = Vector3.zero;
        if (role == ObjectPersistence.PlayerRole.FirstBaseman)
        {
            position = GetFieldZonePosition(ObjectPersistence.BallLocation.FarRightInfield);
        }
        else if (role == ObjectPersistence.PlayerRole.SecondBaseman)  
        { 
            position = GetFieldZonePosition(ObjectPersistence.BallLocation.RightInfield);
        }
        else if (role == ObjectPersistence.PlayerRole.ThirdBaseman)
        {
            position = GetFieldZonePosition(ObjectPersistence.BallLocation.FarLeftInfield);
        }
        else if (role == ObjectPersistence.PlayerRole.Catcher)
        { 
            position = CatcherPos;
        }
        else if (role == ObjectPersistence.PlayerRole.Pitcher)
        {
            position = MoundPos;
        }
        else if (role == ObjectPersistence.PlayerRole.Shortstop)
        {
            position = ShortStopPos;
        }
        else if (role == ObjectPersistence.PlayerRole.LeftFielder)
        {
            position = LeftFieldPos;
        }
        else if (role == ObjectPersistence.PlayerRole.CenterFielder)
        {
            position = CenterFieldPos;
        }
        else if (role == ObjectPersistence.PlayerRole.RightFielder)
        {
            position = RightFieldPos;
        }

        return position;
    }

    /// <summary>
    /// Forwards the count straight to the HUD scoreboard.
    /// </summary>
    public void UpdateScoreboard(Match match, int strikes, int balls)
    {
        m_hud.UpdateScoreboard(match, strikes, balls);
    }

    /// <summary>
    /// Shows the field, tells the HUD a mini-game is starting and instantiates the prefab at the
    /// given Resources path. It then disables this object's camera and listener until
    /// CleanUpCurrentMicroGame re-enables them.
    /// </summary>
    public void LoadMicroGame(string name)
    {
        ShowGameObjects();
        m_hud.MicroGameStart();

        m_currentMicroGame = Instantiate(Resources.Load(name)) as GameObject;

        m_camera.enabled = false;
        m_audioListener.enabled = false;
    }

    /// <summary>
    /// Does nothing unless a mini-game was loaded. Otherwise it restores the camera and listener,
    /// tells the HUD the game is complete, destroys the instance and hides the field.
    /// </summary>
    public void CleanUpCurrentMicroGame()
    {
        if (m_currentMicroGame != null)
        {
            m_camera.enabled = true;
            m_audioListener.enabled = true;
            m_hud.MicroGameComplete();

            Destroy(m_currentMicroGame);

            HideGameObjects();
        }
    }

    /// <summary>
    /// Destroys both uniform textures and any number decal held by a player in either lineup, then
    /// lets the HUD release its own match assets.
    /// </summary>
    public void UnloadKits(Match match)
    {
        if (m_homeUniform)
        {
            Destroy(m_homeUniform);
        }

        if (m_awayUniform)
        {
            Destroy(m_awayUniform);
        }

        foreach (SimPlayer player in match.HomeTeam.Lineup)
        {
            if (player.NumberDecal)
            {
                Destroy(player.NumberDecal);
            }
        }

        foreach (SimPlayer player in match.AwayTeam.Lineup)
        {
            if (player.NumberDecal)
            {
                Destroy(player.NumberDecal);
            }
        }

        m_hud.UnloadMatchAssets(match);
    }

    /// <summary>
    /// A_Advanced maps to the A speed. An unlisted tier logs an error and falls back to the AAA
    /// speed.
    /// </summary>
    public float GetBaseRunnerSpeed(ObjectPersistence.Tier tier)
    {
        float retVal = m_runnerSpeedAAA;

        switch (tier) 
        {
            case ObjectPersistence.Tier.A_Advanced:
                retVal = m_runnerSpeedA;
                break;
            case ObjectPersistence.Tier.AA:
                retVal = m_runnerSpeedAA;
                break;
            case ObjectPersistence.Tier.AAA:
                retVal = m_runnerSpeedAAA;
                break;
            case ObjectPersistence.Tier.CYVERA:
                retVal = m_runnerSpeedCYVERA;
                break;
            default:
                Debug.LogError("This is not a supported tier!");
                break;
        }

        return retVal;
    }

    /// <summary>
    /// An unlisted tier logs an error and falls back to the A multiplier. For example, tier AA
    /// returns 1.15 with the inspector defaults.
    /// </summary>
    public float GetPitchSpeedMultiplier(ObjectPersistence.Tier tier)
    { 
        float retVal = m_pitchSpdMultiplierA;

        switch (tier) 
        {
            case ObjectPersistence.Tier.A_Advanced:
                retVal = m_pitchSpdMultiplierA;
                break;
            case ObjectPersistence.Tier.AA:
                retVal = m_pitchSpdMultiplierAA;
                break;
            case ObjectPersistence.Tier.AAA:
                retVal = m_pitchSpdMultiplierAAA;
                break;
            case ObjectPersistence.Tier.CYVERA:
                retVal = m_pitchSpdMultiplierCYVERA;
                break;
            default:
                Debug.LogError("This is not a supported tier!");
                break;
        }

        return retVal;
    }

    /// <summary>
    /// Initialises only the scoreboard and creates no textures.
    /// </summary>
    public void LoadPartialKits(Match match)
    {
        m_hud.InitScoreboard(match);
    }

    /// <summary>
    /// A single-frame version of LoadKits. It creates both uniforms, and decals for the human
    /// player, before initialising the scoreboard.
    /// </summary>
    public void LoadFullKits(Match match)
    {
        ObjectPersistence.ITeam homeTeam = match.HomeTeam.ITeam;
        ObjectPersistence.ITeam awayTeam = match.AwayTeam.ITeam;

        // Both teams' uniforms are looked up under the home team's tier folder.
        ObjectPersistence.Tier tier = homeTeam.TeamTier;

        // A_Advanced maps to the folder "A", and every other tier uses its enum name. For example,
        // tier AA and a home short name S load the resource "AA/S-Home".
        string tierName = tier.ToString();
        if (tier == ObjectPersistence.Tier.A_Advanced)
        {
            tierName = "A";
        }

        string sourceName = tierName + @"/" + match.HomeTeam.ITeam.TeamFranchise.MainTeam.ShortName + "-Home";
        UniformTexture source = (UniformTexture)Resources.Load(sourceName, typeof(UniformTexture));
        m_homeUniform = source.CreateTexture();

        foreach (SimPlayer player in match.HomeTeam.Lineup)
        {
            // Only the human player gets a generated number decal.
            if (player.IPlayer == ObjectPersistence.CYVERAGameState.Instance.HumanPlayer)
            {
                player.NumberDecal = GenerateNumberDecal(player.IPlayer, source);
            }
        }

        sourceName = tierName + @"/" + match.AwayTeam.ITeam.TeamFranchise.MainTeam.ShortName + "-Away";
        source = (UniformTexture)Resources.Load(sourceName, typeof(UniformTexture));
        m_awayUniform = source.CreateTexture();

        foreach (SimPlayer player in match.AwayTeam.Lineup)
        {
            if (player.IPlayer == ObjectPersistence.CYVERAGameState.Instance.HumanPlayer)
            {
                player.NumberDecal = GenerateNumberDecal(player.IPlayer, source);
            }
        }

        m_hud.InitScoreboard(match);
    }

    /// <summary>
    /// Does the same work as LoadFullKits but yields a frame after each texture it creates,
    /// spreading the cost across frames. Start runs it for the tutorial match.
    /// </summary>
    public IEnumerator LoadKits(Match match)
    {
        ObjectPersistence.ITeam homeTeam = match.HomeTeam.ITeam;
        ObjectPersistence.ITeam awayTeam = match.AwayTeam.ITeam;

        ObjectPersistence.Tier tier = homeTeam.TeamTier;

        string tierName = tier.ToString();
        if (tier == ObjectPersistence.Tier.A_Advanced)
        {
            tierName = "A";
        }

        string sourceName = tierName + @"/" + match.HomeTeam.ITeam.TeamFranchise.MainTeam.ShortName + "-Home";
        UniformTexture source = (UniformTexture)Resources.Load(sourceName, typeof(UniformTexture));
        m_homeUniform = source.CreateTexture();
        yield return null;

        foreach (SimPlayer player in match.HomeTeam.Lineup)
        {
            if (player.IPlayer == ObjectPersistence.CYVERAGameState.Instance.HumanPlayer)
            {
                player.NumberDecal = GenerateNumberDecal(player.IPlayer, source);
                yield return null;
            }
        }

        sourceName = tierName + @"/" + match.AwayTeam.ITeam.TeamFranchise.MainTeam.ShortName + "-Away";
        source = (UniformTexture)Resources.Load(sourceName, typeof(UniformTexture));
        m_awayUniform = source.CreateTexture();
        yield return null;

        foreach (SimPlayer player in match.AwayTeam.Lineup)
        {
            if (player.IPlayer == ObjectPersistence.CYVERAGameState.Instance.HumanPlayer)
            {
                player.NumberDecal = GenerateNumberDecal(player.IPlayer, source);
                yield return null;
            }
        }

        m_hud.InitScoreboard(match);
    }

    /// <summary>
    /// Of each renderer's materials, only those named "Jersey…" or "Skintone…" are touched. Jersey
    /// materials get the uniform and, when one is given, the number decal in "_DecalTex", and the
    /// rest get the skin tone.
    /// </summary>
    private void SetPlayerTextures(GameObject go, Texture uniform, Texture number, Texture skintone)
    {
        var materials = from r in go.GetComponentsInChildren<Renderer>() from x in getMaterial(r) select x;
        
        foreach (Material material in materials)
        {
            if (material.name.StartsWith("Jersey"))
            {
                material.mainTexture = uniform;
                if (number != null)
                    material.SetTexture("_DecalTex", number);
            }
            else
            {
                material.mainTexture = skintone;
            }
        }
    }

    private Texture2D GenerateNumberDecal(ObjectPersistence.IPlayer player, UniformTexture source)
    {
        string playerNumber = player.Number.ToString();

        // Turns each character of the number into its digit value. For example, number 27 becomes
        // the digits 2 and 7 for the decal.
        return source.CreateDecalTexture((from x in playerNumber select x - '0'));
    }

    /// <summary>
    /// The name filter keeps SetPlayerTextures away from every material except jersey and skin
    /// materials.
    /// </summary>
    private IEnumerable<Material> getMaterial(Renderer renderer)
    {
        return renderer.materials.Where(x => x.name.StartsWith("Jersey") || x.name.StartsWith("Skintone"));
    }
}
