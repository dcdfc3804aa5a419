/*
 * Shows the player a sequence of reward popups (MVP trophies, playoff series results and
 * milestones) and credits any currency they carry. A static CheckForAndShow overload matching the
 * team's tier gathers pending rewards into a queue and opens the "Rewards" screen with that queue
 * and a return screen name. OnShow takes the first item and SetupForType fills the labels, trophy
 * texture and button for it. Clicking collect runs the doubler and count-down animations, writes
 * the new balance, and GoBackScreen either sets up the next queued item or shows the return screen
 * once the queue is empty.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ObjectPersistence;

public class Rewards : ScreenBase
{
    /// <summary>
    /// MVP trophy for one tier; the tier picks the payout, the texture path and the message text.
    /// </summary>
    public class MVPReward
    {
        public readonly Tier Tier;
        /// <summary>
        /// Payouts indexed by the tier's integer value, so a tier whose value is 2 earns 35
        /// MLBucks.
        /// </summary>
        public readonly Cost[] TierRewards = new Cost[] { 
            new Cost(10, CurrencyType.MLBucks),
            new Cost(20, CurrencyType.MLBucks),
            new Cost(35, CurrencyType.MLBucks),
            new Cost(50, CurrencyType.MLBucks) 
        };

        public MVPReward(Tier tier)
        {
            Tier = tier;
        }

        public string GetHeader()
        {
            return "MVP";
        }

        public override string ToString()
        {
            return string.Format("You have been awarded the MVP trophy for your season in {0}!", Tier.ToString());
        }

        public Texture2D GetTexture()
        {
            // Loads "Trophies/<Tier>_MVP" from Resources, for example "Trophies/AAA_MVP" for the
            // AAA tier.
            return (Texture2D)Resources.Load(string.Format("Trophies/{0}_MVP", Tier.ToString()), typeof(Texture2D));
        }

        public Cost GetReward()
        {
            return this.TierRewards[(int)Tier];
        }
    }

    /// <summary>
    /// Result of a playoff series for the human player's team. Only the finished/next pair matching
    /// the constructor's enum type is filled; the other pairs keep their enum defaults. Every
    /// method switches on Tier to pick the pair it reads.
    /// </summary>
    public class StageReward
    {
        public readonly PlayOffStage CYVERAStageFinished;
        public readonly PlayOffStage CYVERANextStage;

        public readonly AAAStage AAAStageFinished;
        public readonly AAAStage AAANextStage;

        public readonly LowerTierStage LowerTierStageFinished;
        public readonly LowerTierStage LowerTierNextStage;
        /// <summary>
        /// Read from the human player's team at construction, so it should match the enum type
        /// passed to the constructor.
        /// </summary>
        public readonly Tier Tier;

        public StageReward(PlayOffStage stageFinished, PlayOffStage nextStage)
        {
            this.CYVERAStageFinished = stageFinished;
            this.CYVERANextStage = nextStage;
            this.Tier = CYVERAGameState.Instance.HumanPlayer.Team.TeamTier;
        }

        public StageReward(AAAStage stageFinished, AAAStage nextStage)
        {
            this.AAAStageFinished = stageFinished;
            this.AAANextStage = nextStage;
            this.Tier = CYVERAGameState.Instance.HumanPlayer.Team.TeamTier;
        }

        public StageReward(LowerTierStage stageFinished, LowerTierStage nextStage)
        {
            this.LowerTierStageFinished = stageFinished;
            this.LowerTierNextStage = nextStage;
            this.Tier = CYVERAGameState.Instance.HumanPlayer.Team.TeamTier;
        }

        public string GetNextStageString()
        {
            switch ( this.Tier )
            {
                case Tier.CYVERA:
                    // Top-tier series names come from localized "SeriesName_<stage>" strings;
                    // lower tiers append " Series" to the enum name.
                    return Language.Get( "SeriesName_" + this.CYVERANextStage );
                case Tier.AAA:
                    return AAANextStage + " Series";
                default:
                    return LowerTierNextStage + " Series";
            }
        }

        public string GetStageFinishedString()
        {
            switch ( this.Tier )
            {
                case Tier.CYVERA:
                    return Language.Get( "SeriesName_" + this.CYVERAStageFinished );
                case Tier.AAA:
                    return AAAStageFinished + " Series";
                default:
                    return LowerTierStageFinished + " Series";
            }
        }

        public string GetTrophyNameString()
        {
            // Used only to build the texture path, so it yields the bare enum name with no
            // localization or suffix.
            switch ( this.Tier )
            {
                case Tier.CYVERA:
                    return CYVERAStageFinished.ToString();
                case Tier.AAA:
                    return AAAStageFinished.ToString();
                default:
                    return LowerTierStageFinished.ToString();
            }
        }

        public string GetHeader()
        {
            return "SERIES CHAMPION";
        }

        /// <summary>
        /// Returns null for an CYVERA Wildcard win; SetupForStage then hides the amount and the button
        /// reads CLOSE.
        /// </summary>
        public Cost GetReward()
        {
            // Every tier branch below assigns amount, so this initial value is never returned as
            // is.
            int amount = 1;
            switch (this.Tier)
            {
                case Tier.CYVERA:

                    if (CYVERAStageFinished == PlayOffStage.Wildcard)
                    {
                        return null;
                    }
                    else if (CYVERAStageFinished == PlayOffStage.Division)
                    {
                        amount = 5;
                    }
                    else if (CYVERAStageFinished == PlayOffStage.League)
                    {
                        amount = 10;
                    }
                    else
                    {
                        amount = 15;
                    }
                    break;
                case Tier.AAA:

                    // AAA tier example: finishing League pays 7 MLBucks, and any stage other than
                    // Division or League pays 10.
                    if (AAAStageFinished == AAAStage.Division)
                    {
                        amount = 3;
                    }
                    else if (AAAStageFinished == AAAStage.League)
                    {
                        amount = 7;
                    }
                    else
                    {
                        amount = 10;
                    }
                    break;
                // AA pays 2 for Division and 5 otherwise; any tier not matched above falls to
                // default and pays 1 or 3.
                case Tier.AA:

                    if( LowerTierStageFinished == LowerTierStage.Division )
                    {
                        amount = 2;
                    }
                    else
                    {
                        amount = 5;
                    }
                    break;
                default:
                    
                    if( LowerTierStageFinished == LowerTierStage.Division )
                    {
                        amount = 1;
                    }
                    else
                    {
                        amount = 3;
                    }
                    break;
            }

            return new Cost(amount, CurrencyType.MLBucks);
        }

        public string GetChampionMessage()
        {
            switch (this.Tier)
            {
                case Tier.CYVERA:
                    // The top tier names each series through localized strings, while the other
                    // tiers use fixed English text.
                    if (CYVERAStageFinished == PlayOffStage.Wildcard)
                        return string.Format("You have won the {0}!", Language.Get("SeriesName_Wildcard"));
                    else if (CYVERAStageFinished == PlayOffStage.Division)
                        return string.Format("You have won the {0}!", Language.Get("SeriesName_Division"));
                    else if (CYVERAStageFinished == PlayOffStage.League)
                        return string.Format("You have won the {0}!", Language.Get("SeriesName_League"));
                    else
                        return string.Format("You have won the {0}!", Language.Get("SeriesName_World"));
                case Tier.AAA:
                    if (AAAStageFinished == AAAStage.Division)
                        return "You have won the Division Series!";
                    else if (AAAStageFinished == AAAStage.League)
                        return "You have won the League Series!";
                    else 
                        return "You have won the Championship Series!";
                default:
                    if (LowerTierStageFinished == LowerTierStage.Division)
                        return "You have won the Division Series!";

                    return "You have won the League Series!";
            }
        }

        public override string ToString()
        {
            // Champion rewards are built with the same stage as both finished and next stage (for
            // example World, World), so both strings match and the champion message is shown
            // instead of an advance message.
            if (GetStageFinishedString() != GetNextStageString())
                return string.Format("You have advanced from the {0}! Next you are on to the {1}!", GetStageFinishedString(), GetNextStageString());
            return GetChampionMessage();
        }

        public Texture2D GetTexture()
        {
            // An CYVERA Wildcard win uses one shared image instead of the usual Tier_Stage path.
            if( this.Tier == Tier.CYVERA && this.CYVERAStageFinished == PlayOffStage.Wildcard )
                return (Texture2D)Resources.Load( "Trophies/WildcardRewardImage", typeof( Texture2D ) );

            // Path is "Trophies/<Tier>_<stage name>", for example "Trophies/AAA_League" for an AAA
            // League win.
            return (Texture2D)Resources.Load(string.Format("Trophies/{0}_{1}", Tier.ToString(), GetTrophyNameString()), typeof(Texture2D));
        }
    }

    /// <summary>
    /// Once set by a CheckForAndShow overload, later checks skip the champion reward for that tier
    /// group. Being static, the flags last for as long as the class stays loaded.
    /// </summary>
    public static bool sAAAWinnerShown = false;
    public static bool sLowerTierWinnerShown = false;
    public static bool sWorldSeriesWinnerShown = false;

    [SerializeField] UILabel m_headerLabel;
    [SerializeField] UILabel m_bodyLabel;

    [SerializeField] BoxButton m_button1;

    [SerializeField] UISprite m_backing;
    [SerializeField] UISprite[] m_spritesTeamColorSec;

    [SerializeField] UITexture m_trophyLogo;
    [SerializeField] TweenScale m_logoTween;
    [SerializeField] TweenRotation m_sunBurstTween;
    [SerializeField] TweenAlpha m_sunBurstTween2;

    [SerializeField] ParticleSystem m_behindLogoEmitter;
    [SerializeField] ParticleSystem m_fireworksEmitter;
    [SerializeField] ParticleSystem m_fireworksBurstEmitter;

    [SerializeField] UILabel m_rewardLabel;
    [SerializeField] UISprite m_doublerSprite;

    /// <summary>
    /// Screen name passed to ScreenManager.ShowScreen after the last reward is dismissed.
    /// </summary>
    string m_returnToScreen;

    /// <summary>
    /// Rewards still waiting to be shown. Items are MVPReward, StageReward or MilestoneAwarded, and
    /// SetupForType ignores any other type.
    /// </summary>
    Queue<object> m_rewardsToShow = new Queue<object>();
    /// <summary>
    /// Null means the current reward pays nothing; OnCollectRewardClicked then closes without
    /// animating.
    /// </summary>
    Cost m_activeRewardCost;
    /// <summary>
    /// Whole-number payout after rounding up and any doubler, used by both the count-down and the
    /// balance update.
    /// </summary>
    int m_activeRewardAmount;
    /// <summary>
    /// Balance captured before the animation; the new balance is written as this value plus the
    /// payout.
    /// </summary>
    long m_oldCurrencyAmount;
    /// <summary>
    /// Set by OnAnimateRewardComplete to release the wait in AnimateReward, and cleared by
    /// ResetAnimations before each reward.
    /// </summary>
    bool m_animateRewardComplete = false;

    /// <summary>
    /// Entry point. The stage value passed here only selects the overload that reads the playoff
    /// store for the team's tier.
    /// </summary>
    public static bool CheckForAndShow(string returnToScreen)
    {
        switch( CYVERAGameState.Instance.HumanPlayer.Team.TeamTier )
        {
            case Tier.CYVERA:
                return CheckForAndShow(returnToScreen, PlayOffStage.Wildcard);
            case Tier.AAA:
                return CheckForAndShow(returnToScreen, AAAStage.Division);
            default:
                return CheckForAndShow(returnToScreen, LowerTierStage.Division);
        }
    }

    public static bool CheckForAndShow(string returnToScreen, PlayOffStage stageBeforeSimToDate)
    {
        Queue<object> rewards = new Queue<object>();

        // End-of-playoffs MVP rewards and in-playoff series rewards are mutually exclusive within
        // one check; milestones are added in either case.
        if (SimManager.Instance.EndOfPlayoffs)
        {
            // Adds one MVPReward for each tier whose season MVP stat equals 1.
            foreach (Tier tier in System.Enum.GetValues(typeof(Tier)))
            {
                if (CYVERAGameState.Instance.HumanPlayer.GetSeasonStat(PlayerStatType.MVP, tier).Value == 1)
                {
                    rewards.Enqueue(new MVPReward(tier));
                }
            }
        }
        else if (SimManager.Instance.IsPlayoffs)
        {
            PlayOffStage currentStage = DataManager.Instance.PlayoffDataStore.CurrentStage;

            if (DataManager.Instance.PlayoffDataStore.StageHasJustFinished)
            {
                // Clearing the flag before enqueuing stops the next check from reporting the same
                // finished stage again.
                DataManager.Instance.PlayoffDataStore.StageHasJustFinished = false;

                // Relies on the stage enum being ordered, so the previous enum value is the stage
                // just finished.
                rewards.Enqueue(new StageReward(currentStage - 1, currentStage));
            }
            else if (DataManager.Instance.PlayoffDataStore.PlayoffsAreOver())
            {
                // The champion reward is added only when the human team won and this session has
                // not shown it yet.
                if (DataManager.Instance.PlayoffDataStore.Champion() == CYVERAGameState.Instance.HumanPlayer.Team && !sWorldSeriesWinnerShown)
                {
                    rewards.Enqueue(new StageReward(PlayOffStage.World, PlayOffStage.World));
                    sWorldSeriesWinnerShown = true;
                }
            }
        }

        // Milestones always go after MVP or stage rewards, and the store is cleared so they are
        // shown once.
        foreach (MilestoneAwarded award in DataManager.Instance.MilestonesStore.MilestoneAwarded)
        {
            rewards.Enqueue(award);
        }

        DataManager.Instance.MilestonesStore.ClearMilestonesAwarded();

        if (rewards.Count > 0)
        {
            // Argument order must match OnShow(params object[]): the queue first, then the return
            // screen name.
            ScreenManager.ShowScreen("Rewards", new object[] { rewards, returnToScreen });
            return true;
        }

        return false;
    }

    /// <summary>
    /// Same flow as the PlayOffStage overload, but reads the AAA playoff store and the AAA champion
    /// flag.
    /// </summary>
    public static bool CheckForAndShow(string returnToScreen, AAAStage stageBeforeSimToDate)
    {
        Queue<object> rewards = new Queue<object>();

        if (SimManager.Instance.EndOfPlayoffs)
        {
            foreach (Tier tier in System.Enum.GetValues(typeof(Tier)))
            {
                if (CYVERAGameState.Instance.HumanPlayer.GetSeasonStat(PlayerStatType.MVP, tier).Value == 1)
                {
                    rewards.Enqueue(new MVPReward(tier));
                }
            }
        }
        else if (SimManager.Instance.IsPlayoffs)
        {
            AAAStage currentStage = DataManager.Instance.AAAPlayoffStore.CurrentStage;

            if (DataManager.Instance.AAAPlayoffStore.StageHasJustFinished)
            {
                DataManager.Instance.AAAPlayoffStore.StageHasJustFinished = false;

                rewards.Enqueue(new StageReward(currentStage - 1, currentStage));
            }
            else if (DataManager.Instance.AAAPlayoffStore.PlayoffsAreOver())
            {
                if (DataManager.Instance.AAAPlayoffStore.Champion() == CYVERAGameState.Instance.HumanPlayer.Team && !sAAAWinnerShown)
                {
                    rewards.Enqueue(new StageReward(AAAStage.Championship, AAAStage.Championship));
                    sAAAWinnerShown = true;
                }
            }
        }

        foreach (MilestoneAwarded award in DataManager.Instance.MilestonesStore.MilestoneAwarded)
        {
            rewards.Enqueue(award);
        }

        DataManager.Instance.MilestonesStore.ClearMilestonesAwarded();

        if (rewards.Count > 0)
        {
            ScreenManager.ShowScreen("Rewards", new object[] { rewards, returnToScreen });
            return true;
        }

        return false;
    }

    /// <summary>
    /// Lower-tier flow. AA and every other tier share this overload but use separate per-league
    /// store dictionaries.
    /// </summary>
    public static bool CheckForAndShow(string returnToScreen, LowerTierStage stageBeforeSimToDate)
    {
        Queue<object> rewards = new Queue<object>();

        if (SimManager.Instance.EndOfPlayoffs)
        {
            foreach (Tier tier in System.Enum.GetValues(typeof(Tier)))
            {
                if (CYVERAGameState.Instance.HumanPlayer.GetSeasonStat(PlayerStatType.MVP, tier).Value == 1)
                {
                    rewards.Enqueue(new MVPReward(tier));
                }
            }
        }
        else if (SimManager.Instance.IsPlayoffs)
        {
            Tier tier = CYVERAGameState.Instance.HumanPlayer.Team.TeamTier;
            string league = CYVERAGameState.Instance.HumanPlayer.Team.League;
            LowerTiersPlayoffStore store;
            LowerTierStage currentStage;

            if ( tier == Tier.AA )
            {
                // The store is looked up by the team's league name in the dictionary for its tier.
                store = DataManager.Instance.AAPlayoffStores[league];
                currentStage = store.CurrentStage;
            }
            else
            {
                store = DataManager.Instance.SingleAPlayoffStores[league];
                currentStage = store.CurrentStage;
            }

            if (store.StageHasJustFinished)
            {
                store.StageHasJustFinished = false;
                Debug.Log("Reward enqueued");
                // Uses the same previous-enum-value rule as the other overloads to name the
                // finished stage.
                rewards.Enqueue(new StageReward(store.CurrentStage - 1, store.CurrentStage));
            }
            else if (store.PlayoffsAreOver())
            {
                if (store.Champion() == CYVERAGameState.Instance.HumanPlayer.Team && !sLowerTierWinnerShown)
                {
                    rewards.Enqueue(new StageReward(LowerTierStage.League, LowerTierStage.League));
                    sLowerTierWinnerShown = true;
                }
            }
        }

        foreach (MilestoneAwarded award in DataManager.Instance.MilestonesStore.MilestoneAwarded)
        {
            rewards.Enqueue(award);
        }

        DataManager.Instance.MilestonesStore.ClearMilestonesAwarded();

        if (rewards.Count > 0)
        {
            ScreenManager.ShowScreen("Rewards", new object[] { rewards, returnToScreen });
            return true;
        }

        return false;
    }

    /// <summary>
    /// Parameterless show builds a fixed queue of two MVP and two milestone rewards and passes an
    /// empty return screen name.
    /// </summary>
    protected override void OnShow()
    {
        Queue<object> rewards = new Queue<object>();
        rewards.Enqueue(new MVPReward(Tier.AA));
        rewards.Enqueue(new MVPReward(Tier.CYVERA));
        rewards.Enqueue(new MilestoneAwarded(PlayerStatType.Hits, 500, new Cost( 40, CurrencyType.MLBucks ), Tier.AA, true));
        rewards.Enqueue(new MilestoneAwarded(PlayerStatType.RunsBattedIn, 25, new Cost(100, CurrencyType.InGameCurrency ), Tier.AAA, false));
        OnShow(rewards, string.Empty);
    }

    protected override void OnShow(params object[] args)
    {
        // The casts assume the argument layout built by CheckForAndShow; the queue must hold at
        // least one item or Dequeue throws.
        m_rewardsToShow = (Queue<object>)args[0];
        m_returnToScreen = (string)args[1];

        m_behindLogoEmitter.Stop();
        m_fireworksEmitter.Stop(true);
        AudioController.Play("UI_Promotion");

        m_sunBurstTween.gameObject.SetActive(false);
        m_doublerSprite.gameObject.SetActive(false);

        // Only the first reward is set up here; GoBackScreen dequeues each later one.
        SetupForType(m_rewardsToShow.Dequeue());
    }

    public override void TransitionOutComplete()
    {
        base.TransitionOutComplete();
        ResetAnimations();
    }

    /// <summary>
    /// Restores the button, labels, tweens, emitters and completion flag so each reward starts from
    /// the same state.
    /// </summary>
    private void ResetAnimations()
    {
        m_rewardLabel.gameObject.SetActive(true);
        m_button1.SetState(BoxButton.eButtonState.Enabled);
        m_animateRewardComplete = false;
        m_sunBurstTween.enabled = false;
        m_sunBurstTween2.enabled = false;
        m_sunBurstTween.Reset();
        m_sunBurstTween2.Reset();
        m_behindLogoEmitter.Stop();
        m_fireworksEmitter.Stop(true);
    }

    /// <summary>
    /// Dispatches on the item's runtime type. An object of any other type leaves the screen in its
    /// reset state with the previous texts.
    /// </summary>
    private void SetupForType(object obj)
    {
        ResetAnimations();

        if (obj is MVPReward)
        {
            SetupForMVP(obj as MVPReward);
        }
        else if (obj is MilestoneAwarded)
        {
            SetupForMilestone(obj as MilestoneAwarded);
        }
        else if (obj is StageReward)
        {
            SetupForStage(obj as StageReward);
        }
    }

    /// <summary>
    /// MVP and stage rewards start the logo scale tween, while milestones start the sunburst right
    /// away.
    /// </summary>
    private void SetupForMVP(MVPReward reward)
    {
        m_activeRewardCost = reward.GetReward();

        m_headerLabel.text = reward.GetHeader();
        m_bodyLabel.text = reward.ToString();

        m_rewardLabel.text = "+ " + m_activeRewardCost.ToString();
        m_rewardLabel.gameObject.SetActive(true);

        m_button1.gameObject.GetComponent<ButtonWrapper>().Text = "COLLECT REWARD";

        m_trophyLogo.mainTexture = reward.GetTexture();

        m_logoTween.Reset();
        m_logoTween.enabled = true;
    }

    private void SetupForMilestone(MilestoneAwarded milestone)
    {
        m_activeRewardCost = milestone.Reward;

        m_headerLabel.text = milestone.GetHeader();
        m_bodyLabel.text = milestone.ToString();

        m_rewardLabel.text = "+ " + m_activeRewardCost.ToString();
        m_rewardLabel.gameObject.SetActive(true);

        m_button1.gameObject.GetComponent<ButtonWrapper>().Text = "COLLECT REWARD";

        m_trophyLogo.mainTexture = milestone.GetTexture();

        // Milestones skip the logo tween, so the sunburst is started here instead of in
        // TeamLogoTweenFinished.
        m_sunBurstTween.gameObject.SetActive(true);
        m_sunBurstTween.enabled = true;
        m_sunBurstTween2.enabled = true;
    }

    private void SetupForStage(StageReward stage)
    {
        m_activeRewardCost = stage.GetReward();

        // A zero or negative amount is treated like no reward: the cost is nulled, so the button
        // closes instead of collecting.
        if (m_activeRewardCost != null && m_activeRewardCost.Amount > 0)
        {
            m_rewardLabel.text = "+ " + m_activeRewardCost.ToString();
            m_rewardLabel.gameObject.SetActive(true);

            m_button1.gameObject.GetComponent<ButtonWrapper>().Text = "COLLECT REWARD";
        }
        else
        {
            m_activeRewardCost = null;

            m_rewardLabel.gameObject.SetActive(false);

            m_button1.gameObject.GetComponent<ButtonWrapper>().Text = "CLOSE";
        }

        m_headerLabel.text = stage.GetHeader();
        m_bodyLabel.text = stage.ToString();

        m_trophyLogo.mainTexture = stage.GetTexture();

        m_logoTween.Reset();
        m_logoTween.enabled = true;
    }

    /// <summary>
    /// Runs the second phase after the logo scale: the sunburst tweens and particle emitters, with
    /// the burst colored in the team's secondary color.
    /// </summary>
    void TeamLogoTweenFinished()
    {
        m_logoTween.enabled = false;

        m_sunBurstTween.gameObject.SetActive(true);
        m_sunBurstTween.enabled = true;
        m_sunBurstTween2.enabled = true;

        m_fireworksBurstEmitter.startColor = TeamUI.GetColor( TeamUI.ColorLookup.TeamSecondary );

        m_behindLogoEmitter.Play();
        m_fireworksEmitter.Play();
    }

    /// <summary>
    /// Collect handler, run as a coroutine. The button is disabled first so repeated clicks cannot
    /// start a second payout while this one animates.
    /// </summary>
    IEnumerator OnCollectRewardClicked()
    {
        m_button1.SetState(BoxButton.eButtonState.Disabled);

        if (m_activeRewardCost != null)
        {
            // Rounds the amount up to a whole number, for example 12.3 becomes 13.
            m_activeRewardAmount = Mathf.CeilToInt(m_activeRewardCost.Amount);

            if ( m_activeRewardCost.CurrencyType == CurrencyType.InGameCurrency )
            {
                // The balance is captured before any wait, so the final write is based on the
                // balance when collect was pressed.
                m_oldCurrencyAmount = CYVERAGameState.Instance.InGameCurrency;

                yield return new WaitForSeconds(0.2f);

                if (CYVERAGameState.Instance.HasCoinDoubler)
                {
                    // With a doubler, a payout of 40 coins becomes 80; the label is updated to the
                    // doubled figure before the count-down starts.
                    m_activeRewardAmount = m_activeRewardAmount * 2;

                    if (m_doublerSprite != null)
                    {
                        m_doublerSprite.spriteName = "CoinDoubler";
                        m_doublerSprite.gameObject.SetActive(true);

                        AudioController.Play("UI_StatTick");
                        iTween.ScaleFrom(m_doublerSprite.gameObject, iTween.Hash("y", 0.001f, "time", 0.5f, "easetype", "easeOutElastic"));
                        yield return new WaitForSeconds(0.4f);
                    }

                    m_rewardLabel.text = string.Format("+ (coin){0}", m_activeRewardAmount );

                    AudioController.Play("UI_StatTick");
                    iTween.ScaleFrom(m_rewardLabel.gameObject, iTween.Hash("y", 0.001f, "time", 0.5f, "easetype", "easeOutElastic"));
                    yield return new WaitForSeconds(0.6f);
                }
            }
            else
            {
                // MLBucks path, matching the coin path but without the initial 0.2 second pause.
                m_oldCurrencyAmount = CYVERAGameState.Instance.MLBucks;

                if (CYVERAGameState.Instance.HasMLBuckDoubler)
                {
                    m_activeRewardAmount = m_activeRewardAmount * 2;

                    if (m_doublerSprite != null)
                    {
                        m_doublerSprite.spriteName = "MLBuckDoubler";
                        m_doublerSprite.gameObject.SetActive(true);

                        AudioController.Play("UI_StatTick");
                        iTween.ScaleFrom(m_doublerSprite.gameObject, iTween.Hash("y", 0.001f, "time", 0.5f, "easetype", "easeOutElastic"));
                        yield return new WaitForSeconds(0.4f);
                    }

                    m_rewardLabel.text = string.Format("+ (buck){0}", m_activeRewardAmount);

                    AudioController.Play("UI_StatTick");
                    iTween.ScaleFrom(m_rewardLabel.gameObject, iTween.Hash("y", 0.001f, "time", 0.5f, "easetype", "easeOutElastic"));
                    yield return new WaitForSeconds(0.6f);
                }
            }

            StartCoroutine(AnimateReward());
        }
        else
        {
            // No cost means nothing to credit, so the screen moves straight to the next reward or
            // the return screen.
            GoBackScreen();
        }
    }

    private IEnumerator AnimateReward()
    {
        // Longer for bigger payouts: 100 gives 0.52 seconds and 5000 gives 1.5 seconds.
        float timeForAnim = 0.5f + ((float)m_activeRewardAmount / 5000f);

        AudioController.Play("UI_StatLoop");
        // iTween calls OnAnimateRewardUpdate with values from 0 up to the payout, and
        // OnAnimateRewardComplete when it finishes.
        iTween.ValueTo(this.gameObject, iTween.Hash("from", 0f, "to", m_activeRewardAmount, "time", timeForAnim, "onupdate", "OnAnimateRewardUpdate", "oncomplete", "OnAnimateRewardComplete"));

        // Polls each frame until the completion handler sets the flag, then pauses half a second
        // before moving on.
        while (!m_animateRewardComplete)
        {
            yield return null;
        }

        yield return new WaitForSeconds(0.5f);

        GoBackScreen();
    }

    private void OnAnimateRewardUpdate(float currentValue)
    {
        // Counts the label down as the tween value rises. For a payout of 20 and a current value
        // of 7.3, Ceil gives 8, so the label shows 12.
        var amount = m_activeRewardAmount - Mathf.Ceil(currentValue);

        string coinSymbol = m_activeRewardCost.CurrencyType == CurrencyType.InGameCurrency ? "(coin)" : "(buck)";

        m_rewardLabel.text = string.Format( "+ {0}{1}", coinSymbol, amount );
    }

    private IEnumerator OnAnimateRewardComplete()
    {
        if ( m_activeRewardCost.CurrencyType == CurrencyType.InGameCurrency )
        {
            // Sets the balance as old snapshot plus payout rather than adding to the live value.
            CYVERAGameState.Instance.InGameCurrency = m_oldCurrencyAmount + Mathf.CeilToInt(m_activeRewardAmount);
        }
        else
        {
            CYVERAGameState.Instance.MLBucks = m_oldCurrencyAmount + Mathf.CeilToInt(m_activeRewardAmount);
        }

        float closeAnimTime = 0.1f;

        // Original scales are saved so they can be restored after the shrink tweens, since
        // ResetAnimations does not restore them.
        Vector3 doublerSpriteScale = Vector3.zero;
        Vector3 rewardLabelScale = Vector3.zero;

        if (m_doublerSprite != null)
        {
            doublerSpriteScale = m_doublerSprite.gameObject.transform.localScale;

            if (m_doublerSprite.gameObject.activeInHierarchy == true)
            {
                iTween.ScaleTo(m_doublerSprite.gameObject, iTween.Hash("y", 0.001f, "time", closeAnimTime));
            }
        }

        rewardLabelScale = m_rewardLabel.gameObject.transform.localScale;

        iTween.ScaleTo(m_rewardLabel.gameObject, iTween.Hash("y", 0.001f, "time", closeAnimTime));

        // Waits slightly longer than the shrink tweens so they finish before the objects are
        // hidden and rescaled.
        yield return new WaitForSeconds(closeAnimTime + 0.1f);
        
        m_rewardLabel.gameObject.SetActive(false);
        m_rewardLabel.gameObject.transform.localScale = rewardLabelScale;

        if( m_doublerSprite != null )
        {
            m_doublerSprite.gameObject.SetActive(false);
            m_doublerSprite.gameObject.transform.localScale = doublerSpriteScale;
        }

        AudioController.Stop("UI_StatLoop");
        AudioController.Play("UI_StatEnd");

        // Setting the flag last lets AnimateReward continue only after the balance and visuals are
        // settled.
        m_animateRewardComplete = true;
    }

    /// <summary>
    /// Advances the queue. Once it is empty, it may show a rating prompt and then returns to
    /// m_returnToScreen.
    /// </summary>
    void GoBackScreen()
    {
        if (m_rewardsToShow.Count == 0)
        {
            int playerOfGameCount = (int)CYVERAGameState.Instance.HumanPlayer.GetStat(PlayerStatType.PlayerOfGame).Value;
            // Matches player-of-game counts 1, 5, 9, 13 and so on: for 9, (9 - 1) % 4 is 0.
            if (playerOfGameCount == 1 || ((playerOfGameCount - 1) % 4) == 0)
            {
                if (CYVERAGameState.Instance.WasPlayerOfTheGame)
                {
                    string message = "We value your feedback. Please do us a favor and rate us on the Google Play Store!";
                    RateMe.askToRate(CYVERAGameState.BundleID, string.Empty, message, "Yes", "Remind Me Later", "No");
                }
            }

            ScreenManager.ShowScreen(m_returnToScreen);
        }
        else
        {
            SetupForType(m_rewardsToShow.Dequeue());
        }
    }
}
