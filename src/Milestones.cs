/*
 * Lists the human player's milestone stats in a scrolling table of MilestoneRow items, which
 * OnStart collects once and OnShow uses. OnShow brings up the dark background, the currency bar
 * and a navigation bar with only a back button. It then sizes the clip area and scroll bar to fit
 * between those bars and fills the rows. Each milestone in the static MilestoneIds table that
 * passes the pitcher and league filters takes two consecutive rows, one Recurring and one Career.
 * Rows left over are hidden.
 */
using UnityEngine;

public class Milestones : ScreenBase
{
    [SerializeField]
    UIDraggablePanel    scrollPanel;
    [SerializeField]
    UISprite            scrollBarBackground;
    [SerializeField]
    GameObject          tableRoot;


    /// <summary>
    /// Includes inactive children, so rows hidden by an earlier refresh can be reused.
    /// </summary>
    MilestoneRow[]      items;

    private static readonly string TrophyIcon = "Icon_Milestone_Trophy";
    private static readonly string TrophyBatting = "Icon_Milestone_Bat";
    private static readonly string TrophyRunning = "Icon_Milestone_Running";
    private static readonly string TrophyFielding = "Icon_Milestone_Fielding";
    private static readonly string TrophyPitching = "Icon_Milestone_Pitching";
    /// <summary>
    /// Table order is display order, and skillGroup decides filtering in RefreshInfo. The table has
    /// 3 general, 2 pitching, 6 batting and 1 fielding entries.
    /// </summary>
    private static readonly MilestoneData[] MilestoneIds = new MilestoneData[]{

        new MilestoneData( 
            ObjectPersistence.PlayerStatType.GamesPlayed, 
            TrophyIcon,
            ObjectPersistence.SkillGroupType.None 
        ),
        new MilestoneData( 
            ObjectPersistence.PlayerStatType.Wins, 
            TrophyIcon,
            ObjectPersistence.SkillGroupType.None 
        ),
        new MilestoneData( 
            ObjectPersistence.PlayerStatType.PlayerOfGame, 
            TrophyIcon,
            ObjectPersistence.SkillGroupType.None 
        ),

        new MilestoneData( 
            ObjectPersistence.PlayerStatType.PitcherStrikeOuts, 
            TrophyPitching,
            ObjectPersistence.SkillGroupType.Pitching 
        ),
        new MilestoneData( 
            ObjectPersistence.PlayerStatType.Shutouts, 
            TrophyPitching,
            ObjectPersistence.SkillGroupType.Pitching 
        ),

        new MilestoneData( 
            ObjectPersistence.PlayerStatType.Doubles, 
            TrophyBatting,
            ObjectPersistence.SkillGroupType.Batting 
        ),
        new MilestoneData( 
            ObjectPersistence.PlayerStatType.Triples, 
            TrophyBatting,
            ObjectPersistence.SkillGroupType.Batting 
        ),
        new MilestoneData( 
            ObjectPersistence.PlayerStatType.AtBats, 
            TrophyBatting,
            ObjectPersistence.SkillGroupType.Batting 
        ),
        new MilestoneData( 
            ObjectPersistence.PlayerStatType.Hits, 
            TrophyBatting,
            ObjectPersistence.SkillGroupType.Batting 
        ),
        new MilestoneData( 
            ObjectPersistence.PlayerStatType.HomeRuns, 
            TrophyBatting,
            ObjectPersistence.SkillGroupType.Batting 
        ),
        new MilestoneData( 
            ObjectPersistence.PlayerStatType.RunsBattedIn, 
            TrophyBatting,
            ObjectPersistence.SkillGroupType.Batting 
        ),

        new MilestoneData( 
            ObjectPersistence.PlayerStatType.SuccessfulFieldingPlays, 
            TrophyFielding,
            ObjectPersistence.SkillGroupType.Fielding 
        ),
    };

    private class MilestoneData 
    {
        public ObjectPersistence.SkillGroupType skillGroup;
        /// <summary>
        /// These defaults are always overwritten by the only constructor.
        /// </summary>
        public ObjectPersistence.PlayerStatType stat = ObjectPersistence.PlayerStatType.Errors;
        public string iconName = TrophyIcon;

        public MilestoneData( 
            ObjectPersistence.PlayerStatType stat,
            string iconName,
            ObjectPersistence.SkillGroupType skillGroup
        )
        {
            this.stat = stat;
            this.iconName = iconName;
            this.skillGroup = skillGroup;
        }
    }

    /// <summary>
    /// Passed to each row to pick which of the two figures it shows.
    /// </summary>
    public enum Scope 
    {
        Recurring,
        Career 
    }
    
    public override void OnStart()
    {
        // Passing true collects inactive rows as well.
        items = tableRoot.GetComponentsInChildren< MilestoneRow >( true );
    }

    protected override void OnShow()
    {
        Background.Show( Background.Opacity.Dark );
        CurrencyBar.Show();
        // Only the back slot is filled. The three null slots are hidden by NavigationBar.
        NavigationBar.Show( 
            NavigationBar.GetBackButton( this.gameObject, "OnBackClicked" ), 
            null, null, null
        );

        Layout();

        RefreshInfo();
    }

    void OnBackClicked()
    {
        ScreenManager.ShowScreen( "MainMenu" );
    }
    
    void Layout()
    {
        Vector4 scrollClip = scrollPanel.panel.clipRange;
        // The clip height is whatever is left between the bars. If the screen were 640 and
        // CurrencyBar.Height 40, w would be 640 - 40 - 79 = 521.
        scrollClip.w = ScreenManager.ScreenDipHeight 
           - CurrencyBar.Height 
           - NavigationBar.Height;

        // Centering the clip w/2 below -CurrencyBar.Height puts its top edge at the underside of
        // the currency bar. With the numbers above, y is -300.5.
        scrollClip.y = - scrollClip.w/2 - CurrencyBar.Height;
        scrollPanel.panel.clipRange = scrollClip;

        Vector3 scrollBarScale = scrollBarBackground.transform.localScale;
        // The bar background is 16 shorter than the visible clip height.
        scrollBarScale.y = scrollClip.w - 16f;

        scrollBarBackground.transform.localScale = scrollBarScale;

        Vector3 scrollBarPos = scrollBarBackground.transform.parent.localPosition;
        // Places the scroll bar against the right screen edge with a 5 inset and 6 below the
        // currency bar.
        scrollBarPos.x = ScreenManager.ScreenDipWidth/2 
            - scrollBarScale.x / 2f
            - 5f;
        scrollBarPos.y = -CurrencyBar.Height - 6f;
        scrollBarBackground.transform.parent.localPosition = scrollBarPos;

        // Forces the scroll bar to pick up the new size right away.
        scrollBarBackground.transform.parent.
            GetComponent<UIScrollBar>().ForceUpdate();

        // Resets the scroll back to the start after re-layout.
        scrollPanel.transform.localPosition = Vector3.zero;
        scrollPanel.ResetPosition();
        scrollPanel.RestrictWithinBounds( true );
    }

    void RefreshInfo()
    {
        int heroIndex = 0; 
        int rowIndex = 0;

        bool american = ObjectPersistence.CYVERAGameState.Instance.HumanPlayer
            .Team
            .TeamFranchise
            .MainTeam.LeagueEnum == ObjectPersistence.eLeague.American;

        bool pitching = ObjectPersistence.CYVERAGameState.Instance.HumanPlayer
            .RoleGroup == ObjectPersistence.PlayerRoleGroup.Pitcher;

        for( ;
            rowIndex < MilestoneIds.Length && heroIndex < items.Length ; 
            rowIndex++ )
        {
            MilestoneData data = MilestoneIds[ rowIndex ];
            // Pitching milestones show only for pitchers, and batting milestones are dropped for
            // American league pitchers. A non-pitcher gets 10 milestones (20 rows), an American
            // league pitcher 6 (12 rows), and any other pitcher 12 (24 rows).
            if( 
                data.skillGroup == ObjectPersistence.SkillGroupType.Pitching &&
                !pitching
            )
            {
                continue;
            }
            if( 
                data.skillGroup == ObjectPersistence.SkillGroupType.Batting &&
                pitching && american
            )
            {
                continue;
            }

            items[ heroIndex ].gameObject.SetActive( true );
            items[ heroIndex ].SetInfo( 
                data.stat, 
                data.iconName,
                ObjectPersistence.CYVERAGameState.Instance.HumanPlayer
                    .Team.TeamTier,
                Scope.Recurring 
            );
             
            heroIndex++;

            // If slots run out between the Recurring and Career rows, this logs and stops. Running
            // out after a Career row instead ends the loop through its condition, without a log.
            if( heroIndex >= items.Length )
            {
                Debug.LogError( "There aren't enough item slots in the Milestones screen!" );
                break;
            }

            items[ heroIndex ].gameObject.SetActive( true );
            items[ heroIndex ].SetInfo( 
                data.stat, 
                data.iconName,
                ObjectPersistence.CYVERAGameState.Instance.HumanPlayer
                    .Team.TeamTier, 
                Scope.Career 
            );
            
            heroIndex++;
        }

        // Hides every row past the last one filled.
        for( int i = heroIndex; i < items.Length; i++ )
        {
            items[i].gameObject.SetActive( false );
        }
    }

}
