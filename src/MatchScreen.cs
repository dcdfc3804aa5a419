using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MatchScreen : ScreenBase
{
    public MatchSimulation MatchSimulation
    {
        get { return m_matchSimulation; }
    }
    
    public int CurrencyEarned
    {
        get { return m_gameCurrencyEarned; }
        set { m_gameCurrencyEarned = value; }
    }

    public int MLBucksEarned
    {
        get { return m_MLBucksEarned; }
        set { m_MLBucksEarned = value; }
    }

    public PostMatchSummary.PerformanceRating PerformanceRating
    {
        get { return m_performanceRating; }
        set { m_performanceRating = value; }
    }
    
    public Color HomeTeamMainColor
    {
        get { return m_homeTeamColor; }
    }

    public Color AwayTeamMainColor
    {
        get { return m_awayTeamColor; }
    }

    public Texture2D HomeTeamLogo
    {
        get { return m_homeTeamLogo; }
    }

    public Texture2D AwayTeamLogo
    {
        get { return m_awayTeamLogo; }
    }

    public static UIPanel FeedbackAnchorPanel
    {
        // This depends on OnAwake having stored the instance; before that it throws.
        get { return m_instance.m_feedbackAnchorPanel; }
    }

    [SerializeField]
    private GameObject m_bigActionButton;

	[SerializeField]
    private PostMatchResults m_postMatchResults;

	[SerializeField]
    private GameObject m_bigPlayButton;
	
	[SerializeField]
    private GameObject m_bigPlayButtonBacking;
	
	[SerializeField]
    private GameObject m_preGameTip;
	
	[SerializeField]
    private TransitionTranslation m_preGameTipBacking;

	[SerializeField]
    private GameObject m_bigActionButtonBacking;

	[SerializeField]
    private GameObject m_helpButton;

	[SerializeField]
    private PlayByPlay m_playByPlay;

	[SerializeField]
    private PlayerInformation m_playerInformation;

	[SerializeField]
    private DepthChart m_depthChart;

	[SerializeField]
    private MatchButtonBar m_matchButtonBar;

	[SerializeField]
    private GameObject m_buffItemPrefab;
	
	[SerializeField]
    private GameObject m_buffList;
	
	[SerializeField]
    private BuffItem[] m_buffItems;

    [SerializeField]
    private UIPanel m_feedbackAnchorPanel;

    private UseItemPanel useItemPanel;
    public UISprite m_useItemSprite;
    public UILabel m_useItemLabel;
    public float m_useItemFlashRate;

    private MatchSimulation m_matchSimulation;
    private Scoreboard m_scoreboard;
    private bool m_bMatchComplete;
    private MatchSimulation[] m_sims;
    private SimTeam[] m_teams = new SimTeam[2];
    private static readonly float BuffSpacing = 40f;
    private int m_gameCurrencyEarned;
    private int m_MLBucksEarned;
    private PostMatchSummary.PerformanceRating m_performanceRating = PostMatchSummary.PerformanceRating.Abysmal;
    private float m_elapsedFlashTime = 0f;
    private Color m_useItemflashColor;
    private Color m_homeTeamColor;
    private Color m_awayTeamColor;
    private float m_colorTolerance = 0.2f;
    private Texture2D m_homeTeamLogo;
    private Texture2D m_awayTeamLogo;
    private static MatchScreen m_instance = null;

    [SerializeField]
    private OnRampTutorial tutorial;

    // Use this for initialization
    public override void OnStart()
    {
        m_depthChart.MatchScreen = this;
        m_playByPlay.MatchScreen = this;
    }

    public override void OnAwake()
    {
        m_instance = this;

        useItemPanel = GetComponentInChildren<UseItemPanel>();
        useItemPanel.IsMidGame = true;

        m_scoreboard = gameObject.GetComponentInChildren<Scoreboard>();
    }

    protected override void OnShow()
    {
        m_depthChart.RunTextTweenComplete();
    }

    /// <summary>
    /// save off all of the human player data so we can easily display it on various screens
    /// </summary>
    public void CacheHumanPlayerInfo()
    {
        // Get skills
        // due to lack of enum reflection and the ikvm usage, we have to build our own array here to properly use enum values
        ObjectPersistence.Skill[] skills = new ObjectPersistence.Skill[Enum.GetValues(typeof(ObjectPersistence.SkillType)).Length];
        // The array is indexed by the enum value, so SkillType values must run from 0 to count
        // minus 1. Skills the player lacks stay null in their slot.
        foreach (ObjectPersistence.SkillType type in Enum.GetValues(typeof(ObjectPersistence.SkillType)))
        {
            ObjectPersistence.Skill skill = ObjectPersistence.CYVERAGameState.Instance.HumanPlayer.GetSkill(type);
            if (skill == null)
            {
                // No skillDef instance means we don't want to use this skill
                continue;
            }

            // put it in our array
            skills[(int)type] = new ObjectPersistence.Skill(skill);
        }

        PostMatchSummary.CacheSkills(skills);
        PMSCareerProgression.CacheCareerProgression();

        EnergyFormPanel.CacheValues(ObjectPersistence.CYVERAGameState.Instance.HumanPlayer.EnergyUncapped,
                                    ObjectPersistence.CYVERAGameState.Instance.HumanPlayer.Form);
    }

    // Update is called once per frame
    public override void OnUpdate()
    {
        if (m_matchSimulation && !m_bMatchComplete)
        {
            UpdateItemBuffs();
            
            // This is checked once per frame, so while simulating the ambient sound starts on
            // roughly one frame in a hundred.
            if (m_matchSimulation.Simulating && UnityEngine.Random.value < 0.01f)
                AudioController.Play("SFX_Sim_Amb", 0.6f);

            if (IsSimComplete())
            {
                // Setting the flag first means the results are shown only once, since every later
                // update skips this whole block.
                m_bMatchComplete = true;
                // Index 0 is home and 1 is away, so the away team and its score are passed first
                // here.
                m_postMatchResults.ShowInfo(m_teams[1].ITeam, m_matchSimulation.Match.AwayScore,
                                            m_teams[0].ITeam, m_matchSimulation.Match.HomeScore);
                NGUITools.SetActive(m_postMatchResults.gameObject, true);
                // Starts almost invisible so the TransitionScale on the results panel can grow it
                // in from a point.
                m_postMatchResults.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
                m_postMatchResults.GetComponent<TransitionScale>().TransitionIn();
                NGUITools.SetActive(m_helpButton, false);
                NGUITools.SetActive(m_bigActionButton, true);
                NGUITools.SetActive(m_bigActionButtonBacking, true);
                NGUITools.SetActive(m_matchButtonBar.gameObject, false);
                m_playByPlay.EnableScrollOnDrag(true);
                m_scoreboard.MatchComplete();
                m_playerInformation.MatchComplete();
                m_matchButtonBar.MatchComplete();
                m_depthChart.Reset();
                AudioController.PlayMusic("PostGame_Loop");
                m_useItemSprite.color = new Color(1f, 1f, 1f);
                m_useItemLabel.color = new Color(1f, 1f, 1f);
            }
        }
    }

    /// <summary>
    /// The time for buffs comes from the UI factors, which can change during a match, so we need to update the
    /// items and remove them when they timeout
    /// </summary>
    private void UpdateItemBuffs()
    {
        // Single loop from the back, hide items whose time has run out
        for (int i = m_buffItems.Length - 1; i >= 0; --i)
        {
            // An item is hidden only once it is in use and its remaining share has reached zero.
            if (m_buffItems[i].IsUsed && m_buffItems[i].PercentLeft <= 0f)
            {
                // Update into a reset item, which will hide and make it available for next use
                m_buffItems[i].Hide();
            }
        }
    }

    // Detect when the simultion has completed.
    private bool IsSimComplete()
    {
        return m_matchSimulation.IsComplete();
    }

    private void SetUpMatchScreenColors(SimTeam home, SimTeam away)
    {
        m_useItemflashColor = TeamUI.GetColor(TeamUI.ColorLookup.TeamPrimary);

        // reset the colors
        m_homeTeamColor = TeamUI.GetColorForTeam(TeamUI.ColorLookup.TeamPrimary, home.ITeam);
        m_awayTeamColor = TeamUI.GetColorForTeam(TeamUI.ColorLookup.TeamPrimary, away.ITeam);

        // When the two primary colours are too close, the side that is not the human player's team
        // switches to its secondary colour. If neither team is the player's, home changes.
        if(Utilities.GetColorDistance(m_homeTeamColor, m_awayTeamColor) < m_colorTolerance)
        {
            if(home.ITeam == ObjectPersistence.CYVERAGameState.Instance.HumanPlayer.Team)
            {
                m_awayTeamColor = TeamUI.GetColorForTeam(TeamUI.ColorLookup.TeamSecondary, away.ITeam);
            }
            else
            {
                m_homeTeamColor = TeamUI.GetColorForTeam(TeamUI.ColorLookup.TeamSecondary, home.ITeam);
            }
        }

        // set the scoreboard colors
        m_scoreboard.m_homeTeamNameBacking.color = m_homeTeamColor;
        m_scoreboard.m_awayTeamNameBacking.color = m_awayTeamColor;
    }

    private void SetUpMatchScreenLogos(SimTeam home, SimTeam away)
    {
        // create the file path of hat logo for each team
        string homeBundleName = string.Format("HatLogos/tl_{0}", home.ITeam.Id.ToString("D4"));
        string awayBundleName = string.Format("HatLogos/tl_{0}", away.ITeam.Id.ToString("D4"));

        // load them from the resources
        m_homeTeamLogo = (Texture2D)Resources.Load(homeBundleName, typeof(Texture2D));
        m_awayTeamLogo = (Texture2D)Resources.Load(awayBundleName, typeof(Texture2D));
    }

    public override void TransitionIn()
    {
        base.TransitionIn();
    
        // A null simulation means a new match; it is only assigned in TransitionInComplete.
        // Returning from micro games or other screens mid-match skips all pre-game setup and only
        // the audio below runs.
        if (!m_matchSimulation)
        {
            NGUITools.SetActive(m_postMatchResults.gameObject, false);
            NGUITools.SetActive(m_bigActionButton, false);
            NGUITools.SetActive(m_bigActionButtonBacking, false);
            NGUITools.SetActive(m_helpButton, false);
            NGUITools.SetActive(m_bigPlayButton, true);
            NGUITools.SetActive(m_bigPlayButtonBacking, true);
            NGUITools.SetActive(m_matchButtonBar.gameObject, true);
            m_playByPlay.EnableScrollOnDrag(false);
            SetPreGameTip();
            NGUITools.SetActive(m_preGameTip, true);
            m_preGameTipBacking.TransitionIn();
            
            // grab the user game
            m_sims = FindObjectsOfType(typeof (MatchSimulation)) as MatchSimulation[];

            bool playerIsBenched = false;
            foreach (MatchSimulation sim in m_sims)
            {
                if (sim.UseMatchScreenSim)
                {
                    m_teams[0] = sim.Match.HomeTeam;
                    m_teams[1] = sim.Match.AwayTeam;

                    // When both teams are user games, the away team's benched state is the one
                    // kept, since it is checked last.
                    if (m_teams[0].IsUserGame)
                    {
                        m_teams[0].SetupUserTeam();
                        playerIsBenched = m_teams[0].IsUserBenched;
                    }

                    if (m_teams[1].IsUserGame)
                    {
                        m_teams[1].SetupUserTeam();
                        playerIsBenched = m_teams[1].IsUserBenched;
                    }
                    ObjectPersistence.CYVERAGameState.Instance.WasPlayerBenched = playerIsBenched;

                    SetUpMatchScreenColors(sim.Match.HomeTeam, sim.Match.AwayTeam);
                    SetUpMatchScreenLogos(sim.Match.HomeTeam, sim.Match.AwayTeam);

                    // if we have a user sim, link it up to the microgames
                    MicroGamesManager mgm = GameObject.Find("MicroGamesManager").GetComponent<MicroGamesManager>();
                    // An existing link is kept, so a simulation already attached to the micro
                    // games manager is never replaced here.
                    if (mgm.MatchSimulation == null)
                    {
                        mgm.MatchSimulation = sim;
                    }
                    break;
                }
            }

            m_depthChart.MatchStart(this);
            m_playerInformation.MatchStart(playerIsBenched);
            m_matchButtonBar.Reset(playerIsBenched);
            m_playByPlay.Reset(this);
            // GetTeam casts TeamSide to an index into m_teams, so it relies on the slots filled
            // above: 0 for home and 1 for away.
            m_scoreboard.MatchStart(GetTeam(TeamSide.Home).ITeam, GetTeam(TeamSide.Away).ITeam);
            useItemPanel.MatchStart();
            SetupBuffItems();

            AudioController.PlayMusic("GamePlay_Loop");
            AudioController.Play("Crowd_Bed_Low");
            AudioController.Play("Crowd_Applause");
            // The volume is captured once at match start. Every later TransitionIn restores it,
            // which undoes the halving that TransitionOut applies mid-match.
            musicVolume = AudioController.GetCategoryVolume("Music");
        }

        AudioController.Play("UI_Transition");
        AudioController.SetCategoryVolume("Music", musicVolume);

        // Every environment sound except the low crowd bed fades out over three seconds on each
        // entry.
        audioObjs = AudioController.GetPlayingAudioObjectsInCategory("Env", false);
        foreach (AudioObject a in audioObjs)
        {
            if (a.audioID != "Crowd_Bed_Low")
                a.Stop(3.0f);
        }
    }

    public override void TransitionOut()
    {
        base.TransitionOut();
        m_playByPlay.EnableScrollOnDrag(false);
        m_postMatchResults.GetComponent<TransitionScale>().TransitionOut();
        // Mid-match, leaving this screen pauses the simulation. Once the match is complete, the
        // final scores are handed on through the blackboard instead.
        if (!m_bMatchComplete)
        {
            m_matchSimulation.PauseSimulation();
            AudioController.Play("UI_Transition");
            AudioController.SetCategoryVolume("Music", musicVolume * .5f);
        }
        else
        {
            ScreenBlackboard.HomeScore = m_matchSimulation.Match.HomeScore;
            ScreenBlackboard.AwayScore = m_matchSimulation.Match.AwayScore;
        }
        
    }

    private AudioObject[] audioObjs;
    private float musicVolume;
    
    public override void TransitionInComplete()
    {
        base.TransitionInComplete();

        if (!m_matchSimulation)
        {
            // Register the sim
            m_matchSimulation = SimManager.Instance.UserSim;

            // subscribe to the match 
            ObjectPersistence.CYVERAGameState.Instance.OnOutEvent += m_matchButtonBar.OutRecorded;

            // Let the matchbuttons access the match info in CYVERAGameState
            m_matchButtonBar.MatchSimulation = m_matchSimulation;
        }
        else
        {
            // The micro game flag is set when leaving mid-match and cleared on return. The
            // simulation stays paused while the use item panel is open, because that panel resumes
            // it itself when it closes.
            m_matchSimulation.MicroGamesManager.BeginMicroGame = false;
            if (!useItemPanel.IsShowing())
            {
                m_matchSimulation.ResumeSimulation();
            }
        }
    }

    public override void TransitionOutComplete()
    {
        base.TransitionOutComplete();
        // Only a completed match is torn down. Clearing the simulation makes the next TransitionIn
        // set up a fresh match.
        if (m_bMatchComplete)
        {            
            //background logos in-game
            Resources.UnloadAsset(m_awayTeamLogo);
            Resources.UnloadAsset(m_homeTeamLogo);

            // remove the event 
            ObjectPersistence.CYVERAGameState.Instance.OnOutEvent -= m_matchButtonBar.OutRecorded;
            m_bMatchComplete = false;
            m_scoreboard.Reset();
            m_playByPlay.Reset(this);
            m_matchSimulation = null;
            m_gameCurrencyEarned = 0;
            m_MLBucksEarned = 0;
        }
        else
        {
            // Mid-match exits set this flag, and TransitionInComplete clears it again on return.
            m_matchSimulation.MicroGamesManager.BeginMicroGame = true;
        }
    }

    #region BuffList Functions
    private void SetupBuffItems()
    {
        // Make sure all items are off to start
        foreach (BuffItem item in m_buffItems)
        {
            item.gameObject.SetActive(false);
        }

        // Now we only check match items that were used this match (in use or recharged)
        var slots = useItemPanel.GetItemSlots();
        foreach (var slot in slots)
        {
            if (slot.Item != null && slot.Item.Used)
            {
                // slot.Index must be a valid index into m_buffItems. Only items already used this
                // match reappear, which rebuilds the list after a return mid-match.
                m_buffItems[slot.Index].Setup(slot.Item);
            }
        }
    }

    #endregion // BuffList Functions

    #region OnClick Events
    private void OnSimSpeedClicked()
    {
        ObjectPersistence.CYVERAGameState.Instance.MatchSpeedIndex = m_matchButtonBar.SimSpeedIndex;

        // The speed index is stored first so that UserSimDelay can be read from it.
        if (m_matchSimulation != null)
            m_matchSimulation.SimDelay = SimManager.Instance.UserSimDelay;
    }

    private void OnEffortClicked()
    {
        ObjectPersistence.CYVERAGameState.Instance.MatchEffortIndex = m_matchButtonBar.EffortIndex;
    }

    /// <summary>
    /// this function starts the match
    /// </summary>
    private void OnPlayBtnClicked()
    {
        // hide the popup
        m_bigActionButton.SetActive(false);
        m_preGameTip.SetActive(false);
        m_bigActionButtonBacking.SetActive(false);
        m_bigPlayButtonBacking.SetActive(false);
        m_bigPlayButton.SetActive(false);
        
        // reset the main color buttons
        ResetPlayButton();

        // cache off the needed human player data now
        CacheHumanPlayerInfo();

        // start the match!
        Dictionary<string, string> flurryEvent;
        
        flurryEvent = new Dictionary<string, string>()
                      {{FlurryEvents.Player_Sim_Speed_Value, ObjectPersistence.CYVERAGameState.Instance.MatchSpeedIndex.ToString()}};
        FlurryEvents.LogEvent(FlurryEvents.Player_Sim_Speed, flurryEvent, false);

        flurryEvent = new Dictionary<string, string>()
                      {{FlurryEvents.Player_Effort_Value, ObjectPersistence.CYVERAGameState.Instance.MatchEffortIndex.ToString()}};
        FlurryEvents.LogEvent(FlurryEvents.Player_Effort, flurryEvent, false);

        m_matchSimulation.StartSimulation();
    }

    /// <summary>
    /// place the main play button back to its default state
    /// </summary>
    private void ResetPlayButton()
    {
        // active the base tween group to bring the objects back to their normal state
        TweenAlpha[] btnTweenAlpha = m_bigPlayButton.GetComponents<TweenAlpha>();
        foreach (TweenAlpha t in btnTweenAlpha)
        {
            // Only tweens in group 0 stay enabled, which returns the button to its resting
            // animation.
            t.enabled = (t.tweenGroup == 0);
        }
        TweenAlpha[] backingTweenAlpha = m_bigPlayButtonBacking.GetComponents<TweenAlpha>();
        foreach (TweenAlpha t in backingTweenAlpha)
        {
            t.enabled = (t.tweenGroup == 0);
        }

        TweenScale[] btnTweenScale = m_bigPlayButton.GetComponents<TweenScale>();
        foreach (TweenScale t in btnTweenScale)
        {
            t.enabled = (t.tweenGroup == 0);
        }
        TweenScale[] backingTweenScale = m_bigPlayButtonBacking.GetComponents<TweenScale>();
        foreach (TweenScale t in backingTweenScale)
        {
            t.enabled = (t.tweenGroup == 0);
        }

        // set up the alpha

        m_bigPlayButton.GetComponent<UISprite>().alpha = 1.0f;
        // The backing rests slightly transparent, while the button itself is fully opaque.
        m_bigPlayButtonBacking.GetComponent<UISprite>().alpha = 0.88f;
    }

    /// <summary>
    /// send the tip out
    /// </summary>
    private void SetPreGameTip()
    {
        int messageToSend = 0;
        string tip = string.Empty;
        
        //Figure out who is the player, if benched, use the benched message.
        if (ObjectPersistence.CYVERAGameState.Instance.WillPlayerBeBenched())
        {
            messageToSend = 0;
        }
        //Pitchers get different messages because they don't bat.
        else if (ObjectPersistence.CYVERAGameState.Instance.HumanPlayer.Role == ObjectPersistence.PlayerRole.Pitcher)
        {
            //If in the NL, there are no good messages to send, I've decided they will have the same messages as the CYVERA...
            if (ObjectPersistence.CYVERAGameState.Instance.HumanPlayer.Team.TeamFranchise.MainTeam.LeagueEnum == ObjectPersistence.eLeague.National)
            {
                //Class A and below are set aside for NL Affiliates.
                if (ObjectPersistence.CYVERAGameState.Instance.HumanPlayer.Team.TeamTier == ObjectPersistence.Tier.A_Advanced)
                {
                    // Range with ints excludes the maximum, so this picks 12 to 25.
                    messageToSend = UnityEngine.Random.Range(12, 26);
                }
                //Double A and Triple A teams usually bat the pitcher unless there is an AL team involved.
                else if (ObjectPersistence.CYVERAGameState.Instance.HumanPlayer.Team.TeamTier != ObjectPersistence.Tier.CYVERA)
                {
                    // This picks 1 to 25, which covers every tip except the two specials.
                    messageToSend = UnityEngine.Random.Range(1, 26);
                }
                //CYVERA teams obviously exclude NL pitchers!
                else
                {
                    // This picks 1 to 23, which leaves out the Class A batting tips 24 and 25.
                    messageToSend = UnityEngine.Random.Range(1, 24);
                }
            }
            else
            {
                // This picks 12 to 23.
                messageToSend = UnityEngine.Random.Range(12, 24);
            }
        }
        else if (ObjectPersistence.CYVERAGameState.Instance.HumanPlayer.Team.TeamTier == ObjectPersistence.Tier.A_Advanced)
        {
            // This picks 1 to 20.
            messageToSend = UnityEngine.Random.Range(1, 21);
        }
        else
        {
            // Picks 0, 1 or 2, so a low-average player gets the swing tip one time in three.
            int num = UnityEngine.Random.Range(0, 3);
            //0 will send the swing message IF the player has a batting average below .23f.
            if (ObjectPersistence.CYVERAGameState.Instance.HumanPlayer.GetSeasonStat(ObjectPersistence.PlayerStatType.Average).Value < .23f)
            {
                if(num == 0)
                {
                    messageToSend = -1;
                }
                else
                {
                    messageToSend = UnityEngine.Random.Range(11, 21);
                }
            }
            else
            {
                // This picks 11 to 20.
                messageToSend = UnityEngine.Random.Range(11, 21);
            }
        }
        // A value with no case leaves the tip empty; the ranges above only produce values from -1
        // to 25.
        switch (messageToSend)
        {
            //Swing Tip
            case -1:
                tip = "Poor results after being Promoted? Increase your Ratings to match the competition.";
                break;
            //Benched Tip
            case 0:
                tip = "Need ENERGY? Upgrade the Homestead Facility to regain more each day! There's nothing more relaxing than your own Private Island...";
                break;
            //5 for taking advantage of range between bad batting results.
            case 1:
            case 2:
            case 3:
            case 4:
            case 5:
                tip = "Can't make good contact? Adjust your swing type by varying your swipe speed, length, angle, and timing.";
                break;
            //5 for 50% chance to knock some wisdom into player.
            case 6:
            case 7:
            case 8:
            case 9:
            case 10:
                tip = "Swipe downward for a Groundball swing. Start your swipe halfway up the screen for a Line Drive swing.";
                break;

            case 11:
                tip = "Scoring Runs and RBI greatly improves your chances of being Player of the Game!";
                break;

            case 12:
                tip = "Struggling to make ends meet? Purchase the MLBuck Doubler or Coin Doubler to permanently boost your finances!";
                break;

            case 13:
                tip = "Greater EFFORT will allow you to play more events! But it will also drain your energy faster, so use your effort wisely.";
                break;

            case 14:
                tip = "Training will permanently increase your skill ratings. Upgrade your Facilities to Train faster!";
                break;

            case 15:
                tip = "In CYVERA, you will earn 2 MLBucks each time you are Player of the Game!";
                break;

            case 16:
                tip = "Check your Milestones to see how close you are to earning more Coins and MLBucks.";
                break;

            case 17:
                tip = "Want a shot at the next level? Get an Agent in Boosts!";
                break;

            case 18:
                tip = "There is a 20% discount when you repair your equipment. If you let an item break completely, you'll lose it!";
                break;

            case 19:
                tip = "For perfect throws, turn the arrow GREEN as quickly as possible and release. A yellow arrow will often be on target too.";
                break;

            case 20:
                tip = "Some equipment is more durable than others. Be sure to check the TOUGHNESS rating!";
                break;

            case 21:
            case 22:
            case 23:
                tip = "For the best pitch result, trace the entire line as quickly as possible.";
                break;

            case 24:
            case 25:
                tip = "Pitchers do not bat in Class A. In Double-A and Triple-A, they will only bat when both teams are NL affiliates.";
                break;
        }

        m_preGameTip.GetComponent<UILabel>().text = tip;
    }

    private void OnContinueBtnClicked()
    {
        ScreenManager.ShowScreen("PostMatchSummary", m_matchSimulation.BallGame);
    }

    private void OnUseItemClicked(MatchButtonBar matchButtonBar)
    {
        useItemPanel.Show();
        StartCoroutine(useItemPanel.WaitForCompletion((args) =>
        {
            // The completion args hold the chosen item, or null, and the slot index into
            // m_buffItems.
            ObjectPersistence.Item item = (ObjectPersistence.Item)args[0];
            int idx = (int)args[1];

            if (item != null)
            {
                // The buff display is set up before Use, so Setup sees the item as it was before
                // it was consumed.
                m_buffItems[idx].Setup(item);
                matchButtonBar.ItemActivated();
                item.Use();
            }

            // The simulation is resumed only if the match had started; before the play button is
            // pressed nothing runs.
            if (m_matchSimulation != null && m_matchSimulation.Simulating)
            {
                m_matchSimulation.ResumeSimulation();
            }
        }));
    }

    public void TriggerMicroGame(MicroGameType type)
    {
        ScreenBlackboard.CurrentMicroGame = type;
        m_depthChart.FinishAllTweens();
        // The colours are passed away first, then home.
        ScreenManager.ShowScreen("MicroGames", AwayTeamMainColor, HomeTeamMainColor);
    }

    #endregion
    
    /// <summary>
    /// called when the UI is resized 
    /// </summary>
    public override void OnUIResized()
    {
        m_playByPlay.OnUIResized();
        m_matchButtonBar.OnUIResized();
    }


    // SimEngine will call this function with every ball event.  It will then have to parse the results for something, if necessary
    // to determine what to do in the UI
    public void ProcessPlayData<T>(BasePlayByPlayData<T> playByPlayData)
    {
        this.ProcessPlayData(playByPlayData, 0);
    }

    public void ProcessPlayData<T>(BasePlayByPlayData<T> playByPlayData, int runsScored)
    {
        m_playByPlay.ProcessPlayData(playByPlayData);
        m_depthChart.ProcessPlayData(playByPlayData, runsScored);
        m_scoreboard.ProcessPlayData(playByPlayData);
        // The simulation is told last, after the play-by-play, depth chart and scoreboard have
        // handled the same event.
        if (m_matchSimulation != null)
            m_matchSimulation.ProcessPlayData(playByPlayData);
    }

    public SimTeam GetTeam(TeamSide side)
    {
        return m_teams[(int)side];
    }

    /// <summary>
    /// Try to pause the sim if it's running.  This returns true if queuing the pause succeeded.  However, if the sim is in between games
    /// the pause will be queued in CYVERAGame and actually paused later, so even if this returns true, the sim might not be paused yet, and
    /// when transitioning, you should always consider that it may take another frame or two to finish.
    /// </summary>
    private bool PauseSimulation()
    {
        bool canPause = false;
        
        if (m_matchSimulation == null)
            return true;

        if (m_matchSimulation.Simulating)
        {
            canPause = !m_matchSimulation.IsSimRunning;

            if (!canPause)
            {
                m_matchSimulation.PauseSimulation();
            }
        }

        if (!canPause)
            return true;

        return false;
    }

    /// <summary>
    /// click the help button
    /// </summary>
    private IEnumerator OnHelpClicked()
    {
        // The play button is hidden during help so the match cannot be started from under the
        // tutorial.
        bool matchNotStarted = m_bigPlayButton.activeInHierarchy;
        if (matchNotStarted)
        {
            m_bigPlayButton.SetActive(false);
            m_bigPlayButtonBacking.SetActive(false);
        }
        // When this returns false the tutorial is not shown, and the play button is simply
        // restored.
        if (PauseSimulation())
        {
            tutorial.TutorialIsActive = true;
            StartCoroutine(tutorial.ShowTutorial());
            // Waits a frame at a time until the tutorial clears its own flag.
            while (tutorial.TutorialIsActive)
            { yield return null; }
            if (m_matchSimulation != null)
                m_matchSimulation.ResumeSimulation();
        }
        if (matchNotStarted)
        {
            m_bigPlayButton.SetActive(true);
            m_bigPlayButtonBacking.SetActive(true);
        }
    }
}
