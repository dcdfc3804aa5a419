/*
 * Drives the hub's player info panel. One scene instance, reached through static methods, slides
 * between the Hide, Peek, Tuck and Expand transition targets. On peek, tuck or expand it refreshes
 * the human player's name, overall level, form, energy, role and team logo, and it switches which
 * of five detail tabs is visible. Toggling between Peek/Tuck and Expand also moves the calendar,
 * store, news and career panels. Screen resizes are recorded and applied once in the next
 * LateUpdate. Awake must have run before any static call, because every static method dereferences
 * the instance.
 */
using ObjectPersistence;
using UnityEngine;

public class PlayerInfoPanel : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; every static entry point forwards to it, so calling one before Awake throws a
    /// NullReferenceException.
    /// </summary>
    private static PlayerInfoPanel instance;

    private Hub.PanelState panelState;
    private TransitionTargets transition;
    /// <summary>
    /// Set by resize notifications and cleared in LateUpdate, so several resizes in one frame cause
    /// only one recompute.
    /// </summary>
    private bool resizeTransitions;

    [SerializeField] private UILabel playerName;
    [SerializeField] private UILabel ovrLabel;
    [SerializeField] private UISlider levelProgress;
    [SerializeField] private ImageBar formBar;
    [SerializeField] private ImageBar energyBar;

    [SerializeField] private UILabel positionLabel;

    [SerializeField] private UITexture teamLogo;

    [SerializeField] private GameObject inventoryPanel;
    [SerializeField] private GameObject skillsPanel;
    [SerializeField] private GameObject statsPanel;
    [SerializeField] private GameObject equipmentPanel;
    [SerializeField] private GameObject trainingPanel;

    [SerializeField] private UISprite navButtonSprite;

    private PISkillsTab skillsTab;
    private PITrainingTab trainingTab;

    [SerializeField] private EquipList equipList;
    [SerializeField] private InventoryList inventoryList;

    private SimManager simManager;

    [SerializeField] private UIImageButton playButton;
    [SerializeField] private UILabel playLabel;

    private void Awake()
    {
        instance = this;
        transition = GetComponent<TransitionTargets>();
        skillsTab = skillsPanel.GetComponent<PISkillsTab>();
        trainingTab = trainingPanel.GetComponent<PITrainingTab>();
    }

    private void Start()
    {
        // If this returns null, UpdateInfo looks the manager up again on each refresh.
        simManager = FindObjectOfType(typeof(SimManager)) as SimManager;
        // Starts hidden, snapping to the Hide target without animating.
        ResetPanel();
    }

    private void LateUpdate()
    {
        if (resizeTransitions)
        {
            ResizeTransitions();
            resizeTransitions = false;
        }
    }

    public static void ResetPanel()
    {
        instance.panelState = Hub.PanelState.Hide;
        instance.transition.ForceToTarget("Hide");
    }

    public static void OnUIResized()
    {
        instance.DoOnUIResized();
    }

    private void DoOnUIResized()
    {
        resizeTransitions = true;
    }

    private void ResizeTransitions()
    {
        // The expanded position follows the screen height; for example, a dip height of 640 puts
        // the Expand target at y 590.
        transition.SetTarget("Expand", new Vector3(0, (ScreenManager.ScreenDipHeight - 50), 0));
        skillsTab.OnUIResized();
        equipList.OnUIResized();
        inventoryList.OnUIResized();
    }

    private void EnablePlay(bool enable)
    {
        playButton.gameObject.SetActive(enable);
    }

    private void UpdateInfo()
    {
        IPlayer player = CYVERAGameState.Instance.HumanPlayer;

        playerName.text = player.Name;

        ovrLabel.text = player.GetSkill(SkillType.OVR).ToLevel().ToString();

        levelProgress.sliderValue = player.GetSkill(SkillType.OVR).percentageNeededForNextLevel();

        // The fill count scales the stat to the bar's segments: with Form 50, 10 bars and MaxForm
        // 100, the call asks for 5 filled segments.
        formBar.FillBars("form_full", "form_empty", player.Form * formBar.GetNumBars() / Constants.MaxForm);
        energyBar.FillBars("energy_full", "form_empty", player.Energy * energyBar.GetNumBars() / Constants.MaxEnergy);

        positionLabel.text = Constants.RoleToShortString(player.Role);

        teamLogo.mainTexture = UiAssetCache.PlayerTeamLogo;

        // Retried here, so a null lookup in Start is tried again on every refresh.
        if (null == simManager)
        {
            simManager = FindObjectOfType(typeof(SimManager)) as SimManager;
        }

        bool needsToTrain = false;
        if (needsToTrain)
        {
            playLabel.text = "TRAIN";
        }
        else if (simManager.UserSim != null)
        {
            // PLAY is shown while the sim manager holds a user sim; otherwise the label falls
            // through to REST.
            playLabel.text = "PLAY";
        }
        else
        {
            playLabel.text = "REST";
        }
    }

    public static void Toggle()
    {
        instance.DoToggle();
    }

    private void DoToggle()
    {
        // Only Peek and Tuck lead to Expand, and only Expand returns to Peek; from Hide nothing
        // moves, but the sound still plays.
        if (panelState == Hub.PanelState.Peek || panelState == Hub.PanelState.Tuck)
        {
            // The other hub panels are tucked or hidden before this one expands; the reverse
            // branch brings them back to their peek or shown states.
            CalendarPanel.Tuck();
            StorePanel.Hide();
            NewsPanel.Hide(new Vector3(0, 1, 0));
            CareerPanel.Hide();
            DoExpand();
        }
        else if (panelState == Hub.PanelState.Expand)
        {
            CalendarPanel.Peek();
            StorePanel.Peek();
            NewsPanel.Show();
            CareerPanel.Peek();
            DoPeek();
        }

        AudioController.Play("UI_Panel", 1f, 0, 0);
    }

    public static void Expand()
    {
        instance.DoExpand();
    }

    private void DoExpand()
    {
        // Refreshes player data before animating; PlayerInfoTabPanel.Show then re-selects the
        // remembered tab, which calls back into SelectInfoTab.
        UpdateInfo();
        EnablePlay(false);
        transition.TransitionToTarget("Expand");
        panelState = Hub.PanelState.Expand;
        PlayerInfoTabPanel.Show();
        navButtonSprite.spriteName = UiConstants.NavButtonSpriteDownWhite;
        navButtonSprite.color = UiConstants.NavButtonCloseColor;
    }

    public static void Peek()
    {
        instance.DoPeek();
    }

    private void DoPeek()
    {
        UpdateInfo();
        // Peek is the only state that shows the play button.
        EnablePlay(true);
        transition.TransitionToTarget("Peek");
        panelState = Hub.PanelState.Peek;
        PlayerInfoTabPanel.Hide();
        navButtonSprite.spriteName = UiConstants.NavButtonSpriteUp;
        navButtonSprite.color = UiConstants.NavButtonOpenColor;
    }

    public static void Hide()
    {
        instance.DoHide();
    }

    private void DoHide()
    {
        // Unlike the other states, hiding skips UpdateInfo and leaves the nav button sprite and
        // color as they were.
        EnablePlay(false);
        transition.TransitionToTarget("Hide");
        panelState = Hub.PanelState.Hide;
        PlayerInfoTabPanel.Hide();
    }


    public static void Tuck()
    {
        instance.DoTuck();
    }

    private void DoTuck()
    {
        UpdateInfo();
        EnablePlay(false);
        transition.TransitionToTarget("Tuck");
        panelState = Hub.PanelState.Tuck;
        PlayerInfoTabPanel.Hide();
        navButtonSprite.spriteName = UiConstants.NavButtonSpriteUp;
        navButtonSprite.color = UiConstants.NavButtonOpenColor;
    }

    public static void SelectInfoTab(string tab)
    {
        instance.DoSelectInfoTab(tab);
    }

    private void DoSelectInfoTab(string tab)
    {
        // ActivateTab syncs the tab strip's highlight; it is skipped outside play mode.
        if (Application.isPlaying)
        {
            PlayerInfoTabPanel.ActivateTab(tab);
        }

        // Each branch enables exactly one of the five panels and refreshes its content; an
        // unrecognised tab name changes nothing.
        if (tab == "inventory")
        {
            NGUITools.SetActiveSelf(inventoryPanel, true);
            NGUITools.SetActiveSelf(skillsPanel, false);
            NGUITools.SetActiveSelf(statsPanel, false);
            NGUITools.SetActiveSelf(equipmentPanel, false);
            NGUITools.SetActiveSelf(trainingPanel, false);

            inventoryList.Refresh();
        }
        else if (tab == "skills")
        {
            // The skills content is refreshed before its panel is activated, whereas the other
            // tabs refresh after activation.
            skillsTab.UpdateInfo();
            NGUITools.SetActiveSelf(inventoryPanel, false);
            NGUITools.SetActiveSelf(skillsPanel, true);
            NGUITools.SetActiveSelf(statsPanel, false);
            NGUITools.SetActiveSelf(equipmentPanel, false);
            NGUITools.SetActiveSelf(trainingPanel, false);
        }
        else if (tab == "stats")
        {
            NGUITools.SetActiveSelf(inventoryPanel, false);
            NGUITools.SetActiveSelf(skillsPanel, false);
            NGUITools.SetActiveSelf(statsPanel, true);
            NGUITools.SetActiveSelf(equipmentPanel, false);
            NGUITools.SetActiveSelf(trainingPanel, false);
            // The stats component is fetched on each selection instead of being cached in Awake.
            statsPanel.GetComponent<PIStatsTab>().PopulateStats();
        }
        else if (tab == "equipment")
        {
            NGUITools.SetActiveSelf(inventoryPanel, false);
            NGUITools.SetActiveSelf(skillsPanel, false);
            NGUITools.SetActiveSelf(statsPanel, false);
            NGUITools.SetActiveSelf(equipmentPanel, true);
            NGUITools.SetActiveSelf(trainingPanel, false);
            equipList.Refresh();
        }
        else if (tab == "training")
        {
            NGUITools.SetActiveSelf(inventoryPanel, false);
            NGUITools.SetActiveSelf(skillsPanel, false);
            NGUITools.SetActiveSelf(statsPanel, false);
            NGUITools.SetActiveSelf(equipmentPanel, false);
            NGUITools.SetActiveSelf(trainingPanel, true);
            trainingTab.UpdateInfo();
        }
    }

}
