/*
 * Fills a draggable, clipped list with the human player's post-match results and raises season
 * milestone news along the way. ShowStats is a coroutine: it clears the old rows, then adds
 * pitching, batting and fielding rows that pair the last match value with the season total,
 * followed by salary, performance and an optional MVP row. It scrolls to each new row and pauses
 * briefly between rows. Which stats appear, and which can raise milestones, comes from the static
 * DisplayedStats table. Start must run first because it caches the transition and the panel's
 * scale.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using ObjectPersistence;

public class PostEventStatsPanel : MonoBehaviour
{
  #region Constructors
  public PostEventStatsPanel()
  {
  }
  #endregion

  #region Private Class
  /// <summary>
  /// Ties a stat to its season and career milestone news items and the step between milestones;
  /// NONE with a step of 0 means no milestone.
  /// </summary>
  private class PlayerStatMapping
  {
    public PlayerStatType           playerStatType;
    public NewsItemID               seasonMilestoneId;
    public float                    seasonMilestoneMultiple;
    public NewsItemID               careerMilestoneId;
    public float                    careerMilestoneMultiple;
    
    public PlayerStatMapping(PlayerStatType playerStatType, NewsItemID seasonMilestoneId, float seasonMilestoneMultiple, NewsItemID careerMilestoneId, float careerMilestoneMultiple)
    {
      this.playerStatType = playerStatType;
      this.seasonMilestoneId = seasonMilestoneId;
      this.seasonMilestoneMultiple = seasonMilestoneMultiple;
      this.careerMilestoneId = careerMilestoneId;
      this.careerMilestoneMultiple = careerMilestoneMultiple;
    }
  }
  #endregion

  #region Inspector Properties
  [SerializeField] private UIDraggablePanel       dragPanel;
  [SerializeField] private GameObject             seasonStatItemPrefab;
  [SerializeField] private GameObject             singleStatItemPrefab;
  #endregion

  #region Public Properties
  /// <summary>
  /// True only while ShowStats is running, so callers can poll it to know when the list is
  /// complete.
  /// </summary>
  public bool                     IsPopulating
  {
    get
    {
      return isPopulating;
    }
  }
  #endregion

  #region Constants
  /// <summary>
  /// Pause after each row so that rows appear one at a time.
  /// </summary>
  private static readonly float                   StatAnimTime = 0.1f;
  #endregion

  #region Private Properties
  private SimManager              simManager;
  private bool                    isPopulating;
  private TransitionTargets       transition;
  /// <summary>
  /// Scale of the drag panel captured in Start. ShowStats shrinks the panel to zero while filling
  /// it and restores this value at the end.
  /// </summary>
  private Vector3                 originalDragScale = Vector3.zero;
  #endregion

  #region Private Static Data
  /// <summary>
  /// Groups by index: 0 is pitching, shown only for pitchers; 1 is batting; 2 is fielding, shown
  /// for everyone; 3 is checked for season milestones without adding rows, and in it only
  /// GamesSaved has a season milestone id.
  /// </summary>
  private static readonly PlayerStatMapping[][]       DisplayedStats = new PlayerStatMapping[][]
  {
    new PlayerStatMapping[]
    {
      new PlayerStatMapping(PlayerStatType.HitsAllowed, NewsItemID.NONE, 0f, NewsItemID.NONE, 0f),
      new PlayerStatMapping(PlayerStatType.RunsAllowed, NewsItemID.NONE, 0f, NewsItemID.NONE, 0f),
      new PlayerStatMapping(PlayerStatType.EarnedRuns, NewsItemID.NONE, 0f, NewsItemID.NONE, 0f),
      new PlayerStatMapping(PlayerStatType.Walks, NewsItemID.NONE, 0f, NewsItemID.NONE, 0f),
      new PlayerStatMapping(PlayerStatType.PitcherStrikeOuts, NewsItemID.MILESTONE_S_SO, 50f, NewsItemID.MILESTONE_C_SO, 500f),
      new PlayerStatMapping(PlayerStatType.HomeRunsAllowed, NewsItemID.NONE, 0f, NewsItemID.NONE, 0f), 
      new PlayerStatMapping(PlayerStatType.EarnedRunsAllowed, NewsItemID.NONE, 0f, NewsItemID.NONE, 0f)
    },
    new PlayerStatMapping[]
    {
      new PlayerStatMapping(PlayerStatType.AtBats, NewsItemID.NONE, 0f, NewsItemID.NONE, 0f),
      new PlayerStatMapping(PlayerStatType.Runs, NewsItemID.NONE, 0f, NewsItemID.NONE, 0f),
      new PlayerStatMapping(PlayerStatType.Hits, NewsItemID.MILESTONE_S_H, 50f, NewsItemID.MILESTONE_C_H, 500f),
      new PlayerStatMapping(PlayerStatType.Singles, NewsItemID.NONE, 0f, NewsItemID.NONE, 0f),
      new PlayerStatMapping(PlayerStatType.Doubles, NewsItemID.MILESTONE_S_2B, 10f, NewsItemID.MILESTONE_C_2B, 50f),
      new PlayerStatMapping(PlayerStatType.Triples, NewsItemID.MILESTONE_S_3B, 5f, NewsItemID.MILESTONE_C_3B, 20f),
      new PlayerStatMapping(PlayerStatType.HomeRuns, NewsItemID.MILESTONE_S_HR, 10f, NewsItemID.MILESTONE_C_HR, 50f),
      new PlayerStatMapping(PlayerStatType.RunsBattedIn, NewsItemID.MILESTONE_S_RBI, 25f, NewsItemID.MILESTONE_C_RBI, 250f), 
      new PlayerStatMapping(PlayerStatType.BasesOnBalls, NewsItemID.NONE, 0f, NewsItemID.NONE, 0f),
      new PlayerStatMapping(PlayerStatType.BatterStrikeOuts, NewsItemID.NONE, 0f, NewsItemID.NONE, 0f), 
      new PlayerStatMapping(PlayerStatType.Average, NewsItemID.NONE, 0f, NewsItemID.NONE, 0f), 
      new PlayerStatMapping(PlayerStatType.StolenBases, NewsItemID.NONE, 0f, NewsItemID.NONE, 0f)
    },
    new PlayerStatMapping[]
    {
      new PlayerStatMapping(PlayerStatType.PlayersPutOut, NewsItemID.MILESTONE_S_PO, 200f, NewsItemID.MILESTONE_C_PO, 2000f),
      new PlayerStatMapping(PlayerStatType.FieldingAssists, NewsItemID.MILESTONE_S_A, 50f, NewsItemID.MILESTONE_C_A, 1000f), 
      new PlayerStatMapping(PlayerStatType.Errors, NewsItemID.NONE, 0f, NewsItemID.NONE, 0f), 
      new PlayerStatMapping(PlayerStatType.DoublePlays, NewsItemID.MILESTONE_S_DP, 20f, NewsItemID.MILESTONE_C_DP, 150f), 
      new PlayerStatMapping(PlayerStatType.FieldingPercentage, NewsItemID.NONE, 0f, NewsItemID.NONE, 0f)
    },
    new PlayerStatMapping[]
    {
      new PlayerStatMapping(PlayerStatType.GamesSaved, NewsItemID.MILESTONE_S_SV, 10f, NewsItemID.MILESTONE_C_SV, 50f),
      new PlayerStatMapping(PlayerStatType.GamesPlayed, NewsItemID.NONE, 0f, NewsItemID.MILESTONE_C_G, 300f), 
      new PlayerStatMapping(PlayerStatType.Wins, NewsItemID.NONE, 0f, NewsItemID.MILESTONE_C_G, 100f), 
      new PlayerStatMapping(PlayerStatType.AtBats, NewsItemID.NONE, 0f, NewsItemID.MILESTONE_C_G, 2000f), 
      new PlayerStatMapping(PlayerStatType.Hits, NewsItemID.NONE, 0f, NewsItemID.MILESTONE_C_H3000, 3000f)
    }
  };
  #endregion

  #region Start/Update
  private void Start()
  {
    transition        = GetComponent<TransitionTargets>();
    // Starts hidden; Show and Hide transition from here.
    transition.ForceToTarget("Hide");
    originalDragScale = dragPanel.scale;
  }
  #endregion

  #region Public Methods
  public void Show()
  {
    transition.TransitionToTarget("Show");
  }
  
  public void Hide()
  {
    transition.TransitionToTarget("Hide");
  }
  
  /// <summary>
  /// Must be run as a coroutine. currencyEarned fills the salary row, and mlbucksEarned adds the
  /// MVP row only when it is above zero.
  /// </summary>
  public IEnumerator ShowStats(int currencyEarned, int mlbucksEarned)
  {
    simManager = (SimManager)FindObjectOfType(typeof(SimManager));
    
    // Position of the next row; each created row takes the next index, across all groups.
    int     index = 0;

    isPopulating = true;

    dragPanel.scale = Vector3.zero;
    
    for (int i = 0; i < dragPanel.transform.GetChildCount(); ++i)
    {
      GameObject go = dragPanel.transform.GetChild(i).gameObject;
      // Destroy only takes effect at the end of the frame, so the children are deactivated to
      // vanish at once. Counting them in the loop still works because they stay in the hierarchy
      // until then.
      go.SetActive(false);
      Destroy(go);
    }
    
    // Waits before creating rows so the deferred destroys have had a chance to complete.
    yield return new WaitForFixedUpdate();
    
    IPlayer player = CYVERAGameState.Instance.HumanPlayer;
    if (player.Role == PlayerRole.Pitcher)
    {
      foreach (PlayerStatMapping statMapping in DisplayedStats[0])
      {
        PlayerStatType      statType = statMapping.playerStatType;
        // Stats missing from the last match record are skipped, with no row and no milestone
        // check.
        IPlayerStat         stat = player.LastMatchRecord.GetStat(statType);
        
        if (stat == null)
          continue;
        
        IPlayerStat         seasonStat = player.GetSeasonStat(stat.Type);
        PostEventSeasonStat pest = PostEventSeasonStat.Create(dragPanel.gameObject, seasonStatItemPrefab, stat, seasonStat, index++);
        Vector3             springToPos = Vector3.zero;
        
        // Scroll target that brings the new row into the clipped view, e.g. a row at local y -200
        // in a clip 300 high gives 200 - 300 + 30 = -70.
        springToPos.y = -pest.transform.localPosition.y - dragPanel.GetComponent<UIPanel>().clipRange.w + 30;
        
        SpringPanel.Begin(dragPanel.gameObject, springToPos, 13f);
        yield return new WaitForSeconds(StatAnimTime);
        
        if (statMapping.seasonMilestoneId != NewsItemID.NONE)
        {
          // The season total already includes this match, so subtracting the match value gives the
          // total before it; a milestone fires when the two totals fall in different multiples.
          // E.g. home runs with step 10: 9 before and 12 after give levels 0 and 1, so the item is
          // raised with level 1 and the text "10".
          float       oldValue = seasonStat.Value - stat.Value;
          int         oldMilestoneLevel = Mathf.FloorToInt(oldValue / statMapping.seasonMilestoneMultiple);
          int         curMilestoneLevel = Mathf.FloorToInt(seasonStat.Value / statMapping.seasonMilestoneMultiple);
          
          if (oldMilestoneLevel != curMilestoneLevel)
            CYVERAGameState.Instance.NewsFeed.TriggerItem(statMapping.seasonMilestoneId, curMilestoneLevel, CYVERAGameState.Instance.CurrentDate, player.Name, (curMilestoneLevel * statMapping.seasonMilestoneMultiple).ToString());
        }
      }
    }
    
    // Batting rows appear for every non-pitcher, and for a pitcher only when the last match had at
    // least one at-bat.
    if (player.LastMatchRecord.GetStat(PlayerStatType.AtBats).Value > 0 ||
        player.Role != PlayerRole.Pitcher)
    {
      foreach (PlayerStatMapping statMapping in DisplayedStats[1])
      {
        PlayerStatType      statType = statMapping.playerStatType;
        IPlayerStat         stat = player.LastMatchRecord.GetStat(statType);
        
        if (stat == null)
          continue;
        
        IPlayerStat         seasonStat = player.GetSeasonStat(stat.Type);
        PostEventSeasonStat pest = PostEventSeasonStat.Create(dragPanel.gameObject, seasonStatItemPrefab, stat, seasonStat, index++);
        Vector3             springToPos = Vector3.zero;

        springToPos.y = -pest.transform.localPosition.y - dragPanel.GetComponent<UIPanel>().clipRange.w + 30;
        
        SpringPanel.Begin(dragPanel.gameObject, springToPos, 13f);
        yield return new WaitForSeconds(StatAnimTime);
        
        if (statMapping.seasonMilestoneId != NewsItemID.NONE)
        {
          float       oldValue = seasonStat.Value - stat.Value;
          int         oldMilestoneLevel = Mathf.FloorToInt(oldValue / statMapping.seasonMilestoneMultiple);
          int         curMilestoneLevel = Mathf.FloorToInt(seasonStat.Value / statMapping.seasonMilestoneMultiple);
          
          if (oldMilestoneLevel != curMilestoneLevel)
            CYVERAGameState.Instance.NewsFeed.TriggerItem(statMapping.seasonMilestoneId, curMilestoneLevel, CYVERAGameState.Instance.CurrentDate, player.Name, (curMilestoneLevel * statMapping.seasonMilestoneMultiple).ToString());
        }
      }
    }
    
    // Fielding rows are added for every role.
    foreach (PlayerStatMapping statMapping in DisplayedStats[2])
    {
      PlayerStatType      statType = statMapping.playerStatType;
      IPlayerStat         stat = player.LastMatchRecord.GetStat(statType);
      
      if (stat == null)
        continue;
      
      IPlayerStat         seasonStat = player.GetSeasonStat(stat.Type);
      PostEventSeasonStat pest = PostEventSeasonStat.Create(dragPanel.gameObject, seasonStatItemPrefab, stat, seasonStat, index++);
      Vector3             springToPos = Vector3.zero;

      springToPos.y = -pest.transform.localPosition.y - dragPanel.GetComponent<UIPanel>().clipRange.w + 30;
      
      SpringPanel.Begin(dragPanel.gameObject, springToPos, 13f);
      yield return new WaitForSeconds(StatAnimTime);
      
      if (statMapping.seasonMilestoneId != NewsItemID.NONE)
      {
        float       oldValue = seasonStat.Value - stat.Value;
        int         oldMilestoneLevel = Mathf.FloorToInt(oldValue / statMapping.seasonMilestoneMultiple);
        int         curMilestoneLevel = Mathf.FloorToInt(seasonStat.Value / statMapping.seasonMilestoneMultiple);
        
        if (oldMilestoneLevel != curMilestoneLevel)
            CYVERAGameState.Instance.NewsFeed.TriggerItem(statMapping.seasonMilestoneId, curMilestoneLevel, CYVERAGameState.Instance.CurrentDate, player.Name, (curMilestoneLevel * statMapping.seasonMilestoneMultiple).ToString());
      }
    }
    
    // This group adds no rows. It only runs the season milestone check, which never triggers for
    // entries whose season id is NONE.
    foreach (PlayerStatMapping statMapping in DisplayedStats[3])
    {
      PlayerStatType      statType = statMapping.playerStatType;
      IPlayerStat         stat = player.LastMatchRecord.GetStat(statType);
      
      if (stat == null)
        continue;
      
      IPlayerStat         seasonStat = player.GetSeasonStat(stat.Type);
      
      if (statMapping.seasonMilestoneId != NewsItemID.NONE)
      {
        float       oldValue = seasonStat.Value - stat.Value;
        int         oldMilestoneLevel = Mathf.FloorToInt(oldValue / statMapping.seasonMilestoneMultiple);
        int         curMilestoneLevel = Mathf.FloorToInt(seasonStat.Value / statMapping.seasonMilestoneMultiple);
        
        if (oldMilestoneLevel != curMilestoneLevel)
            CYVERAGameState.Instance.NewsFeed.TriggerItem(statMapping.seasonMilestoneId, curMilestoneLevel, CYVERAGameState.Instance.CurrentDate, player.Name, (curMilestoneLevel * statMapping.seasonMilestoneMultiple).ToString());
      }
    }
    
    // Salary
    
    {
      string                          label = "Salary";
      // The C format uses the current culture's currency format.
      string                          value = string.Format("{0:C}", currencyEarned);
      PostEventSingleStat             pest = PostEventSingleStat.Create(dragPanel.gameObject, singleStatItemPrefab, label, value, index++);
      Vector3                         springToPos = Vector3.zero;
      
      springToPos.y = -pest.transform.localPosition.y - dragPanel.GetComponent<UIPanel>().clipRange.w + 30;
      
      SpringPanel.Begin(dragPanel.gameObject, springToPos, 13f);
    }
    
    // One pause covers the salary row, which has no milestone check.
    yield return new WaitForSeconds(StatAnimTime);
    
    // Microgames
    
    {
      string                          label = "Performance";
      float                           performance = 0f;
      PostEvent.PerformanceRating     performanceRating = PostEvent.PerformanceRating.Abysmal;
      
      performance = simManager.UserSim.MicroGameScoreAverage;
      // Takes the first rating index whose threshold the average exceeds, so the order of
      // PerformanceRatingMap decides the result. If no threshold is exceeded, the rating stays
      // Abysmal.
      for (int i = 0; i < Enums.Length<PostEvent.PerformanceRating>(); ++i)
      {
        if (performance > PostEvent.PerformanceRatingMap[i])
        {
          performanceRating = (PostEvent.PerformanceRating)i;
          break;
        }
      }
      
      // Shows the rating name first, then the average as a whole-number percent, e.g. 0.85 shows
      // as 85%.
      string                          value = string.Format("{1} ({0:P0})", performance, performanceRating.ToString());
      PostEventSingleStat             pest = PostEventSingleStat.Create(dragPanel.gameObject, singleStatItemPrefab, label, value, index++);
      Vector3                         springToPos = Vector3.zero;
      
      springToPos.y = -pest.transform.localPosition.y - dragPanel.GetComponent<UIPanel>().clipRange.w + 30;
      
      SpringPanel.Begin(dragPanel.gameObject, springToPos, 13f);
    }
    
    yield return new WaitForSeconds(StatAnimTime);
    
    // The MVP row is only added when some mlbucks were earned.
    if (mlbucksEarned > 0)
    {
      string                          value = string.Format("(mlbuckicon){0}", mlbucksEarned);
      PostEventSingleStat             pest = PostEventSingleStat.Create(dragPanel.gameObject, singleStatItemPrefab, "MVP!", value, index++);
      Vector3                         springToPos = Vector3.zero;
      
      springToPos.y = -pest.transform.localPosition.y - dragPanel.GetComponent<UIPanel>().clipRange.w + 30;
      
      SpringPanel.Begin(dragPanel.gameObject, springToPos, 13f);
      yield return new WaitForSeconds(StatAnimTime);
    }
    
    // Restores the scale cached in Start; if Start had not run, this value is still zero and the
    // panel stays invisible.
    dragPanel.scale = originalDragScale;
    isPopulating = false;
    
    // Clears the match record only after every row and milestone check has read it.
    player.ResetLastMatchRecord();
  }
  #endregion
}
