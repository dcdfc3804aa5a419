/*
 * Runs the pre-match screen for the human player's next game. It shows both teams' names, logos
 * and colors. In the regular season it adds division rank and games behind; in the playoffs it
 * shows the stage title and the series score. It also decides whether to flag the game as critical
 * and whether the player will be benched. Showing the screen sets up the background, currency bar
 * and navigation bar, then UpdateInfo rebuilds the labels and calls EvaluateGame for the critical
 * flag. Using an item goes through UseItemPanel's completion callback into UseItemAnimComplete,
 * and Play checks bench and designated-hitter rules before opening MatchScreen.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using ObjectPersistence;

public class PreMatchLobby : ScreenBase
{
    [SerializeField]
    private UILabel titleLabel;

    [SerializeField]
    private UILabel gameNumberLabel;

    [SerializeField]
    private UILabel seriesLabel;

    [SerializeField]
    private UITexture awayTeamLogo;

    [SerializeField]
    private UILabel awayCityLabel;

    [SerializeField]
    private UILabel awayTeamNameLabel;

    [SerializeField]
    private UILabel awayRankLabel;

    [SerializeField]
    private UILabel awayGbLabel;

    [SerializeField]
    private UITexture homeTeamLogo;

    [SerializeField]
    private UILabel homeCityLabel;

    [SerializeField]
    private UILabel homeTeamNameLabel;

    [SerializeField]
    private UILabel homeRankLabel;

    [SerializeField]
    private UILabel homeGbLabel;

    [SerializeField]
    private UISprite homeTeamColor;

    [SerializeField]
    private UISprite awayTeamColor;

    [SerializeField]
    private GameObject criticalRoot;

    [SerializeField]
    private GameObject benchedRoot;

    [SerializeField]
    private OnRampTutorial tutorial;

    // Current game information
    private IBallGame m_ballGame;

    private UseItemPanel useItemPanel;
    /// <summary>
    /// Set from the item panel's callback and read in UseItemAnimComplete. It is null when the
    /// panel finishes without an item, and then no animation or tier check runs.
    /// </summary>
    private Item usedItem;

    /// <summary>
    /// Snapshot of the team tier taken just before an item is applied, so UseItemAnimComplete can
    /// tell whether the item changed the tier.
    /// </summary>
    private Tier tierBeforeItemUsed;

    public override void OnAwake()
    {
        // The panel is found once among this screen's children. IsMidGame is false because here it
        // is used before the match, not during one.
        useItemPanel = GetComponentInChildren<UseItemPanel>();
        useItemPanel.IsMidGame = false;
    }

    protected override void OnShow()
    {
        // The parameterless overload forwards null; the args are never read in the other overload.
        OnShow(null);
    }

    protected override void OnShow(params object[] args)
    {
        Background.Show(Background.Opacity.Dark);
        CurrencyBar.Show(CurrencyBar.CloseButtonState.Hidden, CurrencyBar.HelpButtonState.Hidden);
        NavigationBar.Show(NavigationBar.GetBackButton(gameObject, "OnBackClicked"), null,
                    new NavigationBar.NavBarButtonData(gameObject, "OnUseItemClicked", "USE ITEM", "Icon_Milestone_Pitching"),
                    new NavigationBar.NavBarButtonData(gameObject, "OnPlayClicked", "PLAY", "Playe"));

        UpdateInfo();

        // The panel starts hidden and is populated again on every show, so it is ready before Use
        // Item is pressed.
        useItemPanel.Hide();
        useItemPanel.Populate();
    }

    private void OnUseItemClicked()
    {
        useItemPanel.Show();
        // Making the panel visible is not enough on its own; its TransitionTranslation slides it
        // in.
        useItemPanel.GetComponent<TransitionTranslation>().TransitionIn();

        // The coroutine runs on the ScreenManager instance rather than on this screen. Under
        // Unity's rules it therefore keeps running even if this screen's object is deactivated
        // while the panel is open.
        ScreenManager.Instance.StartCoroutine(useItemPanel.WaitForCompletion(delegate(object[] args)
            {
                // args[0] carries the chosen item; a null means nothing was used and the callback
                // ends here.
                usedItem = (Item)args[0];
                if (usedItem != null)
                {
                    // The tier must be read before Use runs, because the item's effect may change
                    // it by the time the animation callback fires.
                    tierBeforeItemUsed = CYVERAGameState.Instance.HumanPlayer.Team.TeamTier;
                    UseItemUI.Use(usedItem, UseItemAnimComplete);
                }
            }));
    }

    private void UseItemAnimComplete()
    {
        // Check to see if this item prevents demotion, if it does, go to promotion screen.
        foreach (IEffect effect in usedItem.Effects)
        {
            // Only the first PreventDemotionEffect is examined; the loop breaks after it whether
            // or not the tier changed.
            if (effect.EffectType == EffectType.PreventDemotionEffect)
            {
                if (tierBeforeItemUsed != CYVERAGameState.Instance.HumanPlayer.Team.TeamTier)
                {
                    // Promotion is opened only when the tier now differs from the snapshot. It
                    // receives the new tier, 0 and "MainMenu" as its arguments.
                    ScreenManager.ShowScreen("Promotion", new object[] { CYVERAGameState.Instance.HumanPlayer.Team.TeamTier, 0, "MainMenu" });
                }
                break;
            }
        }
        // The benched indicator is recomputed after the item is applied, the same check UpdateInfo
        // ends with.
        benchedRoot.SetActive(CYVERAGameState.Instance.WillPlayerBeBenched());
    }

    private void OnItemSlotClicked(GameObject source)
    {
        // The click source is a child widget, so the search walks up its parents to the ItemSlot
        // whose Index is handed to the Items screen.
        ItemSlot slot = NGUITools.FindInParents<ItemSlot>(source);

        useItemPanel.GetComponent<TransitionTranslation>().TransitionOut();

        ScreenManager.ShowScreen("Items", new object[] { slot.Index });
    }

    private void UpdateInfo()
    {
        if (SimManager.Instance.UserSim == null)
        {
            Debug.LogWarning("The user sim is null right now?  Verrrrry suspicious...");
            // With no user sim, today's games are simulated so UserSim exists; everything below
            // reads UserSim.BallGame without another null check.
            SimManager.Instance.SimTodaysBallGames();
        }

        // Check contents. We don't want to be slow by doing this every frame...
        if (m_ballGame == null || m_ballGame.Id != SimManager.Instance.UserSim.BallGame.Id
            || SimManager.Instance.IsPlayoffs)
        {
            // The labels are rebuilt only when nothing is cached or the game id changed. During
            // the playoffs they are always rebuilt, so a new series score shows even when the
            // cached game did not change.
            m_ballGame = SimManager.Instance.UserSim.BallGame;
            ITeam division_lead_team = null;
            // This stays 0 here; EvaluateGame receives it by value and fills its own copy through
            // GetGameNumber in the regular-season branch.
            int gamesUnplayed = 0;
            if (SimManager.Instance.IsPlayoffs)
            {
                if (CYVERAGameState.Instance.HumanPlayer.Team.TeamTier == Tier.CYVERA)
                {
                    // The current stage enum value is used directly as an index into the stage
                    // title strings.
                    titleLabel.text = PlayoffStore.StageStrings[(int)DataManager.Instance.PlayoffDataStore.CurrentStage];
                }
                else if (CYVERAGameState.Instance.HumanPlayer.Team.TeamTier == Tier.AAA)
                {
                    titleLabel.text = AAAPlayoffStore.StageStrings[(int)DataManager.Instance.AAAPlayoffStore.CurrentStage];
                }
                else
                {
                    // League is the default when the tier is neither AA nor A_Advanced.
                    LowerTierStage stage = LowerTierStage.League;
                    if (CYVERAGameState.Instance.HumanPlayer.Team.TeamTier == Tier.AA)
                    {
                        stage = DataManager.Instance.AAPlayoffStores[CYVERAGameState.Instance.HumanPlayer.Team.League].CurrentStage;
                    }
                    else if (CYVERAGameState.Instance.HumanPlayer.Team.TeamTier == Tier.A_Advanced)
                    {
                        stage = DataManager.Instance.SingleAPlayoffStores[CYVERAGameState.Instance.HumanPlayer.Team.League].CurrentStage;
                    }
                    PlayOffStage converted = LowerTiersPlayoffStore.LowerTierStageToPlayoffStage(stage);
                    // The converted stage is one-based against this array: a converted value of 1
                    // reads entry 0.
                    titleLabel.text = AAAPlayoffStore.StageStrings[(int)converted-1];
                }
                // Rank and GB labels are hidden in the playoffs; the series label is switched on
                // later by EvaluateGame only if the series standings are found.
                awayRankLabel.gameObject.SetActive(false);
                homeRankLabel.gameObject.SetActive(false);
                awayGbLabel.gameObject.SetActive(false);
                homeGbLabel.gameObject.SetActive(false);
            }
            else
            {
                titleLabel.text = "REGULAR SEASON";
                // The series label is hidden in the regular season.
                seriesLabel.gameObject.SetActive(false);
                string homeRank;
                string awayRank;
                string homeGB;
                string awayGB;
                // Besides filling the four strings, this returns the division leader from the
                // human team's side: the home list if the human team is at home, otherwise the
                // visitor list.
                division_lead_team = GetTeamsData(out homeRank, out awayRank, out homeGB, out awayGB);
                homeRankLabel.text = string.Format("# {0}", homeRank);
                awayRankLabel.text = string.Format("# {0}", awayRank);
                awayRankLabel.gameObject.SetActive(true);
                homeRankLabel.gameObject.SetActive(true);
                homeGbLabel.text = string.Format("GB: {0}", homeGB);
                awayGbLabel.text = string.Format("GB: {0}", awayGB);
                homeGbLabel.gameObject.SetActive(true);
                awayGbLabel.gameObject.SetActive(true);
            }


            // The human team uses the cached player logo and the opponent's logo is loaded. The
            // else branch assumes the human team is the visitor.
            if (m_ballGame.HomeclubTeam == CYVERAGameState.Instance.HumanPlayer.Team)
            {
                homeTeamLogo.mainTexture = UiAssetCache.PlayerTeamLogo;
                awayTeamLogo.mainTexture = UiAssetCache.LoadTeamLogo(m_ballGame.VisitorTeam);
            }
            else
            {
                homeTeamLogo.mainTexture = UiAssetCache.LoadTeamLogo(m_ballGame.HomeclubTeam);
                awayTeamLogo.mainTexture = UiAssetCache.PlayerTeamLogo;
            }
            awayCityLabel.text = m_ballGame.VisitorTeam.Location.ToUpper();
            awayTeamNameLabel.text = m_ballGame.VisitorTeam.Name.ToUpper();
            awayTeamColor.color = TeamUI.GetColorForTeam(TeamUI.ColorLookup.TeamPrimary, m_ballGame.VisitorTeam);

            homeCityLabel.text = m_ballGame.HomeclubTeam.Location.ToUpper();
            homeTeamNameLabel.text = m_ballGame.HomeclubTeam.Name.ToUpper();
            homeTeamColor.color = TeamUI.GetColorForTeam(TeamUI.ColorLookup.TeamPrimary, m_ballGame.HomeclubTeam);

            // This runs only inside the refresh branch, so the critical flag updates on the same
            // condition as the labels.
            EvaluateGame(division_lead_team, gamesUnplayed);
        }

        // The benched indicator is refreshed on every call, even when the cached game is reused.
        benchedRoot.SetActive(CYVERAGameState.Instance.WillPlayerBeBenched());
    }

    private void EvaluateGame(ITeam divisionLeadTeam, int gamesUnplayed)
    {
        // This flag becomes the visibility of criticalRoot at the end.
        bool bad = false;
        if (SimManager.Instance.IsPlayoffs)
        {
            IBallGame[] games = null;
            // 9999 acts as a sentinel when no series holds this game. Wins and losses then stay
            // -1, so -1 + 1 = 0 never equals 9999 and the game is not flagged.
            int winsNeeded = 9999;
            if (CYVERAGameState.Instance.HumanPlayer.Team.TeamTier == Tier.CYVERA)
            {
                // Series are first filtered to the current stage and copied into an array, then
                // the first one whose games include the cached game is taken.
                GameSeries[] safe_series_cache = DataManager.Instance.PlayoffDataStore.SeriesInPlayOff.Values.Where(series => series.Stage == DataManager.Instance.PlayoffDataStore.CurrentStage).ToArray();
                GameSeries current_series = null;
                foreach (GameSeries series in safe_series_cache)
                {
                    if (series.GetGames().Contains(m_ballGame))
                    {
                        current_series = series;
                        break;
                    }
                }
                if (current_series != null)
                {
                    games = current_series.GetGames();
                    winsNeeded = current_series.WinsNeeded;
                }
            }
            else if (CYVERAGameState.Instance.HumanPlayer.Team.TeamTier == Tier.AAA)
            {
                AAAGameSeries[] safe_series_cache = DataManager.Instance.AAAPlayoffStore.SeriesInPlayOff.Values.Where(series => series.Stage == DataManager.Instance.AAAPlayoffStore.CurrentStage).ToArray();
                AAAGameSeries current_series = null;
                foreach (AAAGameSeries series in safe_series_cache)
                {
                    if (series.GetGames().Contains(m_ballGame))
                    {
                        current_series = series;
                        break;
                    }
                }
                if (current_series != null)
                {
                    games = current_series.GetGames();
                    winsNeeded = current_series.WinsNeeded;
                }
            }
            else
            {
                // AA and A_Advanced playoff stores are kept per league, so the human team's League
                // picks the store.
                LowerTiersPlayoffStore store = null;
                if (CYVERAGameState.Instance.HumanPlayer.Team.TeamTier == Tier.AA)
                {
                    store = DataManager.Instance.AAPlayoffStores[CYVERAGameState.Instance.HumanPlayer.Team.League];
                }
                else if (CYVERAGameState.Instance.HumanPlayer.Team.TeamTier == Tier.A_Advanced)
                {
                    store = DataManager.Instance.SingleAPlayoffStores[CYVERAGameState.Instance.HumanPlayer.Team.League];
                }

                LowerTierGameSeries[] safe_series_cache = store.SeriesInPlayOff.Values.Where(series => series.Stage == store.CurrentStage).ToArray();
                LowerTierGameSeries current_series = null;
                foreach (LowerTierGameSeries series in safe_series_cache)
                {
                    if (series.GetGames().Contains(m_ballGame))
                    {
                        current_series = series;
                        break;
                    }
                }
                if (current_series != null)
                {
                    games = current_series.GetGames();
                    winsNeeded = current_series.WinsNeeded;
                }
            }

            // -1 marks "no standings found" and keeps the series label untouched below.
            int losses = -1;
            int wins = -1;
            if (games != null)
            {
                // The outputs are in (home wins, away wins) order. Passed this way, losses gets
                // the cached game's home-team win count and wins gets the visitor's.
                GetSeriesStandings(games, out losses, out wins);
            }

            // A game is critical when either side is one win from clinching. With WinsNeeded 4 and
            // a 3-2 count, 3 + 1 == 4 sets the flag.
            if (losses + 1 == winsNeeded || wins + 1 == winsNeeded) { bad = true; }
            if (losses != -1)
            {
                seriesLabel.text = string.Format("{0} - {1}", wins, losses);
                seriesLabel.gameObject.SetActive(true);
                // The game number is finished games plus one. For example, 3 and 2 give GAME 6.
                gameNumberLabel.text = string.Format("GAME {0}", (wins+losses+1).ToString());
            }
        }
        else
        {
            ITeam team = CYVERAGameState.Instance.HumanPlayer.Team;
            int gameNumber = GetGameNumber(CYVERAGameState.Instance.HumanPlayer.Team, out gamesUnplayed);

            float gb = CYVERAGameState.Instance.HumanPlayer.Team.GetStat(TeamStatType.GamesBehind).CalcValue(divisionLeadTeam);
            float wp = CYVERAGameState.Instance.HumanPlayer.Team.GetStat(TeamStatType.WinPercentage).Value;
            // The game is critical only with fewer than 20 games left, the team behind by less
            // than the games remaining, and games behind at least the remaining games times win
            // percentage. With 15 left and win percentage 0.5, the threshold is 7.5: a GB of 10
            // flags the game, while a GB of 5 does not.
            if (gamesUnplayed < 20 && gb < gamesUnplayed && gb >= (gamesUnplayed * wp))
            {
                bad = true;
            }

            gameNumberLabel.text = string.Format("GAME {0}", gameNumber.ToString());
        }
        criticalRoot.SetActive(bad);
    }

    /// <summary>
    /// Only finished games count. Wins are credited by team identity, not by the home slot of each
    /// game, so a game where the cached home team was the visitor still counts for it. A tie falls
    /// into the away branch. A null array yields -1 for both.
    /// </summary>
    private void GetSeriesStandings(IBallGame[] gamesInSeries, out int homeWins, out int awayWins)
    {
        if (gamesInSeries == null)
        {
            homeWins = -1;
            awayWins = -1;
        }
        else
        {
            homeWins = 0;
            awayWins = 0;
            foreach (IBallGame game in gamesInSeries)
            {
                if (game.Status == BallGameStatus.Finished)
                {
                    // This is the score of the cached game's home team, whichever slot it occupied
                    // in that game; the next line picks the opponent's score the same way.
                    int homeTeamScore = game.HomeclubTeam == m_ballGame.HomeclubTeam ? game.HomeclubScore : game.AwayScore;
                    int awayTeamScore = game.VisitorTeam == m_ballGame.HomeclubTeam ? game.HomeclubScore : game.AwayScore;
                    if (homeTeamScore > awayTeamScore)
                    {
                        homeWins++;
                    }
                    else
                    {
                        awayWins++;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Fills the rank and games-behind strings for both teams from their division standings and
    /// returns a division leader. It reads m_ballGame, so UpdateInfo must set it first.
    /// </summary>
    private ITeam GetTeamsData(out string homeRank, out string awayRank, out string homeGB, out string awayGB)
    {
        List<ITeam> home_teams = DataManager.Instance.TeamDataStore.GetTeams(m_ballGame.HomeclubTeam.TeamTier,
                                                                             m_ballGame.HomeclubTeam.LeagueEnum,
                                                                             m_ballGame.HomeclubTeam.DivisionEnum);
        // Comparing y to x sorts descending, so index 0 holds the best win percentage, i.e. the
        // division leader.
        home_teams.Sort((x, y) =>
        {
            return y.GetStat(TeamStatType.WinPercentage).Value.CompareTo(x.GetStat(TeamStatType.WinPercentage).Value);
        });

        List<ITeam> away_teams = null;
        if (m_ballGame.HomeclubTeam.LeagueEnum == m_ballGame.VisitorTeam.LeagueEnum && m_ballGame.HomeclubTeam.DivisionEnum == m_ballGame.VisitorTeam.DivisionEnum)
        {
            // When league and division match, the sorted home list is reused instead of being
            // fetched and sorted again; tier is not compared.
            away_teams = home_teams;
        }
        else
        {
            away_teams = DataManager.Instance.TeamDataStore.GetTeams(m_ballGame.VisitorTeam.TeamTier,
                                                                     m_ballGame.VisitorTeam.LeagueEnum,
                                                                     m_ballGame.VisitorTeam.DivisionEnum);
            away_teams.Sort((x, y) =>
            {
                return y.GetStat(TeamStatType.WinPercentage).Value.CompareTo(x.GetStat(TeamStatType.WinPercentage).Value);
            });
        }

        // Ranks are one-based list positions, e.g. index 2 becomes "3". "-1" stays if the team is
        // not in the list.
        homeRank = "-1";
        for (int i = 0; i < home_teams.Count; i++)
        {
            if (home_teams[i] == m_ballGame.HomeclubTeam)
            {
                homeRank = (i + 1).ToString();
                break;
            }
        }

        awayRank = "-1";
        // Unlike the home loop, this one has no break, so if the team appeared more than once the
        // last position would win.
        for (int i = 0; i < away_teams.Count; i++)
        {
            if (away_teams[i] == m_ballGame.VisitorTeam)
            {
                awayRank = (i + 1).ToString();
            }
        }

        // The leader shows "-" instead of a number, as does any team whose computed games behind
        // is not positive.
        if (m_ballGame.HomeclubTeam == home_teams[0])
        {
            homeGB = "-";
        }
        else
        {
            float tmpGb = m_ballGame.HomeclubTeam.GetStat(TeamStatType.GamesBehind).CalcValue(home_teams[0]);
            if (tmpGb > 0)
            {
                // Games behind is shown with one decimal, e.g. 2.5 becomes "2.5".
                homeGB = tmpGb.ToString("F1");
            }
            else
            {
                homeGB = "-";
            }
        }

        if (m_ballGame.VisitorTeam == away_teams[0])
        {
            awayGB = "-";
        }
        else
        {
            float tmpGb = m_ballGame.VisitorTeam.GetStat(TeamStatType.GamesBehind).CalcValue(away_teams[0]);
            if (tmpGb > 0)
            {
                awayGB = tmpGb.ToString("F1");
            }
            else
            {
                awayGB = "-";
            }
        }
        // The leader is taken from the human team's side: the home list if the human team is home,
        // otherwise the visitor list.
        return CYVERAGameState.Instance.HumanPlayer.Team == m_ballGame.HomeclubTeam ? home_teams[0] : away_teams[0];
    }

    private int GetGameNumber(ITeam team, out int gamesUnplayed)
    {
        int gamesPlayed = 0;
        gamesUnplayed = 0;
        // The schedule is copied with ToList before iterating. Every game counts as either
        // finished or unplayed.
        foreach (var game in team.GetBallGames().ToList())
        {
            if (game.Status == BallGameStatus.Finished)
            {
                gamesPlayed++;
            }
            else
            {
                gamesUnplayed++;
            }
        }
        // The next game's number is one past the finished count: 40 finished games give 41.
        return gamesPlayed + 1;
    }

    private void OnPlayClicked()
    {
        // If the player will be benched, a Yes/No popup is shown. Yes opens the Items screen with
        // fixed arguments; the other button, relabelled REST, still goes to MatchScreen.
        if (CYVERAGameState.Instance.WillPlayerBeBenched())
        {
            var popup = PopupFactory.CreateModalPopup(
                "You don't have enough energy to play this game!\n\nWould you like to grab an energy drink from the store?\n\n(If not, you'll have to REST for a game to recover some energy.)",
                "LOW ENERGY!", PopupFactory.DefaultSize, PopupButtons.YesNo, UIWidget.Pivot.Center);

            var restButton = popup.noButton.GetComponent<ButtonWrapper>();
            restButton.Text = "REST";

            var yesButton = popup.yesButton.GetComponent<ButtonWrapper>();
            yesButton.Text = "GET ENERGY";

            StartCoroutine(popup.GetResult(delegate(PopupResult result)
            {
                if (result == PopupResult.Yes)
                {
                    int[] defaultItems = {0, 2};
                    ScreenManager.ShowScreen("Items", 0, defaultItems);
                }
                else
                {
                    ScreenManager.ShowScreen("MatchScreen");
                }
                // The popup is closed only after the next screen has been requested.
                popup.Close();
            }));
        }
        else if (CYVERAGameState.Instance.HumanPlayer.Role == PlayerRole.DesignatedHitter &&
            !SimManager.Instance.UserSim.Match.MatchUsesDesignatedHitters)
        {
            // A designated hitter in a match without designated hitters gets an informational
            // popup and still goes to MatchScreen after OK.
            var popup = PopupFactory.CreateModalPopup(
                "This game doesn't use designated hitters! You'll be sitting this one out.",
                "SITTING OUT!", PopupFactory.DefaultSize, PopupButtons.OK, UIWidget.Pivot.Center);
            StartCoroutine(popup.GetResult(delegate(PopupResult result)
            {
                ScreenManager.ShowScreen("MatchScreen");
                popup.Close();
            }));
        }
        else
        {
            // With neither condition met, the match opens straight away.
            ScreenManager.ShowScreen("MatchScreen");
        }
    }

    private void OnBackClicked()
    {
        // Back always returns to MainMenu, whichever screen came before.
        ScreenManager.ShowScreen("MainMenu");
    }

    private void OnHelpTriggered()
    {
        // The tutorial coroutine runs on this screen, so it stops if the screen's object is
        // deactivated.
        StartCoroutine(tutorial.ShowTutorial());
    }
}
