/*
 * The main menu screen shows the player's worn equipment and item slots, sets up the navigation
 * bar, and drives the season flow. On show it offers PLAY or ADVANCE depending on whether a new
 * season can start, and it listens for the end-of-season event. Once the transition in finishes,
 * the SimToNextUserGame coroutine checks for promotion and reward screens, then simulates ahead to
 * the user's next game. At season end, a modal popup reports the playoff result for the team's
 * tier. Two flags keep that popup from being stacked or repeated, and hasStartedSim stops the sim
 * coroutine from running while another one is already running.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using ObjectPersistence;

using UnityEngine;

using Random = UnityEngine.Random;

public class MainMenu : ScreenBase
{
    [SerializeField] private MainMenuPlayerInfoPanel playerInfoPanel;

    [SerializeField] private EquipmentSlot slotHat;
    [SerializeField] private EquipmentSlot slotGlove;
    [SerializeField] private EquipmentSlot slotShoe;
    [SerializeField] private EquipmentSlot slotAccessory;
    [SerializeField] private UILabel equipmentSlotsLabel;
    /// <summary>
    /// The item slot row has three entries, and UpdateEquipment formats its label against a fixed
    /// total of 3.
    /// </summary>
    [SerializeField] private ItemSlot[] itemSlots = new ItemSlot[3];
    [SerializeField] private UILabel itemSlotsLabel;
    [SerializeField] private BoxButton facilitiesButton;
    [SerializeField] private OnRampTutorial tutorial;

    /// <summary>
    /// OnItemSlotApplyClicked sets these two fields before the use animation starts, and
    /// UseItemAnimComplete reads them afterwards to tell whether the item changed the team's tier.
    /// </summary>
    private Item usedItem;
    private Tier tierBeforeItemUsed;

    /// <summary>
    /// hasShownEndOfSeasonPopup is set when the player dismisses the result popup.
    /// isShowingEndOfSeasonPopup is true while the popup is open. Together they make the popup
    /// appear at most once until a season event or a new season clears them.
    /// </summary>
    private bool hasShownEndOfSeasonPopup;
    private bool isShowingEndOfSeasonPopup;

    /// <summary>
    /// Guard for SimToNextUserGame. It is set on entry and cleared at the end of the coroutine, and
    /// also by ShowEndOfSeasonPopup.
    /// </summary>
    private bool hasStartedSim;

   protected override void OnShow()
   {
      CurrencyBar.Show(CurrencyBar.CloseButtonState.Visible, CurrencyBar.HelpButtonState.Visible);

      Background.Show(Background.Opacity.Dim);

      NavigationBar.NavBarButtonData playButtonData = null;

      // When the finished season is waiting to be advanced, the fourth button becomes ADVANCE and
      // the result popup is offered. Otherwise the button goes to the pre-match lobby.
      if (CYVERAGameState.Instance.IsReadyToStartNewSeason)
      {
         playButtonData = new NavigationBar.NavBarButtonData(gameObject, "OnNewSeasonClicked", "ADVANCE", "Icon_Play");

         // Skips the popup if it is already open or if the player has already dismissed it this
         // season.
         if (!isShowingEndOfSeasonPopup && !hasShownEndOfSeasonPopup)
         {
            ShowEndOfSeasonPopup();
         }
      }
      else
      {
         playButtonData = new NavigationBar.NavBarButtonData(gameObject, "OnPlayClicked", "PLAY", "Icon_Play");
      }

      // Each handler string matches the name of a method in this class.
      NavigationBar.Show(new NavigationBar.NavBarButtonData(gameObject, "OnCareerClicked", "STATISTICS", "Icon_Statistics"),
               new NavigationBar.NavBarButtonData(gameObject, "OnMilestonesClicked", "MILESTONES", "Icon_Milestones"),
               new NavigationBar.NavBarButtonData(gameObject, "OnSkillsClicked", "TRAINING", "Icon_Training"),
               playButtonData);

        playerInfoPanel.OnShow();

      if (!AudioController.IsPlaying("MainMenu"))
      {
         AudioController.PlayMusic("MainMenu");
      }

      if (AudioController.IsPlaying("Crowd_Bed_Low"))
      {
         AudioController.Stop("Crowd_Bed_Low", 2f);
      }

      UpdateEquipment();

      // Removing the handler before adding it keeps repeated OnShow calls, including the one from
      // OnNewSeasonClicked, from subscribing OnEndOfSeason more than once.
      CYVERAGameState.Instance.OnEndOfSeasonEvent -= OnEndOfSeason;
      CYVERAGameState.Instance.OnEndOfSeasonEvent += OnEndOfSeason;
   }

   /// <summary>
   /// Stops any coroutine on this screen, including a sim in progress, and clears label popups so
   /// the end-of-season flow starts clean. The shown flag is reset so the new result can be
   /// displayed.
   /// </summary>
   private void OnEndOfSeason()
   {
      StopAllCoroutines();
      PopupFactory.CloseAllLabelPopups();
      hasShownEndOfSeasonPopup = false;

      // If a reward screen takes over, the ADVANCE bar and result popup are skipped here. OnShow
      // offers them later, as long as a new season is ready and the popup hasn't been dismissed.
      if (!Rewards.CheckForAndShow("MainMenu"))
      {
         NavigationBar.Show(new NavigationBar.NavBarButtonData(gameObject, "OnCareerClicked", "STATISTICS", "Icon_Statistics"),
                  new NavigationBar.NavBarButtonData(gameObject, "OnMilestonesClicked", "MILESTONES", "Icon_Milestones"),
                  new NavigationBar.NavBarButtonData(gameObject, "OnSkillsClicked", "TRAINING", "Icon_Training"),
                  new NavigationBar.NavBarButtonData(gameObject, "OnNewSeasonClicked", "ADVANCE", "Icon_Play"));

         if (!isShowingEndOfSeasonPopup)
         {
            ShowEndOfSeasonPopup();
         }
      }
   }

    protected override void OnHide()
    {
      CYVERAGameState.Instance.OnEndOfSeasonEvent -= OnEndOfSeason;
      playerInfoPanel.OnHide();
   }

   public override void TransitionInComplete()
   {
      base.TransitionInComplete();

      // For each tier where the human player is season MVP but the season MVP stat is still 0,
      // both the career and season MVP counts go up by one. For example, an AAA MVP with a season
      // count of 0 ends up at 1. A later TransitionInComplete then sees 1 and skips, so the award
      // counts once per season.
      if (SimManager.Instance.EndOfSeason)
      {
         foreach (Tier t in Enum.GetValues(typeof(Tier)))
         {
            if (CYVERAGameState.Instance.HumanPlayer.IsSeasonMVP(t) &&
                CYVERAGameState.Instance.HumanPlayer.GetSeasonStat(PlayerStatType.MVP, t).Value == 0)
            {
               ((PlayerStat)CYVERAGameState.Instance.HumanPlayer.GetStat(PlayerStatType.MVP, t)).Value++;
               ((PlayerStat)CYVERAGameState.Instance.HumanPlayer.GetSeasonStat(PlayerStatType.MVP, t)).Value++;
            }
         }
      }

      // No simulation runs while the finished season is waiting for ADVANCE.
      if (!CYVERAGameState.Instance.IsReadyToStartNewSeason)
      {
         StartCoroutine(SimToNextUserGame());
      }
   }

   private void ShowEndOfSeasonPopup()
   {
      isShowingEndOfSeasonPopup = true;
      // Clears the sim guard, which a sim coroutine stopped by OnEndOfSeason's StopAllCoroutines
      // never resets itself.
      hasStartedSim = false;

      Tier tier = CYVERAGameState.Instance.HumanPlayer.Team.TeamTier;
      string league = CYVERAGameState.Instance.HumanPlayer.Team.League;
      // These defaults stand when a lower-tier store has no entry for the team's league, or when
      // the tier isn't one of the four cases.
      PlayoffResult result = PlayoffResult.Eliminated;
      PlayOffStage endStage = PlayOffStage.Wildcard;

      switch (tier)
      {
         case Tier.A_Advanced:
            // Lower tiers keep one playoff store per league, and their stage enum is converted to
            // PlayOffStage so GetSeriesTitle can use it.
            if (DataManager.Instance.SingleAPlayoffStores.TryGetValue(league, out LowerTiersPlayoffStore aStore))
            {
               endStage = LowerTiersPlayoffStore.LowerTierStageToPlayoffStage(aStore.BestUserPlayoffStage);
               result = aStore.GetUserPlayoffResult();
            }
            break;

         case Tier.AA:
            if (DataManager.Instance.AAPlayoffStores.TryGetValue(league, out LowerTiersPlayoffStore aaStore))
            {
               endStage = LowerTiersPlayoffStore.LowerTierStageToPlayoffStage(aaStore.BestUserPlayoffStage);
               result = aaStore.GetUserPlayoffResult();

            }
            break;

         case Tier.AAA:
            AAAPlayoffStore aaaStore = DataManager.Instance.AAAPlayoffStore;
            endStage = aaaStore.BestUserPlayoffStage;
            result = aaaStore.GetUserPlayoffResult();
            break;

         case Tier.CYVERA:
            PlayoffStore cyveraStore = DataManager.Instance.PlayoffDataStore;
            endStage = cyveraStore.BestUserPlayoffStage;
            result = cyveraStore.GetUserPlayoffResult();
            break;
      }

      string text = string.Empty;
      string title = string.Empty;
      string stageTitle = "Playoffs";

      // The top tier calls its playoffs the "Postseason" in the message text.
      if (tier == Tier.CYVERA)
      {
         stageTitle = "Postseason";
      }

      // Three outcomes are handled: Missed (never qualified), Eliminated (lost in the series for
      // endStage), and anything else, which is treated as winning the tier's trophy.
      if (result == PlayoffResult.Missed)
      {
         // Your team didn't make it to the {stageTitle}. Better luck next season!
         // 
         // Take a moment to review your season stats and standings.
         //
         // ADVANCE to start your next season and try again.
         text = $"Your team didn't make it to the {stageTitle}. Better luck next season!\n" +
            "\n" +
            $"Take a moment to review your season stats and standings.\n" +
            "\n" +
            "ADVANCE to start your next season and try again.";
         title = "ELIMINATED!";
      }
      else if (result == PlayoffResult.Eliminated)
      {
         // Your team has been eliminated from the {stageTitle} in the {seriesTitle}.
         //
         // You've made it far, maybe you'll go farther next season!
         // Take a moment to review your season stats and standings.
         // 
         // ADVANCE to start your next season and try again.

         string seriesTitle = PlayoffStore.GetSeriesTitle(tier, endStage);
         text = $"Your team has been eliminated from the {stageTitle} in the {seriesTitle}.\n" +
            "\n" +
            "You've made it far, maybe you'll go farther next season! Take a moment to review your season stats and standings.\n" +
            "\n" +
            "ADVANCE to start your next season and try again.";
         title = "ELIMINATED!";
      }
      else
      {
         string wonTrophyName = string.Empty;

         switch (tier)
         {
            case Tier.A_Advanced:
            case Tier.AA:
               // Both lower tiers name the trophy after the team's league.
               wonTrophyName = league + " League Series";
               break;
            case Tier.AAA:
                wonTrophyName = "AAA Championship Series";
                break;
            case Tier.CYVERA:
               wonTrophyName = "World Series";
               break;
         }

         // Your team has won the {wonTrophyName}!
         // 
         // Congratulations, your hard work paid off! Take a moment to review your season stats and standings.
         //
         // ADVANCE to start your next season and try again.

         text = $"Your team has won the {wonTrophyName}!\n" +
            "\n" +
            "Congratulations, your hard work paid off! Take a moment to review your season stats and standings.\n" +
            "\n" +
            "ADVANCE to start your next season and try again.";
         title = "VICTORY!";
      }

      // The OK callback is the only place that marks the popup as shown and no longer open.
      ModalPopup popup = PopupFactory.CreateModalPopup(text, title, new Vector2(250, 230), PopupButtons.OK, UIWidget.Pivot.Left);
      StartCoroutine(popup.GetResult(
         (PopupResult popupResult) =>
         {
            popup.Close();
            hasShownEndOfSeasonPopup = true;
            isShowingEndOfSeasonPopup = false;
         }));
   }

    private void UpdateEquipment()
    {
        IPlayer player = CYVERAGameState.Instance.HumanPlayer;

        string equipmentFormat = "{0} of {1} SLOTS USED";
        // Worn equipment is counted from game state against four fixed slots: hat, glove, shoe and
        // accessory.
        int numEquipmentUsed = CYVERAGameState.Instance.EquipmentWorn.Count;

        equipmentSlotsLabel.text = string.Format(equipmentFormat, numEquipmentUsed, 4);

        slotHat.SetInfo(player.GetEquipmentInSlot(EquipmentType.HeadWear));
        slotGlove.SetInfo(player.GetEquipmentInSlot(EquipmentType.Glove));
        slotShoe.SetInfo(player.GetEquipmentInSlot(EquipmentType.Footwear));
        slotAccessory.SetInfo(player.GetEquipmentInSlot(EquipmentType.Accessory));

        // The counter is reused for item slots, and only occupied slots are counted. For example,
        // items in slots 0 and 2 give "2 of 3 SLOTS USED". An empty slot gets a null item and a
        // count of 0.
        numEquipmentUsed = 0;
        foreach (ItemSlot slot in itemSlots)
        {
            Item item = CYVERAGameState.Instance.GetItemInSlot(slot.Index);

            int numItems = 0;

            if (item != null)
            {
               numItems = CYVERAGameState.Instance.GetNumItemsOwned(item.Id);
               numEquipmentUsed++;
            }

            slot.SetInfo(item, numItems);
        }

        equipmentFormat = "{0} of {1} SLOTS USED";
        itemSlotsLabel.text = string.Format(equipmentFormat, numEquipmentUsed, 3);
    }

    private void OnEquipmentSlotClicked(GameObject source)
    {
        // The click source can be a child widget, so the slot component is looked up through its
        // parents.
        EquipmentSlot slot = NGUITools.FindInParents<EquipmentSlot>(source);
        ScreenManager.ShowScreen("Equipment", slot.SlotType);
    }

    private void OnItemSlotClicked(GameObject source)
    {
        ItemSlot slot = NGUITools.FindInParents<ItemSlot>(source);
        ScreenManager.ShowScreen("Items", slot.Index);
    }

    private void OnItemSlotApplyClicked(GameObject source)
    {
        ItemSlot slot = NGUITools.FindInParents<ItemSlot>(source);

        //Store Item Info for postAnim stuff
        usedItem = CYVERAGameState.Instance.GetItemInSlot(slot.Index);
        // The tier is captured before the item is used so the animation callback can compare it
        // with the tier afterwards.
        tierBeforeItemUsed = CYVERAGameState.Instance.HumanPlayer.Team.TeamTier;
        UseItemUI.Use(usedItem, UseItemAnimComplete);
    }

    /// <summary>
    /// Only the first PreventDemotionEffect on the item is examined. If the team's tier differs
    /// from the one recorded before use, the Promotion screen opens with the new tier, 0 and
    /// "MainMenu".
    /// </summary>
    private void UseItemAnimComplete()
    {
        foreach(IEffect efx in usedItem.Effects)
        {
            if (efx.EffectType == EffectType.PreventDemotionEffect)
            {
                if (tierBeforeItemUsed != CYVERAGameState.Instance.HumanPlayer.Team.TeamTier)
                {
                    //Case was demotion avoidance we changed tier
                    ScreenManager.ShowScreen("Promotion", new object[] { CYVERAGameState.Instance.HumanPlayer.Team.TeamTier, 0, "MainMenu" });
                }
                break;
            }
        }
    }

    private void OnCareerClicked()
    {
        ScreenManager.ShowScreen("Career");
    }

    private void OnMilestonesClicked()
    {
        ScreenManager.ShowScreen("Milestones");
    }

    private void OnSkillsClicked()
    {
        ScreenManager.ShowScreen("Skills");
    }

   /// <summary>
   /// First the coroutine checks for promotion and reward screens for the team's tier and current
   /// playoff stage. If neither appears and the user has no pending game, it simulates to the next
   /// user game behind a "Simulating games..." label, posts a next-game news item, and rechecks
   /// rewards. It finishes by showing the on-ramp tutorial if it hasn't been seen.
   /// </summary>
   private IEnumerator SimToNextUserGame()
   {
      if (hasStartedSim)
      {
         Debug.Log("Attempting to sim twice!");
         yield break;
      }
      hasStartedSim = true;

      // The stage variables are captured before simulating, so the reward check after the sim uses
      // the stage the team was in when the sim started. Only the variable for the team's tier is
      // used.
      PlayOffStage playoffStageCache = DataManager.Instance.PlayoffDataStore.CurrentStage;
      AAAStage aaaStage = AAAStage.League;
      LowerTierStage aaStage = LowerTierStage.League;
      LowerTierStage aStage = LowerTierStage.League;
      bool checkPromotionAndRewards = false;
      if (CYVERAGameState.Instance.HumanPlayer.Team.TeamTier == Tier.CYVERA)
      {
         playoffStageCache = DataManager.Instance.PlayoffDataStore.CurrentStage;
         // checkPromotionAndRewards ends up true only when neither screen was shown. Because of
         // short-circuiting, rewards are checked only if no promotion screen appeared.
         checkPromotionAndRewards = !Promotion.CheckForAndShow("MainMenu") &&
            !Rewards.CheckForAndShow("MainMenu", playoffStageCache);
      }
      else if (CYVERAGameState.Instance.HumanPlayer.Team.TeamTier == Tier.AAA)
      {
         aaaStage = DataManager.Instance.AAAPlayoffStore.CurrentStage;
         checkPromotionAndRewards = !Promotion.CheckForAndShow("MainMenu") &&
            !Rewards.CheckForAndShow("MainMenu", aaaStage);
      }
      else if (CYVERAGameState.Instance.HumanPlayer.Team.TeamTier == Tier.AA)
      {
         aaStage = DataManager.Instance.AAPlayoffStores[CYVERAGameState.Instance.HumanPlayer.Team.League].CurrentStage;
         checkPromotionAndRewards = !Promotion.CheckForAndShow("MainMenu") &&
            !Rewards.CheckForAndShow("MainMenu", aaStage);
      }
      else if (CYVERAGameState.Instance.HumanPlayer.Team.TeamTier == Tier.A_Advanced)
      {
         aStage = DataManager.Instance.SingleAPlayoffStores[CYVERAGameState.Instance.HumanPlayer.Team.League].CurrentStage;
         checkPromotionAndRewards = !Promotion.CheckForAndShow("MainMenu") &&
            !Rewards.CheckForAndShow("MainMenu", aStage);
      }

      // Clears the player's last-match record before deciding whether to sim.
      CYVERAGameState.Instance.HumanPlayer.ResetLastMatchRecord();

      if (checkPromotionAndRewards)
      {
         // A sim is needed when there is no user sim, when it has completed, or when its game
         // isn't the user's.
         if (SimManager.Instance.UserSim == null ||
            SimManager.Instance.UserSim.IsComplete() ||
            !SimManager.IsUserGame(SimManager.Instance.UserSim.BallGame))
         {
            LabelPopup popup = PopupFactory.CreateLabelPopup("Simulating games...", 6000f, "Failed to sim games?");
            // Yields one frame before the long sim starts.
            yield return null;

            // Waits for SimManager's own coroutine to finish before continuing.
            yield return StartCoroutine(SimManager.Instance.SimToNextUserGame());

            if (SimManager.Instance.UserSim != null)
            {
               IBallGame nextGame = SimManager.Instance.UserSim.BallGame;
               if (!ReferenceEquals(nextGame, null))
               {
                  CYVERAGameState.Instance.NewsFeed.TriggerItem(NewsItemID.NEXTGAME_REG, nextGame.Date, nextGame.Date.ToString(), nextGame.VisitorTeam.Name, nextGame.HomeclubTeam.Name);
               }
            }

            // Refreshes the slot display after the sim has run.
            UpdateEquipment();

            // When the sim stopped because of a tier change, the promotion screen is shown instead
            // of rewards.
            if (SimManager.Instance.SimToDateCancelReason == SimManager.eSimToDateCancelReason.Demotion ||
               SimManager.Instance.SimToDateCancelReason == SimManager.eSimToDateCancelReason.Promotion ||
               SimManager.Instance.SimToDateCancelReason == SimManager.eSimToDateCancelReason.PromotionItemExpired)
            {
               Promotion.CheckForAndShow("MainMenu");
            }
            else
            {
               // check for rewards
               if (CYVERAGameState.Instance.HumanPlayer.Team.TeamTier == Tier.CYVERA)
               {
                  checkPromotionAndRewards = !Rewards.CheckForAndShow("MainMenu", playoffStageCache);
               }
               else if (CYVERAGameState.Instance.HumanPlayer.Team.TeamTier == Tier.AAA)
               {
                  checkPromotionAndRewards = !Rewards.CheckForAndShow("MainMenu", aaaStage);
               }
               else if (CYVERAGameState.Instance.HumanPlayer.Team.TeamTier == Tier.AA)
               {
                  checkPromotionAndRewards = !Rewards.CheckForAndShow("MainMenu", aaStage);
               }
               else if (CYVERAGameState.Instance.HumanPlayer.Team.TeamTier == Tier.A_Advanced)
               {
                  checkPromotionAndRewards = !Rewards.CheckForAndShow("MainMenu", aStage);
               }

               // Adds a one-second pause when no reward screen appeared, before the label popup is
               // closed.
               if (checkPromotionAndRewards)
               {
                  yield return new WaitForSeconds(1f);
               }
            }

            PopupFactory.CloseAllLabelPopups();
         }
      }
      // Reached whether or not a sim ran, so a later call can start again.
      hasStartedSim = false;
      yield return null;

      // The tutorial starts only after any simulation and popups have finished.
      if (!CYVERAGameState.Instance.HasSeenOnRampTutorial)
      {
         yield return StartCoroutine(tutorial.ShowTutorial());
      }
   }

   private void OnHelpTriggered()
   {
      StartCoroutine(tutorial.ShowTutorial());
   }

    private void OnPlayClicked()
    {
        ScreenManager.ShowScreen("PreMatchLobby");
    }

    private void OnNewSeasonClicked()
    {
        // After the player confirms, the new season is created, the popup flag is cleared for the
        // coming season, and the sim starts. OnShow then re-runs so the navigation bar is rebuilt
        // for the new season state.
        ModalPopup popup = PopupFactory.CreateModalPopup("Are you ready to advance to your next season?", "ADVANCE", new Vector2(180, 200),
            PopupButtons.YesNo, UIWidget.Pivot.Center);

         StartCoroutine(popup.GetResult(
             (result) => {

                 popup.Close();
                 if (result == PopupResult.Yes)
                 {
                     SimManager.Instance.CreateNewSeason();
                     hasShownEndOfSeasonPopup = false;
                     StartCoroutine(SimToNextUserGame());
                     OnShow();
                 }
             }));
    }

    /// <summary>
    /// Public entry point that refreshes the player info panel.
    /// </summary>
    public void UpdatePlayerInfoPanel()
    {
        playerInfoPanel.UpdateInfo();
    }

    private void OnRefresh()
    {
        // Redraws both slot rows and their labels from current game state.
        UpdateEquipment();
    }

    private void OnFacilitiesPressed()
    {
        ScreenManager.ShowScreen("Facilities");
    }
}
