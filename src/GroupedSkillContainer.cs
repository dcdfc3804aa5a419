using UnityEngine;
using ObjectPersistence;

/// <summary>
/// One bar per skill group (batting, fielding, pitching, running) on the career creation screen.
/// </summary>
public class GroupedSkillContainer : MonoBehaviour
{
	[SerializeField] private UISlider battingBar;
	[SerializeField] private UISlider fieldingBar;
	[SerializeField] private UISlider pitchingBar;
	[SerializeField] private UISlider runningBar;

	/// <summary>
	/// The value is the bar fill, 0 to 1.
	/// </summary>
	public void SetSkillValue(SkillGroupType group, float value)
	{
		switch (group)
		{
			case SkillGroupType.Batting: battingBar.sliderValue = value; break;
			case SkillGroupType.Fielding: fieldingBar.sliderValue = value; break;
			case SkillGroupType.Pitching: pitchingBar.sliderValue = value; break;
			case SkillGroupType.Running: runningBar.sliderValue = value; break;
		}
	}
}
