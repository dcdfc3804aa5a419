/*
 * Shows one skill group of the human player as a row: name, icon, current and next level, gear
 * boost, a train or level-up banner with its cost, and a progress slider. SetSkillGroup builds a
 * SkillGroup for the player, fills the labels and hands the group to the SkillSliderBar.
 * SetBarMode then picks the banner text and cost, or switches the row to its max-level look.
 * UpdateValues makes the slider tween to the group's new level. The slider reports the whole level
 * shown on each tween step through OnSkillBarAnimComplete, and -1 when it finishes, at which point
 * the row rechecks max level and broadcasts a message.
 */
using UnityEngine;
using ObjectPersistence;

public class SkillBar : MonoBehaviour
{
    [SerializeField]
    private SkillGroupType m_statGroup = SkillGroupType.Pitching;
    [SerializeField]
    private eBarMode m_barMode = eBarMode.Train;
    [SerializeField]
    private UILabel m_statName;
    [SerializeField]
    private UILabel m_statValue;
    [SerializeField]
    private UILabel m_statValueSmall;
    [SerializeField]
    private UILabel m_statValueNext;
    [SerializeField]
    private UISprite m_icon;
    [SerializeField]
    private UILabel m_gearBoostValue;
    [SerializeField]
    private SkillSliderBar m_skillSliderBar;
    [SerializeField]
    private GameObject sliderBacking;
    [SerializeField]
    private BannerButton m_bannerButton;
    [SerializeField]
    private UILabel m_costLabel;
    [SerializeField]
    private UISprite m_backing;
    [SerializeField]
    private UISprite m_boostBacking;
    [SerializeField]
    private UILabel m_maxLevelLabel;    


    //Icons
    public static string[] IconBySkillGroup = {
		"Icon_Milestone_Bat",
		"Icon_Milestone_Pitching",
		"Icon_Milestone_Fielding",
		"Icon_Milestone_Running",
		string.Empty
	};

    //Labels
    private static string[] StatNameByGroup = { "BATTING", 
        "PITCHING", 
        "FIELDING", 
        "RUNNING",
        string.Empty
    };

    /// <summary>
    /// Backing sprite swapped in once the group reaches Skill.MaxLevel.
    /// </summary>
    private static readonly string MaxBackingSprite = "HintBacking1";
    /// <summary>
    /// Captured in Awake so SetBarMode can put the backing back after a max-level swap; Awake has
    /// to run before SetBarMode for this to hold.
    /// </summary>
    private Color m_defaultBackingColor;
    private string m_defaultBackingSprite;
    private UIAudioSFX audioScript;


    /// <summary>
    /// Indexed by (int)eBarMode: Train (0) gives "TRAIN" and Purchase (1) gives "LEVEL UP", so the
    /// two lists must stay in step.
    /// </summary>
    private static string[] BannerStringsByMode = { "TRAIN", "LEVEL UP" };

    public enum eBarMode
    {
        Train,
        Purchase,
    }

    private DataManager m_dataManager;
    public DataManager DataManager
    {
        set { this.m_dataManager = value; }
    }

    private SkillGroup m_skillGroup;
    /// <summary>
    /// Set only by UpdateValues in Purchase mode and read through Cost, so it stays 0 while the bar
    /// is in Train mode.
    /// </summary>
    private int m_costToTrain = 0;

    public SkillGroup SkillGroup
    {
        get { return this.m_skillGroup; }
    }


    public SkillBar.eBarMode BarMode
    {
        get { return this.m_barMode; }
    }

    public string SkillName
    {
        get
        {
            return this.m_statName.text;
        }
    }


    private void Awake()
    {
        this.m_defaultBackingColor = this.m_backing.color;
        this.m_defaultBackingSprite = this.m_backing.spriteName;
    }

	// Use this for initialization
	void Start() 
	{
        // Cached before SetBarMode runs, because its Train branch writes to this component.
        this.audioScript = this.m_bannerButton.GetComponent<UIAudioSFX>();
        // Must come before SetBarMode, which reads m_skillGroup.ToLevel() and would otherwise have
        // no group.
        this.SetSkillGroup(this.m_statGroup);
        this.SetBarMode(eBarMode.Train);

        // init to train mode
        this.m_bannerButton.BannerSpriteName = "Banner_Train";
        this.m_bannerButton.IconSpriteName = "Icon_Training_White";
        
        m_skillSliderBar.OnComplete = this.OnSkillBarAnimComplete;
        
	}

    public void SetBarMode(SkillBar.eBarMode mode)
    {
        this.m_barMode = mode;
        string stringToDisplay = BannerStringsByMode[(int)mode];

        this.m_bannerButton.gameObject.SetActive(true);
        this.m_skillSliderBar.gameObject.SetActive(true);
        this.m_maxLevelLabel.gameObject.SetActive(false);

        m_backing.spriteName = m_defaultBackingSprite;
        m_backing.color = m_defaultBackingColor;

        this.m_bannerButton.LabelText = stringToDisplay;

        // At or above the cap, the banner and slider give way to the max label.
        if (this.m_skillGroup.ToLevel() >= Skill.MaxLevel)
        {
            m_backing.spriteName = MaxBackingSprite;
            this.m_maxLevelLabel.gameObject.SetActive(true);
            this.m_bannerButton.gameObject.SetActive(false);
            this.m_skillSliderBar.gameObject.SetActive(false);
            this.m_statValueNext.gameObject.SetActive(false);
            this.m_statValueSmall.gameObject.SetActive(false);
            sliderBacking.SetActive(false);
        }
        else
        {
            audioScript.buttonType = UIAudioSFX.ButtonType.train;

		    this.m_bannerButton.BannerSpriteName = "Banner_Train";
            // Energy for one level of training, unsigned; the "0%" format multiplies by 100, so
            // 0.25 shows as "25%".
            float val = Mathf.Abs( global::DataManager.Instance.TrainingStore.GetEnergy(m_skillGroup.GroupType, 1) );
            m_costLabel.text = string.Format(" (bolt) {0:0%}", val);
        }
    }

    public void SetSkillGroup(SkillGroupType skillGroupType)
    {
        // A fresh SkillGroup is made on every call, always bound to the human player.
        this.m_skillGroup = new SkillGroup( skillGroupType, ObjectPersistence.CYVERAGameState.Instance.HumanPlayer );

        m_statValueSmall.text = m_statValue.text = this.m_skillGroup.ToLevel().ToString();
        // The next-level label is the current level plus one, e.g. level 7 shows "8".
        m_statValueNext.text = (1 + this.m_skillGroup.ToLevel()).ToString();

        m_gearBoostValue.text = "+" + m_skillGroup.GetGearBoost();

        // A zero or negative boost dims the backing to translucent white; a positive boost gets a
        // fixed colour built from byte components.
        if( m_skillGroup.GetGearBoost() <= 0 )
        {
            m_boostBacking.color = Color.white;
            m_boostBacking.alpha = 0.3f;
        }
        else
        {
            m_boostBacking.color = new Color(0xF7 / 255f, 0xDD / 255f, 0x07 / 255f);
        }

        // The enum value is shifted down by one to index the zero-based name and icon tables, so a
        // value of 1 picks "BATTING" and the bat icon.
        this.m_statName.text = StatNameByGroup[(int)skillGroupType - 1];
        this.m_icon.spriteName = SkillBar.IconBySkillGroup[(int)skillGroupType-1];
        this.m_icon.MakePixelPerfect();

		// The slider's setter snaps to the group's level without animating.
		m_skillSliderBar.SkillGroup = m_skillGroup;
    }

    public void UpdateValues()
    {
        // The slider compares its stored level with the group's and tweens only if they differ;
        // either way it ends by calling back with -1.
        m_skillSliderBar.UpdateBar();

        if (m_barMode == eBarMode.Purchase)
        {
            m_costToTrain = (int)m_skillGroup.CostToPurchaseLevel().Amount;
            m_costLabel.text = m_costToTrain.ToString();
        }
    }

    public int Cost
    {
        get { return this.m_costToTrain; }
    }
	
	void OnSkillBarAnimComplete(int level)
	{
        // -1 marks the end of the tween; any other value is the whole level currently shown
        // mid-tween.
        if( level == -1)
        {
    
            if (this.m_skillGroup.ToLevel() >= Skill.MaxLevel)
            {
                m_backing.spriteName = MaxBackingSprite;
                this.m_maxLevelLabel.gameObject.SetActive(true);
                this.m_bannerButton.gameObject.SetActive(false);
                this.m_skillSliderBar.gameObject.SetActive(false);
                this.m_statValueNext.gameObject.SetActive(false);
                this.m_statValueSmall.gameObject.SetActive(false);
                this.sliderBacking.SetActive(false);
            }

			NGUITools.Broadcast("OnSkillBarAnimationCompleted");
		}
		else
		{
			// SetValue reports on every tween step, so the sound plays only when the shown level
			// actually changes.
			if (this.m_statValue.text != level.ToString())
			{
				AudioController.Play("UI_Stat_Increase");
			}
			m_statValueSmall.text = m_statValue.text = level.ToString();
			m_statValueNext.text = (1 + level).ToString();
		}
	}

}
