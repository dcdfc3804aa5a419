/*
 * Shows the result screen after a training session, day off, match, end of season or end of
 * playoffs, and runs the day's AI game simulation before the player may continue. Callers first
 * set the event kind and its data through a static Prepare method, which writes into the single
 * instance recorded in OnAwake. OnShow then branches on eventType to fill the panels and starts a
 * coroutine that advances the season, sims games and finally sets canContinue. OnUpdate animates
 * the continue label while the SimManager reports AI sims incomplete. OnContinueClicked routes to
 * Promotion or MainMenu, or starts a new season after the playoffs.
 */
using System.Collections;
using UnityEngine;

public class PostEvent : ScreenBase
{
    /// <summary>
    /// Ordered best to worst, and index i pairs with PerformanceRatingMap[i], so the two must keep
    /// the same length and order.
    /// </summary>
    public enum PerformanceRating
    {
        Masterful,
        Proficient,
        Decent,
        Acceptable,
        Disappointing,
        Awful,
        Abysmal
    }

    public enum Type
    {
        Training,
        DayOff,
        Match,
        EndOfSeason,
        EndOfPlayoffs,
    }

    /// <summary>
    /// Lower bounds for each rating in descending order. GetRatingIndexFromMap picks the first
    /// entry that the score is strictly above.
    /// </summary>
    public static readonly float[] PerformanceRatingMap = new float[]
    {
        0.90f, 0.75f, 0.60f, 0.40f, 0.25f, 0.05f, 0.0f
    };

    /// <summary>
    /// Number of days at the start of a period covered by the day 2 to 6 branch in
    /// OnContinueClicked, and the divisor base for its t value.
    /// </summary>
    private static readonly int StatSmoothingDays = 6;

    public UILabel continueButtonLabel;
    [SerializeField] private GameObject continueButton;

    [SerializeField] private UILabel headerLabel;
    [SerializeField] private PostEventPlayerInfo playerInfo;
    [SerializeField] private PostEventSkillPanel skillPanel;
    [SerializeField] private PostEventStatsPanel statPanel;
    [SerializeField] private GameObject console;
    [SerializeField] private UILabel consoleLabel;

    private bool canContinue;
    private PostEvent.Type eventType;

    /// <summary>
    /// Set in OnAwake. The static Prepare methods write through it, so they need OnAwake to have
    /// run first.
    /// </summary>
    private static PostEvent instance;
    /// <summary>
    /// These flags are static, so they outlive any one screen instance. OnShow sets them when the
    /// matching event is shown, and a new season clears both. Other code reads them through the
    /// public properties below.
    /// </summary>
    private static bool m_bEndOfSeasonScreenShown = false;
    private static bool m_bEndOfPlayoffsScreenShown = false;

    private ObjectPersistence.Skill[] oldSkills;

    [SerializeField]
    private UITexture homeTeamLogo;
    [SerializeField]
    private UITexture awayTeamLogo;

    private SimManager simManager;
    private DataManager dataManager;
    private ObjectPersistence.IBallGame ballGame;
    private int currencyEarned;
    private int mlbucksEarned;
    /// <summary>
    /// Counts down from one second in OnUpdate to blink the trailing dots of the simming label.
    /// </summary>
    private float simmingAnimTimer = 1.0f;

    /// <summary>
    /// Walks the map from best to worst and returns the first index whose threshold the score
    /// exceeds. For 0.80, 0.90 fails and 0.75 passes, so the result is 1 (Proficient). Exactly 0.90
    /// also gives 1, because the test is strict. A score at or below 0.0 never passes and keeps the
    /// default of 6, Abysmal.
    /// </summary>
    public static int GetRatingIndexFromMap(float performance)
    {
        int performanceIndex = 6; //Abysmal

        for (int i = 0; i < Enums.Length<PerformanceRating>(); i++)
        {
            if (performance > PerformanceRatingMap[i])
            {
                performanceIndex = i;
                break;
            }
        }

        return performanceIndex;
    }

    public static bool EndOfSeasonScreenShown 
    { 
        get
        {
            return m_bEndOfSeasonScreenShown;
        }
        set
        {
            m_bEndOfSeasonScreenShown = value;
        }
    }
    public static bool EndOfPlayoffScreenShown
    {
        get
        {
            return m_bEndOfPlayoffsScreenShown;
        }
        set
        {
            m_bEndOfPlayoffsScreenShown = value;
        }
    }

    /// <summary>
    /// Records this component as the static instance and picks a SimManager, skipping any tagged
    /// DeleteAfterLoad. If several remain, the last one found is kept.
    /// </summary>
    public override void OnAwake()
    {
        instance = this;
        foreach (SimManager temp in FindObjectsOfType(typeof(SimManager)) as SimManager[])
        {
            if (temp.tag == "DeleteAfterLoad")
                continue;
            simManager = temp;
        }

        dataManager = FindObjectOfType(typeof(DataManager)) as DataManager;
    }

    void OnContinueClicked() 
    {
        // Ignored until a coroutine sets canContinue. The next check also makes the click do
        // nothing while AI sims are still running.
        if(!canContinue) return;

        if(simManager.IsAiSimComplete) 
        {
            oldSkills = null;

            // After the playoffs, both screen flags are cleared so next season's end screens can
            // show again. Then a new season is built and the human player's season stats are
            // reset.
            if(eventType == Type.EndOfPlayoffs)
            {
                m_bEndOfSeasonScreenShown = false;
                m_bEndOfPlayoffsScreenShown = false;

                simManager.CreateNewSeason();

                ObjectPersistence.CYVERAGameState.Instance.HumanPlayer.ResetSeasonStats();
            }
            else if(eventType != Type.Training)
            {
                // promote is computed before ResetLatestRecord, so the tier choice sees the record
                // that is then cleared. A changed tier sends the player to Promotion instead of
                // MainMenu.
                if(ObjectPersistence.CYVERAGameState.Instance.CurrentDate.Day == 1)
                {
                    ObjectPersistence.IPlayer player = ObjectPersistence.CYVERAGameState.Instance.HumanPlayer;
                    bool promote = dataManager.Promoter.SelectTier(player) != player.Team.TeamTier;

                    player.ResetLatestRecord();

                    if(promote)
                    {
                        ScreenManager.ShowScreen("Promotion");
                        return;
                    }
                }
                else if (ObjectPersistence.CYVERAGameState.Instance.CurrentDate.Day > 1 && ObjectPersistence.CYVERAGameState.Instance.CurrentDate.Day <= StatSmoothingDays)
                {
                    int currentDay = ObjectPersistence.CYVERAGameState.Instance.CurrentDate.Day;
                    // t falls linearly across days 2 to 6. Day 2 gives 1 - 1/5 = 0.8, and each
                    // later day drops it by 0.2, down to 0.0 on day 6.
                    float t = 1.0f - (float)(currentDay - 1) / (StatSmoothingDays - 1);

                    ObjectPersistence.IPlayer player = ObjectPersistence.CYVERAGameState.Instance.HumanPlayer;
                }
                else
                {
                    ObjectPersistence.IPlayer player = ObjectPersistence.CYVERAGameState.Instance.HumanPlayer;
                }
            }

            ScreenManager.ShowScreen("MainMenu");
        }
    }

    /// <summary>
    /// Each Prepare method must be called before the screen is shown, since OnShow branches on
    /// eventType. This one also stores the skills the skill panel animates from.
    /// </summary>
    public static void PrepareForTraining(ObjectPersistence.Skill[] oldSkills)
    {
        instance.eventType = Type.Training; 
        instance.oldSkills = oldSkills;
    }

    public static void PrepareForDayOff()
    {
        instance.eventType = Type.DayOff;
    }

    /// <summary>
    /// Stores the game and the earnings that PopulateForMatch uses for the logos and the stats
    /// panel.
    /// </summary>
    public static void PrepareForMatchResults(ObjectPersistence.IBallGame ballGame, int currencyEarned, int MLBucksEarned)
    {
        instance.ballGame = ballGame;
        instance.eventType = Type.Match;
        instance.currencyEarned = currencyEarned;
        instance.mlbucksEarned = MLBucksEarned;
    }

    public static void PrepareForEndOfSeason()
    {
        instance.eventType = Type.EndOfSeason;
    }

    public static void PrepareForEndOfPlayoffs()
    {
        instance.eventType = Type.EndOfPlayoffs;
    }

    /// <summary>
    /// After the playoffs, the label always reads New Season. Otherwise it blinks while sims run,
    /// and reads Continue once they finish and canContinue is set.
    /// </summary>
    public override void OnUpdate() 
    {
        if(instance.eventType == Type.EndOfPlayoffs)
        {
            continueButtonLabel.text = "New Season";
        }
        else if (!simManager.IsAiSimComplete)
        {
            // The timer wraps from below zero back to 1. The full dots show in the first half of
            // each one-second cycle and the shortened text in the second half.
            simmingAnimTimer -= Time.deltaTime;
            if (simmingAnimTimer < 0)
            {
                simmingAnimTimer = 1.0f;
            }
            if (simmingAnimTimer > 0.50f)
            {
                continueButtonLabel.text = "Simming Games...";
            }
            else
            {
                continueButtonLabel.text = "Simming Games.  ";
            }
        }
        else if(canContinue)
        {
            // While m_quickSimComputerGames is true, QuickSimComputerGames is called on every
            // frame that reaches this branch.
            if (simManager.m_quickSimComputerGames)
            {
                simManager.QuickSimComputerGames();
            }
            continueButtonLabel.text = "Continue";
        }
    }

    protected override void OnShow()
    {
        // Reset so clicks are ignored until the coroutine started for this event sets it again.
        // Training and match set it from WaitForSkillAnimation; the other kinds set it from
        // StartSimmingCoroutine.
        canContinue = false;

        // Snaps the console hidden and turns off both logos, so content from an earlier showing
        // does not appear. Only the match branch turns the logos back on.
        console.GetComponent<TransitionTargets>().ForceToTarget("Hide");
        homeTeamLogo.gameObject.SetActive(false);
        awayTeamLogo.gameObject.SetActive(false);
        switch(eventType) 
        {
            case Type.Training:
                ObjectPersistence.CYVERAGameState.Instance.NewsFeed.RemoveItem(ObjectPersistence.NewsItemID.TRAINING_SESSION);
                PopulateForTraining();
                break;
            case Type.DayOff:
                ObjectPersistence.CYVERAGameState.Instance.NewsFeed.RemoveItem(ObjectPersistence.NewsItemID.DAYOFF);
                PopulateForDayOff();
                StartCoroutine(StartSimmingCoroutine());
                break;
            case Type.Match:
                ObjectPersistence.CYVERAGameState.Instance.NewsFeed.RemoveItem(ObjectPersistence.NewsItemID.NEXTGAME_AS);
                ObjectPersistence.CYVERAGameState.Instance.NewsFeed.RemoveItem(ObjectPersistence.NewsItemID.NEXTGAME_REG);
                PopulateForMatch();
                break;
            case Type.EndOfSeason:
                m_bEndOfSeasonScreenShown = true;
                PopulateEndOfSeason();
                StartCoroutine(StartSimmingCoroutine());
                break;
            case Type.EndOfPlayoffs:
                m_bEndOfPlayoffsScreenShown = true;
                PopulateEndOfPlayoffs();
                StartCoroutine(StartSimmingCoroutine());
                break;
        }
    }

    /// <summary>
    /// Shows the simming label for one second, advances the season and sims today's games, then
    /// after another 0.1 seconds allows continuing.
    /// </summary>
    private IEnumerator StartSimmingCoroutine()
    {
        continueButton.SetActive(true);
        continueButtonLabel.text = "Simming Games...";

        yield return new WaitForSeconds(1.0f);

        simManager.AdvanceSeason(false);
        simManager.SimTodaysBallGames();

        yield return new WaitForSeconds(0.1f);

        canContinue = true;
    }

    protected override void OnHide() 
    {
        playerInfo.Hide();
        skillPanel.Hide();
        statPanel.Hide();
        console.GetComponent<TransitionTargets>().TransitionToTarget("Hide");
    }

    void PopulateForTraining() 
    {
        headerLabel.text = "TRAINING SUMMARY";
        playerInfo.Show();
        StartCoroutine(WaitForSkillAnimation());
    }

    /// <summary>
    /// Keeps the continue button hidden until the skill animation and any stat population finish. A
    /// match then advances the season and sims games as StartSimmingCoroutine does. Training skips
    /// that step, so it never advances the season here.
    /// </summary>
    private IEnumerator WaitForSkillAnimation() 
    {
        continueButton.SetActive(false);

        yield return new WaitForSeconds(0.5f);
        yield return StartCoroutine(skillPanel.Show(oldSkills));

        yield return new WaitForSeconds(0.5f);

        // Polls once per physics step. For a match, this waits for the ShowStats coroutine that
        // PopulateForMatch starts alongside this one.
        while(statPanel.IsPopulating) 
        {
            yield return new WaitForFixedUpdate();
        }

        continueButton.SetActive(true);
        continueButtonLabel.text = "Simming Games...";

        yield return new WaitForSeconds(0.1f);

        if (eventType != Type.Training)
        {
            simManager.AdvanceSeason(false);
            simManager.SimTodaysBallGames();
        }

        canContinue = true;
    }

    void PopulateForDayOff()
    {
        headerLabel.text = "DAY OFF!";

        string results = string.Empty;
        results += "[666666]Enjoyed a restful day off.";

        consoleLabel.text = results;
        NGUITools.AddWidgetCollider(consoleLabel.gameObject); //Force update immediately

        console.GetComponent<TransitionTargets>().TransitionToTarget("Show");
    }

    void PopulateForMatch() 
    {
        headerLabel.text = "MATCH RESULTS";

        homeTeamLogo.gameObject.SetActive(true);
        // The human player's team uses the cached logo. Any other team's logo is loaded through
        // UiAssetCache.
        if(ballGame.HomeclubTeam.Id == ObjectPersistence.CYVERAGameState.Instance.HumanPlayer.Team.Id) 
        {
            homeTeamLogo.mainTexture = UiAssetCache.PlayerTeamLogo;
        } 
        else 
        {
            homeTeamLogo.mainTexture = UiAssetCache.LoadTeamLogo(ballGame.HomeclubTeam);
        }

        awayTeamLogo.gameObject.SetActive(true);
        if(ballGame.VisitorTeam.Id == ObjectPersistence.CYVERAGameState.Instance.HumanPlayer.Team.Id) 
        {
            awayTeamLogo.mainTexture = UiAssetCache.PlayerTeamLogo;
        } 
        else 
        {
            awayTeamLogo.mainTexture = UiAssetCache.LoadTeamLogo(ballGame.VisitorTeam);
        }

        statPanel.Show();
        StartCoroutine(WaitForSkillAnimation());

        // Runs at the same time as WaitForSkillAnimation, which waits on statPanel.IsPopulating
        // until these stats finish.
        StartCoroutine(statPanel.ShowStats(currencyEarned, mlbucksEarned));
    }

    void PopulateEndOfSeason()
    {
        headerLabel.text = "SEASON COMPLETE";

        string results = string.Empty;
        results += "[666666]Temp season complete screen.";

        consoleLabel.text = results;
        NGUITools.AddWidgetCollider(consoleLabel.gameObject); //Force update immediately

        console.GetComponent<TransitionTargets>().TransitionToTarget("Show");
    }

    void PopulateEndOfPlayoffs()
    {
        headerLabel.text = "PLAYOFFS COMPLETE!";

        string results = string.Empty;
        results += "[666666]Temp playoffs complete screen.";

        consoleLabel.text = results;
        NGUITools.AddWidgetCollider(consoleLabel.gameObject); //Force update immediately

        console.GetComponent<TransitionTargets>().TransitionToTarget("Show");
    }

    public override void TransitionIn()
    {
        base.TransitionIn();

        // In multiplayer, reports the ScreenBlackboard scores and clears the mode flag, so a later
        // showing of this screen does not report them again.
        if (CYVERA.Network.MultiplayerBlackboard.IsMultiplayerMode)
        {
            CYVERA.Network.DynastyNetwork.Instance.RecordScore(ScreenBlackboard.HomeScore, ScreenBlackboard.AwayScore);
            CYVERA.Network.MultiplayerBlackboard.IsMultiplayerMode = false;
        }
    }
}
