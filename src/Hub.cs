/*
 * Main hub screen that drives the calendar, store, news, career, player info, options and match
 * lobby panels through their static members. On show it unloads unused assets and text assets,
 * loads the kit, caches the team logo, finds the SimManager on first use, prepares today's games
 * when none is set, and peeks or shows the panels; on hide it hides them. The Play button's
 * outcome depends on the SimManager's playoff, season and today's-game state.
 */
using ObjectPersistence;
using UnityEngine;

public class Hub : ScreenBase
{
    public enum PanelState { Hide, Tuck, Peek, Expand }

    /// <summary>
    /// Set on the first OnShow; OnPlayClicked reads it.
    /// </summary>
    private SimManager m_simManager = null;    

	[SerializeField] private UiPlayerModel playerModel;

    /// <summary>
    /// Keeps the last SimManager found that is not tagged "DeleteAfterLoad"; if every one is
    /// tagged, it uses the first one found.
    /// </summary>
    private void FindSimManager()
    {
        SimManager[] simManagers = FindObjectsOfType(typeof(SimManager)) as SimManager[];
        foreach (SimManager m in simManagers)
        {
            if (m.tag == "DeleteAfterLoad")
            {
                continue;
            }

            m_simManager = m;
        }

        if (m_simManager == null)
        {
            m_simManager = simManagers[0];
        }
    }

    /// <summary>
    /// Static entry point that finds the Hub in the scene and runs its play handler.
    /// </summary>
    public static void Play()
    {
        (FindObjectOfType(typeof(Hub)) as Hub).OnPlayClicked();
    }

    /// <summary>
    /// Checks in priority order: the end-of-playoffs screen, then the end-of-season screen, each
    /// only until its shown flag is set, then the user's game if there is one, otherwise a day off.
    /// </summary>
    void OnPlayClicked()
    {
        if (m_simManager.EndOfPlayoffs && !PostEvent.EndOfPlayoffScreenShown)
        {
            PostEvent.PrepareForEndOfPlayoffs();
            ScreenManager.ShowScreen("PostEvent");
            return;
        }

        if (m_simManager.EndOfSeason && !PostEvent.EndOfSeasonScreenShown)
        {
            PostEvent.PrepareForEndOfSeason();
            ScreenManager.ShowScreen("PostEvent");
            return;
        }

        if (m_simManager.UserSim)
        {
            MatchLobbyPanel.Show(m_simManager.UserSim.BallGame);
        }
        else
        {
            PostEvent.PrepareForDayOff();
            ScreenManager.ShowScreen("PostEvent");
        }
    }

    public void OnOptionsClicked()
    {
        OptionsPanel.Show();
    }

    public override void OnUIResized()
    {
        CalendarPanel.OnUIResized();
        StorePanel.OnUIResized();
        NewsPanel.OnUIResized();
        OptionsPanel.OnUIResized();
        CareerPanel.OnUIResized();
        PlayerInfoPanel.OnUIResized();
    }

    void OnCalendarToggleClicked() 
    {
        CalendarPanel.Toggle();
    }

    void OnStoreToggleClicked() 
    {
        StorePanel.Toggle(); 
    }

    void OnPlayerInfoToggleClicked()
    {
        PlayerInfoPanel.Toggle();
    }

    void OnCareerToggleClicked()
    {
        CareerPanel.Toggle();
    }

    public static void PeekSidePanels()
    {
        StorePanel.Peek();
        CareerPanel.Peek();
    }

    public static void HideSidePanels()
    {
        StorePanel.Hide();
        CareerPanel.Hide();
    }

    protected override void OnShow()
    {
        Resources.UnloadUnusedAssets();
        DataManager mgr = FindObjectOfType(typeof(DataManager)) as DataManager;
        mgr.UnloadTextAssets();

		playerModel.LoadKit();
		
		UiAssetCache.CachePlayerTeamLogo(CYVERAGameState.Instance.HumanPlayer.Team);
		
        MicroGamesManager microMgr = FindObjectOfType(typeof(MicroGamesManager)) as MicroGamesManager;
        if(microMgr != null)
        {
            microMgr.HideGameObjects();
        }

        if (null == m_simManager)
        {
            FindSimManager();
        }

        // Today's games are set up before the panels read them, so a game day offers its game.
        if (m_simManager.UserSim == null)
        {
            m_simManager.PrepareTodaysGames();
            m_simManager.SimTodaysBallGames();
        }

        // When this flag is set, the remaining season is simulated on every show.
        if (m_simManager.SimEntireSeason)
        {
            m_simManager.SimToEndOfSeason();
        }

        if (!AudioController.IsPlaying("MainMenu"))
        {
            AudioController.PlayMusic("MainMenu");
        }

        if (AudioController.IsPlaying("Crowd_Bed_Low"))
        {
            AudioController.Stop("Crowd_Bed_Low", 2.0f);
        }

        // The panels are peeked after the games are prepared above.
        CalendarPanel.Peek();
        StorePanel.Peek();
        
        NewsPanel.UpdateInfo();
        NewsPanel.Show();

        CareerPanel.Peek();

        PlayerInfoPanel.Peek();
    }

    protected override void OnHide()
    {
        MicroGamesManager microMgr = FindObjectOfType(typeof(MicroGamesManager)) as MicroGamesManager;
        if(microMgr != null)
        {
            microMgr.HideGameObjects();
        }

        OptionsPanel.Hide();
        MatchLobbyPanel.Hide();

        CalendarPanel.Hide();
        StorePanel.Hide();
        CareerPanel.Hide();
        NewsPanel.Hide(new Vector3(0, -1, 0));

        PlayerInfoPanel.Hide();       
    }
}
