/*
 * Drives a slide-in calendar panel through four states: Expand, Peek, Tuck and Hide. Its static
 * methods forward to the one instance stored in Awake, so none of them can be called before that
 * Awake has run. Each state method refreshes the currency and date labels, moves the panel and the
 * optional day panel to named transition targets, records panelState and restyles the nav button
 * and header. Toggle switches between Expand and Peek while moving the other hub panels the
 * opposite way. A UI resize is deferred to the next LateUpdate, which recomputes the Expand target
 * from the screen height.
 */
using UnityEngine;

public class CalendarPanel : MonoBehaviour
{
    /// <summary>
    /// Holds the component from the most recent Awake; every static entry point goes through it.
    /// </summary>
    private static CalendarPanel instance;

	[SerializeField]
	private UIDraggablePanel calendarDayPanel;

    private TransitionTargets transition;

	[SerializeField]
	private TransitionTargets datePanelTransition;
	
    private Hub.PanelState panelState;

    [SerializeField]
    private UILabel currency;

    [SerializeField]
    private UILabel mlBucks;

    [SerializeField]
    private UILabel dateLabel;

    [SerializeField]
    private CalendarGrid calendarGrid;
    
    [SerializeField]
    private UISprite navButtonSprite;

	[SerializeField]
	private TeamColorWidget labelColor;

	[SerializeField]
	private UISprite headerButtonBacking;

	private static readonly string BackingNormal = "date_backing";

	private static readonly string BackingHighlight = "black_button";

	private TeamColorWidget headerButtonBackingColor;

    /// <summary>
    /// OnUIResized sets this flag and LateUpdate clears it after one ResizeTransitions call, so
    /// several resizes within one frame cost a single recomputation.
    /// </summary>
    private bool resizeTransitions;

    private void Awake()
    {
        instance = this;
        transition = GetComponent<TransitionTargets>();
		headerButtonBackingColor = headerButtonBacking.GetComponent<TeamColorWidget>();
    }

    private void Start()
    {
        // The panel starts at its Hide target without animating.
        transition.ForceToTarget("Hide");
		if(calendarDayPanel != null)
		{
        	calendarDayPanel.RestrictWithinBounds(true);
		}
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
        // Only the recorded state changes and the panel is not moved. A later Toggle from Hide
        // then only refreshes the labels and plays the sound.
        instance.panelState = Hub.PanelState.Hide;
    }

    private void UpdateInfo()
    {
        // Both currency labels use the same logic: a Cost is built from the stored amount and its
        // currency type, then shown through ToString.
        var cost = new ObjectPersistence.Cost(ObjectPersistence.CYVERAGameState.Instance.InGameCurrency, ObjectPersistence.CurrencyType.InGameCurrency, 0);
        currency.text = cost.ToString();

        cost = new ObjectPersistence.Cost(ObjectPersistence.CYVERAGameState.Instance.MLBucks, ObjectPersistence.CurrencyType.MLBucks, 0);
        mlBucks.text = cost.ToString();

        dateLabel.text = ObjectPersistence.CYVERAGameState.Instance.CurrentDate.ToString().ToUpper();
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
		// Example: a ScreenDipHeight of 960 puts the Expand target at y = -920.
		transition.SetTarget("Expand", new Vector3(0, -ScreenManager.ScreenDipHeight +  40f, 0));
    }
    
    
    public static void Toggle()
    {
        instance.DoToggle();
    }

    private void DoToggle()
    {
        UpdateInfo();
        // Peek and Tuck both lead to Expand, and Expand goes back to Peek. Hide matches no branch,
        // so only the labels refresh and the sound plays.
        if (panelState == Hub.PanelState.Peek || panelState == Hub.PanelState.Tuck)
        {

			MatchLobbyPanel.Hide();
            PlayerInfoPanel.Tuck();
            // The other panels are pushed out of the way before this panel expands. The Expand
            // branch below brings the news, player info and side panels back.
            NewsPanel.Hide(new Vector3(0, -1, 0));
            Hub.HideSidePanels();
            DoExpand();
        }
        else if (panelState == Hub.PanelState.Expand)
        {
            NewsPanel.Show();
            PlayerInfoPanel.Peek();
            Hub.PeekSidePanels();
            DoPeek();
        }
        AudioController.Play("UI_Panel");
    }

    public static void Expand()
    {
        instance.DoExpand();
    }

    private void DoExpand()
    {
        UpdateInfo();
        // Only Expand rebuilds the calendar grid, so the grid reflects the date as of the last
        // Expand.
        calendarGrid.Populate();
        transition.TransitionToTarget("Expand");
		// The day panel transition runs only when a calendarDayPanel is assigned. Expand and Peek
		// show the day panel, while Hide and Tuck hide it.
		if(calendarDayPanel != null)
		{
			datePanelTransition.TransitionToTarget("Show");
		}
        panelState = Hub.PanelState.Expand;
        navButtonSprite.spriteName = UiConstants.NavButtonSpriteXWhite;
        navButtonSprite.color = UiConstants.NavButtonCloseColor;

		labelColor.colorLookup = TeamUI.ColorLookup.ButtonHighlightText;
		labelColor.UpdateWidget();
		headerButtonBacking.spriteName = BackingHighlight;
		// Enabling the header's TeamColorWidget lets it tint the highlight backing. Peek and Tuck
		// disable it and reset the colour to white.
		headerButtonBackingColor.enabled = true;
		headerButtonBackingColor.UpdateWidget();
    }

    public static void Peek()
    {
        instance.DoPeek();
    }

    private void DoPeek()
    {
        UpdateInfo();
        transition.TransitionToTarget("Peek");
		if(calendarDayPanel != null)
		{
			datePanelTransition.TransitionToTarget("Show");
		}
        panelState = Hub.PanelState.Peek;
        navButtonSprite.spriteName = UiConstants.NavButtonSpriteDown;
        navButtonSprite.color = UiConstants.NavButtonOpenColor;

		labelColor.colorLookup = TeamUI.ColorLookup.HighlightText;
		labelColor.UpdateWidget();
		headerButtonBacking.spriteName = BackingNormal;
		headerButtonBackingColor.enabled = false;
		headerButtonBacking.color = Color.white;
    }

    public static void Hide()
    {
        instance.DoHide();
    }

    private void DoHide()
    {
        UpdateInfo();
        transition.TransitionToTarget("Hide");
		if(calendarDayPanel != null)
		{
			datePanelTransition.TransitionToTarget("Hide");
		}
        panelState = Hub.PanelState.Hide;
    }

    public static void Tuck()
    {
        instance.DoTuck();
    }

    private void DoTuck()
    {
        UpdateInfo();
        // Tuck reuses the Peek position but hides the day panel and records Tuck, which Toggle
        // treats the same as Peek.
        transition.TransitionToTarget("Peek");
		if(calendarDayPanel != null)
		{
			datePanelTransition.TransitionToTarget("Hide");
		}
        panelState = Hub.PanelState.Tuck;
        navButtonSprite.spriteName = UiConstants.NavButtonSpriteDown;
        navButtonSprite.color = UiConstants.NavButtonOpenColor;

		labelColor.colorLookup = TeamUI.ColorLookup.HighlightText;
		labelColor.UpdateWidget();
		headerButtonBacking.spriteName = BackingNormal;
		headerButtonBackingColor.enabled = false;
		headerButtonBacking.color = Color.white;
    }
}
