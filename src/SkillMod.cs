/*
 * Shows one signed skill modifier with the small icon of its group, faded out when the value is
 * zero.
 */
using UnityEngine;
using ObjectPersistence;

public class SkillMod : MonoBehaviour {

    [SerializeField]
    private UISprite frame;
    [SerializeField]
    private UILabel skillValue;
    [SerializeField]
    private UISprite icon;

    private bool reduced;
	
    public bool IsReduced
	{
		get { return this.reduced; }
	}

    public void SetInfo(SkillGroupType skillGroup, int value, bool reduced = false)
    {
        // A group type not listed here leaves the previous sprite in place.
        switch(skillGroup)
        {
            case SkillGroupType.Batting:
                this.icon.spriteName = "Batting_Small";
                break;
            case SkillGroupType.Fielding:
                this.icon.spriteName = "Fielding_Small";
                break;
            case SkillGroupType.Running:
                this.icon.spriteName = "Running_Small";
                break;
            case SkillGroupType.Pitching:
                this.icon.spriteName = "Pitching_Small";
                break;
        }
        this.icon.MakePixelPerfect();

        // Stored only for IsReduced; it does not change what is drawn.
        this.reduced = reduced;
        // Custom format for positive, negative and zero: 5 gives "+5", -3 gives "-3" and 0 gives
        // "0".
        this.skillValue.text = value.ToString("+#;-#;0");
        if(value == 0)
        {
            this.frame.alpha = 0.1f;
            this.skillValue.alpha = 0.2f;
            this.icon.alpha = 0.2f;
        }
        else
        {
            this.frame.alpha = 1f;
            this.skillValue.alpha = 1f;
            this.icon.alpha = 1f;
        }
    }
}
