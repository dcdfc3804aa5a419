/*
 * Shows one skill's level-up on the post-match screen. ShowInfo fills the labels and the slider
 * bar from the old skill, then starts a coroutine that slides the item in, points the bar at the
 * new skill and waits for the bar's completion callback before sliding out to the left. The bar
 * reports each level it passes through and finally -1, and that -1 is what ends the wait.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using ObjectPersistence;

public class PMSSkillItem : MonoBehaviour
{
	#region Constructors
  public PMSSkillItem()
  {
  }
  #endregion

  #region Inspector Properties
  [SerializeField] private UISprite               icon;
  [SerializeField] private UISprite               backing;
  [SerializeField] private UILabel                skillLabel;
  [SerializeField] private UILabel                skillLevel;
  [SerializeField] private UILabel                currentSkillLevel;
  [SerializeField] private UILabel                nextSkillLevel;
  [SerializeField] private SkillSliderBar         skillBar;
  #endregion

  #region Public Properties
  #endregion
  
  #region Constants
  static private readonly string                  MaxBackingSprite = "HintBacking1";
  #endregion

  #region Private Properties
  private Color                   defaultBackingColor;
  private string                  defaultBackingSprite;
  private TransitionTargets       transition;
  private SkillGroup              oldSkill;
  private SkillGroup              newSkill;
  private bool                    animating = false;
  private bool                    showPotential = false;
  private UIPanel                 anchorInfoPopupToPanel;
  #endregion

  #region Awake/Start
  private void Awake()
  {
    transition = GetComponent<TransitionTargets>();

    defaultBackingColor = backing.color;
    defaultBackingSprite = backing.spriteName;
  }
  #endregion

  #region Public Methods
  public void Hide()
  {
    transition.ForceToTarget("HideRight");
  }
  
  /// <summary>
  /// Returns the coroutine so a caller can yield on it until the item has slid out again.
  /// </summary>
  public Coroutine ShowInfo(SkillGroup oldSkill, SkillGroup newSkill, bool showPotential, UIPanel anchorInfoPopupToPanel)
  {
    this.oldSkill = oldSkill;
    this.newSkill = newSkill;
    this.showPotential = showPotential;
    this.anchorInfoPopupToPanel = anchorInfoPopupToPanel;
    
    skillLevel.text = oldSkill.ToLevel().ToString();
    currentSkillLevel.text = oldSkill.ToLevel().ToString();
    // Labels start at the old level, and nextSkillLevel always shows one above it, e.g. level 4
    // shows 4 and 5.
    nextSkillLevel.text = (oldSkill.ToLevel() + 1).ToString();
    
    if (oldSkill.GroupType == SkillGroupType.None)
    {
      icon.gameObject.SetActive(false);
      skillLabel.text = "OVR";
    }
    else
    {
      icon.gameObject.SetActive(true);
      // The icon table has no entry for None, so the group type's number minus one indexes it: a
      // type numbered 1 uses entry 0.
      icon.spriteName = SkillBar.IconBySkillGroup[(int)oldSkill.GroupType - 1];
      icon.MakePixelPerfect();
      skillLabel.text = oldSkill.GroupType.ToString().ToUpper();
    }
    
    skillBar.gameObject.SetActive(true);
    skillBar.SkillGroup = oldSkill;
    skillBar.UpdateBar(false);
    skillBar.OnComplete = OnSkillBarAnimComplete;
    
    // Set before the coroutine starts; Animate keeps waiting until the bar's final callback clears
    // it.
    animating = true;
    
    return StartCoroutine(Animate());
  }
  #endregion

  #region Private Methods
  private IEnumerator Animate()
  {
    // Snapping to HideRight first makes the item slide in from the right every time, even when it
    // is reused.
    transition.ForceToTarget("HideRight");
    transition.TransitionToTarget("Show");
    
    yield return new WaitForSeconds(0.3f);
    
    // From here the bar's OnComplete callbacks drive the level labels.
    skillBar.SkillGroupDirect = newSkill;
    skillBar.UpdateBar(false);
    
    while (animating)
    {
      yield return null;
    }

    yield return new WaitForSeconds(0.3f);
    
    transition.TransitionToTarget("HideLeft");
  }
  
  private void OnSkillBarAnimComplete(int level)
  {
    if (!animating)
      return;
    
    nextSkillLevel.gameObject.SetActive(true);
    
    // -1 marks the end of the bar animation. Reaching the maximum level swaps in the max backing
    // sprite and hides the next-level label, since there is no next level.
    if (level == -1)
    {
      if (newSkill.ToLevel() >= Skill.MaxLevel)
      {
        backing.spriteName = MaxBackingSprite;
        nextSkillLevel.gameObject.SetActive(false);
      }
      
      animating = false;
    }
    else
    {
      // Plays the sound only when the level differs from the one shown, e.g. text "4" and level 5
      // plays it and then shows 5 and 6.
      if (skillLevel.text != level.ToString())
        AudioController.Play("UI_Stat_Increase");
      
      skillLevel.text = level.ToString();
      currentSkillLevel.text = level.ToString();
      nextSkillLevel.text = (level + 1).ToString();
    }
  }
  #endregion
}
