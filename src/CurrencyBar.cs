/*
 * Runs the overlay bar at the top of the screen, which shows the current month and year, coin and
 * buck balances, optional close and help buttons, and a calendar dropdown. Static Show/Hide go
 * through ScreenManager, and ScreenManager calls OnShow or OnHide here. OnShow sets which optional
 * buttons are usable, fills the labels, and subscribes to the end-of-day event so the date stays
 * current. The calendarOpen flag and the chevron's look must change together, and
 * ToggleCalendarOpened is the only place that changes them.
 */
using System;
using CYVERA;
using CYVERA.Network;
using UnityEngine;
using ObjectPersistence;

public class CurrencyBar : ScreenBase
{
    public enum CloseButtonState { Visible, Hidden }
    public enum HelpButtonState { Visible, Hidden }

    [SerializeField]
    private BoxButton closeButton;
    [SerializeField]
    private BoxButton helpButton;
    [SerializeField]
    private ButtonWrapper dateButton;
    [SerializeField]
    private ButtonWrapper coinButton;
    [SerializeField]
    private ButtonWrapper buckButton;
    [SerializeField]
    private GameObject dropDownChevron;
    [SerializeField]
    private UILabel monthLabel;
    [SerializeField]
    private UILabel yearLabel;
    [SerializeField]
    private UILabel coinLabel;
    [SerializeField]
    private UILabel buckLabel;
    [SerializeField]
    private UISprite closeIcon;
    [SerializeField]
    private UISprite helpIcon;
    [SerializeField]
    private UISprite dropdownSprite;
    /// <summary>
    /// Both states fall back to Hidden on every show unless a show argument turns them on.
    /// </summary>
    private CloseButtonState closeButtonState = CloseButtonState.Hidden;
    private HelpButtonState helpButtonState = HelpButtonState.Hidden;

    public static float Height = 34;
    private bool calendarOpen;
    private static readonly String DropdownUp = "CalendarUpArrow";
    private static readonly String DropdownDown = "CalendarDownArrow";


    // Show and Hide methods

    public static void Show()
    {
        ScreenManager.ShowOverlay("CurrencyBar");
    }

    public static void Show(params object[] args)
    {
        ScreenManager.ShowOverlay("CurrencyBar", args);
    }

    public static void Hide()
    {
        ScreenManager.HideOverlay("CurrencyBar");
    }


    // ScreenBase

    protected override void OnShow()
    {
        closeButtonState = CloseButtonState.Hidden;
        helpButtonState = HelpButtonState.Hidden;

        Layout();

        UpdateInfo();
        // OnHide removes this subscription, so UpdateDate only runs while the bar is shown.
        CYVERAGameState.Instance.OnEndOfDayEvent += UpdateDate;
    }

    protected override void OnShow(params object[] args)
    {
        closeButtonState = CloseButtonState.Hidden;
        helpButtonState = HelpButtonState.Hidden;

        // Any argument whose type is not one of the two button-state enums is ignored; if an enum
        // appears more than once, the last one wins.
        for (int i = 0; i < args.Length; ++i)
        {
            if (args[i] is CloseButtonState)
            {
                closeButtonState = (CloseButtonState)args[i];
            }
            if (args[i] is HelpButtonState)
            {
                helpButtonState = (HelpButtonState)args[i];
            }
        }

        Layout();

        UpdateInfo();
        CYVERAGameState.Instance.OnEndOfDayEvent += UpdateDate;
    }

    protected override void OnHide()
    {
        CYVERAGameState.Instance.OnEndOfDayEvent -= UpdateDate;
    }

    private void Layout()
    {
        if (closeButtonState == CloseButtonState.Hidden)
        {
            closeButton.GetComponent<BoxButton>().SetState(BoxButton.eButtonState.Disabled);
            // Zero alpha makes the icon invisible while its button is disabled.
            closeIcon.color = new Color(0.5f, 0.5f, 0.5f, 0);
        }
        else
        {
            closeButton.GetComponent<BoxButton>().SetState(BoxButton.eButtonState.Enabled);
            closeIcon.color = Color.white;
        }

        if (helpButtonState == HelpButtonState.Hidden)
        {
            helpButton.GetComponent<BoxButton>().SetState(BoxButton.eButtonState.Disabled);
            helpIcon.color = new Color(0.5f, 0.5f, 0.5f, 0);
        }
        else
        {
            helpButton.GetComponent<BoxButton>().SetState(BoxButton.eButtonState.Enabled);
            helpIcon.color = Color.white;
        }
    }

    private void UpdateDate()
    {
        monthLabel.text = CYVERAGameState.Instance.CurrentDate.ToMonthString().ToUpper();
        yearLabel.text = CYVERAGameState.Instance.CurrentDate.ToYearString().ToUpper();
    }
    
    private void UpdateInfo()
    {
        UpdateDate();

        // Each balance is shown after a marker, so 250 coins become "(coin)250".
        coinLabel.text = "(coin)" + CYVERAGameState.Instance.InGameCurrency;
        buckLabel.text = "(buck)" + CYVERAGameState.Instance.MLBucks;
    }

    private void OnCloseClicked()
    {
        // Passing false only resets the chevron and the flag without a screen change, so the bar
        // does not stay marked open after the screen group is replaced.
        if (calendarOpen)
        {
            ToggleCalendarOpened(false);
        }
        ScreenManager.LoadScreenGroup("BootFlowScreenGroup", ScreenManager.LoadMode.Replace);
    }

    private void OnHelpClicked()
    {
        // Sends "OnHelpTriggered" to active objects, so whichever screen listens for it handles
        // the help request.
        NGUITools.Broadcast("OnHelpTriggered");
    }

    private void OnCoinButtonClicked()
    {
        ScreenManager.ShowOverlay("CurrencyPopup", ObjectPersistence.CurrencyType.InGameCurrency);
    }

    private void OnMLBuckButtonClicked()
    {
        ScreenManager.ShowOverlay("CurrencyPopup", ObjectPersistence.CurrencyType.MLBucks);
    }

    public void OnCalendarButtonClicked()
    {
        // Always passes true, so the same button both opens the Calendar screen and returns from
        // it.
        ToggleCalendarOpened(true);
    }

    public void ToggleCalendarOpened(bool transition)
    {
        if (calendarOpen)
        {
            dropDownChevron.transform.localRotation = Quaternion.identity;
            dropdownSprite.spriteName = DropdownDown;

            calendarOpen = false;

            if (transition)
            {
                // Before returning, the loaded Calendar's PrevScreenDataCache is cleared; the cast
                // result is used without a null check, so a Calendar screen must already be
                // loaded.
                var _calendarScreen = ScreenManager.GetLoadedScreen("Calendar") as Calendar;
                _calendarScreen.PrevScreenDataCache = null;

                ScreenManager.ShowPreviousScreen();
            }
        }
        else
        {
            // A 180-degree turn on z flips the chevron, and the sprite swap shows the up arrow
            // while the calendar is open.
            dropDownChevron.transform.localRotation = Quaternion.Euler(0, 0, 180);
            dropdownSprite.spriteName = DropdownUp;

            calendarOpen = true;

            if (transition)
            {
                ScreenManager.ShowScreen("Calendar");
            }
        }
    }

    private void OnRefresh()
    {
        // CurrencyPopup broadcasts "OnRefresh" after a purchase, which reaches here and redraws
        // the date and both balances.
        UpdateInfo();
    }
}
