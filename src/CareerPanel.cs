/*
 * Drives the sliding career side panel through its Hide, Peek and Expand positions and the tab
 * beside it. It also shows a promotion or demotion message and switches between the info, goals
 * and history sub-panels. Callers use static wrappers that forward to the single instance stored
 * in Awake. Screen resizes only set a flag, and LateUpdate then rebuilds the transition targets
 * and resizes the sub-panels. Expanding always selects the first category button, which in turn
 * refreshes the message and the visible sub-panel.
 */
using UnityEngine;

using ObjectPersistence;

public class CareerPanel : MonoBehaviour
{
    /// <summary>
    /// Every static method dereferences this field, so it must not be called before Awake has run.
    /// </summary>
    private static CareerPanel instance;

    /// <summary>
    /// This is the tab's width: Hide lies this far past Peek, and Tuck lies this far past Poke.
    /// </summary>
    private static readonly float TabSize = 16f;

    /// <summary>
    /// DoExpand selects the first entry, so the array needs at least one button.
    /// </summary>
    [SerializeField] CareerCategoryButton[] careerCategoryButtons = new CareerCategoryButton[0];

    [SerializeField] float topMargin = 120f;
    [SerializeField] float bottomMargin = 120f;

    private Hub.PanelState panelState;
    private TransitionTargets transition;
    private TransitionTargets tabTransition;
    /// <summary>
    /// Several resize notifications in a single frame lead to one rebuild in LateUpdate.
    /// </summary>
    private bool resizeTransitions;

    private CareerEvaluationPanel evaluationPanel;
    private DataManager dataManager;

    [SerializeField] UILabel careerConsole;
    [SerializeField] GameObject tab;
    [SerializeField] UILabel tabLabel;

    private CareerCategoryButton currentCategory;
    [SerializeField] UISprite selectedCategorySprite;
    [SerializeField] CareerInfoPanel infoPanel;
    [SerializeField] CareerGoalPanel goalsPanel;
    [SerializeField] CareerHistoryPanel historyPanel;
    [SerializeField] GameObject categories;

    private UIDraggablePanelWithSwipes dragPanel;

    private void Awake()
    {
        instance = this;
        transition = GetComponent<TransitionTargets>();
        tabTransition = tab.GetComponent<TransitionTargets>();
    }

    private void Start()
    {
        dataManager = FindObjectOfType(typeof(DataManager)) as DataManager;
        // The lookup includes inactive children, and indexing [0] throws if there is no
        // CareerEvaluationPanel under this object.
        evaluationPanel = GetComponentsInChildren<CareerEvaluationPanel>(true)[0];
        ResetPanel();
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

    private void LateUpdate()
    {
        if (resizeTransitions)
        {
            ResizeTransitions();
            resizeTransitions = false;
        }
    }

    private void ResizeTransitions()
    {
        // With a screen width of 768, Hide is at x = 784 and Peek at x = 768.
        transition.SetTarget("Hide",
            new Vector3(ScreenManager.ScreenDipWidth + TabSize, 0f, 0f));
        transition.SetTarget("Peek",
            new Vector3(ScreenManager.ScreenDipWidth, 0f, 0f));

        // Poke places the tab at the left edge, at -width/2 in local space, and Tuck places it
        // TabSize further right.
        Vector3 newPoke = tab.transform.localPosition;
        newPoke.x = -ScreenManager.ScreenDipWidth / 2f;
        tabTransition.SetTarget("Poke", newPoke);

        newPoke.x += TabSize;
        tabTransition.SetTarget("Tuck", newPoke);
        tabTransition.ForceToTarget("Tuck");

        tabLabel.text = "CAREER";

        // After a resize the panel is always snapped to Hide.
        transition.ForceToTarget("Hide");

        evaluationPanel.transform.localPosition = new Vector3(0f, ScreenManager.ScreenDipHeight / 2f - topMargin, 0f);
        // Each sub-panel starts below the evaluation panel's measured height plus a 4-unit gap.
        // The info panel takes 6 extra bottom margin, and the goals and history panels take 64.
        infoPanel.Resize(topMargin + NGUIMath.CalculateRelativeWidgetBounds(evaluationPanel.transform).size.y + 4f, bottomMargin + 6f);
        goalsPanel.Resize(topMargin + NGUIMath.CalculateRelativeWidgetBounds(evaluationPanel.transform).size.y + 4f, bottomMargin + 64f);
        historyPanel.Resize(topMargin + NGUIMath.CalculateRelativeWidgetBounds(evaluationPanel.transform).size.y + 4f, bottomMargin + 64f);
    }

    private void UpdateInfo()
    {
        string msg = string.Empty;

        evaluationPanel.UpdateInfo();
        Tier playerTier = ObjectPersistence.CYVERAGameState.Instance.HumanPlayer.Team.TeamTier;
        Tier selectTier = dataManager.Promoter.SelectTier(ObjectPersistence.CYVERAGameState.Instance.HumanPlayer);
        // The percentage is used only when the tiers match, to decide whether a near-demotion or
        // near-promotion note is added.
        float perc = dataManager.Promoter.GetSelectedTierPercentage(ObjectPersistence.CYVERAGameState.Instance.HumanPlayer);
        // A selected lowest tier while still at CYVERA tier is read as a career not yet started.
        if (selectTier == Tier.A_Advanced && playerTier == Tier.CYVERA)
        {
            msg = "(Career has not yet begun.)";
        }
        else if (selectTier == playerTier)
        {
            msg = "Keep building your skills and stats to get promoted!\n\n";

            if (ObjectPersistence.CYVERAGameState.Instance.CurrentDate.Day > 15)
            {
                if (perc < 0.1f)
                {
                    msg += "You're getting close to being demoted!";
                }
                else if (perc > 0.9f)
                {
                    msg += "You're getting close to being promoted!";
                }
            }
        }
        else if (selectTier == playerTier - 1)
        {
            // [993333] and [33cc33] are NGUI colour tags, and [-] ends the colour.
            msg = "[993333]You are in danger of being demoted!\n\n[-]";
        }
        else if (selectTier == playerTier + 1)
        {
            msg = "[33cc33]Keep it up and you will soon be promoted!\n\n[-]";
        }

        careerConsole.text = msg;

        // Only the active tab is refreshed, and an unknown tabId refreshes nothing. UpdateInfo is
        // called only from OnCategoryClicked, which sets currentCategory first.
        switch (currentCategory.tabId)
        {
            case "info":
                UpdateInfoPanel();
                break;
            case "goals":
                UpdateGoalsPanel();
                break;
            case "history":
                UpdateHistoryPanel();
                break;
        }
    }

    private void UpdateInfoPanel()
    {
        infoPanel.UpdateInfo();
    }

    private void UpdateGoalsPanel()
    {
        goalsPanel.UpdateInfo();
    }

    private void UpdateHistoryPanel()
    {
        historyPanel.UpdateInfo();
    }

    private void OnCategoryClicked(GameObject source)
    {
        CareerCategoryButton btn = source.GetComponent<CareerCategoryButton>();

        // Slides the highlight sprite horizontally to sit under the clicked button.
        Vector3 newSelected = selectedCategorySprite.transform.localPosition;
        newSelected.x = btn.transform.localPosition.x;
        selectedCategorySprite.transform.localPosition = newSelected;

        foreach (var b in careerCategoryButtons)
        {
            b.SetSelected(b.gameObject == source);
        }

        currentCategory = btn;

        // Exactly one sub-panel is left active for each known tabId. An unknown id leaves the
        // previous panel states as they were.
        switch (btn.tabId)
        {
            case "info":
                infoPanel.gameObject.SetActive(true);
                goalsPanel.gameObject.SetActive(false);
                historyPanel.gameObject.SetActive(false);
                break;
            case "goals":
                infoPanel.gameObject.SetActive(false);
                goalsPanel.gameObject.SetActive(true);
                historyPanel.gameObject.SetActive(false);
                break;
            case "history":
                infoPanel.gameObject.SetActive(false);
                goalsPanel.gameObject.SetActive(false);
                historyPanel.gameObject.SetActive(true);
                break;
        }

        UpdateInfo();
    }

    public static void Toggle()
    {
        instance.DoToggle();
    }

    private void DoToggle()
    {
        // From Peek or Tuck, the other panels are moved away and this one expands. From Expand,
        // the others return to Peek. From Hide, only the sound plays.
        if (panelState == Hub.PanelState.Peek || panelState == Hub.PanelState.Tuck)
        {
            CalendarPanel.Tuck();
            StorePanel.Hide();

            NewsPanel.Hide(new Vector3(0f, 1f, 0f));

            PlayerInfoPanel.Tuck();
            DoExpand();
        }
        else if (panelState == Hub.PanelState.Expand)
        {
            CalendarPanel.Peek();

            NewsPanel.Show();

            PlayerInfoPanel.Peek();

            Hub.PeekSidePanels();
        }

        // The sound plays in every branch, including when the state is Hide.
        AudioController.Play("UI_Panel");
    }

    public static void Expand()
    {
        instance.DoExpand();
    }

    private void DoExpand()
    {
        // Every expand resets the view to the first category and refreshes its content.
        OnCategoryClicked(careerCategoryButtons[0].gameObject);
        transition.TransitionToTarget("Expand");
        tabTransition.TransitionToTarget("Tuck");

        // The tab label is flipped 180 degrees and reads NEWSFEED while expanded; DoPeek restores
        // both.
        tabLabel.transform.localRotation = Quaternion.Euler(0f, 0f, 180f);
        tabLabel.text = "NEWSFEED";

        panelState = Hub.PanelState.Expand;
    }

    public static void Peek()
    {
        instance.DoPeek();
    }

    private void DoPeek()
    {
        transition.TransitionToTarget("Peek");
        tabTransition.TransitionToTarget("Poke");
        tabLabel.transform.localRotation = Quaternion.identity;
        tabLabel.text = "CAREER";

        panelState = Hub.PanelState.Peek;
    }

    public static void Hide()
    {
        instance.DoHide();
    }

    /// <summary>
    /// The tab label's text and rotation are left unchanged here.
    /// </summary>
    private void DoHide()
    {
        transition.TransitionToTarget("Hide");
        tabTransition.TransitionToTarget("Tuck");

        panelState = Hub.PanelState.Hide;
    }
}
