using System.Collections;
using UnityEngine;
using ObjectPersistence;

public class PMSCareerProgression : MonoBehaviour
{
  #region Constructors
  public PMSCareerProgression()
  {
  }
  #endregion
  
  #region Inspector Properties
  [SerializeField] private CareerBar[]          careerBars = new CareerBar[3];
  #endregion

  #region Public Properties
  #endregion
  
  #region Constants
  #endregion

  #region Private Properties
  private TransitionTargets       transition;
  private static float            cachedPromotionScore = 0f;
  #endregion

  #region Static Methods
  /// <summary>
  /// Call this before the match so the bars can animate from the old score to the new one. If it is
  /// never called, the animation starts from 0.
  /// </summary>
  public static void CacheCareerProgression()
  {
    cachedPromotionScore = DataManager.Instance.Promoter.GetPromotionScore(CYVERAGameState.Instance.HumanPlayer);
  }
  #endregion

  #region Awake
  private void Awake()
  {
    transition = GetComponent<TransitionTargets>();
  }
  #endregion

  #region Public Methods
  public void ForceHide()
  {
    transition.ForceToTarget("HideRight");
  }
  
  public Coroutine DoPostMatchAnimation()
  {
    return StartCoroutine(DoAnimation());
  }
  #endregion
  
  #region Private Methods
  private IEnumerator DoAnimation()
  {
    Tier       teamTier = CYVERAGameState.Instance.HumanPlayer.Team.TeamTier;
    Tier       theoreticalTier = DataManager.Instance.Promoter.SelectTier(CYVERAGameState.Instance.HumanPlayer);
    float       promotionScore = DataManager.Instance.Promoter.GetPromotionScore(CYVERAGameState.Instance.HumanPlayer);
    
    // Three bars show a window of tiers. Lower leagues (an A or AA team, or an A placement) show A_Advanced to AAA;
    // otherwise the bars show AA to CYVERA. A single bar shows only the tier the player would be
    // placed in.
    if (careerBars.Length == 3)
    {
      if (theoreticalTier != Tier.CYVERA &&
          (teamTier == Tier.A_Advanced || teamTier == Tier.AA || theoreticalTier == Tier.A_Advanced))
      {
        careerBars[0].UpdateInfo(Tier.A_Advanced, false);
        careerBars[1].UpdateInfo(Tier.AA, false);
        careerBars[2].UpdateInfo(Tier.AAA, false);
      }
      else
      {
        careerBars[0].UpdateInfo(Tier.AA, false);
        careerBars[1].UpdateInfo(Tier.AAA, false);
        careerBars[2].UpdateInfo(Tier.CYVERA, false);
      }
    }
    else if (careerBars.Length == 1)
    {
      careerBars[0].UpdateInfo(theoreticalTier, true);
    }
    
    // AutoUpdate is left on for one frame so each bar can refresh its layout. It is then turned
    // off so the scores set below are not overwritten.
    careerBars[0].AutoUpdate = true;
    yield return null;
    
    careerBars[0].AutoUpdate = false;
    // The bars are set to the cached pre-match score before they slide in, so the tween then
    // visibly moves them to the new score.
    OnAnimationUpdate(cachedPromotionScore);
    
    transition.TransitionToTarget("Show");
    
    yield return new WaitForSeconds(0.3f);
    
    iTween.ValueTo(gameObject, iTween.Hash("from", cachedPromotionScore, "to", promotionScore, "time", 0.5f, "onupdate", "OnAnimationUpdate"));
    
    yield return new WaitForSeconds(0.8f);
  }
  
  /// <summary>
  /// Fills each bar by where the score falls between its tier's minimum and the next tier's
  /// minimum. For example, with a minimum of 0.4, a maximum of 0.6 and a score of 0.5, the bar is
  /// at 0.5. Scores outside that range clamp to 0 or 1.
  /// </summary>
  private void OnAnimationUpdate(float promotionScore)
  {
    for (int i = 0; i < careerBars.Length; ++i)
    {
      Tier       tier = careerBars[i].Tier;
      float       minTierScore = Promoter.PromotionLeagueMinScore[(int)tier];
      float       maxTierScore = 1f;
      
      if (tier == Tier.CYVERA)
      {
        minTierScore *= DataManager.Instance.Promoter.GetVeteranMultiplier();
        // Reads the entry one past CYVERA, so PromotionLeagueMinScore needs an entry after the CYVERA
        // tier. The veteran multiplier raises both bounds for CYVERA.
        maxTierScore = Promoter.PromotionLeagueMinScore[(int)tier + 1] * DataManager.Instance.Promoter.GetVeteranMultiplier();
      }
      else if (tier == Tier.AAA) // Special case for AAA, because we need to know where to target for upgrade
      {
        maxTierScore = Promoter.PromotionLeagueMinScore[(int)tier + 1] * DataManager.Instance.Promoter.GetVeteranMultiplier();
      }
      else
      {
        maxTierScore = Promoter.PromotionLeagueMinScore[(int)tier + 1];
      }
      
      if (promotionScore < minTierScore)
      {
        careerBars[i].Value = 0f;
      }
      else if (promotionScore >= maxTierScore)
      {
        careerBars[i].Value = 1f;
      }
      else
      {
        float       tierScoreRange = maxTierScore - minTierScore;
        float       progress = (promotionScore - minTierScore) / tierScoreRange;
        
        careerBars[i].Value = progress;
      }
    }
  }
  #endregion
}
