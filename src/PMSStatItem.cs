/*
 * One row of the post-match stat list. A Set call or ShowClutch fills the name, game and season
 * labels and hides the two values, then AnimateStat reveals them one after the other with an
 * elastic pop and a sound.
 */
using System.Collections;
using UnityEngine;
using ObjectPersistence;

public class PMSStatItem : MonoBehaviour
{
	#region Constructors
  public PMSStatItem()
  {
  }
  #endregion

  #region Inspector Properties
  [SerializeField] private UILabel                      statNameLabel;
  [SerializeField] private UILabel                      gameStatLabel;
  [SerializeField] private UILabel                      seasonStatLabel;
  #endregion
  
  #region Constants
  static private float            Delay        = 0.2f;
  static private float            TweenTime    = 0.5f;
  #endregion
  
  #region Public Methods
  public void SetInfo(IPlayerStat gameStat, IPlayerStat careerStat,
    float teamColorWidth)
  {
    // When the player was benched, the game column shows "---" while the season column still shows
    // the career stat.
    bool benched = false;
    if (CYVERAGameState.Instance.WasPlayerBenched)
      benched = true;
    
    statNameLabel.text = gameStat.DisplayName.ToUpper();
    // The name label wraps 16 units inside the team colour strip, e.g. a width of 200 gives a line
    // width of 184.
    statNameLabel.lineWidth = (int)teamColorWidth - 16;
    if (benched)
    {
      gameStatLabel.text = "---";
    }
    else
    {
      gameStatLabel.text = gameStat.DisplayValue;
    }
    
    seasonStatLabel.text = careerStat.DisplayValue;
    
    // Both values stay hidden until AnimateStat runs, so a setter must be called before it.
    gameStatLabel.gameObject.SetActive(false);
    seasonStatLabel.gameObject.SetActive(false);
  }

  public void ShowClutch(string clutchGrade, float teamColorWidth)
  {
    statNameLabel.text = "CLUTCH FACTOR";
    statNameLabel.lineWidth = (int)teamColorWidth - 16;
    gameStatLabel.text = clutchGrade;

    // The clutch row has no season value.
    seasonStatLabel.text = "---";

    gameStatLabel.gameObject.SetActive(false);
    seasonStatLabel.gameObject.SetActive(false);
  }
  
  public void SetCustomInfo(string label, float value1, float value2,
    float teamColorWidth)
  {
    statNameLabel.text = label.ToUpper();
    statNameLabel.lineWidth = (int)teamColorWidth - 16;
    
    gameStatLabel.text = value1.ToString();
    seasonStatLabel.text = value2.ToString();
    
    gameStatLabel.gameObject.SetActive(false);
    seasonStatLabel.gameObject.SetActive(false);
  }
  
  public void AnimateStat(float initialDelay)
  {
    StartCoroutine(ShowStatAnimation(initialDelay));
  }
  #endregion
  
  #region Animations
  /// <summary>
  /// Reveals the game value after initialDelay and the season value Delay seconds later. Each value
  /// scales up from a flat y of 0.001 over TweenTime.
  /// </summary>
  private IEnumerator ShowStatAnimation(float initialDelay)
  {
    yield return new WaitForSeconds(initialDelay);
    gameStatLabel.gameObject.SetActive(true);
    iTween.ScaleFrom(gameStatLabel.gameObject, iTween.Hash("y", 0.001f,
      "time", TweenTime, "easetype", "easeOutElastic"));
    AudioController.Play("UI_Stat_Appear");

    yield return new WaitForSeconds(Delay);
    seasonStatLabel.gameObject.SetActive(true);
    iTween.ScaleFrom(seasonStatLabel.gameObject, iTween.Hash("y", 0.001f,
      "time", TweenTime, "easetype", "easeOutElastic"));
    AudioController.Play("UI_Stat_Appear");
  }
  #endregion
}
