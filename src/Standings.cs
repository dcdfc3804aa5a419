/*
 * Builds a scrolling standings table for one tier at a time: each division's teams are sorted by
 * win percentage and added as a header, one row per team and a spacer. Layout sizes the clip area,
 * drag overlay, scroll bar, prefabs and tabs from the screen and bar heights before the show
 * transitions run. When the screen finishes transitioning in, the user's team tier is selected,
 * and tab clicks select other tiers. Rows are created in a coroutine over several frames behind a
 * loading popup, and for the user's tier the panel then springs to the user's division header and
 * unblocks input.
 */
using System.Collections;
using System.Collections.Generic;
using ObjectPersistence;
using UnityEngine;

public class Standings : ScreenBase
{
    /// <summary>
    /// League and division pair naming one division to list; the order of these pairs sets the
    /// display order.
    /// </summary>
    private class LeagueDivisionPair
    {
        public readonly eLeague League;
        public readonly eDivision Division;

        public LeagueDivisionPair(eLeague league, eDivision division)
        {
            League = league;
            Division = division;
        }
    }

    #region fields
    [SerializeField]
    private UIDraggablePanel   m_scrollPanel;
    [SerializeField]
    private BoxCollider        m_draggableOverlay;
    [SerializeField]
    private UISprite           m_scrollBarBackground;
    [SerializeField]
    private TransitionTargets  m_topTransition;
    [SerializeField]
    private TransitionTargets  m_bottomTransition;
    [SerializeField]
    private BoxButton[]        m_tabs;
    [SerializeField]
    private GameObject         m_teamStatRowPrefab;       // TeamStatRow
    [SerializeField]
    private GameObject         m_teamStatHeaderPrefab;    // TeamStatHeader
    [SerializeField]
    private GameObject         m_teamStatSpacerPrefab;    // TeamStatSpacer
    [SerializeField]
    private GameObject         m_statListRoot;

    /// <summary>
    /// Position in m_headers of the header whose division holds the user's team; stays 0 if no row
    /// reports the user team.
    /// </summary>
    private int                m_userTeamHeaderIndex;
    /// <summary>
    /// Half the clip height, set by Layout; used as the panel's resting y and as the base of the
    /// scroll target.
    /// </summary>
    private float              m_scrollPanelDefaultY;
    private DataManager        m_dataManager;

    /// <summary>
    /// Height of the tab strip in dips, subtracted from the clip area; the tabs themselves are 6
    /// dips shorter.
    /// </summary>
    private readonly float     m_tabPanelHeight = 52f;
    private readonly int       m_tabCount = 4;

    /// <summary>
    /// Tab currently focused; read on each selection so the previous tab can be returned to
    /// Enabled.
    /// </summary>
    private Tier               m_selectedTier = Tier.AAA;
    /// <summary>
    /// Headers of the list being built, in display order, used to find the user's division.
    /// </summary>
    private List<GameObject>   m_headers = new List<GameObject>();

    /// <summary>
    /// Divisions to list for each tier, indexed by the Tier value cast to int; each inner array
    /// gives top-to-bottom order, so its length sets how many headers that tier shows.
    /// </summary>
    private readonly LeagueDivisionPair[][] m_leagueDivisionOrder = new LeagueDivisionPair[][]
    {
            new LeagueDivisionPair[]
            {
                new LeagueDivisionPair(eLeague.California, eDivision.Northern),
                new LeagueDivisionPair(eLeague.California, eDivision.Southern),
                new LeagueDivisionPair(eLeague.Florida, eDivision.North),
                new LeagueDivisionPair(eLeague.Florida, eDivision.South),
                new LeagueDivisionPair(eLeague.Carolina, eDivision.Northern),
                new LeagueDivisionPair(eLeague.Carolina, eDivision.Southern),
            },
            new LeagueDivisionPair[]
            {
                new LeagueDivisionPair(eLeague.Eastern, eDivision.Eastern),
                new LeagueDivisionPair(eLeague.Eastern, eDivision.Western),
                new LeagueDivisionPair(eLeague.Southern, eDivision.North),
                new LeagueDivisionPair(eLeague.Southern, eDivision.South),
                new LeagueDivisionPair(eLeague.Texas, eDivision.North),
                new LeagueDivisionPair(eLeague.Texas, eDivision.South),
            },
            new LeagueDivisionPair[]
            {
                new LeagueDivisionPair(eLeague.International, eDivision.North),
                new LeagueDivisionPair(eLeague.International, eDivision.South),
                new LeagueDivisionPair(eLeague.International, eDivision.West),
                new LeagueDivisionPair(eLeague.Pacific_Coast, eDivision.American_Northern),
                new LeagueDivisionPair(eLeague.Pacific_Coast, eDivision.American_Southern),
                new LeagueDivisionPair(eLeague.Pacific_Coast, eDivision.Pacific_Northern),
                new LeagueDivisionPair(eLeague.Pacific_Coast, eDivision.Pacific_Southern),
            },
            new LeagueDivisionPair[]
            {
                new LeagueDivisionPair(eLeague.American,eDivision.East),
                new LeagueDivisionPair(eLeague.American, eDivision.Central),
                new LeagueDivisionPair(eLeague.American, eDivision.West),
                new LeagueDivisionPair(eLeague.National, eDivision.East),
                new LeagueDivisionPair(eLeague.National, eDivision.Central),
                new LeagueDivisionPair(eLeague.National, eDivision.West),
            }
    };
    #endregion

    #region ScreenBase methods
    protected override void OnShow()
    {
        // Forwards 0 as the only argument; the args overload never reads its arguments, so both
        // paths run the same setup.
        OnShow(0);
    }

    protected override void OnShow(params object[] args)
    {
        // Input stays blocked until the spring in FocusUserDivision finishes.
        ScreenManager.Instance.BlockInput = true;
        Background.Show(Background.Opacity.Dim);
        CurrencyBar.Show();
        NavigationBar.Show(NavigationBar.GetBackButton(gameObject, "OnBackClicked"), null, null, null);

        // The DataManager is found by object name once and cached for later shows.
        if (m_dataManager == null)
        {
            m_dataManager = GameObject.Find("DataManager").GetComponent<DataManager>();
        }
        // Layout must run before the transitions, because it sets their Show targets and snaps
        // both panels to Hide.
        Layout();
        m_topTransition.TransitionToTarget("Show");
        m_bottomTransition.TransitionToTarget("Show");
    }

    protected override void OnHide()
    {
        // Slides both panels back to their Hide targets; the built list is left in place.
        m_topTransition.TransitionToTarget("Hide");
        m_bottomTransition.TransitionToTarget("Hide");
    }

    public override void TransitionInComplete()
    {
        base.TransitionInComplete();

        // The list is built only after the transition in is complete, opening on the user's team
        // tier.
        SelectTier(CYVERAGameState.Instance.HumanPlayer.Team.TeamTier);
    }
    #endregion

    #region callbacks
    /// <summary>
    /// Starts the rebuild coroutine; passing reposition false leaves the scroll position alone and
    /// skips focusing the user's division.
    /// </summary>
    private void SelectTier(Tier tier, bool reposition = true)
    {
        StartCoroutine(SelectTierCoroutine(tier, reposition));
    }

    private IEnumerator SelectTierCoroutine(Tier tier, bool reposition = true)
    {
        PopupFactory.CreateLabelPopup("Loading...", 30, "Error!", null);
        // Yielding one frame lets the loading popup appear before the list is torn down and
        // rebuilt.
        yield return null;

        // Returns the old tab to Enabled before the new one is focused.
        if (m_selectedTier != tier)
        {
            m_tabs[(int)m_selectedTier].SetState(BoxButton.eButtonState.Enabled);
        }
        m_headers.Clear();
        m_selectedTier = tier;
        m_tabs[(int)m_selectedTier].SetState(BoxButton.eButtonState.Focused);

        // clear current list
        for(int i = m_statListRoot.transform.childCount - 1 ; i >= 0 ; --i)
        {
            // Children are removed from the last index down to the first.
            NGUITools.Destroy(m_statListRoot.transform.GetChild(i).gameObject);
        }

        // For a tier other than the user's, the panel and its clip center jump back to the default
        // y, showing the top of the list; the clip y is the negated panel y so the visible area
        // stays in place.
        if (reposition && m_selectedTier != CYVERAGameState.Instance.HumanPlayer.Team.TeamTier)
        {
            Vector3 scrollPanelPos = m_scrollPanel.gameObject.transform.localPosition;
            scrollPanelPos.y = m_scrollPanelDefaultY;
            m_scrollPanel.gameObject.transform.localPosition = scrollPanelPos;

            UIPanel panel = m_scrollPanel.gameObject.GetComponent<UIPanel>();
            Vector4 scrollPanelCenter = panel.clipRange;
            scrollPanelCenter.y = m_scrollPanelDefaultY * -1f;
            panel.clipRange = scrollPanelCenter;
        }

        // Reset so a tier without the user's team falls back to the first header.
        m_userTeamHeaderIndex = 0;

        foreach(LeagueDivisionPair leagueDivision in m_leagueDivisionOrder[(int)m_selectedTier])
        {
            List<ITeam> teams = m_dataManager.TeamDataStore.GetTeams(m_selectedTier, leagueDivision.League, leagueDivision.Division);



            // Sorts descending because y is compared with x, so a team at 0.600 comes before one
            // at 0.450.
            teams.Sort((ITeam x, ITeam y) =>
            {
                return y.GetStat(TeamStatType.WinPercentage).Value.CompareTo(x.GetStat(TeamStatType.WinPercentage).Value);
            });

            GameObject header = NGUITools.AddChild(m_statListRoot, m_teamStatHeaderPrefab);
            m_headers.Add(header);
            // After the sort teams[0] is the division leader, passed to the header and to every
            // row as the reference team, so each division needs at least one team.
            header.GetComponent<TeamStatHeader>().Populate(teams[0]);
            // The prefix is the zero-padded child count after adding, e.g. the first header
            // becomes 001_Header and its first row 002_TeamRow, so names follow insertion order.
            header.name = m_statListRoot.transform.childCount.ToString("D3") + "_Header";

            foreach (ITeam team in teams)
            {
                GameObject row = NGUITools.AddChild(m_statListRoot, m_teamStatRowPrefab);
                TeamStatRow teamStatRow = row.GetComponent<TeamStatRow>();
                teamStatRow.Populate(team, teams[0]);
                row.name = m_statListRoot.transform.childCount.ToString("D3") + "_TeamRow";
                if (teamStatRow.IsUserTeam)
                {
                    // The header just added is the last in m_headers, so its index marks the
                    // user's division.
                    m_userTeamHeaderIndex = m_headers.Count - 1;
                }
                // The table is repositioned after each row and one frame yielded, so a division
                // with 5 teams takes 5 frames plus one for its spacer.
                m_statListRoot.GetComponent<UITablePositioned>().Reposition();
                yield return null;
            }
            GameObject spacer = NGUITools.AddChild(m_statListRoot, m_teamStatSpacerPrefab);
            spacer.name = m_statListRoot.transform.childCount.ToString("D3") + "_Spacer";
            m_statListRoot.GetComponent<UITablePositioned>().Reposition();
            yield return null;
        }


        yield return new WaitForSeconds(0.3f);

        // Focusing happens only for the user's tier; for other tiers the earlier reset already
        // left the list at the top.
        if (reposition && m_selectedTier == CYVERAGameState.Instance.HumanPlayer.Team.TeamTier)
        {
            FocusUserDivision();
        }
        PopupFactory.CloseAllLabelPopups();
    }

    /// <summary>
    /// Springs the scroll panel down by the header's distance from the list top, on top of the
    /// resting y. Example: resting y 169 and header y −400 give a target y of 569.
    /// </summary>
    private void FocusUserDivision()
    {
        Vector3 scrollPanelPos = m_scrollPanel.gameObject.transform.localPosition;
        scrollPanelPos.y = Mathf.Abs(m_headers[m_userTeamHeaderIndex].transform.localPosition.y) + m_scrollPanelDefaultY;

        // Strength 13 sets how fast the spring moves; input is unblocked only when it finishes.
        SpringPanel sp = SpringPanel.Begin(m_scrollPanel.gameObject, scrollPanelPos, 13f);
        sp.onFinished = () =>
        {
            ScreenManager.Instance.BlockInput = false;
        };
    }
    #endregion

    #region layout
    /// <summary>
    /// Sizes everything from the screen, currency bar and navigation bar heights. Example: screen
    /// height 480, currency bar 40 and navigation bar 50 give clip height 480−40−50−52 = 338, clip
    /// center y (50−92)/2 = −21 and resting scroll y 169.
    /// </summary>
    private void Layout()
    {
        Vector4 clipSize = m_scrollPanel.panel.clipRange;
        Vector3 overlaySize = Vector3.one;
        Vector3 overlayCenter = Vector3.zero;

        clipSize.w = ScreenManager.ScreenDipHeight - CurrencyBar.Height - NavigationBar.Height - m_tabPanelHeight;
        clipSize.y = (NavigationBar.Height - (CurrencyBar.Height + m_tabPanelHeight)) / 2;
        m_scrollPanelDefaultY = clipSize.w / 2;

        // The drag overlay covers the full width and the clip height at the clip center, one unit
        // in front on z.
        overlaySize.x = ScreenManager.ScreenDipWidth;
        overlaySize.y = clipSize.w;
        overlayCenter.y = clipSize.y;
        overlayCenter.z = -1;

        m_scrollPanel.panel.clipRange = clipSize;
        m_draggableOverlay.size = overlaySize;
        m_draggableOverlay.center = overlayCenter;

        //// Scroll bar
        Vector3 scrollBarSize = m_scrollBarBackground.transform.localScale;
        Vector3 scrollBarPosition = m_scrollBarBackground.transform.parent.localPosition;
        scrollBarSize.y = clipSize.w - 4; // 2 dip of padding on top and bottom
        m_scrollBarBackground.transform.localScale = scrollBarSize;
        // x puts the bar at the right edge minus half its width and 5 dips; y puts its top below
        // the currency bar and tab strip.
        scrollBarPosition.x = ScreenManager.ScreenDipWidth / 2 - scrollBarSize.x/2 - 5;
        scrollBarPosition.y = ScreenManager.ScreenDipHeight / 2 - CurrencyBar.Height - m_tabPanelHeight;
        m_scrollBarBackground.transform.parent.localPosition = scrollBarPosition;

        // Makes the scroll bar apply its new size and position at once.
        m_scrollBarBackground.transform.parent.GetComponent<UIScrollBar>().ForceUpdate();


        //// Move the scrollPanel back to 0,0,0 then reset the position
        m_scrollPanel.gameObject.transform.localPosition = Vector3.zero;
        // The panel is zeroed, then reset and held inside its bounds so no old scroll offset
        // carries into the new layout.
        m_scrollPanel.ResetPosition();
        m_scrollPanel.RestrictWithinBounds(true);

        //// Lay out and size the stat rows appropriately
        TeamStatHeader statHeader = m_teamStatHeaderPrefab.GetComponent<TeamStatHeader>();
        // Lays out the prefabs before any rows are cloned from them; the row takes the header's
        // name and stat x positions so the columns line up.
        statHeader.Layout();

        TeamStatRow statRow = m_teamStatRowPrefab.GetComponent<TeamStatRow>();
        statRow.Layout(statHeader.NamePosX, statHeader.StatsPosX);

        // SetTarget for the panels before showing the screen
        m_topTransition.SetTarget("Show", new Vector3(0f, -CurrencyBar.Height - 2, -10f));
        m_bottomTransition.SetTarget("Show", new Vector3(0f, NavigationBar.Height, -10f));
        m_topTransition.ForceToTarget("Hide");
        m_bottomTransition.ForceToTarget("Hide");


        //// Resize the tabs to share the screen width and lay them out
        Vector2 tierButtonSize = new Vector2(ScreenManager.ScreenDipWidth/m_tabCount, m_tabPanelHeight - 6);
        m_tabs[0].GetComponent<ButtonWrapper>().Size = tierButtonSize;
        m_tabs[1].GetComponent<ButtonWrapper>().Size = tierButtonSize;
        m_tabs[2].GetComponent<ButtonWrapper>().Size = tierButtonSize;
        m_tabs[3].GetComponent<ButtonWrapper>().Size = tierButtonSize;
        m_tabs[0].transform.parent.GetComponent<UITablePositioned>().Reposition();
    }
    #endregion

    #region Button callbacks
    /// <summary>
    /// Back does not change screen here; it asks the loaded CurrencyBar screen to open its
    /// calendar.
    /// </summary>
    private void OnBackClicked()
    {
        (ScreenManager.GetLoadedScreen("CurrencyBar") as CurrencyBar).ToggleCalendarOpened(true);
    }
    
    /// <summary>
    /// The Tier passed chooses both the tab to focus and the entry in m_leagueDivisionOrder, so tab
    /// order must follow the enum's numeric order.
    /// </summary>
    private void OnAAdvancedTabClicked()
    {
        SelectTier(Tier.A_Advanced);
    }
    
    private void OnAATabClicked()
    {
        SelectTier(Tier.AA);
    }

    private void OnAAATabClicked()
    {
        SelectTier(Tier.AAA);
    }

    private void OnCYVERATabClicked()
    {
        SelectTier(Tier.CYVERA);
    }

    #endregion
}
