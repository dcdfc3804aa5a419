/*
 * Shows one selectable training option, set up either as skill group training or as rest. Each
 * setup method labels the item and reads the cost, form change and energy change from the
 * DataManager's TrainingStore. It then draws them: PrepareEFBar fills a bar centred on zero with
 * form and energy segments and shows up or down icons, and PrepareCostLabel formats the price. The
 * public fields keep the chosen option so the parent PITrainingTab, made the click target in
 * Start, can read them. Awake must run before a setup call, since the setups use dataManager.
 */
using System;
using ObjectPersistence;
using UnityEngine;


public class PITrainingItem : MonoBehaviour
{
	/// <summary>
	/// The form or energy value that fills one half of the bar.
	/// </summary>
	private static readonly float MaxBarValue = 1f;
	private static readonly string EmptySprite = "form_empty";
	private static readonly string FormFullSprite = "form_full";
	private static readonly string EnergyFullSprite = "energy_full";
	private static readonly string EnergyFormFullSprite = "training_form_energy";
    private static readonly string PlusSprite = "training_plus";
    private static readonly string MinusSprite = "training_minus";
    private static readonly string FormSprite = "info_form";
    private static readonly string EnergySprite = "info_energy";

    [SerializeField]
    private UILabel skillLabel;
    [SerializeField]
    private UILabel costLabel;
    /// <summary>
    /// PrepareEFBar uses elements 0 and 1 of both icon arrays, so each needs at least two sprites.
    /// </summary>
    [SerializeField]
    private UISprite[] iconDec = new UISprite[0];
    [SerializeField]
    private UISprite[] iconInc = new UISprite[0];
    [SerializeField]
    private UISprite skillIcon;
    [SerializeField]
    private UISlider progressBar;
    [SerializeField]
    private ImageBar costBar;
    [SerializeField]
    private ImageBar signBar;

    private DataManager dataManager;
    /// <summary>
    /// Form and energy changes from the store; positive values fill segments right of centre,
    /// negative values left of centre.
    /// </summary>
    private float form;
    private float energy;
    private int xp;
    private Cost cost;

    /// <summary>
    /// Read by PITrainingTab on click and stored as the game state's ConsecutiveTrainingDays.
    /// </summary>
    public int consecutiveDays;
    public TrainingType trainingType;
    public Skill skill;
    public SkillGroupType skillGroup;
    public PlayerRoleGroup playerRoleGroup;


    void Awake()
    {
        dataManager = FindObjectOfType(typeof(DataManager)) as DataManager;
    }

    void Start()
    {
        // Clicks are sent as messages to the parent PITrainingTab, which then reads this item's
        // public fields.
        GetComponent<UIButtonMessage>().target = NGUITools.FindInParents<PITrainingTab>(gameObject).gameObject;
    }

    public void SetupForSkillGroup(SkillGroupType skillGroup, int consecutiveDays)
    {
        trainingType = TrainingType.SkillGroup;
        this.skillGroup = skillGroup;
        this.consecutiveDays = consecutiveDays;
        // PITrainingPage passes a value above 1 only when this group continues the last training,
        // hence the LAST tag.
        if (consecutiveDays > 1)
        {
            skillLabel.text = skillGroup.ToString().ToUpper() + " (LAST)";
        }
        else
        {
            skillLabel.text = skillGroup.ToString().ToUpper();
        }
        
        cost = dataManager.TrainingStore.GetCostForTraining(skillGroup);
        xp = 0;

        // The progress bar is hidden for both kinds of setup.
        progressBar.gameObject.SetActive(false);

        form = dataManager.TrainingStore.GetForm(skillGroup, consecutiveDays);
        energy = dataManager.TrainingStore.GetEnergy(skillGroup, consecutiveDays);
        PrepareEFBar();

        PrepareCostLabel();
    }

    public void SetupForRest(int consecutiveDays)
    {
        trainingType = TrainingType.Rest;
        this.consecutiveDays = consecutiveDays;
        if (consecutiveDays > 1)
        {
            skillLabel.text = "REST (LAST)";
        }
        else
        {
            skillLabel.text = "REST";
        }

        cost = dataManager.TrainingStore.GetCostForRestTraining();
        xp = 0;

        progressBar.gameObject.SetActive(false);

        form = dataManager.TrainingStore.GetRestForm(consecutiveDays);
        energy = dataManager.TrainingStore.GetRestEnergy(consecutiveDays);
        PrepareEFBar();

        PrepareCostLabel();
    }

    private void PrepareEFBar()
    {
        // Scales the value to bars in one half, e.g. with 10 bars and form 0.4: 0.4*10/1/2 = 2
        // bars.
        int formBars = Mathf.RoundToInt(form * costBar.GetNumBars() / MaxBarValue / 2f);
        int energyBars = Mathf.RoundToInt(energy * costBar.GetNumBars() / MaxBarValue / 2f);

        // A value past half the bar is clamped to half of GetNumBars with its sign kept, and a
        // warning is logged; e.g. 10 bars and form 1.4 give 7, clamped to 5.
        if (Mathf.Abs(formBars) > (costBar.GetNumBars() / 2))
        {
            Debug.LogWarning("Training bar scale not big enough for form. (" + form + " vs " + MaxBarValue + ")");
            formBars = ((int)Mathf.Sign(formBars)) * (costBar.GetNumBars() / 2);
        }
        if (Mathf.Abs(energyBars) > (costBar.GetNumBars() / 2))
        {
            Debug.LogWarning("Training bar scale not big enough for energy. (" + energy + " vs " + MaxBarValue + ")");
            energyBars = ((int)Mathf.Sign(energyBars)) * (costBar.GetNumBars() / 2);
        }

        // Each slot holds bit 1 for form and bit 2 for energy, so 3 means both cover it; e.g. with
        // 10 bars, form -2 sets slots 4 and 3 and energy +1 sets slot 5.
        int[] barChanges = new int[costBar.GetNumBars()];
        if (formBars < 0)
        {
            for (int j = 0; j < -formBars; ++j)
            {
                barChanges[(costBar.GetNumBars() / 2) - 1 - j] |= 1;
            }
        }
        else if (formBars > 0)
        {
            for (int j = 0; j < formBars; ++j)
            {
                barChanges[(costBar.GetNumBars() / 2) + j] |= 1;
            }
        }

        if (energyBars < 0)
        {
            for (int j = 0; j < -energyBars; ++j)
            {
                barChanges[(costBar.GetNumBars() / 2) - 1 - j] |= 2;
            }
        }
        else if (energyBars > 0)
        {
            for (int j = 0; j < energyBars; ++j)
            {
                barChanges[(costBar.GetNumBars() / 2) + j] |= 2;
            }
        }

        for (int i = 0; i < costBar.GetNumBars(); ++i)
        {
            // Slots left of centre show a minus sign and slots right of it a plus sign; empty
            // slots clear the sign with null.
            string sign = i < (costBar.GetNumBars() / 2) ? MinusSprite : PlusSprite;
            switch (barChanges[i])
            {
                case 0:
                    costBar.SetBarSprite(i, EmptySprite);
                    signBar.SetBarSprite(i, null);
                    break;
                case 1:
                    costBar.SetBarSprite(i, FormFullSprite);
                    signBar.SetBarSprite(i, sign);
                    break;
                case 2:
                    costBar.SetBarSprite(i, EnergyFullSprite);
                    signBar.SetBarSprite(i, sign);
                    break;
                case 3:
                    costBar.SetBarSprite(i, EnergyFormFullSprite);
                    signBar.SetBarSprite(i, sign);
                    break;
            }
        }

        // All four icons are hidden first, so a reused item shows nothing left over from an
        // earlier setup.
        iconInc[0].gameObject.SetActive(false);
        iconInc[1].gameObject.SetActive(false);
        iconDec[0].gameObject.SetActive(false);
        iconDec[1].gameObject.SetActive(false);
        // When form and energy move the same way, both icons on that side are used; otherwise each
        // goes into slot 0 on its own side, and a zero value shows no icon.
        if (form > 0f && energy > 0f)
        {
            iconInc[0].gameObject.SetActive(true);
            iconInc[0].spriteName = FormSprite;
            iconInc[1].gameObject.SetActive(true);
            iconInc[1].spriteName = EnergySprite;
        }
        else if (form < 0f && energy < 0f)
        {
            iconDec[0].gameObject.SetActive(true);
            iconDec[0].spriteName = FormSprite;
            iconDec[1].gameObject.SetActive(true);
            iconDec[1].spriteName = EnergySprite;
        }
        else
        {
            if (form > 0f)
            {
                iconInc[0].gameObject.SetActive(true);
                iconInc[0].spriteName = FormSprite;
            }
            else if (form < 0f)
            {
                iconDec[0].gameObject.SetActive(true);
                iconDec[0].spriteName = FormSprite;
            }

            if (energy > 0f)
            {
                iconInc[0].gameObject.SetActive(true);
                iconInc[0].spriteName = EnergySprite;
            }
            else if (energy < 0f)
            {
                iconDec[0].gameObject.SetActive(true);
                iconDec[0].spriteName = EnergySprite;
            }
        }
    }

    private void PrepareCostLabel()
    {
        // MLBucks amounts get a text marker before the number; other currencies use the current
        // culture's currency format with no decimals.
        if (cost.CurrencyType == CurrencyType.MLBucks)
        {
            costLabel.text = "(mlbuckicon) " + cost.Amount;
        }
        else
        {
            costLabel.text = cost.Amount.ToString("C0");
        }
    }
}
