/*
 * Animates a slider showing progress within the current level, using a fractional level such as
 * 7.4, which means level 7 and 40% of the way to 8. Setting SkillGroup snaps the bar; UpdateBar
 * tweens from the old level to the new one with iTween. Each tween step reports the whole level
 * through OnComplete, and the finish reports -1. Input is blocked through ScreenManager while the
 * tween runs and released at completion. OnComplete must be set before any tween starts, because
 * SetValue calls it without checking.
 */
using System.Linq;
using UnityEngine;
using ObjectPersistence;

public class SkillSliderBar : MonoBehaviour
{
	public delegate void OnCompleteCallback(int level);

    [SerializeField]
    private UISlider m_bar;
    
    [SerializeField]
    private float m_timeForAnim = 1.5f;
    
    [SerializeField]
    private float m_timeModifierPerLevel;

    public OnCompleteCallback OnComplete;

    private SkillGroup m_skillGroup;

    private float m_level;
    private float m_levelOld;

    public SkillGroup SkillGroup
    {
        set
        {
            this.m_skillGroup = value;
            this.m_level = this.m_skillGroup.ToLevelFloat();
            this.m_levelOld = this.m_level;
            // Only the fraction is shown, so a level of 7.4 puts the bar at 0.4.
            this.m_bar.sliderValue = this.m_level - Mathf.Floor(this.m_level);
        }
    }

	/// <summary>
	/// Swaps the group without touching the stored level, so the next UpdateBar tweens from the old
	/// level to the new group's level.
	/// </summary>
	public SkillGroup SkillGroupDirect
	{
		set
		{
			this.m_skillGroup = value;
		}
	}

	/// <summary>
	/// If usePotential is true, the value used to set the new bar value is the potential value of the training store. 
	/// </summary>
	/// <param name="usePotential"></param>
    public void UpdateBar( bool usePotential = false )
    {
        if (this.m_skillGroup != null)
        {
			float newLevel = usePotential ? this.m_skillGroup.PotentialToLevelFloat() : this.m_skillGroup.ToLevelFloat();
            // When nothing has changed, completion still fires so that listeners run and input is
            // unblocked.
            if (Mathf.Abs(this.m_level - newLevel) <= 0.0001)
            {
                this.TweenValueToComplete();
                return;
            }
            this.m_levelOld = this.m_level;
            this.m_level = newLevel;
            this.AnimateBar();
        }
    }

    private void AnimateBar()
    {
		ScreenManager.Instance.BlockInput = true;
        // The duration is m_timeForAnim plus (gain × m_timeModifierPerLevel). A gain under 0.5,
        // which includes any drop, instead takes 0.8 × m_timeForAnim: with 1.5, that is 1.5 − 0.3
        // = 1.2.
        float timeToAnim = (this.m_level - this.m_levelOld) * this.m_timeModifierPerLevel;
        if( (this.m_level - this.m_levelOld) < .5f )
        {
            timeToAnim = -m_timeForAnim * .2f;
        }
        TweenToValue(this.m_level, m_timeForAnim + timeToAnim);
    }

    private void TweenToValue(float x, float time)
    {
        // Stops any running tween so that two tweens never drive the bar at once.
        iTween.Stop(base.gameObject);
        // iTween calls SetValue and TweenValueToComplete by name, so renaming either method stops
        // the updates or the completion.
        iTween.ValueTo(base.gameObject, iTween.Hash(    "from", this.m_levelOld,
                                                        "to", x,
                                                        "time", time,
                                                        "onupdate", "SetValue",
                                                        "oncomplete", "TweenValueToComplete",
                                                        "easetype", "linear"));
    }

    private void SetValue(float x)
    {
		ScreenManager.Instance.BlockInput = true;
        // For example, x = 7.1 while tweening from 6.8 to 7.3 sets the bar to 0.1 and reports
        // level 7.
        float val = x - Mathf.Floor(x);
        this.m_bar.sliderValue = val;
        this.OnComplete(Mathf.FloorToInt(x));
    }

    private void TweenValueToComplete()
    {
		ScreenManager.Instance.BlockInput = false;
        if (this.OnComplete != null)
        {
            this.OnComplete(-1);
        }
    }
}
