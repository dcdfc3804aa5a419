/*
 * Runs the season calendar screen: a month grid, the games on the selected day, month toggles, and
 * a navigation bar for standings, jumping to today and simming ahead. Showing it lays out and
 * slides in its panels and jumps to the current date. Once the slide-in finishes, it may auto-sim
 * to the user's next game. SimToDate caches the player's pre-sim values and hands off to
 * SimManager, which calls back SimUpdate and SimDateComplete. Afterwards it shows the post-match
 * summary if any user game was simmed. The m_simming flag, set only during SimToDate, limits what
 * OnTodayClicked refreshes.
 */
using UnityEngine;
using System.Collections;
using ObjectPersistence;
using System.Collections.Generic;

public class Calendar : ScreenBase 
{
   [SerializeField]
   MonthlyCalendar m_calendar;

   [SerializeField]
   GamesOnDay m_gamesOnDay;

   [SerializeField]
   TransitionTargets m_topTransition;

   [SerializeField]
   TransitionTargets m_bottomTransition;

   /// <summary>
   /// Index 0 is the previous-month toggle, 1 shows the month name and 2 is the next-month toggle.
   /// SetMonthDisplay and SetStateForMonthToggles rely on that order.
   /// </summary>
   [SerializeField]
   BoxButton[] m_tabs;

   /// <summary>
   /// Runs parallel to m_tabs. Only entries 0 and 2 are recoloured, to match their toggles' enabled
   /// state.
   /// </summary>
   [SerializeField]
   TeamColorWidget[] m_tabIcons;

   /// <summary>
   /// Active while a sim runs, so input is swallowed until the sim ends.
   /// </summary>
   [SerializeField]
   GameObject m_simmingInputBlocker;

   /// <summary>
   /// While this is true, OnTodayClicked still moves the calendar but leaves the games list and nav
   /// buttons alone.
   /// </summary>
   bool m_simming = false;
   /// <summary>
   /// Recorded from ScreenManager.PreviousScreen on the first show and written back on later shows,
   /// so the previous screen stays the one seen first. Setting it to null through
   /// PrevScreenDataCache makes the next show record it again.
   /// </summary>
   ScreenManager.ScreenData m_prevScreenDataCache;

   public static readonly float TabPanelHeight = 48;
   /// <summary>
   /// Each tab gets a third of the screen width, and Layout sizes exactly three m_tabs.
   /// </summary>
   readonly int TabCount = 3;

   public ScreenManager.ScreenData PrevScreenDataCache { set { m_prevScreenDataCache = value; } }

   public override void OnStart()
   {
      m_calendar.Initialize( gameObject );

      // Monthly buttons start off disabled
      m_tabs[1].SetState( BoxButton.eButtonState.Disabled );
   }
   
   /// <summary>
   /// Forwards a single argument of 0, which the params overload ignores.
   /// </summary>
   protected override void OnShow()
   {
      OnShow( 0 );
   }
   protected override void OnShow( params object[] args )
   {
      Background.Show( Background.Opacity.Dark );

      CurrencyBar.Show();

      // Constants in Nav Bar... this is pretty awful/dumb/not scalable
      NavigationBar.Show(
         NavigationBar.GetBackButton( this.gameObject, "OnBackClicked"),
         new NavigationBar.NavBarButtonData( this.gameObject, "OnStandingsClicked", "STANDINGS", "StandingsIcon", false, BoxButton.eButtonState.Enabled, false ),
         new NavigationBar.NavBarButtonData( this.gameObject, "OnTodayClicked", "TODAY", "TodayIcon", true, BoxButton.eButtonState.Focused, false ),
         new NavigationBar.NavBarButtonData( this.gameObject, "OnSimToDateClicked", "SIM TO DATE", "FastForwardIcon", false, BoxButton.eButtonState.Disabled, false )
          );
      
      // Layout must run before the transitions below, because it resets both panels to their Hide
      // targets.
      Layout();

      m_calendar.InitializeForTier( CYVERAGameState.Instance.HumanPlayer.Team.TeamTier );

      System.DateTime currentDate = CYVERAGameState.Instance.CurrentDate.ToDateTime();
      // When the calendar is already on the current month, its cells are refreshed in place before
      // OnTodayClicked selects today.
      if( m_calendar.Date.Year == currentDate.Year && m_calendar.Date.Month == currentDate.Month )
      {
         m_calendar.UpdateAllCells();
      }

      OnTodayClicked();

      if( m_prevScreenDataCache == null )
      {
         m_prevScreenDataCache = ScreenManager.PreviousScreen;
      }
      else
      {
         ScreenManager.PreviousScreen = m_prevScreenDataCache;
      }

      m_topTransition.TransitionToTarget( "Show" );
      m_bottomTransition.TransitionToTarget( "Show" );
   }

   protected override void OnHide()
   {
      m_topTransition.TransitionToTarget( "Hide" );
      m_bottomTransition.TransitionToTarget( "Hide" );
   }

   public override void TransitionInComplete()
   {
      base.TransitionInComplete();

      // The auto-sim starts only after the slide-in, and not when a new season is ready to begin.
      if( CYVERAGameState.Instance.IsReadyToStartNewSeason == false )
      {
         StartCoroutine( SimToNextUserGame() );
      }
   }

   void Layout()
   {
      // The Show targets sit below the currency bar and above the nav bar at z -10. Forcing both
      // panels to Hide first makes every show start its slide from the Hide position.
      m_topTransition.SetTarget( "Show", new Vector3( 0, -CurrencyBar.Height, -10 ) );
      m_bottomTransition.SetTarget( "Show", new Vector3( 0, NavigationBar.Height, -10 ) );
      m_topTransition.ForceToTarget( "Hide" );
      m_bottomTransition.ForceToTarget( "Hide" );

      m_gamesOnDay.Layout();

      // Move game on day to directly below the calendar (doesn't otherwise work because calendar is 5 or 6 rows)
      Vector3 pos = m_gamesOnDay.gameObject.transform.localPosition;
      // Places the games panel under the tabs and calendar. For example, with a screen 568 high, a
      // nav bar of 50, a currency bar of 40 and a calendar of 300, y = 568 − 50 − (40 + 48 + 300 +
      // 10) = 120.
      pos.y = ScreenManager.ScreenDipHeight - NavigationBar.Height - ( CurrencyBar.Height + TabPanelHeight + MonthlyCalendar.Height + 10 );
      m_gamesOnDay.gameObject.transform.localPosition = pos;
      
      // On a screen 320 wide, each tab is about 106.7 × 48.
      Vector2 size = new Vector2( ScreenManager.ScreenDipWidth / TabCount, TabPanelHeight );
      m_tabs[0].GetComponent<ButtonWrapper>().Size = size;
      m_tabs[1].GetComponent<ButtonWrapper>().Size = size;
      m_tabs[2].GetComponent<ButtonWrapper>().Size = size;

      // Re-position so everything is nice and centered
      m_tabs[0].transform.parent.GetComponent<UITablePositioned>().Reposition();
   }

   IEnumerator SimToNextUserGame()
   {
      // Input stays blocked from here to the end of the coroutine on every path.
      m_simmingInputBlocker.SetActive( true );
      yield return new WaitForSeconds( 0.6f );  // wait for the transition In for this screen to finish

      CYVERAGameState.Instance.HumanPlayer.ResetLastMatchRecord();

      // Rewards and Promotion are checked first, and if either one shows, no sim starts.
      if( Rewards.CheckForAndShow( "Calendar" ) == false && Promotion.CheckForAndShow( "Calendar" ) == false )
      {
         // Sims to the next user game unless an unfinished sim of a user game already exists. The
         // cancel button is disabled while the sim runs.
         if( SimManager.Instance.UserSim == null || SimManager.Instance.UserSim.IsComplete() || !SimManager.IsUserGame( SimManager.Instance.UserSim.BallGame ) )
         {
            m_gamesOnDay.CancelButton.SetState( BoxButton.eButtonState.Disabled );

            yield return StartCoroutine( SimToDate( SimManager.Instance.GetDateForNextUserGame() ) );

            m_gamesOnDay.CancelButton.SetState( BoxButton.eButtonState.Enabled );
         }
      }

      m_simmingInputBlocker.SetActive( false );
      yield return null;
   }

   void ConfigureMenuButtons( System.DateTime date )
   {
      int compare = date.CompareTo( CYVERAGameState.Instance.CurrentDate.ToDateTime() );
      // A past date enables Today and disables SimToDate. A future date enables SimToDate only for
      // a non-playoff day with a user game. The current date focuses Today and disables SimToDate.
      // Callers must select the date on m_calendar first, because the future check reads its
      // selected date.
      if( compare < 0 )
      {
         //Today
         NavigationBar.GetNavButton( (int)eNavButtons.Today ).SetState( BoxButton.eButtonState.Enabled );

         //SimToDate
         NavigationBar.GetNavButton( (int)eNavButtons.SimToDate ).SetState( BoxButton.eButtonState.Disabled );
      }
      else if( compare > 0 )
      {
         //Today
         NavigationBar.GetNavButton( (int)eNavButtons.Today ).SetState( BoxButton.eButtonState.Enabled );

         //SimToDate
         if( m_calendar.IsUserGameOnSelectedDate() && m_calendar.IsPlayoffDate() == false )
         {
            NavigationBar.GetNavButton( (int)eNavButtons.SimToDate ).SetState( BoxButton.eButtonState.Enabled );
         }
         else
         {
            NavigationBar.GetNavButton( (int)eNavButtons.SimToDate ).SetState( BoxButton.eButtonState.Disabled );
         }
      }
      else
      {
         NavigationBar.GetNavButton( (int)eNavButtons.Today ).SetState( BoxButton.eButtonState.Focused );
         NavigationBar.GetNavButton( (int)eNavButtons.SimToDate ).SetState( BoxButton.eButtonState.Disabled );
      }
   }

   void SetMonthDisplay()
   {
      // Gives the full month name in the current culture, uppercased, such as "JUNE".
      m_tabs[1].gameObject.GetComponent<ButtonWrapper>().Text = m_calendar.Date.ToString( "MMMM" ).ToUpper();
   }

   void DisplayGamesForDay( List<IBallGame> games )
   {
      m_gamesOnDay.Init( games );
   }

   /// <summary>
   /// When this is true, OnTodayClicked returns at once and leaves the calendar where it is.
   /// </summary>
   bool WillGoToPromotionsScreen()
   {
      // Because of a resimming bug with sim to date - need to check for promotion before resimming
      return CYVERAGameState.Instance.HasConfirmedPromotion == false && ( SimManager.Instance.SimToDateCancelReason == SimManager.eSimToDateCancelReason.Demotion || SimManager.Instance.SimToDateCancelReason == SimManager.eSimToDateCancelReason.Promotion || SimManager.Instance.SimToDateCancelReason == SimManager.eSimToDateCancelReason.PromotionItemExpired );
   }

   IEnumerator SimToDate( BallGameDate date )
   {
      NewsFeedPanel.Hide();

      m_simmingInputBlocker.SetActive( true );
      m_simming = true;

      SimUpdate( CYVERAGameState.Instance.CurrentDate );

      OnTodayClicked();
      yield return new WaitForSeconds( 0.1f );

      // Indexed by each SkillType's integer value, so a type with no skill leaves its slot null.
      // ResetRawValuePotential is called on each live skill before it is copied.
      Skill[] oldSkills = new Skill[System.Enum.GetValues( typeof( SkillType ) ).Length]; 
      foreach( SkillType st in System.Enum.GetValues( typeof( SkillType ) ) )
      {
         Skill oldSkill = CYVERAGameState.Instance.HumanPlayer.GetSkill( st );
         if( oldSkill == null ) { continue; }
         oldSkill.ResetRawValuePotential();
         oldSkills[(int)st] = new Skill( oldSkill );
      }

      // These caches hold the pre-sim values, so they must be filled before SimManager runs.
      PostMatchSummary.CacheSkills( oldSkills );
      PMSCareerProgression.CacheCareerProgression();
      EnergyFormPanel.CacheValues( CYVERAGameState.Instance.HumanPlayer.EnergyUncapped, CYVERAGameState.Instance.HumanPlayer.Form );

      // Passing this lets SimManager call SimUpdate and SimDateComplete for each date.
      yield return StartCoroutine( SimManager.Instance.SimToDate( date, this ) );

      // Cleared first, so the next OnTodayClicked also refreshes the games list and nav buttons.
      m_simming = false;

      OnTodayClicked();
      yield return null;

      NewsFeedPanel.Show();

      // Input stays blocked until any post-match summary has been requested.
      EvaluateCancelReason();

      m_simmingInputBlocker.SetActive( false );
   }

   void EvaluateCancelReason()
   {
      // Nothing follows a sim that played no user games.
      if( SimManager.Instance.UserGamesSimmed == 0 )
      {
         return;
      }

      ShowPostMatchSummary();
      return;
   }

   void ShowPostMatchSummary()
   {
      if( SimManager.Instance.UserGamesSimmed > 0 )
      {
         // Calls ToggleCalendarOpened(false) on the currency bar before switching to the summary
         // screen.
         CurrencyBar bar = ScreenManager.GetLoadedScreen( "CurrencyBar" ) as CurrencyBar;
         bar.ToggleCalendarOpened( false );

         bool changeScreens = true;
         ScreenManager.ShowScreen( "PostMatchSummary", null, changeScreens );
         return;
      }
   }
   
   // Public because SimManager calls it
   public IEnumerator SimUpdate( BallGameDate date )
   {
      m_gamesOnDay.SetSimming( date.ToDateTime() );
      OnTodayClicked();

      // A cancel requested inside SimManager updates the games panel the same way the cancel
      // button does.
      if( SimManager.Instance.SimToDateState == SimManager.eSimToDateState.Cancelled )
      {
         m_gamesOnDay.CancelButtonClicked();
      }

      yield return new WaitForSeconds( 0.1f );
   }

   // Public because SimManager calls it
   public IEnumerator SimDateComplete( BallGameDate date )
   {
      // Look, this may need more testing, but need to wait a a frame before updating sim cells
      // because otherwise the last game may not be marked as complete - looks like a timing thing
      // and the final yield (at the end of this co-routine) may not give it enough time to finish
      yield return null;

      // A null date skips the cell update, but the calendar still refreshes and the sound still
      // plays.
      if( date != null )
      {
         m_calendar.UpdateSimmedCell( date.ToDateTime() );
      }

      OnTodayClicked();

      AudioController.Play( "UI_Sim_Date", 1, 0, 0 );

      yield return new WaitForSeconds( 0.1f );    
   }

   void OnCellClicked(CalendarCell cell)
   {
      // The selection moves first, so ConfigureMenuButtons reads the clicked date.
      m_calendar.GoToGameDate( cell.Date, CYVERAGameState.Instance.HumanPlayer.Team.TeamTier );
      ConfigureMenuButtons( cell.Date );
      DisplayGamesForDay( cell.Games );
   }

   void OnBackClicked()
   {
      CurrencyBar bar = ScreenManager.GetLoadedScreen( "CurrencyBar" ) as CurrencyBar;
      // Only flips the currency bar's calendar state; no screen change happens here.
      bar.ToggleCalendarOpened( true );
   }

   void OnStandingsClicked()
   {
      ScreenManager.ShowScreen( "Standings" );

      CurrencyBar bar = ScreenManager.GetLoadedScreen( "CurrencyBar" ) as CurrencyBar;
      bar.ToggleCalendarOpened( false );
   }

   void OnTodayClicked()
   {
      // The calendar moves unless a sim is running and it already shows today. The games list and
      // nav buttons refresh only when no sim is running, and the nav buttons only when the
      // NavigationBar screen is loaded.
      if( WillGoToPromotionsScreen() )
      {
         return;
      }

      // Wait till after checking for promotions
      if( m_calendar.Date != CYVERAGameState.Instance.CurrentDate.ToDateTime() || !m_simming )
      {
         m_calendar.GoToGameDate( CYVERAGameState.Instance.CurrentDate.ToDateTime(), CYVERAGameState.Instance.HumanPlayer.Team.TeamTier );
         SetMonthDisplay();

         if( m_simming == false )
         {
            DisplayGamesForDay( m_calendar.GetGamesOnSelectedDate() );

            if( ScreenManager.GetLoadedScreen( "NavigationBar" ) != null )
            {
               ConfigureMenuButtons( m_calendar.Date );
            }
         }

         SetStateForMonthToggles();
      }
   }

   void OnSimToDateClicked()
   {
      string benchString = string.Empty;
      if( CYVERAGameState.Instance.WillPlayerBeBenched() )
      {
         benchString = string.Format( "You are currently benched.\n\n" );
      }

      // Puts the bench notice first, if any, then the selected month and day with
      // Utilities.GetNumberSuffix appended to the day number.
      string dateString = string.Format( "{0}Are you sure you want to sim to {1}{2}?", benchString, m_calendar.Date.ToString( "MMMM d" ), Utilities.GetNumberSuffix( m_calendar.Date.Day ) );
      ModalPopup popup = PopupFactory.CreateModalPopup( dateString, "SIM TO DATE", new Vector2( 180, 200 ), PopupButtons.YesNo );

      StartCoroutine( popup.GetResult( ( result ) =>
      {
         // The popup closes on either answer. Only Yes starts a sim, to the date selected when the
         // answer arrives.
         popup.Close();

         if( result == PopupResult.Yes )
         {
            StartCoroutine( SimToDate( new BallGameDate( m_calendar.Date ) ) ); 
         }
      } ) );
   }

   void OnCancelSimmingClicked()
   {
      // Records ButtonPress as the cancel reason, then updates the games panel.
      SimManager.Instance.CancelSimToDate( SimManager.eSimToDateCancelReason.ButtonPress );
      m_gamesOnDay.CancelButtonClicked();
   }

   void OnPrevMonthClicked()
   {
      // Each month step refreshes the label, the games list, the nav buttons and the toggles, in
      // that order.
      m_calendar.GoToPrevMonth();
      SetMonthDisplay();
      DisplayGamesForDay( m_calendar.GetGamesOnSelectedDate() );
      ConfigureMenuButtons( m_calendar.Date );
      SetStateForMonthToggles();
   }

   void OnNextMonthClicked()
   {
      m_calendar.GoToNextMonth();
      SetMonthDisplay();
      DisplayGamesForDay( m_calendar.GetGamesOnSelectedDate() );
      ConfigureMenuButtons( m_calendar.Date );
      SetStateForMonthToggles();
   }


   /// <summary>
   /// Tab 0 is disabled and greyed when the calendar shows the month of the first game date, and
   /// tab 2 when it shows the month of the last. Otherwise each is enabled with normal text.
   /// </summary>
   void SetStateForMonthToggles()
   {
      // First month is disabled if it's the entire month
      if( m_calendar.FirstGameDate.Year == m_calendar.Date.Year && m_calendar.FirstGameDate.Month == m_calendar.Date.Month )
      {
         m_tabs[0].SetState( BoxButton.eButtonState.Disabled );
         m_tabIcons[0].colorLookup = TeamUI.ColorLookup.ButtonDisableText;
         m_tabIcons[0].UpdateWidget();
      }
      else
      {
         m_tabs[0].SetState( BoxButton.eButtonState.Enabled );
         m_tabIcons[0].colorLookup = TeamUI.ColorLookup.NormalText;
         m_tabIcons[0].UpdateWidget();
      }
      // Last month is disabled if it's the entire month
      if( m_calendar.LastGameDate.Year == m_calendar.Date.Year && m_calendar.LastGameDate.Month == m_calendar.Date.Month )
      {
         m_tabs[2].SetState( BoxButton.eButtonState.Disabled );
         m_tabIcons[2].colorLookup = TeamUI.ColorLookup.ButtonDisableText;
         m_tabIcons[2].UpdateWidget();
      }
      else
      {
         m_tabs[2].SetState( BoxButton.eButtonState.Enabled );
         m_tabIcons[2].colorLookup = TeamUI.ColorLookup.NormalText;
         m_tabIcons[2].UpdateWidget();
      }
   }

   /// <summary>
   /// The values are nav button indices in the order OnShow passes the buttons to
   /// NavigationBar.Show: Back 0, Standings 1, Today 2, SimToDate 3.
   /// </summary>
   private enum eNavButtons
   {
      Back,
      Standings,
      Today,
      SimToDate,
   }
}
